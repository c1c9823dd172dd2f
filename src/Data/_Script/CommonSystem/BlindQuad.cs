/*
 * Fades a screen-sized colored quad in over the view and back out again. Blindout or Blindin
 * builds the quad once as an inactive child, then installs a per-frame delegate that Update runs.
 * The delegate ramps alpha over blind_time, then sets the final alpha and clears itself, which
 * ends the fade. After a blindout the quad stays active; after a blindin it is deactivated.
 */
using UnityEngine;

public class BlindQuad : MonoBehaviour
{
	public enum State {
		kInvisible,
		kBlindout,
		kVisible,
		kBlindin,
	};

	QuadVertexColor quad_;
	Color32 color_ = Color.black;
	float blind_alpha_ = 255.0f;
	Color32 using_color_;
	float blind_time_ = 0.5f;

	State state_;
	System.Action state_delegate_;
	float state_time_;

	public Color32 color {
		get { return color_; }
		set { color_ = value; }
	}

	public float blind_alpha
	{
		get { return blind_alpha_; }
		set { blind_alpha_ = value; }
	}

	public State state { get { return state_; } }

	public float blind_time
	{
		get { return blind_time_; }
		set { blind_time_ = value; }
	}

	public float state_time { get { return state_time_; } }

	/// <summary>
	/// Does work only while a fade runs, since both delegates install a null delegate when they
	/// finish.
	/// </summary>
	void Update()
	{
		if (state_delegate_ != null) {
			state_delegate_ ();
		}
	}

	void OnDestroy()
	{
		quad_ = null;
		state_delegate_ = null;
	}

	/// <summary>
	/// ブラインドアウトを行う
	/// </summary>
	public void Blindout()
	{
		QuadPreparation ();
		SetState (State.kBlindout, BlindoutDelegate);
		using_color_ = color_;
		using_color_.a = 0;
		quad_.color = using_color_;
		quad_.gameObject.SetActive (true);
	}

	/// <summary>
	/// ブラインドインを行う
	/// </summary>
	public void Blindin()
	{
		QuadPreparation ();
		SetState (State.kBlindin, BlindinDelegate);
		using_color_ = color_;
		using_color_.a = (byte)blind_alpha_;
		quad_.color = using_color_;
		quad_.gameObject.SetActive (true);
	}

	/// <summary>
	/// ブラインド中かどうか調べる
	/// </summary>
	/// <returns></returns>
	public bool IsBling()
	{
		return state_ == State.kBlindout || state == State.kBlindin;
	}

	/// <summary>
	/// クアッドを作成する
	/// </summary>
	void QuadPreparation()
	{
		if (quad_ == null)
		{
			var obj = new GameObject("Quad");
			obj.transform.parent = this.transform;
			obj.transform.localPosition = new Vector3 (0.0f, 0.0f, -3.0f);
			obj.layer = LayerMask.NameToLayer ("UI");
			quad_ = QuadVertexColor.AddComponent(obj);
			quad_.size = new Vector2 (960.0f, 544.0f);
			obj.SetActive (false);
		}
	}

	/// <summary>
	/// Resetting state_time_ restarts the ramp, so calling Blindout or Blindin mid-fade starts the
	/// new fade from its first alpha.
	/// </summary>
	void SetState(State s, System.Action sd)
	{
		state_ = s;
		state_delegate_ = sd;
		state_time_ = 0.0f;
	}

	/// <summary>
	/// Alpha rises linearly from 0 to blind_alpha; e.g. blind_alpha 255, blind_time 0.5 and
	/// state_time 0.25 give 127.5, stored as 127. With blind_time 0 the first frame goes straight
	/// to the final branch, so no division by zero happens.
	/// </summary>
	void BlindoutDelegate()
	{
		state_time_ += Time.deltaTime;
		if (state_time_ < blind_time_) {
			float alpha = blind_alpha_ * (state_time_ / blind_time_);
			using_color_.a = (byte)alpha;
			quad_.color = using_color_;
		} else {
			using_color_.a = (byte)blind_alpha_;
			quad_.color = using_color_;
			SetState (State.kVisible, null);
		}
	}

	/// <summary>
	/// Mirror of BlindoutDelegate: alpha falls from blind_alpha to 0, e.g. 255 - 127.5 at the
	/// halfway point is stored as 127.
	/// </summary>
	void BlindinDelegate()
	{
		state_time_ += Time.deltaTime;
		if (state_time_ < blind_time_) {
			float alpha = blind_alpha_ * (state_time_ / blind_time_);
			using_color_.a = (byte)(blind_alpha_ - alpha);
			quad_.color = using_color_;
		} else {
			using_color_.a = 0;
			quad_.color = using_color_;
			quad_.gameObject.SetActive (false);
			SetState (State.kInvisible, null);
		}
	}
}
