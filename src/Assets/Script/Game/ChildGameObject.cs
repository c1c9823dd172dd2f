/*
 * Sets the active flag of each direct child of obj, without visiting deeper descendants.
 */
using UnityEngine;

namespace Adventure
{
	public class ChildGameObject
	{
		public static void SetChildGameObjectAllActive(GameObject obj, bool active)
		{
			foreach (Transform child in obj.transform)
			{
				child.gameObject.SetActive(active);
			}
		}
	}
}
