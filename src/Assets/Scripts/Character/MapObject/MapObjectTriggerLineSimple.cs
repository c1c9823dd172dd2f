/*
 * A trigger along the segment from this GameObject's MapObjectPoint point, mapped to world space,
 * to its own origin. The player counts as inside within distance_ of the segment, and a
 * MapObjectPoint is expected on the same object.
 */
using UnityEngine;

namespace Scene.Map
{
	public class MapObjectTriggerLineSimple : MapObjectTriggerBase
	{
		Transform transform_;
		[SerializeField] bool ignore_y_axis_ = false;
		[SerializeField] float distance_ = 0.1f;

		protected override void Start()
		{
			base.Start();
			
			this.transform_ = this.transform;
		}
		protected override bool IsInner(Vector3 position)
		{
			MapObjectPoint map_object_point = this.GetComponent<MapObjectPoint>();

			Matrix4x4 mat = this.transform_.localToWorldMatrix;
			
			Vector3 point1 = mat.MultiplyPoint(map_object_point.Point);
							
			Vector3 point2   = this.transform_.position;

			if (this.ignore_y_axis_)
			{
				position.y = 0;
				point1.y = 0;
				point2.y = 0;
			}
			
			return MathHelper.ShpereVsLineSegmentIntersect(position, this.distance_, point1, point2);
		}
	}
}
