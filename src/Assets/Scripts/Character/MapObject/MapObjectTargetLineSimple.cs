/*
 * The same facing-and-distance test as the segment target, but the segment runs from this
 * GameObject's MapObjectPoint point, mapped to world space, to this object's origin. It expects
 * that component to be present.
 */
using UnityEngine;

namespace Scene.Map
{
	public class MapObjectTargetLineSimple : MapObjectTargetBase
	{
		Transform transform_;
		[SerializeField] bool ignore_y_axis_ = false;
		[SerializeField] float distance_ = 0.1f;
		
		protected override void Start()
		{
			base.Start();
			
			this.transform_ = this.transform;
		}
		
		public override float Check(Vector3 position, Vector3 forward)
		{
			MapObjectPoint map_object_point = this.GetComponent<MapObjectPoint>();

			Matrix4x4 mat = this.transform_.localToWorldMatrix;	
			Vector3 start = mat.MultiplyPoint(map_object_point.Point);
			Vector3 end   = this.transform_.position;
	
			if (this.ignore_y_axis_)
			{
				position.y = 0;
				start.y = 0;
				end.y = 0;
			}

			Vector3 dir = end - start;
			Vector3 head = position - start;
			
			// 線分の単位ベクトルを求める（正規化する）
			float base_length = Vector3.Dot(dir, head);
			// 線分の単位ベクトルに射影したベクトルの始点からの長さ
		
			Vector3 to_position = start + (dir.sqrMagnitude > 0 ? base_length / dir.sqrMagnitude : 0) * dir; // 垂線の交点のベクトル
			// A player standing on the line gives a zero vector and is accepted, since only a
			// negative dot is rejected.
			if (Vector3.Dot(forward, to_position - position) < 0)
			{
				// 違う方向だったのでハズレ
				return -1.0f;
			}

			// 垂線の交点から、センサーの位置までの距離を計算
			float sqr_distance = MathHelper.LineSegmentSqrDistance(position, start, end);
			
			// 距離判定
			if (sqr_distance > this.distance_ * this.distance_) 
			{
				return -1.0f;     
			}
			
			return sqr_distance;
		}
	}
}
