/*
 * Keeps a boolean switch in step with the Animator on the same GameObject. The value lives in
 * switch_ and, once an Animator is bound, is written to the Animator's "switch" bool, and
 * SetSwitchState also jumps to the "on" or "off" state. Binding happens lazily in Awake or through
 * GetOrAddComponent, and a value set before binding is reapplied as a state jump when the Animator
 * is bound.
 */
using UnityEngine;

namespace Scene.Map
{
	public class MapSwitchAnimation : MonoBehaviour
	{    
		Animator animator_;
		bool switch_;
		
		void Awake()
		{
			Initialize();
		}
		
		public void Initialize()
		{
			if (animator_ == null)
			{
				var animator = GetComponent<Animator>();
			
				if (animator != null)
				{
					Initialize(animator);
				}
			}
		}
		/// <summary>
		/// Binding replays the stored value through SetSwitchState, so a value set while no
		/// Animator was bound still takes effect.
		/// </summary>
		void Initialize(Animator animator)
		{
			animator_ = animator;
			
			SetSwitchState(switch_);
		}
		
		public bool GetSwitchFlag()
		{
			return switch_;
		}
		public void SetSwitchState(bool value)
		{
			switch_ = value;
			
			if (animator_ != null)
			{
				// A crossfade time of zero jumps straight to the state instead of blending into
				// it.
				animator_.CrossFade(switch_ ? "on" : "off", 0);
			
				SetSwitchFlag(switch_);
			}
		}
		public void SetSwitchFlag(bool value)
		{
			switch_ = value;
			
			if (animator_ != null)
			{
				animator_.SetBool("switch", switch_);
			}
		}
		
		public void CrossFade(string name, float time)
		{
			animator_.CrossFade(name, time);
		}
		
		public bool GetBool(string name)
		{
			return animator_.GetBool(name);
		}
		public void SetBool(string name, bool value)
		{ 
			animator_.SetBool(name, value);
		}
		
		/// <summary>
		/// Returns null when obj is null, or when it has neither this component nor an Animator;
		/// Initialize(animator) is called directly so binding does not depend on Awake having run.
		/// </summary>
		public static MapSwitchAnimation GetOrAddComponent(GameObject obj)
		{
			MapSwitchAnimation c = null;
			
			if(obj != null)
			{
				c = obj.GetComponent<MapSwitchAnimation>();
				
				if (c == null)
				{
					var animator = obj.GetComponent<Animator>();
					
					if (animator != null)
					{
						c = obj.AddComponent<MapSwitchAnimation>();
						c.Initialize(animator);
					}
				}
			}
			
			return c;
		}
	}
}
