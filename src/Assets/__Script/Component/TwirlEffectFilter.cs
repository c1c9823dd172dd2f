/*
 * Drives a TwirlEffect image effect on the main camera, animating its twist angle linearly in
 * seconds per frame. StartTwirl and EndTwirl lazily attach and configure the effect, then set the
 * state that Update uses to ramp the angle up to a target or back down to zero. The angle reached
 * by StartTwirl is remembered as the starting point for EndTwirl. A single instance is looked up
 * by scene path and cached.
 */
using UnityEngine;


// ねじるエフェクト
public class TwirlEffectFilter : MonoBehaviour
{
  // ステート
  private enum State {
    NONE = -1, // なにもしていない状態
    START = 0, // 開始のねじる
    END,       // 終了のねじる
  }

  private static TwirlEffectFilter instance_ = null;

  private Camera        main_camera_;

  private TwirlEffect   twirl_;

  [SerializeField]
  private Shader        twirl_shader_;

  private float         twirl_angle_cnt_;
  private float         twirl_time_cnt_;
  private float         twirl_time_max_;
  private State         twirl_state_;

  void Start()
  {
    twirl_state_ = State.NONE;
  }
 
  void Update()
  {
    // Nothing happens until StartTwirl or EndTwirl has attached the effect.
    if (twirl_ == null) return;

    if (twirl_state_ == State.START) UpdateStart();
    else if (twirl_state_ == State.END) UpdateEnd();
  }

  /// <summary>
  /// TwirlEffectの準備
  /// </summary>
  private void TwirlPreparation()
  {
    if (twirl_ == null)
    {
      main_camera_ = Camera.main;
      // Reuses a TwirlEffect already on the main camera, or adds one.
      twirl_ = main_camera_.gameObject.GetComponent<TwirlEffect>();
      if (twirl_ == null)
      {
        twirl_ = main_camera_.gameObject.AddComponent<TwirlEffect>();
      }

      twirl_.shader = twirl_shader_;

      // 使用しない状態にしておく
      twirl_.enabled = false;
      // 半径を固定しておく
      twirl_.radius.x = 1.0f;
      twirl_.radius.y = 1.0f;
    }
  }

  /// <summary>
  /// エフェクト開始
  /// ねじれを開始させたい角度とかかる時間を指定する
  /// 時間を0にしたら、その角度になる
  /// </summary>
  public void StartTwirl(float angle, float time)
  {
    TwirlPreparation();

    twirl_.enabled       = true;

    // A time of 0 or less sets the angle at once with no animation, while still keeping the effect
    // enabled.
    if (time <= 0.0f)
    {
      twirl_state_ = State.NONE;
      twirl_angle_cnt_ = angle;
      twirl_.angle = angle;
    }
    else
    {
      twirl_state_         = State.START;
      twirl_angle_cnt_     = angle;
      twirl_time_cnt_      = 0.0f;
      twirl_time_max_      = time;
      twirl_.angle         = 0.0f;
    }
  }

  private void UpdateStart()
  {
    if (twirl_.enabled)
    {
      // フレームの差分を足す
      twirl_time_cnt_ += Time.deltaTime;

      if (twirl_time_cnt_ < twirl_time_max_)
      {
        // Linear ramp from 0: with angle 90 and time 2, after 0.5 s the angle is 22.5.
        twirl_.angle = twirl_angle_cnt_ * twirl_time_cnt_ / twirl_time_max_;
      }
      else
      {
        twirl_.angle    = twirl_angle_cnt_;
        twirl_state_    = State.NONE;
      }
    }
  }
 

  /// <summary>
  /// エフェクト終了
  /// エフェクトを元に戻す
  /// かかる時間を指定することが可能
  /// 時間を入れないと瞬時に終了する
  /// </summary>
  public void EndTwirl(float time)
  {
    TwirlPreparation();

    twirl_.enabled = true;

    twirl_state_       = State.END;
    twirl_time_cnt_    = 0.0f;
    twirl_time_max_    = time;
    // Starts from the last target angle; with time 0 the first Update reaches zero and disables
    // the effect.
    twirl_.angle       = twirl_angle_cnt_;
  }

  /// <summary>
  /// 終了処理
  /// </summary>
  private void UpdateEnd()
  {
    if (twirl_.enabled)
    {
      // フレームの差分を足す
      twirl_time_cnt_ += Time.deltaTime;

      if (twirl_time_cnt_ < twirl_time_max_)
      {
        // Linear ramp down: with angle 90 and time 2, after 0.5 s the angle is 67.5.
        twirl_.angle = twirl_angle_cnt_ - (twirl_angle_cnt_ * twirl_time_cnt_ / twirl_time_max_);
      }
      else
      {
        twirl_.angle = 0.0f;
        twirl_state_ = State.NONE;
        
        // 使用しない状態にしておく
        twirl_.enabled = false;
      }
    }
  }

  /// <summary>
  /// ツイれるを発生させているか
  /// </summary>
  /// <returns>true : ツイれる中</returns>
  public bool IsTwirl()
  {
    // True while a timed ramp is running; an instant StartTwirl leaves the state at NONE.
    return (twirl_state_ != State.NONE);
  }

  /// <summary>
  /// Twirlエフェクトのインスタンスを取得する
  /// </summary>
  public static TwirlEffectFilter EnabledTwirlEffect()
  {
    if (instance_ == null)
    {
      // The first call finds the object by its scene path and caches the component.
      GameObject twirlEffect = GameObject.Find("AdventureSystem/TwirlEffect");

      instance_ = twirlEffect.GetComponent<TwirlEffectFilter>();
    }

    return instance_;
  }
}
