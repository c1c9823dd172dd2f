/*
 * A target along the segment point1_–point2_, given in local space and mapped to world space on
 * each check. Check projects the player onto the line through the two points and rejects a player
 * whose forward points away from that foot. It then accepts a squared distance to the segment of
 * up to distance_ squared.
 */
using UnityEngine;

namespace Scene.Map
{
	public class MapObjectTargetLineSegment : MapObjectTargetBase
	{	
		Transform transform_;
		[SerializeField] bool ignore_y_axis_ = false;
		[SerializeField] Vector3 point1_ = new Vector3( 1.0f, 0, 0);
		[SerializeField] Vector3 point2_ = new Vector3(-1.0f, 0, 0);
		[SerializeField] float distance_ = 1.0f;

		public Vector3 point1
		{
			get
			{
				return this.point1_;
			}
			
			set
			{
				this.point1_ = value;
			}
		}
			
		public Vector3 point2
		{
			get
			{
				return this.point2_;
			}
			
			set
			{
				this.point2_ = value;
			}
		}
			
		protected override void Start()
		{
			base.Start();
			
			this.transform_ = this.transform;
		}
		
		/// <summary>
		/// 線分とプレイヤーとの衝突判定用関数.
		/// </summary>
		/// <param name='position'>Player position.</param>
		/// <param name='forward'>Player forward.</param>
		public override float Check(Vector3 position, Vector3 forward)
		{
			Matrix4x4 mat = this.transform_.localToWorldMatrix;
			
			Vector3 pos1 = mat.MultiplyPoint(this.point1_);
			Vector3 pos2 = mat.MultiplyPoint(this.point2_);

			if (this.ignore_y_axis_)
			{
				position.y = 0;
				pos1.y = 0;
				pos2.y = 0;
			}
		
			// Worked example: pos1 (1,0,0), pos2 (-1,0,0) and a player at (0,0,-2) give seg
			// (-2,0,0), head (-1,0,-2), a dot of 2 and a factor of 2/4 = 0.5, so the foot is
			// (0,0,0) and a player facing +Z passes. The projection is not clamped, and a
			// zero-length segment uses pos1 as the foot.
			Vector3 seg    = pos2 - pos1;
			Vector3 playerhead = position - pos1;

			// 線分の単位ベクトルを求める（正規化する）
			float baseLength = Vector3.Dot(seg, playerhead);

			// 線分の単位ベクトルに射影したベクトルの始点からの長さ
			Vector3 toPosition = pos1 + (seg.sqrMagnitude > 0 ? baseLength / seg.sqrMagnitude : 0) * seg; // 垂線の交点のベクトル

			// 方向ベクトル
			if (Vector3.Dot(forward, (toPosition - position)) < 0) 
			{
				// 違う方向だったのでハズレ
				return -1.0f;
			}

			// 垂線の交点から、センサーの位置までの距離を計算
			float sqr_distance = MathHelper.LineSegmentSqrDistance(position, pos1, pos2);
			
			// 距離判定
			if (sqr_distance > this.distance_ * this.distance_) 
			{
				return -1.0f;     
			}
			
			return sqr_distance;
		}
	}
}
