/*
 * Shows the on sprite on a tk2dSprite for waitTime seconds, then the off sprite, then runs the
 * callback and removes this component from its GameObject.
 */
using UnityEngine;
using System.Collections;

namespace Scene.BonusMenu
{
	public class ShineButton : MonoBehaviour
	{
		public void StartShine(tk2dSprite sprite, string onName, string offName, float waitTime, System.Action actionAfterCompleted)
		{
			StartCoroutine(StartAction(sprite, onName, offName, waitTime, actionAfterCompleted));
		}
		private IEnumerator StartAction(tk2dSprite sprite, string onName, string offName, float waitTime, System.Action actionAfterCompleted)
		{
			sprite.SetSprite(onName);
			yield return new WaitForSeconds(waitTime);
			sprite.SetSprite(offName);
			actionAfterCompleted();
			Destroy (this);
		}
	}
}
