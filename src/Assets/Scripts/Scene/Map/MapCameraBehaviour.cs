/*
 * Base class for map cameras. A subclass passes the point it looks at to UpdateObstructures, which
 * hides each listed obstructure that lies between the camera and that point and shows the rest
 * again. Disabling the camera makes all of them visible, so none stay hidden.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Scene.Map {
	/// <summary>
	/// マップカメラの動作の基底
	/// </summary>
	public class MapCameraBehaviour : MonoBehaviour {
		// MapCameraDefaultSetting の回転を使うか
		public bool use_default_rotation = false;
		// カメラ遮蔽物
		public List<MapCameraObstructureBase> obstructure_list = new List<MapCameraObstructureBase>();

		// カメラと注視点の間にある遮蔽物を隠し、外れたものを戻す
		protected void UpdateObstructures(Vector3 target_position) {
			Vector3 camera_position = transform.position;
			foreach (MapCameraObstructureBase obstructure in obstructure_list) {
				obstructure.SetVisible(!obstructure.IsObstructing(camera_position, target_position));
			}
		}

		protected virtual void OnDisable() {
			foreach (MapCameraObstructureBase obstructure in obstructure_list) {
				obstructure.SetVisible(true);
			}
		}
	}
}
