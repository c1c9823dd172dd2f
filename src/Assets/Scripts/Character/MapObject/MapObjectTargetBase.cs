/*
 * Base for map targets. Each target stays in MapSystem.object_target_list from Start until
 * OnDestroy, and CallScript hands the adventure system to the attached script. The Check
 * implementations here return -1 for a miss and a squared distance otherwise.
 */
using UnityEngine;
using Adventure;
using Vector3 = UnityEngine.Vector3;

namespace Scene.Map
{
	public abstract class MapObjectTargetBase : MonoBehaviour
	{
		MapSystem map_system_;
		[SerializeField] MapObjectScriptBase script_;

		protected virtual void Start()
		{
			this.map_system_ = MapSystem.Instance();

			this.map_system_.object_target_list.Add(this);
		}
		/// <summary>
		/// map_system_ is still null if Start never ran, so removal is skipped in that case.
		/// </summary>
		protected virtual void OnDestroy()
		{
			if (this.map_system_ != null)
			{
				this.map_system_.object_target_list.Remove(this);
			}
		}

		/// <summary>
		/// スクリプトを呼び出し
		/// </summary>
		/// <param name='adventure_system'>アドベンチャーシステム.</param>
		public void CallScript(AdventureSystem adventure_system)
		{
			this.script_.CallScript(adventure_system);
		}

		/// <summary>
		/// 衝突判定用関数.仮想関数.
		/// </summary>
		/// <param name='position'>プレイヤーの座標.</param>
		/// <param name='forward'>プレイヤーの前フォワード.</param>		
		public abstract float Check(Vector3 position, Vector3 forward);
	}
}
