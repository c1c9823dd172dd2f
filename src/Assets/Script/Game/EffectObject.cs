/*
 * Plays a prefab effect from Prefabs/Effect/ that is driven either by a legacy Animation or by its
 * ParticleSystems, and it can follow another object. Bind adds an EffectMonoBehaviour whose Update
 * and LateUpdate forward to this object's private methods every frame. Play, Pause and Stop use
 * the Animation when one was found and fall back to the particle systems otherwise.
 */
using UnityEngine;

namespace Adventure
{
	class EffectMonoBehaviour : MonoBehaviour
	{
		/// <summary>
		/// Both delegates must be assigned before the first frame, which Bind does right after
		/// adding the component.
		/// </summary>
		public System.Action update_;
		public System.Action late_update_;
		
		void Update()
		{
			update_();
		}
		void LateUpdate()
		{
			late_update_();
		}
	}
	
	public sealed class EffectObject : TransformObject
	{
		private GameObject parent_obj_ = null;
		private float offset_x_ = 0.0f;
		private float offset_y_ = 0.0f;
		private float offset_z_ = 0.0f;
		private bool enabled_rotate_ = false;
		private bool billboard_ = false;
		private GameObject effect_ = null;
		private EffectMonoBehaviour effect_mono_ = null;
		private Animation animation_ = null;
		private float time_ = 0.0f;
		private ParticleSystem[] plarticle_system_;		// for particle system

		private EffectObject(GameObject obj) : base(obj)
		{
		}
		private void OnDestroy()
		{
			effect_ = null;
		}
		private void Update()
		{
			if(billboard_)
			{
				transform.LookAt(Camera.main.transform);
			}
		}
		/// <summary>
		/// Following happens in LateUpdate, so the parent's movement from this frame's Update is
		/// already applied.
		/// </summary>
		private void LateUpdate()
		{
			if(parent_obj_!=null)
			{
				UnityEngine.Vector3 pos;
				pos.x = offset_x_;
				pos.y = offset_y_;
				pos.z = offset_z_;
				// The offset is rotated by the effect's own rotation and then added to the
				// parent's position. For example, offset (0,1,0) with identity rotation and the
				// parent at (2,0,0) gives (2,1,0).
				pos = transform.rotation*pos;
				pos += parent_obj_.transform.position;
				transform.position = pos;

				if(enabled_rotate_)
				{
					transform.rotation = parent_obj_.transform.rotation;
				}
			}
		}
		public void Load(string name)
		{
			Debug.Log(name);
			Unload();
			if(effect_ == null)
			{
				GameObject effect = Resources.Load<GameObject>("Prefabs/Effect/" + name);	//for particle system
				if(effect != null)
				{
					effect_ = Object.Instantiate(effect) as GameObject;
					effect_.transform.parent = transform;
					effect_.transform.localPosition = UnityEngine.Vector3.zero;
					effect_.transform.localRotation = UnityEngine.Quaternion.identity;
					
					animation_ = effect_.GetComponentInChildren<Animation>();
					plarticle_system_ = effect_.GetComponentsInChildren<ParticleSystem>();
				}
				else
				{
					Debug.Log("Load(string) error: \"" + name + "\" not found.");
				}
			}
		}
		public void Unload()
		{
			if(effect_ != null && game_object != effect_.gameObject)
			{
				Object.Destroy(effect_.gameObject);
				effect_ = null;
				animation_ = null;
				plarticle_system_ = null;
			}
		}
		/// <summary>
		/// This only records obj for LateUpdate to follow and does not reparent the transform.
		/// </summary>
		public override void SetParent(GameObject obj)
		{
			parent_obj_ = obj;
		}
		public void SetOffset(float x, float y, float z)
		{
			offset_x_ = x;
			offset_y_ = y;
			offset_z_ = z;
		}
		public void SetEnabledParentRotate(bool flag)
		{
			enabled_rotate_ = flag;
			if(!flag)
			{
				transform.localRotation = UnityEngine.Quaternion.identity;
			}
		}
		public void SetBillBoard(bool flag)
		{
			billboard_ = flag;
			if(!flag)
			{
				transform.localRotation = UnityEngine.Quaternion.identity;
			}
		}
		public void Play()
		{
			if(animation_!=null)
			{
				SetVisible(true);
				// Playback resumes from the time saved by Pause, or from 0 after Stop.
				animation_[animation_.clip.name].time = this.time_;
				animation_.Play();
			}
			else if(plarticle_system_!=null)
			{
				foreach (ParticleSystem system in plarticle_system_)
				{
					system.Play();
				}
			}
		}
		public void Pause()
		{
			if(animation_!=null)
			{
				this.time_ = animation_[animation_.clip.name].time;
				// The clip position is saved first, because Stop rewinds the legacy Animation.
				animation_.Stop();
			}
			else if(plarticle_system_!=null)
			{
				foreach (ParticleSystem system in plarticle_system_)
				{
					system.Pause();
				}
			}
		}
		public void Stop()
		{
			if(animation_!=null)
			{
				// This path only hides the effect and clears the saved time, so the next Play
				// starts from the beginning.
				SetVisible(false);
				this.time_ = 0.0f;
			}
			else if(plarticle_system_!=null)
			{
				foreach (ParticleSystem system in plarticle_system_)
				{
					system.Stop();
				}
			}
		}
		public void SetVisible(bool visible)
		{
			effect_.SetActive(visible);
		}
		public void Destroy()
		{
			Unload();
			Object.Destroy(game_object);
		}
		public static EffectObject Create()
		{
			return Bind(new GameObject("Effect"));
		}
		public static EffectObject Bind(GameObject obj)
		{
			EffectObject effect = new EffectObject(obj);
			effect.effect_mono_ = effect.game_object.AddComponent<EffectMonoBehaviour>();
			effect.effect_mono_.update_ = effect.Update;
			effect.effect_mono_.late_update_ = effect.LateUpdate;
			return effect;
		}
	}
}
