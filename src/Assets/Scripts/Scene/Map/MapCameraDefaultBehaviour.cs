/*
 * Each LateUpdate, places the camera camera_distance_ back from the target along the camera's
 * current forward direction, keeping its rotation, and then updates obstructures. LateUpdate runs
 * after Update, so the target's movement for the frame is already applied. If no target was set by
 * Start, the camera follows MapSystem's player character.
 */
using UnityEngine;

namespace Scene.Map {
	/// <summary>
	/// ターゲットを一定の距離から追従するカメラ (回転はそのまま)
	/// </summary>
	public class MapCameraDefaultBehaviour : MapCameraBehaviour {
		// ターゲットからの距離
		[SerializeField]
		float camera_distance_ = 3.0f;
		// 追従するターゲット
		Transform target_;

		public float camera_distance {
			get { return camera_distance_; }
		}

		public void SetTargetObject(GameObject target) {
			target_ = target.transform;
		}

		protected virtual void Start() {
			if (target_ == null) {
				SetTargetObject(MapSystem.Instance().player_character.gameObject);
			}
		}

		protected virtual void LateUpdate() {
			if (target_ == null) return;
			Vector3 target_position = target_.position;
			transform.position = GetCameraPosition(target_position);
			UpdateObstructures(target_position);
		}

		// ターゲット位置からカメラ位置を求める
		protected virtual Vector3 GetCameraPosition(Vector3 target_position) {
			// Example: forward (0,0,1), distance 3 and target (5,0,5) put the camera at (5,0,2).
			return target_position - transform.forward * camera_distance_;
		}
	}
}
