/*
 * Plays the given sprite names on this object's tk2dSprite, 0.1 s apart. It then runs the callback
 * and removes this component, so each added component plays one sequence.
 */
using UnityEngine;
using System.Collections;

namespace Scene.BonusMenu
{
	public class TK2DChangeSpriteManager : MonoBehaviour
	{
		public void ChangeSprite(System.Action completedChange, params string[] spriteNames)
		{
			StartCoroutine(StartChangeSprite(completedChange, spriteNames));
		}
		private IEnumerator StartChangeSprite(System.Action completedChange, params string[] spriteNames)
		{
			tk2dSprite sprite = GetComponent<tk2dSprite>();
			foreach(string name in spriteNames)
			{
				sprite.SetSprite(name);
				yield return new WaitForSeconds(0.1f);
			}
			completedChange();
			Destroy (this);
		}
	}
}
