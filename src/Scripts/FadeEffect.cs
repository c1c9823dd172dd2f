/*
 * Extends FadeQuad with slide and shutter transitions, where an opaque quad moves across the
 * screen horizontally or vertically instead of changing alpha. Its QuadPreparation adds five
 * larger child quads under the main quad; they move with it and draw a translucent border during
 * slides and shutters. dir_ tells SetColor which case applies, and the plain alpha fades set it to
 * 0 so the border becomes invisible. Slides and shutters use size_x_ and size_y_ as travel
 * distance, and these values are enlarged while the quad is built.
 */
using UnityEngine;

public class FadeEffect : FadeQuad
{
	//
	// 単体のQuadでは、3種類の効果全てに対応できないので、最大5枚Quadを重ねて縁の太さを表現することで対応する
	//
	QuadVertexColor[] quad_list_;

	/// <summary>
	/// Sign of the movement: 0 for plain fades, otherwise the slide direction or the negated
	/// shutter direction.
	/// </summary>
	int dir_;

	public FadeEffect() : base()
	{
	}

	public override void Fadeout()
	{
		dir_ = 0;
		base.Fadeout();
	}

	public override void Fadein()
	{
		dir_ = 0;
		base.Fadein();
	}

	public void FadeoutSlide(int dir)
	{
		QuadPreparation();

		dir_ = dir;

		// Places the quad size_x_ * dir away, and DelegateFadeoutSlide brings it back to 0. With
		// dir 1 it enters from the positive X side.
		quad_.transform.LocalPositionX(size_x_ * dir);
		quad_.transform.LocalPositionY(0);
		SetState(State.kFadeout, DelegateFadeoutSlide);
		
		using_color_ = color_;
		using_color_.a = 255;

		SetColor(using_color_);
		quad_.gameObject.SetActive(true);
	}

	public void FadeinSlide(int dir)
	{
		QuadPreparation();

		dir_ = dir;

		// The delegate sets X from 0 toward -size_x_ * dir_, so this expects the quad to start
		// centered, as a finished slide fadeout leaves it.
		SetState(State.kFadein, DelegateFadeinSlide);
		
		using_color_ = color_;
		using_color_.a = 255;

		SetColor(using_color_);
		quad_.gameObject.SetActive(true);
	}

	public void FadeoutShutter(int dir)
	{
		QuadPreparation();

		// Negated, so with dir 1 the quad starts at -size_y_ on Y and moves up to 0.
		dir_ = -dir;

		quad_.transform.LocalPositionX(0);
		quad_.transform.LocalPositionY(size_y_ * dir_);
		SetState(State.kFadeout, DelegateFadeoutShutter);
		
		using_color_ = color_;
		using_color_.a = 255;

		SetColor(using_color_);
		quad_.gameObject.SetActive(true);
	}

	public void FadeinShutter(int dir)
	{
		QuadPreparation();

		dir_ = -dir;

		SetState(State.kFadein, DelegateFadeinShutter);
		
		using_color_ = color_;
		using_color_.a = 255;

		SetColor(using_color_);
		quad_.gameObject.SetActive(true);
	}

	protected override void QuadPreparation()
	{
		if (quad_ == null)
		{
			var obj = new GameObject("Quad");
			obj.transform.parent = transform;
			obj.transform.localPosition = new Vector3(0, 0, -9.0f);
			obj.layer = LayerMask.NameToLayer("UI");
			quad_ = QuadVertexColor.AddComponent(obj);
			quad_.size = new Vector2(size_x_, size_y_);

			quad_list_ = new QuadVertexColor[5];

			for (int i = 0; i < quad_list_.Length; ++i)
			{
				var child_obj = new GameObject("Quad");
				child_obj.transform.parent = obj.transform;
				child_obj.transform.localPosition = new Vector3(0, 0, 0);
				child_obj.layer = LayerMask.NameToLayer("UI");
				quad_list_[i] = QuadVertexColor.AddComponent(child_obj);

				// This overwrites size_x_ and size_y_. With the defaults, the borders measure 1024
				// by 608 up to 1280 by 864, and afterwards the fields hold the last size, 1280 by
				// 864. The slide and shutter distances then use those values.
				size_x_ = quad_.size.x + (64 * (i + 1));
				size_y_ = quad_.size.y + (64 * (i + 1));

				quad_list_[i].size = new Vector2(size_x_, size_y_);
			}

			obj.SetActive(false);
		}
	}

	protected override void SetColor(Color32 color)
	{
		base.SetColor(color);

		// Relies on QuadPreparation having created quad_list_; every caller in both classes
		// prepares the quad before coloring it.
		for (int i = 0; i < quad_list_.Length; ++i)
		{
			if (dir_ == 0)
			{
				color.a = 0;
				quad_list_[i].color = color;
			}
			else
			{
				// Border alpha falls from inside out, 96, 80, 64, 48, 32 for i from 0 to 4. It
				// stays fixed during movement, since the slide and shutter delegates never call
				// SetColor.
				float temp = 96 - (i * 16);
				color.a = (byte)temp;
				quad_list_[i].color = color;
			}
		}
	}

	void DelegateFadeoutSlide()
	{
		state_time_ += Time.deltaTime;

		if (state_time_ < fade_time_)
		{
			// Linear travel: with size_x_ 1280, dir_ 1 and half the fade time gone, offset_x is
			// 640 and the quad sits at X 640.
			var offset_x = (size_x_ * (state_time_ / fade_time_)) * dir_;
			quad_.transform.LocalPositionX((size_x_ * dir_) - offset_x);
		}
		else
		{
			quad_.transform.LocalPositionX(0);
			SetState(State.kVisible, null);
		}
	}

	void DelegateFadeinSlide()
	{
		state_time_ += Time.deltaTime;

		if (state_time_ < fade_time_)
		{
			var offset_x = (size_x_ * (state_time_ / fade_time_)) * dir_;
			quad_.transform.LocalPositionX(0 - offset_x);
		}
		else
		{
			// At the end the quad is parked at size_x_ * dir_ and hidden.
			quad_.transform.LocalPositionX(size_x_ * dir_);
			quad_.gameObject.SetActive(false);
			SetState(State.kInvisible, null);
		}
	}

	void DelegateFadeoutShutter()
	{
		state_time_ += Time.deltaTime;

		if (state_time_ < fade_time_)
		{
			// Same linear travel on Y as the slide, using the enlarged size_y_ and the negated
			// direction.
			var offset_y = (size_y_ * (state_time_ / fade_time_)) * dir_;
			quad_.transform.LocalPositionY((size_y_ * dir_) - offset_y);
		}
		else
		{
			quad_.transform.LocalPositionY(0);
			SetState(State.kVisible, null);
		}
	}

	void DelegateFadeinShutter()
	{
		state_time_ += Time.deltaTime;

		if (state_time_ < fade_time_)
		{
			var offset_y = (size_y_ * (state_time_ / fade_time_)) * dir_;
			quad_.transform.LocalPositionY(0 - offset_y);
		}
		else
		{
			quad_.transform.LocalPositionY(size_y_ * dir_);
			quad_.gameObject.SetActive(false);
			SetState(State.kInvisible, null);
		}
	}
}
