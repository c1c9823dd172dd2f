/*
 * A facing-based interaction target. Check accepts a player who is within radius_, looks toward
 * this object and, when angle_ is under 360, stands inside a cone of that width around this
 * object's forward. A hit returns the squared distance and a miss returns -1.
 */
using UnityEngine;

namespace Scene.Map
{
	public class MapObjectTarget : MapObjectTargetBase
	{
		Transform transform_;
		[SerializeField] bool ignore_y_axis_ = false;
		/// <summary>
		/// 半径.
		/// </summary>
		[SerializeField] float radius_ = 1.0f;
		/// <summary>
		/// 角度.
		/// </summary>
		[SerializeField] float angle_ = 360.0f;

		protected override void Start()
		{
			base.Start();
			
			this.transform_ = this.transform;
		}
		
		/// <summary>
		/// 円とプレイヤーとの衝突判定.
		/// </summary>
		/// <param name='position'>プレイヤーの座標.</param>
		/// <param name='forward'>プレイヤーの前フォワード.</param>
		public override float Check(Vector3 position, Vector3 forward)
		{
			// An angle of zero or less disables the target entirely.
			if (this.angle_ <= 0.0f)
			{
				return -1.0f;
			}
			
			Vector3 target_position = this.transform_.position;

			if (this.ignore_y_axis_)
			{
				position.y = 0;
				target_position.y = 0;
			}

			Vector3 vec = position - target_position;
			// vec runs from the target to the player, so a non-positive dot means the player's
			// forward points toward the target or sideways to it.
			if (Vector3.Dot(vec, forward) <= 0.0f)  // 視線のチェック
			{
				float sqr_distance = vec.sqrMagnitude;
				if (sqr_distance <= this.radius_ * this.radius_)  // 距離のチェック
				{
					// A player exactly on the centre skips the cone test, because there is no
					// direction to normalize.
					if (this.angle_ < 360.0f && sqr_distance > 0.0f)  // 角度のチェック
					{
						// The half-angle is compared through its cosine: angle_ 90 needs a dot of
						// at least cos 45° ≈ 0.707, so a player 60° off forward (0.5) is rejected.
						vec.Normalize();   

						// 角度から内積値を求める
						if (Vector3.Dot(vec, this.transform_.forward) < Mathf.Cos(Mathf.Deg2Rad * this.angle_ / 2.0f))
						{
							return -1.0f;
						}
					}
					return sqr_distance;
				}
			}
			return -1.0f;
		}

		/// <summary>
		///　デバッグ表示.
		/// </summary>
		void OnDrawGizmosSelected()
		{
		    Gizmos.color = Color.white;
	        Gizmos.DrawWireSphere(this.transform.position, this.radius_);
		
			Vector3 v = transform.forward * (this.radius_+1.0f);
			
			if (this.angle_ < 360.0f)
			{		
				Gizmos.color = Color.red;
				Gizmos.DrawRay(this.transform.position, v);
				
				Gizmos.color = Color.magenta;
	
				float angle = this.angle_ / 2.0f;            
				Gizmos.DrawRay(this.transform.position, Quaternion.AngleAxis(angle, this.transform.up) * v);
				Gizmos.DrawRay(this.transform.position, Quaternion.AngleAxis(-angle, this.transform.up) * v);
			}		
		}
	}
}
