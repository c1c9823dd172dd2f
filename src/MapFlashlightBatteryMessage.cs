/*
 * Shows a text message for time_ seconds after each SetMessage call, then deactivates itself. A
 * new call restarts the timer.
 */
using UnityEngine;

namespace Scene.Map {
public class MapFlashlightBatteryMessage : MonoBehaviour {
	private float	timer_;

	[SerializeField]	private tk2dTextMesh	text_;
	[SerializeField]	private float			time_ = 1.0f;

	//	メッセージをセットして、表示
	public void SetMessage( string message ) {
		text_.text = message;
		timer_ = 0.0f;
		gameObject.SetActive( true );
	}

	void Update () {
		timer_ += Time.deltaTime;
		if( timer_ >= time_ ) {
			gameObject.SetActive( false );
		}
	}
}
}
