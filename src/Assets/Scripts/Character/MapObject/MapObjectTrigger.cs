/*
 * A circular trigger area: the player is inside within radius_ of this object, with the edge
 * included. With ignore_y_axis_ the height is dropped, making the area an unbounded vertical
 * cylinder; otherwise it is a sphere.
 */
using UnityEngine;

namespace Scene.Map
{
	public class MapObjectTrigger : MapObjectTriggerBase
	{
		Transform transform_;
		[SerializeField] bool ignore_y_axis_ = false;
		/// <summary>
		/// 半径.
		/// </summary>
		[SerializeField] float radius_ = 1.0f;
		
		protected override void Start()
		{
			base.Start();
			
			this.transform_ = transform;
		}
		
		/// <summary>
		/// 円とプレイヤーとの衝突判定.
		/// </summary>
		/// <param name='position'>プレイヤーの座標.</param>
		protected override bool IsInner(Vector3 position)
		{
			Vector3 target_position = this.transform_.position;
			
			if (this.ignore_y_axis_)
			{
				position.y = 0;
				target_position.y = 0;
			}
			
			Vector3 v = position - target_position;
			
			// Squared lengths avoid a square root; a radius of 2 accepts squared distances up to
			// 4.
			return (v.sqrMagnitude <= this.radius_ * this.radius_);
		}
		
		/// <summary>
		/// デバッグ表示.
		/// </summary>
		void OnDrawGizmosSelected()
		{
		    Gizmos.color = Color.white;
	        Gizmos.DrawWireSphere(this.transform.position, this.radius_);
		}
	}
}
