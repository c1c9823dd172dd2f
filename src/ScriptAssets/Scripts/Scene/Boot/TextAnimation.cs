/*
 * Pulses a tk2d text's alpha: a timer runs back and forth between 0 and time_ seconds, and alpha
 * is interpolated linearly from start_alpha_ at 0 to end_alpha_ at time_.
 */
using UnityEngine;

namespace Scene.Boot {

public class TextAnimation : MonoBehaviour {

    [SerializeField] tk2dTextMesh text_;
    [SerializeField] float time_ = 1.0f;
    [SerializeField] float start_alpha_ = 1.0f;
    [SerializeField] float end_alpha_ = 0.5f;

    private float timer_;
    private bool timer_direction_;

    void Update () {
        if (!timer_direction_) {
            timer_ += Time.deltaTime;
            if (timer_ >= time_) {
                timer_ = time_;
                timer_direction_ = true;
            }
        } else {
            timer_ -= Time.deltaTime;
            if (timer_ <= 0.0f) {
                timer_ = 0.0f;
                timer_direction_ = false;
            }
        }
        Color color = text_.color;
        // time_ must be nonzero; with the defaults 1, 0.5 and time 1, a timer of 0.4 gives 1 +
        // (0.5 - 1) * 0.4 = 0.8.
        color.a = start_alpha_ + (end_alpha_ - start_alpha_) * (timer_ / time_);
        text_.color = color;
    }
}   // TextAnimation.

}   // Scene.Boot.
