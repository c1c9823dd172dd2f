/*
 * Wraps a game object that holds one instantiated prefab child whose Animator plays its
 * animations. Load replaces any current child with a fresh copy of the resource at the given path,
 * placed at the wrapper's origin with no rotation. Unload destroys that copy, and CrossFade
 * forwards to its Animator only when one was found.
 */
using UnityEngine;
using UniLua;
using TaldaDor.MkGo.Lua;

namespace Adventure
{
	public sealed class AnimationObject : TransformObject
	{
		private GameObject prefab_ = null;
		private Animator animator_ = null;
		
		private AnimationObject(GameObject obj) : base(obj)
		{
		}
		private void OnDestroy()
		{
			prefab_ = null;
			animator_ = null;
		}
		public void Destroy()
		{
			Object.Destroy(game_object);
		}
		public void Load(string name)
		{
			// Unloading first means repeated Load calls do not leave an earlier copy attached.
			Unload();
			GameObject obj = Resources.Load<GameObject>(name);
			if(obj != null)
			{
				prefab_ = Object.Instantiate(obj) as GameObject;
				prefab_.name = obj.name;
				Transform effect_transform = prefab_.transform;
				effect_transform.parent = transform;
				effect_transform.localPosition = UnityEngine.Vector3.zero;
				effect_transform.localRotation = UnityEngine.Quaternion.identity;
				// This is null when the prefab has no Animator, and CrossFade then does nothing.
				animator_ = prefab_.GetComponent<Animator>();
			}
			else
			{
				Debug.Log("Load(string) error: \"" + name + "\" not found.");
			}
		}
		public void Unload()
		{
			if(prefab_ != null)
			{
				Object.Destroy(prefab_);
				prefab_ = null;
				animator_ = null;
			}
		}
		public void CrossFade(string state_name,float transition_duration)
		{
			if(animator_!=null)
			{
				animator_.CrossFade(state_name,transition_duration);
			}
		}
		public static AnimationObject Create()
		{
			return Bind(new GameObject("AnimationObject"));
		}
		public static AnimationObject Bind(GameObject obj)
		{
			return new AnimationObject(obj);
		}
	}
}
