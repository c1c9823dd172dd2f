/*
 * Animates the loading screen: the now-loading sprite pulses in and out, and the spirit sprite
 * fades in once at a random preset position each time the object is enabled.
 */
using UnityEngine;
using Scene.Map;
using TaldaDor.MkGo.Lua;

namespace Haunted
{
	/// <summary>
	/// ローディング画面
	/// </summary>
	public class Loading : MonoBehaviour
	{
		[SerializeField]
		private tk2dSprite now_loading_;

		[SerializeField]
		private tk2dSprite spirit_;

		[SerializeField]
		private float fade_time_ = 1.0f;

		[SerializeField]
		private float spirit_fade_time_ = 5.0f;

		[SerializeField]
		private Vector3[] spirit_positions_ = new Vector3[0];

		private float fade_timer_;
		private bool fade_in_;

		private float spirit_fade_timer_;

		void Update()
		{
			fade_timer_ += Time.deltaTime;
			if (fade_timer_ >= fade_time_) {
				fade_timer_ = 0.0f;
				fade_in_ = !fade_in_;
			}

			if (spirit_fade_timer_ < spirit_fade_time_) {
				spirit_fade_timer_ += Time.deltaTime;
				if (spirit_fade_timer_ >= spirit_fade_time_)
				{
					spirit_fade_timer_ = spirit_fade_time_;
				}
			}

			UpdateAnimation ();
		}

		public void OnEnable()
		{
			fade_timer_ = 0.0f;
			fade_in_ = false;

			spirit_fade_timer_ = 0.0f;

			// With no positions set, the spirit keeps its current position; the integer
			// Random.Range excludes its upper bound, so every index it returns is valid.
			if (spirit_positions_.Length > 0) {
				spirit_.transform.localPosition = spirit_positions_[Random.Range(0, spirit_positions_.Length)];
			}

			UpdateAnimation ();
		}

		private void UpdateAnimation()
		{
			Color now_loading_color = now_loading_.color;
			float rate = fade_timer_ / fade_time_;
			// With fade_time 1 and fade_timer 0.25, alpha is 0.75 while fading out and 0.25 while
			// fading in; the timer resets each time fade_time elapses, which flips the direction.
			now_loading_color.a = fade_in_ ? rate : 1.0f - rate;
			now_loading_.color = now_loading_color;

			Color spirit_color = spirit_.color;
			spirit_color.a = spirit_fade_timer_ / spirit_fade_time_;
			spirit_.color = spirit_color;
		}
	}
}
