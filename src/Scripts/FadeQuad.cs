/*
 * Runs a full-screen colored quad through a four-state fade machine. Fadeout and Fadein create the
 * quad on first use and set the state and a per-frame delegate. Update calls that delegate until
 * it reaches kVisible or kInvisible and clears itself. Fadeout raises the quad's alpha from 0 to
 * 255 to cover the screen, and Fadein lowers it from 255 to 0, then hides the quad. Subclasses can
 * replace quad creation and coloring through the virtual QuadPreparation and SetColor.
 */
using UnityEngine;
using System;

public class FadeQuad : MonoBehaviour
{
	public enum State
	{
		kInvisible = 0,
		kFadeout,
		kVisible,
		kFadein,
	}

	protected QuadVertexColor quad_;

	protected Color32 using_color_;

	protected State state_;
	protected System.Action state_delegate_;

	protected float state_time_;

	/// <summary>
	/// Quad size in local units, applied when the quad is first created.
	/// </summary>
	protected float size_x_ = 960.0f;
	protected float size_y_ = 544.0f;

	protected Color32 color_ = Color.black;

	protected float fade_time_ = 0.5f;
	

	public Color32 color
	{
		get { return color_; }
		set { color_ = value; }
	}

	public State state
	{
		get { return state_; }
	}

	public float fade_time
	{
		get { return fade_time_; }
		set { fade_time_ = value; }	
	}

	public float state_time
	{
		get { return state_time_; }
	}

	void Update()
	{
		if (state_delegate_ != null) state_delegate_();
	}

	void OnDestroy()
	{
		quad_ = null;
		state_delegate_ = null;
	}

	public virtual void Fadeout()
	{
		QuadPreparation();

		quad_.transform.LocalPositionX(0);
		quad_.transform.LocalPositionY(0);
		SetState(State.kFadeout, DelegateFadeout);
		
		// Only the RGB of color_ is used; alpha is driven by the fade itself.
		using_color_ = color_;
		using_color_.a = 0;

		SetColor(using_color_);
		quad_.gameObject.SetActive(true);
	}

	public virtual void Fadein()
	{
		QuadPreparation();

		SetState(State.kFadein, DelegateFadein);
		
		using_color_ = color_;
		using_color_.a = 255;

		SetColor(using_color_);
		quad_.gameObject.SetActive(true);
	}

	public bool IsFading()
	{
		// True only mid-transition; kVisible and kInvisible are the resting states.
		return (state_ == State.kFadeout || state == State.kFadein);
	}

	protected virtual void QuadPreparation()
	{
		if (quad_ == null)
		{
			var obj = new GameObject("Quad");
			obj.transform.parent = transform;
			obj.transform.localPosition = new Vector3(0, 0, -9.0f);
			obj.layer = LayerMask.NameToLayer("UI");
			quad_ = QuadVertexColor.AddComponent(obj);
			quad_.size = new Vector2(size_x_, size_y_);
			obj.SetActive(false);
		}
	}

	/// <summary>
	/// Resets state_time_ to zero, so each phase measures its elapsed time from the moment of the
	/// switch.
	/// </summary>
	protected void SetState(State s, Action sd)
	{
		state_ = s;
		state_delegate_ = sd;
		state_time_ = 0;
	}

	protected virtual void SetColor(Color32 color)
	{
		quad_.color = color;
	}

	void DelegateFadeout()
	{
		state_time_ += Time.deltaTime;

		if (state_time_ < fade_time_)
		{
			// Alpha follows elapsed time linearly. With fade_time_ 0.5 and state_time_ 0.25, temp
			// is 127.5 and the byte cast gives 127.
			float temp = 255 * (state_time_ / fade_time_);

			using_color_.a = (byte)temp;

			SetColor(using_color_);
		}
		else
		{
			// The last frame forces alpha to exactly 255, since the ramp stops before reaching it.
			using_color_.a = 255;
			SetColor(using_color_);
			SetState(State.kVisible, null);
		}
	}

	void DelegateFadein()
	{
		state_time_ += Time.deltaTime;
		
		if (state_time_ < fade_time_)
		{
			float temp = 255 * (state_time_ / fade_time_);
			
			using_color_.a = (byte)(255 - temp);
			
			SetColor(using_color_);
		}
		else
		{
			using_color_.a = 0;
			SetColor(using_color_);
			// Deactivated only after alpha reaches 0, so the quad no longer draws once the fade-in
			// is done.
			quad_.gameObject.SetActive(false);
			SetState(State.kInvisible, null);
		}
	}
}
