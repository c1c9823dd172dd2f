/*
 * Registers itself in MapSystem's camera_obstructure_list on Start and removes itself on destroy.
 * Cameras ask whether it lies within radius_ of the camera-to-target segment and switch its
 * renderers on or off.
 */
using UnityEngine;

namespace Scene.Map {
	/// <summary>
	/// カメラとターゲットの間に入ると隠される遮蔽物
	/// </summary>
	public class MapCameraObstructureBase : MonoBehaviour {
		// 遮蔽判定の半径
		[SerializeField]
		float radius_ = 1.0f;
		MapSystem map_system_;

		protected virtual void Start() {
			map_system_ = MapSystem.Instance();
			map_system_.camera_obstructure_list.Add(this);
		}

		protected virtual void OnDestroy() {
			// map_system_ is still null if the object is destroyed before Start ran, so nothing is
			// removed in that case.
			if (map_system_ != null) {
				map_system_.camera_obstructure_list.Remove(this);
			}
		}

		// カメラからターゲットまでの線分が半径内を通るか
		public virtual bool IsObstructing(Vector3 camera_position, Vector3 target_position) {
			return MathHelper.LineSegmentSqrDistance(transform.position, camera_position, target_position) < radius_ * radius_;
		}

		// 自分と子のレンダラーの表示切り替え
		public void SetVisible(bool visible) {
			// Only renderers are switched; colliders and scripts keep working while the object is
			// hidden.
			if (renderer) renderer.enabled = visible;
			ScriptHelper.EnumerateTransformChildren(transform, (Transform node) => {
				if (node.renderer) node.renderer.enabled = visible;
			});
		}
	}
}
