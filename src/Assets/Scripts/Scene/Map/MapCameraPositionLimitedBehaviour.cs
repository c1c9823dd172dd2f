/*
 * Clamps the follow camera's position on each axis to the range from min_position_ to
 * max_position_ after the base class computes it, so near an edge the camera stops while the
 * target moves off the view centre.
 */
using UnityEngine;

namespace Scene.Map {
	/// <summary>
	/// 移動範囲を制限した追従カメラ
	/// </summary>
	public class MapCameraPositionLimitedBehaviour : MapCameraDefaultBehaviour {
		[SerializeField]
		Vector3 max_position_ = Vector3.zero;
		[SerializeField]
		Vector3 min_position_ = Vector3.zero;

		public Vector3 max_position {
			get { return max_position_; }
		}

		public Vector3 min_position {
			get { return min_position_; }
		}

		protected override Vector3 GetCameraPosition(Vector3 target_position) {
			Vector3 position = base.GetCameraPosition(target_position);
			// Example: min (0,0,0), max (10,5,10) and computed (12,3,-1) give (10,3,0). With both
			// limits at their zero defaults, the camera is pinned at the origin.
			return new Vector3(Mathf.Clamp(position.x, min_position_.x, max_position_.x),
			                   Mathf.Clamp(position.y, min_position_.y, max_position_.y),
			                   Mathf.Clamp(position.z, min_position_.z, max_position_.z));
		}
	}
}
