using UnityEngine;

namespace Scene.Map {
	/// <summary>
	/// マップカメラのデフォルト設定
	/// </summary>
	public class MapCameraDefaultSetting : ScriptableObject {
		// カメラの回転 (オイラー角)
		public Vector3 rotation_ = Vector3.zero;
	}
}
