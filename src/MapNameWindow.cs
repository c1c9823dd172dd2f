/*
 * Slides a stage-name window in from the left, holds it for wait_time_, slides it back out and
 * deactivates it. Initialize must run before StartAnimation: it records the current position as
 * the resting point and sets the hidden point one window width to the left. Without it, both
 * points stay at zero. The coroutine chains two iTween moves and waits for each to finish.
 */
using UnityEngine;
using System.Collections;

namespace Scene.Map {

public class MapNameWindow : MonoBehaviour {
	[SerializeField]	private tk2dSprite		window_;	//	窓
	[SerializeField]	private tk2dTextMesh	text_;		//	ステージ名を表示するメッシュ

	private Vector3 default_position_ = Vector3.zero;	//	通常の位置
	private Vector3 outer_position_ = Vector3.zero;		//	外の位置

	[SerializeField]	private float			in_time_ = 1.0f;				//	入るのにかかる時間
	[SerializeField]	private iTween.EaseType	in_ease_type_ = iTween.EaseType.easeOutExpo;	//	入る動きのスピード種別

	[SerializeField]	private float			wait_time_ = 3.0f;				//	表示しておく時間

	[SerializeField]	private float			out_time_ = 1.0f;				//	出ていくのにかかる時間
	[SerializeField]	private iTween.EaseType	out_ease_type_ = iTween.EaseType.easeOutExpo;	//	出ていく動きのスピード種別


//	初期化
	public void Initialize() {
		//	デフォルトの位置を記録しておく
		default_position_ = transform.position;
		outer_position_ = default_position_;

		//	窓の横幅分、左に移動した状態を外の位置とする
		Bounds bounds = window_.GetBounds();
		// A window 300 units wide resting at x 0 gets a hidden position of x -300.
		outer_position_.x -= bounds.size.x;
	}

	//	ステージ名をセットする
	public void Set( string map_name ) {
		text_.text = map_name;
		// maxChars is set to the name's length before Commit rebuilds the text mesh.
		text_.maxChars = map_name.Length;
		text_.Commit();
	}

	//	アニメーションをスタートする
	public void StartAnimation() {
		// The object is activated before the coroutine starts, since Unity cannot start a
		// coroutine on an inactive object.
		gameObject.SetActive( true );
		StartCoroutine( AnimationCoroutine() );
	}

	private IEnumerator AnimationCoroutine() {
		Transform trans = transform;
		GameObject obj = gameObject;
		trans.position = outer_position_;	//	座標を外の位置に
		iTween.MoveTo( obj, iTween.Hash(
			"position", default_position_, "time", in_time_, "easetype", in_ease_type_
		) );
		yield return StartCoroutine( ScriptHelper.iTweenWaiter.Generate( obj ).Wait() );

		yield return new WaitForSeconds( wait_time_ );

		iTween.MoveTo( obj, iTween.Hash(
			"position", outer_position_, "time", out_time_, "easetype", out_ease_type_
		) );
		yield return StartCoroutine( ScriptHelper.iTweenWaiter.Generate( obj ).Wait() );

		gameObject.SetActive( false );
	}
}

}
