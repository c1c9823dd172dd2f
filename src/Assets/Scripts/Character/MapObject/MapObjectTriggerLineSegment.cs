/*
 * A trigger along the segment from point1_ to point2_, given in local space. Both ends are mapped
 * to world space on each check and flattened when ignore_y_axis_ is set, then tested against a
 * sphere of radius distance_ around the player.
 */
using UnityEngine;

namespace Scene.Map
{
	public class MapObjectTriggerLineSegment : MapObjectTriggerBase
	{
		Transform transform_;
		[SerializeField] bool ignore_y_axis_ = false;
		[SerializeField] Vector3 point1_ = new Vector3( 1.0f, 0, 0);
		[SerializeField] Vector3 point2_ = new Vector3(-1.0f, 0, 0);
		[SerializeField] float distance_ = 0.1f;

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
		/// 線分の内外判定.
		/// </summary>
		/// <param name='position'>プレイヤーの座標.</param>
		protected override bool IsInner(Vector3 position)
		{
			Matrix4x4 mat = this.transform_.localToWorldMatrix;

			// Because the mapping happens on each call, moving, rotating or scaling the object
			// carries the segment with it.
			Vector3 point1 = mat.MultiplyPoint(this.point1_);
			Vector3 point2 = mat.MultiplyPoint(this.point2_);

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
