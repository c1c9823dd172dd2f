/*
 * Base for areas that run a map script when the player enters. Each area registers in
 * MapSystem.object_trigger_list and asks MapSystem to check its flag at Start. Check is
 * edge-triggered through script_called_: it fires the script once on entry and re-arms only after
 * a check finds the player outside.
 */
using UnityEngine;
using Adventure;
using Vector3 = UnityEngine.Vector3;

namespace Scene.Map
{
	public abstract class MapObjectTriggerBase : MonoBehaviour
	{
		protected MapSystem map_system_;
		bool script_called_ = false;
		[SerializeField] MapObjectScriptBase script_;

		/// <summary>
		/// 呼び出されたか.
		/// </summary>
		public bool script_called
		{
			get
			{
				return this.script_called_;
			}
			
			set
			{
				this.script_called_ = value;
			}
		}

		protected virtual void Start()
		{
	        this.map_system_ = MapSystem.Instance();
			
			this.map_system_.object_trigger_list.Add(this);

			// Made Update Event Check
			this.map_system_.CheckTriggerFlag(this);
		}
		protected virtual void OnDestroy()
		{
			if (this.map_system_ != null)
			{
				this.map_system_.object_trigger_list.Remove(this);
			}
		}
	
		public void Check(Vector3 position, AdventureSystem adventure_system)
		{
			bool inner = IsInner(position);
	
			if (inner)
			{
				// Setting script_called to false while the player is still inside makes the next
				// Check run the script again.
				if(!this.script_called_)
				{
					this.script_called_ = true;
		
					this.script_.CallScript(adventure_system);
				}
			}
			else
			{	
				this.script_called_ = false;
			}
		}
		
		/// <summary>
		/// 衝突判定、チェック、仮想関数.
		/// </summary>
		/// <param name='position'>プレイヤーの座標.</param>
		protected abstract bool IsInner(Vector3 position);
	}
}
