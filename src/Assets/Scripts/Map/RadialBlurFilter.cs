/*
 * Fades a radial blur image effect on the main camera in and out. A singleton is found under the
 * AdventureSystem object. StartRadialBlur and EndRadialBlur first make sure the effect component
 * exists on Camera.main, then set a state that Update turns into a linear ramp of SampleDist and
 * SampleStrength over the given time. IsBlur is true only while a ramp is in progress.
 */
using UnityEngine;

public class RadialBlurFilter : MonoBehaviour
{
	enum State
	{
		/// <summary>
		/// NONE means no ramp is running; the blur can still be enabled at fixed values.
		/// </summary>
		NONE =-1,
		START,
		END,
	}
	
	//---------------------------------------------------------------
	// カメラ確認、生成
	//---------------------------------------------------------------
	private static RadialBlurFilter instance_;
	
	private Camera main_camera_;
	private GD_IE_RadialBlurFilter radial_blur_;
	
	[SerializeField]
	private Shader radiral_blur_shader_;
	
	private float blur_dist_cnt_;
	private float blur_strength_cnt_;
	private float blur_time_cnt_;
	private float blur_time_max_;
	private State blur_state_;
	
	void Start()
	{
		blur_state_ = State.NONE;
	}
	
	void Update()
	{
		if (radial_blur_ == null) {
			return;
		}

		if(blur_state_ == State.NONE) {
			// なし
		}
		else if(blur_state_ == State.START) {
			// 開始
			UpdateStart();
		}
		else if(blur_state_ == State.END) {
			// 終了
			UpdateEnd();
		}
	}
	
	// カメラからフィルター取得、生成
	private void BlurPreparation()
	{
		// Unity reports a destroyed component as null, so after the old camera object is destroyed
		// the filter is fetched or added again on the current Camera.main. It starts disabled
		// until a Start or End call enables it.
		if (radial_blur_ == null) {
			// カメラが変わったら取得し直し
			main_camera_ = Camera.main;
			radial_blur_ = main_camera_.gameObject.GetComponent<GD_IE_RadialBlurFilter>();
			if (radial_blur_ == null) {
				radial_blur_ = main_camera_.gameObject.AddComponent<GD_IE_RadialBlurFilter>();
			}
			radial_blur_.shader = radiral_blur_shader_;
			radial_blur_.enabled = false;
		}
	}
	
	public void StartRadialBlur(float dist, float strength, float time)
	{
		BlurPreparation();
		radial_blur_.enabled = true;
		// A zero or negative time applies the values at once and leaves the blur enabled with no
		// ramp.
		if (time <= 0)
		{
			blur_state_ = State.NONE;
			blur_dist_cnt_ = dist;
			blur_strength_cnt_ = strength;
			radial_blur_.SampleDist = dist;
			radial_blur_.SampleStrength = strength;
		}
		else
		{
			blur_state_ = State.START;
			blur_dist_cnt_ = dist;
			blur_strength_cnt_ = strength;
			blur_time_cnt_ = 0.0f;
			blur_time_max_ = time;
			radial_blur_.SampleDist = 0.0f;
			radial_blur_.SampleStrength = 0.0f;
		}
	}
	
	private void UpdateStart()
	{
		if(radial_blur_.enabled) {
			
			blur_time_cnt_ += Time.deltaTime;
			if(blur_time_cnt_ < blur_time_max_) {
				// Linear ramp: with dist 0.5 and time 2, after 0.5 s SampleDist is 0.125.
				radial_blur_.SampleDist = blur_dist_cnt_ * blur_time_cnt_ / blur_time_max_;
				radial_blur_.SampleStrength = blur_strength_cnt_ * blur_time_cnt_ / blur_time_max_;
			}
			else {
				radial_blur_.SampleDist = blur_dist_cnt_;
				radial_blur_.SampleStrength = blur_strength_cnt_;
				blur_state_ = State.NONE;
			}
		}
	}
	
	/// <summary>
	/// Fades from the targets stored by the last StartRadialBlur. With a time of 0 or less, the
	/// first Update zeroes the values and disables the effect.
	/// </summary>
	public void EndRadialBlur(float time)
	{
		BlurPreparation();
		radial_blur_.enabled = true;
		
		blur_state_ = State.END;
		blur_time_cnt_ = 0.0f;
		blur_time_max_ = time;
		radial_blur_.SampleDist = blur_dist_cnt_;
		radial_blur_.SampleStrength = blur_strength_cnt_;
	}
	
	private void UpdateEnd()
	{
		if(radial_blur_.enabled) {
			
			blur_time_cnt_ += Time.deltaTime;
			if(blur_time_cnt_ < blur_time_max_) {
				// Mirrors the fade-in ramp; only the end of the fade-out disables the effect
				// component.
				radial_blur_.SampleDist = blur_dist_cnt_ - blur_dist_cnt_ * blur_time_cnt_ / blur_time_max_;
				radial_blur_.SampleStrength = blur_strength_cnt_ - blur_strength_cnt_ * blur_time_cnt_ / blur_time_max_;
			}
			else {
				radial_blur_.SampleDist = 0.0f;
				radial_blur_.SampleStrength = 0.0f;
				blur_state_ = State.NONE;
				radial_blur_.enabled = false;
			}
		}
	}
	
	public bool IsBlur()
	{
		return blur_state_ != State.NONE;
	}
	
	/// <summary>
	/// 放射ブラーコンポーネントを取り付ける
	/// (放射ブラー動作時以外は処理負担を軽減したいので)
	/// </summary>
	public static RadialBlurFilter EnabledRadialBlur()
	{
		if(instance_ == null) {
			// The path relies on AdventureSystem.Instance naming its object "AdventureSystem". The
			// result is cached after the first lookup.
			GameObject radial_blur = GameObject.Find("AdventureSystem/RadialBlur");
			instance_ = radial_blur.GetComponent<RadialBlurFilter>();
		}
		return instance_;
	}
}
