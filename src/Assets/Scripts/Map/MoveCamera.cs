/*
 * Performs scripted moves of the main camera: it moves toward a target, turns to face a target and
 * changes field of view, each tweened by iTween or applied at once when the time is 0 or less. The
 * first move of each kind records the camera's original value. The matching GoBack method returns
 * to it and forgets the record, so the next move records afresh. Completion callbacks clear the
 * moving flags that IsMoving reports. EnabledMoveCamera sets the static main_camera_ before adding
 * or fetching the component, which Awake and every move depend on.
 */
using UnityEngine;
using Scene.Map;

public class MoveCamera : MonoBehaviour
{
	// カメラ移動動作ごとのイージングタイプ
	private const iTween.EaseType move_ease_type_ = iTween.EaseType.easeOutCubic;
	private const iTween.EaseType rotate_ease_type_ = iTween.EaseType.easeOutCubic;
	private const iTween.EaseType zoom_ease_type_ = iTween.EaseType.easeOutQuart;
	
	/// <summary>
	/// Shared by all instances. EnabledMoveCamera compares it with Camera.main to notice a camera
	/// change.
	/// </summary>
	private static Camera main_camera_ = null;
	
	/// <summary>
	/// The follow behaviour that the follow methods toggle or retarget. OnEnable fetches it only
	/// while it is still null.
	/// </summary>
	private MapCameraDefaultBehaviour camera_behaviour_;
	private Transform camera_transform_;
	/// <summary>
	/// Meaningful only while the matching init_original flag is true.
	/// </summary>
	private Vector3 original_position_ = new Vector3(0.0f, 0.0f, 0.0f);
	private Vector3 original_angles_ = new Vector3(0.0f, 0.0f, 0.0f);
	private float original_fov_;
	private bool init_original_pos_;
	private bool init_original_rot_;
	private bool init_original_fov_;
	/// <summary>
	/// Set when a tween starts and cleared by that tween's oncomplete. An instant move never sets
	/// them.
	/// </summary>
	private bool moving_pos_;
	private bool moving_rot_;
	private bool moving_fov_;
	
	/// <summary>
	/// Forgets the recorded originals without restoring the camera, clears the moving flags and
	/// disables the component.
	/// </summary>
	public void Disabled()
	{
		init_original_pos_ = false;
		init_original_rot_ = false;
		init_original_fov_ = false;
		moving_pos_ = false;
		moving_rot_ = false;
		moving_fov_ = false;
		
		enabled = false;
	}
	// 追従再開
	public void EnabledFollow()
	{
		if (camera_behaviour_ != null) {
			camera_behaviour_.enabled = true;
		}
	}
	// 追従停止
	public void DisabledFollow()
	{
		if (camera_behaviour_ != null) {
			camera_behaviour_.enabled = false;
		}
	}
		
	public void Shake(float power, float time)
	{
		// Shares moving_pos_ with the position tweens, so IsMoving stays true until the shake
		// completes.
		iTween.ShakePosition(camera_transform_.gameObject, iTween.Hash(
			"x", power,
			"y", power,
			"loopType", iTween.LoopType.none,
			"oncomplete", (System.Action)(() => {
				OnCompletePos();
			}),
			"time", time));
		
		moving_pos_ = true;
	}
	
	public void GoToTargetPositon(GameObject target_obj, float time, float adjust_y)
	{
		// カメラの初期位置を保存
		if (!init_original_pos_)
		{
			original_position_ = camera_transform_.position;
			init_original_pos_ = true;
		}
		
		// 目的の位置を算出
		Transform target_transform = target_obj.transform;
		Vector3 target_position = target_transform.position;
		// カメラ移動制限のコンポーネント取得
		MapCameraPositionLimitedBehaviour limited_behaviour = null;
		limited_behaviour = main_camera_.GetComponent<MapCameraPositionLimitedBehaviour>();
		// The target is backed off along the camera's current forward by camera_distance, so it
		// ends up that far in front of the camera. Each axis is then limited by GetValueLimited.
		if (limited_behaviour != null) {
			// カメラと被写体の距離を利用して、目的を位置を修正
			target_position += camera_transform_.forward * (-limited_behaviour.camera_distance);
			
			Vector3 limit_max = limited_behaviour.max_position;
			Vector3 limit_min = limited_behaviour.min_position;
			
			target_position.x = GetValueLimited(target_position.x, limit_min.x, limit_max.x);
			target_position.y = GetValueLimited(target_position.y, limit_min.y, limit_max.y);
			target_position.z = GetValueLimited(target_position.z, limit_min.z, limit_max.z);
		}
		else {
			// カメラ移動制限のコンポーネントが無い場合は、普通の位置を利用して、目的を位置を修正
			MapCameraDefaultBehaviour default_behaviour = null;
			default_behaviour = main_camera_.GetComponent<MapCameraDefaultBehaviour>();
			if (default_behaviour != null) {
				target_position += camera_transform_.forward * (-default_behaviour.camera_distance);
			}
			else {
				// Used when the camera has no distance component; the backoff is 3 units.
				target_position += camera_transform_.forward * (-3.0f);
			}
		}
		
		// Applied after limiting, so the vertical offset can take y past the limit.
		target_position.y += adjust_y;
		
		// 補間時間が0以上だったら、補間付きで目的の位置へ移動させる
		// そうじゃなかったら、補間なしで目的の位置へ移動させる
		if (time > 0.0f)
		{
			iTween.MoveTo(camera_transform_.gameObject, iTween.Hash(
				"easeType", move_ease_type_,
				"x", target_position.x,
				"y", target_position.y,
				"z", target_position.z,
				"loopType", iTween.LoopType.none,
				"oncomplete", (System.Action)(() => {
					OnCompletePos();
				}),
				"time", time));
			
			moving_pos_ = true;
		}
		else
		{
			camera_transform_.position = target_position;
		}
	}
	
	public void GoToTargetRotation(GameObject target_obj, float time)
	{
		// カメラの初期回転を保存
		if (!init_original_rot_)
		{
			original_angles_ = camera_transform_.rotation.eulerAngles;
			init_original_rot_ = true;
		}
		
		// 目的の位置を算出
		Transform target_transform = target_obj.transform;
		// The look direction uses the camera's position at call time. Lowering the Euler x by 1
		// pitches the view up by one degree.
		Quaternion target_angles = Quaternion.LookRotation(target_transform.position - camera_transform_.position);
		Vector3 target_eulerAngles = target_angles.eulerAngles;   
		target_eulerAngles.x -= 1;                                               
		
		if (time > 0.0f)
		{
			iTween.RotateTo(camera_transform_.gameObject, iTween.Hash(
				"easeType", rotate_ease_type_,
				"x", target_eulerAngles.x,
				"y", target_eulerAngles.y,
				"z", target_eulerAngles.z,
				"loopType", iTween.LoopType.none,
				"oncomplete", (System.Action)(() => {
					OnCompleteRot();
				}),
				"time", time));
			
			moving_rot_ = true;
		}
		else
		{
			camera_transform_.rotation = Quaternion.Euler(target_eulerAngles);
		}
	}
	
	public void GoToZoom(float target, float time)
	{
		// カメラの初期ズームを保存
		if (!init_original_fov_)
		{
			original_fov_ = main_camera_.fieldOfView;
			init_original_fov_ = true;
		}
		
		if (time > 0.0f)
		{
			// The tween is attached to the camera object, and onupdate writes each interpolated
			// value into fieldOfView.
			iTween.ValueTo(camera_transform_.gameObject, iTween.Hash(
				"easeType", zoom_ease_type_,
				"from", main_camera_.fieldOfView,
				"to", target,
				"loopType", iTween.LoopType.none,
				"onupdate", (System.Action<float>)((fov) => {
					main_camera_.fieldOfView = fov;
		        }),
				"oncomplete", (System.Action)(() => {
					OnCompleteZom();
				}),
				"time", time));
			
			moving_fov_ = true;
		}
		else
		{
			main_camera_.fieldOfView = target;
		}
	}
	
	public void GoBackToOriginalPositon(float time)
	{
		// Does nothing when no original is recorded. The flag is cleared at once, even while the
		// return tween is still running.
		if (init_original_pos_)
		{
			if (time > 0.0f)
			{
				iTween.MoveTo(camera_transform_.gameObject, iTween.Hash(
					"easeType", move_ease_type_,
					"x", original_position_.x,
					"y", original_position_.y,
					"z", original_position_.z,
					"loopType", iTween.LoopType.none,
					"oncomplete", (System.Action)(() => {
						OnCompletePos();
					}),
					"time", time));
				
				moving_pos_ = true;
			}
			else
			{
				camera_transform_.position = original_position_;
			}
			
			init_original_pos_ = false;
		}
	}
	
	public void GoBackToOriginalRotation(float time)
	{
		if (init_original_rot_)
		{
			if (time > 0.0f)
			{
				iTween.RotateTo(camera_transform_.gameObject, iTween.Hash(
					"easeType", rotate_ease_type_,
					"x", original_angles_.x,
					"y", original_angles_.y,
					"z", original_angles_.z,
					"loopType", iTween.LoopType.none,
					"oncomplete", (System.Action)(() => {
						OnCompleteRot();
					}),
					"time", time));
				
				moving_rot_ = true;
			}
			else
			{
				camera_transform_.rotation = Quaternion.Euler(original_angles_);
			}
			
			init_original_rot_ = false;
		}
	}
	
	public void GoBackToZoom(float time)
	{
		if (init_original_fov_)
		{
			if (time > 0.0f)
			{
				iTween.ValueTo(camera_transform_.gameObject, iTween.Hash(
					"easeType", zoom_ease_type_,
					"from", main_camera_.fieldOfView,
					"to", original_fov_,
					"loopType", iTween.LoopType.none,
					"onupdate", (System.Action<float>)((fov) => {
						main_camera_.fieldOfView = fov;
		        	}),
					"oncomplete", (System.Action)(() => {
						OnCompleteZom();
					}),
					"time", time));
				
				moving_fov_ = true;
			}
			else
			{
				main_camera_.fieldOfView = original_fov_;
			}
			
			init_original_fov_ = false;
		}
	}
	
	//カメラ追尾のターゲット設定
	public void SetFollowTarget(GameObject target_obj)
	{
		if (camera_behaviour_ != null) {
			camera_behaviour_.SetTargetObject(target_obj);
		}
	}
	
	//カメラ追尾のターゲットをメインキャラに戻す
	public void ResetFollowTarget()
	{
		if (camera_behaviour_ != null) {
			// Retargets the follow behaviour to the map's player character.
			camera_behaviour_.SetTargetObject(MapSystem.Instance().player_character.gameObject);
		}
	}

	
	public bool IsMoving()
	{
		return moving_pos_ || moving_rot_ || moving_fov_;
	}
	
	private void OnCompletePos()
	{
		moving_pos_ = false;
	}
	
	private void OnCompleteRot()
	{
		moving_rot_ = false;
	}
	
	private void OnCompleteZom()
	{
		moving_fov_ = false;
	}
	
	// カメラの移動制限補間値
	// 目的値の符号が正と負（+/-）で、取得する補間値を変えることでカメラの目的値の移動方向を適正化
	private float GetValueLimited(float target, float limit_min, float limit_max)
	{
		// Positive targets are capped only by the maximum, other targets only by the minimum. With
		// min -5 and max 10: 12 becomes 10, -8 becomes -5, and 3 stays 3 even if the minimum were
		// 5.
		return target > 0.0f ? Mathf.Min(target, limit_max) : Mathf.Max(target, limit_min); 
	}
	
	
	private void Awake()
	{
		// main_camera_ must already be set. EnabledMoveCamera assigns it before AddComponent,
		// which triggers Awake.
		camera_transform_ = main_camera_.transform;
	}
	
	private void OnEnable()
	{
		if (camera_behaviour_ == null) {
			camera_behaviour_ = main_camera_.GetComponent<MapCameraDefaultBehaviour>();
		}
	}
	
	private void Update()
	{
	}
	
	
	/// <summary>
	/// カメラ移動コンポーネントを取り付ける
	/// (カメラ移動動作時以外は処理負担を軽減したいので)
	/// </summary>
	public static MoveCamera EnabledMoveCamera()
	{
		MoveCamera behaviour = null;
		
		// On first use or after Camera.main changes, the component is fetched or added on the new
		// camera. Otherwise the existing component is fetched, and the result is null if none is
		// present.
		if (main_camera_ == null || !main_camera_.Equals(Camera.main)) {
			main_camera_ = Camera.main;
			behaviour = main_camera_.gameObject.GetComponent<MoveCamera>();
			if (behaviour == null) {
				behaviour = main_camera_.gameObject.AddComponent<MoveCamera>();
			}
		}
		else {
			behaviour = main_camera_.gameObject.GetComponent<MoveCamera>();
		}
		
		// Uses Unity's object truth test, so a missing or destroyed component is skipped and
		// returned as such.
		if (behaviour) {
			behaviour.enabled = true;
		}
		
		return behaviour;
	}
}
