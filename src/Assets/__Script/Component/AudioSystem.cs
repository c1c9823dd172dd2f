/*
 * Routes all game sound through a tree of AudioGroup volume nodes that each hold
 * AudioSourceWrapper objects, one per AudioSource component. A group's effective volume is its own
 * volume times its parent's, and is pushed down as each source's primary volume; each source
 * multiplies that by its own secondary (fade) volume. AudioSystem is a lazily created,
 * scene-persistent singleton that builds the BGM, system, SE and voice groups and ticks them every
 * frame so fades advance and finished sources are removed. AudioSystemForLua and AudioSourceForLua
 * expose this to Lua scripts as static calls and per-sound handles.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A node in a volume tree that owns a list of sources and child groups; volume changes cascade
/// downward, and Update must be called each frame to advance fades and prune sources.
/// </summary>
public class AudioGroup
{
  /// <summary>
  /// Setting the volume recomputes this node and its whole subtree at once, so there is no
  /// per-frame volume propagation.
  /// </summary>
  public float volume {
    get { return volume_; }
    set { volume_ = value; ClacVolume(); }
  }

  public LinkedList<AudioSourceWrapper> source_list {
    get { return source_list_; }
  }

  /// <summary>
  /// A root group has no parent and multiplies by 1.0, so its effective volume equals its own
  /// volume.
  /// </summary>
  private void ClacVolume()
  {
    float volume = 1.0f;

    if (parent_ != null) {
      volume = parent_.use_volume_;
    }

    CalcVolume(volume);
  }

  /// <summary>
  /// Multiplies the incoming parent value by this node's volume and recurses. For example, parent
  /// 0.8 and own 0.5 give 0.4, which goes to every child as their parent value and to every source
  /// as primary_volume.
  /// </summary>
  private void CalcVolume(float volume)
  {
    use_volume_ = volume * volume_;

    for (LinkedListNode<AudioGroup> node = children_.First;
         node != null; node = node.Next) {
      node.Value.CalcVolume(use_volume_);
    }

    for (LinkedListNode<AudioSourceWrapper> node = source_list_.First;
         node != null; node = node.Next) {
      node.Value.primary_volume = use_volume_;
    }
  }

  // 子要素を追加する
  public void AddChild(AudioGroup group)
  {
    // Detaching first keeps a group in at most one parent's child list; re-adding to the same
    // parent removes it and appends it at the end.
    group.LeaveParent();
    group.parent_ = this;
    children_.AddLast(group);
  }

  // 子要素を削除する
  public void RemoveChild(AudioGroup group)
  {
    // Only acts when this group really is the parent, so a stray call cannot unlink a group from
    // some other parent.
    if (group.parent_ == this) {
      group.parent_ = null;
      children_.Remove(group);
    }
  }

  // 子要素をすべて削除する
  public void RemoveAllChildren()
  {
    while (children_.First != null) {
      children_.First.Value.parent_ = null;
      children_.RemoveFirst();
    }
  }

  // 親要素から抜ける
  public void LeaveParent()
  {
    if (parent_ != null) {
      parent_.RemoveChild(this);
    }
  }

  // AudioSource：新しくインスタンスを作る
  public AudioSourceWrapper NewSource(GameObject obj, bool destroy_on_stop)
  {
    // The new source starts at this group's current effective volume; later volume changes reach
    // it through CalcVolume.
    AudioSourceWrapper asw = AudioSourceWrapper.Create(obj, destroy_on_stop);

    asw.primary_volume = use_volume_;
    source_list_.AddLast(asw);

    return asw;
  }

  // 再生中であるか
  public bool IsPlaying()
  {
    for (LinkedListNode<AudioSourceWrapper> node = source_list_.First;
         node != null; node = node.Next) {
      if (node.Value.is_playing) return true;
    }

    return false;
  }

  // 子要素も含めて再生中であるか
  public bool IsPlayingChildren()
  {
    // Depth-first: this group's own sources are checked before any descendant's.
    if (IsPlaying()) return true;

    for (LinkedListNode<AudioGroup> node = children_.First;
         node != null; node = node.Next) {
      if (node.Value.IsPlayingChildren()) return true;
    }

    return false;
  }

  // この要素に属するすべてのグループを再生する
  public void Play()
  {
    for (LinkedListNode<AudioSourceWrapper> node = source_list_.First;
         node != null; node = node.Next) {
      node.Value.Play();
    }
  }

  // 指定した要素を再生する：フェード付き
  public void Play(float fade_time, float volume)
  {
    // The group takes fade time first, while the wrapper takes volume first, so the arguments are
    // swapped on purpose here.
    for (LinkedListNode<AudioSourceWrapper> node = source_list_.First;
         node != null; node = node.Next) {
      node.Value.Play(volume, fade_time);
    }
  }

  // この要素に属するすべてのグループを停止する
  public void Stop()
  {
    for (LinkedListNode<AudioSourceWrapper> node = source_list_.First;
         node != null; node = node.Next) {
      node.Value.Stop();
    }
  }

  // この要素に属するすべてのグループを停止する：フェードアウト付き
  public void Stop(float fade_time)
  {
    for (LinkedListNode<AudioSourceWrapper> node = source_list_.First;
         node != null; node = node.Next) {
      node.Value.Stop(fade_time);
    }
  }

  // この要素に属するすべてのグループをポーズする
  public void Pause()
  {
    for (LinkedListNode<AudioSourceWrapper> node = source_list_.First;
         node != null; node = node.Next) {
      node.Value.Pause();
    }
  }

  // この要素に属するすべてのグループをポーズする：フェードアウト付き
  public void Pause(float fade_time)
  {
    for (LinkedListNode<AudioSourceWrapper> node = source_list_.First;
         node != null; node = node.Next) {
      node.Value.Pause(fade_time);
    }
  }

  // 停止前の再生状態を回復する
  public void Resume()
  {
    for (LinkedListNode<AudioSourceWrapper> node = source_list_.First;
         node != null; node = node.Next) {
      node.Value.Resume();
    }
  }

  // 停止前の再生状態・音量を回復する
  public void Resume(float fade_time, float volume)
  {
    for (LinkedListNode<AudioSourceWrapper> node = source_list_.First;
         node != null; node = node.Next) {
      node.Value.Resume(fade_time, volume);
    }
  }

  // この要素に属するすべてのグループをフェードさせる
  public void Fade(float source, float destination,
                   float time, System.Action fade_end_action)
  {
    for (LinkedListNode<AudioSourceWrapper> node = source_list_.First;
         node != null; node = node.Next) {
      node.Value.Fade(source, destination, time, fade_end_action);
    }
  }

  // この要素に属するすべてのグループをフェードさせる
  public void FadeTo(float volume, float time, System.Action fade_end_action)
  {
    for (LinkedListNode<AudioSourceWrapper> node = source_list_.First;
         node != null; node = node.Next) {
      node.Value.FadeTo(volume, time, fade_end_action);
    }
  }

  // 毎フレームの処理
  public void Update()
  {
    // 子要素の更新
    for (LinkedListNode<AudioGroup> node = children_.First;
         node != null; node = node.Next) {
      node.Value.Update();
    }

    // AudioSourceの更新
    LinkedListNode<AudioSourceWrapper> source_node = source_list_.First;

    while (source_node != null) {
      // The next node is saved before updating, because Update may call Stop, which with
      // destroy_on_stop nulls audio_source; the current node can then be removed without breaking
      // the walk. Sources created with destroy_on_stop false keep their component and stay listed.
      LinkedListNode<AudioSourceWrapper> tmp_node = source_node;
      source_node = source_node.Next;

      tmp_node.Value.Update();

      // インスタンスが作られていなければ、リストから削除
      if (tmp_node.Value.audio_source == null) {
        source_list_.Remove(tmp_node);
      }
    }
  }

  //-- メンバー変数

  // 親要素
  private AudioGroup parent_;

  // 子要素
  private LinkedList<AudioGroup> children_
    = new LinkedList<AudioGroup>();

  // 管理しているAudioSource
  private LinkedList<AudioSourceWrapper> source_list_
    = new LinkedList<AudioSourceWrapper>();

  // 最終的な音量
  private float use_volume_ = 1.0f;

  // この要素の音量
  private float volume_ = 1.0f;
}


/// <summary>
/// Wraps one AudioSource with play/pause state and a timed fade. The final AudioSource volume is
/// primary (group) times secondary (fade or manual) volume.
/// </summary>
public class AudioSourceWrapper
{
  //-- プロパティ

  public float primary_volume {
    get { return primary_volume_; }
    // Values are clamped to 0..1, so 1.5 becomes 1.0, and the AudioSource volume is refreshed
    // immediately.
    set { primary_volume_ = Mathf.Clamp01(value); UpdateVolume(); }
  }

  public float secondary_volume {
    get { return secondary_volume_; }
    set { secondary_volume_ = Mathf.Clamp01(value); UpdateVolume(); }
  }

  public AudioSource audio_source {
    get { return audio_source_; }
    set { audio_source_ = value; }
  }

  public bool is_playing {
    // False once the component is gone, even if the internal flag was left set.
    get { return (audio_source_ != null) && is_playing_; }
  }

  public bool is_pausing {
    get { return (audio_source_ != null) && is_pausing_; }
  }

  public bool is_fading {
    // fade_timer_ reaches zero or below when a fade completes, so this turns false then.
    get { return (audio_source_ != null) && is_playing && (fade_timer_ > 0); }
  }

  //-- 公開メソッド

  // クリップ（音声ファイル）を設定する
  public void SetClip(AudioClip audio_clip)
  {
    audio_source_.clip = audio_clip;
  }

  // 再生する
  public void Play()
  {
    // With no clip nothing starts and is_playing_ stays false, but a pause state is still cleared.
    if (audio_source_ != null && audio_source_.clip != null) {
      is_playing_ = true;
      audio_source_.Play();
    }

    is_pausing_ = false;
  }

  public void Play(float volume, float fade_time)
  {
    if (fade_time > 0) {
      FadeTo(volume, fade_time, null);
    }

    // The fade is set up before starting, so playback begins at the fade's start volume. With
    // fade_time 0 the current secondary volume is kept.
    Play();
  }

  public void Play(float source_volume, float destination_volume, float fade_time)
  {
    if (fade_time > 0) {
      Fade(source_volume, destination_volume, fade_time, null);
    }

    Play();
  }
  

  // 停止する
  public void Stop()
  {
    if (audio_source_ != null) {
      audio_source_.Stop();

      if (destroy_on_stop_) {
        // Destroys only the AudioSource component, not its GameObject; the null reference lets the
        // owning group drop this wrapper on its next Update.
        GameObject.Destroy(audio_source_);
        audio_source_ = null;
      }
    }

    is_playing_ = false;
    is_pausing_ = false;
  }

  public void Stop(float fade_time)
  {
    if (fade_time > 0) {
      // The method group converts to a delegate on this instance, so equal delegates mean a
      // fade-out ending in Stop is already running and is not restarted from the current volume.
      if (fade_end_action_ != Stop) {
        FadeTo(0.0f, fade_time, Stop);
      }
    }
    else {
      Stop();
    }
  }

  // 一時停止する
  public void Pause()
  {
    if (audio_source_ != null) {
      audio_source_.Pause();
      is_pausing_ = true;
    }
  }

  public void Pause(float fade_time)
  {
    if (fade_time > 0) {
      // Same guard as Stop: a fade-out that already ends in Pause is left running.
      if (fade_end_action_ != Pause) {
        FadeTo(0.0f, fade_time, Pause);
      }
    }
    else {
      Pause();
    }
  }

  // 一時停止前の状態を回復する
  public void Resume()
  {
    // Does nothing unless paused or a pause fade-out is pending; Play then clears the paused flag.
    if (CanResume()) {
      Play();
    }
  }

  public void Resume(float fade_time, float volume)
  {
    // Going through Play(volume, fade_time) replaces fade_end_action_, so a still-running fade
    // toward Pause is cancelled and becomes a fade toward the given volume.
    if (CanResume()) {
      Play(volume, fade_time);
    }
  }

  private bool CanResume()
  {
    // 一時停止の最中？
    if (is_pausing_) return true;         

    // フェードアウト中に一時停止された？
    if (fade_end_action_ == Pause) return true;

    return false;
  }

  // フェードする
  // ソースとディスティネーションのボリュームを指定する
  // fade_end_actionは最後のフレームで呼ばれるメソッド
  public void Fade(float source, float destination,
                   float time, System.Action fade_end_action)
  {
    fade_time_           = time;
    fade_timer_          = fade_time_;
    fade_destination_volume_  = destination;
    // Stores the signed span from destination to source, which Update scales by the remaining time
    // fraction.
    fade_volume_         = (source - destination);
    fade_end_action_     = fade_end_action;

    // FadeTo関数との整合性を図るもの
    // ソースの値をintensityに入れておく
    secondary_volume     = source;
    
    UpdateVolume();
  }

  // フェードする
  // ディスティネーションのボリュームのみ指定する
  // ソースには現在のintensityを入れてくれる
  public void FadeTo(float volume, float time, System.Action fade_end_action)
  {
    // Starting from the current secondary volume makes back-to-back fades continuous instead of
    // jumping.
    Fade(secondary_volume_, volume, time, fade_end_action);
  }

  // 毎フレームの処理
  public void Update()
  {
    // クリップや音源が消えた？
    if (audio_source_ == null) Stop();
    // Stop runs every frame while the component is missing; it only resets the flags then.
    if (audio_source_ != null && audio_source_.clip == null) Stop();

    // Below this point a component and clip are present. A non-looping source counts as ended at
    // its last sample, and a source at sample 0 that is not playing counts as ended.
    if (!is_playing_) return;
    
    // 再生が終わった？
    bool is_end = false;

    // ループしない音源が再生し終わった？
    if (!audio_source_.loop && audio_source_.timeSamples >= audio_source_.clip.samples) {
      is_end = true;
    }
      
    // 停止した再生ソースが再開した？もしくは再生できないクリップ？
    if (audio_source_.timeSamples <= 0 && !audio_source_.isPlaying) {
      is_end = true;
    }

    if (is_end) {
      Stop();
      return;
    }

    // フェードが有効？
    if (fade_time_ > 0) {
      // タイマーを減算
      fade_timer_ -= Time.deltaTime;

      // Linear interpolation by remaining time. With source 0.3, destination 1.0 and time 0.5,
      // after 0.25 s the timer is 0.25, giving 1.0 + (-0.7 × 0.5) = 0.65.
      if (fade_timer_ > 0) {
        // 減算処理
        secondary_volume = fade_destination_volume_ + fade_volume_ * (fade_timer_ / fade_time_);
      }
      else {
        // 減算処理が終わった
        secondary_volume = fade_destination_volume_;
        fade_time_       = 0;

        // フェード完了イベントを呼び出す
        if (fade_end_action_ != null) {
          // Runs while fade_end_action_ is still set and clears it afterwards, so a Pause callback
          // leaves only is_pausing_ for CanResume.
          fade_end_action_();
        }

        fade_end_action_ = null;
      }
    }
  }

  // アタッチ先の ゲームオブジェクト に AudioSource を新規に追加
  public static AudioSourceWrapper Create(GameObject obj, bool destroy_on_stop)
  {
    // Each call adds a new AudioSource component to the given object, so several wrappers can
    // share one GameObject.
    return new AudioSourceWrapper {
      audio_source_ = obj.AddComponent<AudioSource>(),
      destroy_on_stop_ = destroy_on_stop
    };
  }

  //-- 非公開メソッド

  // プライマリのボリュームを更新する
  private void UpdateVolume()
  {
    if (audio_source_ != null) {
      // Example: primary 0.8 and secondary 0.65 give an AudioSource volume of 0.52.
      audio_source_.volume = primary_volume_ * secondary_volume_;
    }
  }

  //-- メンバー変数

  private float primary_volume_ = 1.0f;

  private float secondary_volume_ = 1.0f;

  private AudioSource audio_source_;

  private bool destroy_on_stop_;

  private bool is_playing_;

  private bool is_pausing_;

  private float fade_time_;

  /// <summary>
  /// Counts down from fade_time_ in seconds; fade_time_ is reset to 0 when the fade ends, which
  /// switches fading off in Update.
  /// </summary>
  private float fade_timer_;

  private float fade_destination_volume_;

  private float fade_volume_;

  private System.Action fade_end_action_;
}

// System関数：ゲーム本編でBGM・SEを鳴らすのに使用する
public class AudioSystem : MonoBehaviour
{
  /// <summary>
  /// The integer setting is stored in common_.system_data and also converted to a 0..1 group
  /// volume.
  /// </summary>
  public int bgm_volume
  {
    get { return common_.system_data.bgm_volume; }
    // Float division by kMaxVolume: 80 becomes 0.8 and is applied to the BGM group tree.
    set { common_.system_data.bgm_volume = value; real_bgm_volume = (float)value / kMaxVolume; }
  }

  public int system_volume
  {
    get { return common_.system_data.system_volume; }
    set { common_.system_data.system_volume = value; real_system_volume = (float)value / kMaxVolume; }
  }

  public int se_volume
  {
    get { return common_.system_data.se_volume; }
    set { common_.system_data.se_volume = value; real_se_volume = (float)value / kMaxVolume; }
  }

  public int voice_volume
  {
    get { return common_.system_data.voice_volume; }
    set { common_.system_data.voice_volume = value; real_voice_volume = (float)value / kMaxVolume; }
  }

  public float real_bgm_volume {
    // Returns the group's own volume, not the effective value after multiplying by parents.
    get { return bgm_group_.volume; }
    set { SetBgmVolume(value); }
  }

  public float real_system_volume {
    get { return system_group_.volume; }
    set { SetSystemVolume(value); }
  }

  public float real_se_volume {
    get { return se_group_.volume; }
    set { SetSeVolume(value); }
  }

  public float real_voice_volume {
    get { return voice_group_.volume; }
    set { SetVoiceVolume(value); }
  }

  /// <summary>
  /// Set only by Instance(); a non-null value means Initialize has run.
  /// </summary>
  private static AudioSystem instance_ = null;

  /// <summary>
  /// kMax is the number of entries and sizes system_clip_; each other value indexes that array.
  /// </summary>
  public enum SystemClip
  {
    kDecide,
    kCancel,
    kCursor,
    kMessage,
    kSystemMenu,
    kPressStart,

    kMax,
  }

  // BGMを再生する
  public AudioSourceWrapper PlayBgm(AudioClip clip)
  {
    return PlayBgm(clip, true);
  }

  public AudioSourceWrapper PlayBgm(AudioClip clip, bool loop)
  {
    return PlayBgm(clip, loop, kBgmFadeTime);
  }

  public AudioSourceWrapper PlayBgm(AudioClip clip, bool loop, float fade_time)
  {
    // Any current BGM fades out and destroys itself while the new one fades in, giving a crossfade
    // over the same time.
    StopBgm(fade_time);

    AudioSourceWrapper asw = bgm_secondary_group_.NewSource(this.gameObject, true);
    asw.audio_source.loop = loop;
    asw.SetClip(clip);
    // Fades from kBgmFadeVolume up to full secondary volume. With fade_time 0 no fade is set up
    // and the track starts at the current secondary volume of 1.0.
    asw.Play(kBgmFadeVolume, 1.0f, fade_time);

    return asw;
  }

  public AudioSourceWrapper PlayBgm(string path)
  {
    return PlayBgm(path, true);
  }

  public AudioSourceWrapper PlayBgm(string path, bool loop)
  {
    return PlayBgm(path, loop, kBgmFadeTime);
  }

  public AudioSourceWrapper PlayBgm(string path, bool loop, float fade_time)
  {
    StopBgm(fade_time);

    // The path is resolved under Resources as Audio/BGM/<path>.
    path = "BGM/" + path;
    AudioClip clip = (Resources.Load("Audio/" + path)) as AudioClip;
    if (clip == null) {
      Debug.Log(path + " not found.");
    }

    // A missing clip still gets a source; Play then does nothing, and the next Update stops and
    // destroys it, so the group drops it.
    AudioSourceWrapper asw = bgm_secondary_group_.NewSource(this.gameObject, true);
    asw.audio_source.loop = loop;
    asw.SetClip(clip);
    asw.Play(kBgmFadeVolume, 1.0f, fade_time);

    return asw;
  }

  public bool CheckPlayBgm(string name)
  {
    // The first source in list order whose clip name matches decides the result, even if it is
    // fading out.
    foreach (AudioSourceWrapper asw in bgm_secondary_group_.source_list) {
      if (asw.audio_source != null && asw.audio_source.clip != null
          && asw.audio_source.clip.name == name) {
        return asw.audio_source.isPlaying;
      }
    }

    return false;
  }


  // BGMを停止する
  public void StopBgm()
  {
    StopBgm(kBgmFadeTime);
  }

  public void StopBgm(float fade_time)
  {
    bgm_secondary_group_.Stop(fade_time);
  }

  // BGMを一時停止する
  public void PauseBgm()
  {
    PauseBgm(kBgmFadeTime);
  }

  public void PauseBgm(float fade_time)
  {
    bgm_secondary_group_.Pause(fade_time);
  }

  // BGMの停止を解除する
  public void ResumeBgm()
  {
    ResumeBgm(kBgmFadeTime);
  }

  public void ResumeBgm(float fade_time)
  {
    // Each BGM source resumes by fading back to full secondary volume.
    bgm_secondary_group_.Resume(fade_time, 1.0f);
  }

  // BGMが再生中であるか
  public bool IsPlayingBgm()
  {
    return bgm_secondary_group_.IsPlayingChildren();
  }

  // システム音を再生する
  public void PlaySystem(SystemClip clip)
  {
    // The reused system source is stopped at once and kept, because it was created with
    // destroy_on_stop false, so a new system sound cuts off the previous one.
    system_source_.Stop(0);
    system_source_.SetClip(system_clip_[(int)clip]);
    system_source_.Play();
  }

  // SEを再生する
  public AudioSourceWrapper PlaySe(string path)
  {
    return PlaySe(path, false);
  }

  public AudioSourceWrapper PlaySe(string path, bool loop)
  {
    return PlaySe(path, loop, this.gameObject);
  }

  public AudioSourceWrapper PlaySeSubtitle(string path, string subtitle)
  {
    AudioSourceWrapper asw = PlaySe(path);
    SetSubTitle(subtitle, asw);
   return asw;
  }

  public AudioSourceWrapper PlaySe(string path, bool loop, GameObject obj)
  {
    path = "SE/" + path;
    AudioClip clip = (Resources.Load("Audio/" + path)) as AudioClip;
    if (clip == null) {
      Debug.Log(path + " not found.");
    }

    // Each SE gets its own self-destroying AudioSource on the given object, so several effects can
    // overlap.
    AudioSourceWrapper asw = se_group_.NewSource(obj, true);
    asw.audio_source.loop = loop;
    asw.SetClip(clip);
    asw.Play();

    return asw;
  }

  // SEを停止する
  public void StopSe()
  {
    se_group_.Stop(0);
  }

  // SEが再生中であるか
  public bool IsPlayingSe()
  {
    return se_group_.IsPlaying();
  }

  // Voiceを再生する
  public AudioSourceWrapper PlayVoice(AudioClip clip)
  {
    // The single voice source is reused, so a new voice cuts off the one already playing.
    StopVoice();

    voice_source_.SetClip(clip);
    voice_source_.Play();

    return voice_source_;
  }

  public AudioSourceWrapper PlayVoice(string path, string subtitle = null)
  {
    StopVoice();

    path = "Voice/" + path;
    AudioClip clip = (Resources.Load("Audio/" + path)) as AudioClip;
    if (clip == null) {
      Debug.Log(path + " not found.");
    }
    // Runs before the clip is set; a null subtitle leaves any text already shown unchanged.
    SetSubTitle(subtitle, voice_source_);

    voice_source_.SetClip(clip);
    voice_source_.Play();

    return voice_source_;
  }

  // Voiceを停止する
  public void StopVoice()
  {
    voice_group_.Stop(0);
  }

  // Voiceが再生中であるか
  public bool IsPlayingVoice()
  {
    return voice_group_.IsPlaying();
  }

  public float getVoicePlayTime()
  {
    // Playback position in seconds of the shared voice source.
    return voice_source_.audio_source.time;
  }

  // BGMやSEなどが止まった時に呼び出す
  // AudioListenerの下にぶら下げると音が止まってしまうため
  public void PreLevelLoad()
  {
    // Detaches from the current parent and zeroes the local transform so the object keeps a
    // neutral pose as a scene root.
    Transform transform = base.transform;

    if (transform.parent != null) {
      transform.parent         = null;
      transform.localPosition  = Vector3.zero;
      transform.localRotation  = Quaternion.identity;
    }
  }

  // レベルロード完了時に呼び出す
  public void PostLevelLoad()
  {
    // BGMやSEの音を聞くための機構を再び末端にくっつける
    AudioListener audio_listener = FindObjectOfType<AudioListener>();

    if (audio_listener != null) {
      // Parenting under the listener with a zero local transform puts these 2D-managed sources at
      // the listener's position.
      base.transform.parent     = audio_listener.transform;
      base.transform.localPosition  = Vector3.zero;
      base.transform.localRotation  = Quaternion.identity;
    }
  }

  /// <summary>
  /// The first call creates, names, persists and initializes the object; every later call returns
  /// the cached component.
  /// </summary>
  public static AudioSystem Instance()
  {
    // インスタンスがない場合
    if (instance_ == null) {
      // AudioSystemのプレハブを読み込む
      // プレハブにはAudioSystemが一つだけついている
      GameObject prefab_obj = Resources.Load("Prefabs/AudioSystem") as GameObject;
      // インスタンスを作る
      GameObject obj = Instantiate(prefab_obj) as GameObject;

      // インスタンスの名前設定
      obj.name = prefab_obj.name;

      // OnLoadで、Sceneが移行しても破棄されないようにする
      DontDestroyOnLoad(obj);

      // プレハブに付けたコンポーネントを取得する
      instance_ = obj.GetComponent<AudioSystem>();
      // 上で実行した処理周りの設定を行う
      // インスタンスやAudioGroup、AudioSourceの設定を行う
      instance_.Initialize();
    }

    // インスタンスを返す
    return instance_;
  }

  //-- 非公開メソッド

  // 字幕表示
  private bool SetSubTitle(string subtitle, AudioSourceWrapper asw)
  {
    // Returns false without side effects when there is no subtitle, no SubtitleText object or no
    // tk2dTextMesh on it.
    if (subtitle == null) return false;

    GameObject go = GameObject.Find("SubtitleText");

    if (go == null) return false;

    tk2dTextMesh text = go.GetComponent<tk2dTextMesh>();

    if (text == null) return false;

   
    // An empty subtitle hides the text and stops tracking; otherwise the text follows the given
    // source, and Update hides it once that source stops.
    if (subtitle.Length == 0) {
      text.renderer.enabled = false;
      showSubtitle = null;
    }
    else {
      text.text = subtitle;
      text.renderer.enabled = true;
      showSubtitle = asw;
    }

    return true;
  }

  // 初期設定
  private void Initialize()
  {
    // The flag tells Start that this component was set up through Instance().
    initialized_ = true;

    // 共通部品を取得する
    common_ = Common.Instance();

    // インスタンス作成
    bgm_group_ = new AudioGroup();
    bgm_secondary_group_ = new AudioGroup();
    // Nesting makes the BGM volume setting scale every BGM source through the secondary group.
    bgm_group_.AddChild(bgm_secondary_group_);
    system_group_ = new AudioGroup();
    se_group_ = new AudioGroup();
    voice_group_ = new AudioGroup();

    // These two sources are created with destroy_on_stop false so Stop keeps them for reuse.
    // Stored volume settings are not applied here; group volumes stay at 1.0 until a volume
    // property is set.
    system_source_ = system_group_.NewSource(this.gameObject, false);
    voice_source_ = voice_group_.NewSource(this.gameObject, false);
  }

  void Start()
  {
    // プレハブとしてアタッチしている場合にはないスクリプトの処理
    if (!initialized_) {
      // Initialize runs inside Instance() before Unity calls Start, so only AudioSystem components
      // created any other way remove themselves here.
      this.enabled = false;
      Destroy(this);
    }
  }
 
  void Update()
  {
    // Ticks every group so fades advance and finished SE and BGM sources are dropped.
    bgm_group_.Update();
    system_group_.Update();
    se_group_.Update();
    voice_group_.Update();

    // Clears the subtitle once the source it belongs to stops, including when that source is
    // destroyed.
    if (showSubtitle != null && !showSubtitle.is_playing) {
      SetSubTitle(string.Empty, null);
    }
  }

  void OnDestroy()
  {
    common_ = null;
  }

  private void SetBgmVolume(float volume)
  {
    bgm_group_.volume = volume;
  }

  private void SetSystemVolume(float volume)
  {
    system_group_.volume = volume;
  }

  private void SetSeVolume(float volume)
  {
    se_group_.volume = volume;
  }

  private void SetVoiceVolume(float volume)
  {
    voice_group_.volume = volume;
  }

  //-- 定数

  // フェード：デフォルト値
  private const float kBgmFadeTime = 0.5f;
  /// <summary>
  /// Start volume for BGM fade-ins, before the fade reaches full secondary volume.
  /// </summary>
  private const float kBgmFadeVolume = 0.3f;

  //-- メンバー変数

  // 初期化されたか？
  private bool initialized_;
  /// <summary>
  /// Scale of the integer volume settings; a setting of 100 maps to full volume 1.0.
  /// </summary>
  int kMaxVolume = 100;
  // 共通部品
  private Common common_;

  // 各グループ
  private AudioGroup bgm_group_;
  private AudioGroup bgm_secondary_group_;

  private AudioGroup system_group_;
  private AudioGroup se_group_;
  private AudioGroup voice_group_;

  // グループに属さないAudioSourceWrapper
  private AudioSourceWrapper system_source_;
  private AudioSourceWrapper voice_source_;
  /// <summary>
  /// The source whose playback keeps the current subtitle visible; null when none is shown.
  /// </summary>
  private AudioSourceWrapper showSubtitle;

  //-- プロパティ：SerializeField

  [SerializeField]
  private AudioClip[] system_clip_ = new AudioClip[(int)SystemClip.kMax];
}

/// <summary>
/// Static Lua-facing entry points that keep only the file-name part of a path before delegating to
/// the AudioSystem singleton.
/// </summary>
public class AudioSystemForLua
{
  // 変数
  static string bgm_name_ = string.Empty;

  // BGMを再生する
  public static void PlayBgm(string file_name, bool loop)
  {
    // Keeps only the text after the last slash, so a/b/song becomes song and loads Audio/BGM/song.
    int seachIndex = file_name.LastIndexOf('/');
    if (seachIndex >= 0) {
      file_name = file_name.Substring(seachIndex + 1);
    }

    // A request for the last requested name is ignored; only StopBgm clears the remembered name,
    // so PauseBgm does not.
    if (bgm_name_.Equals(file_name)) return;

    bgm_name_ = file_name;

    AudioSystem.Instance().PlayBgm(file_name, loop);
  }

  // BGMを停止する
  public static void StopBgm()
  {
    bgm_name_ = string.Empty;
    AudioSystem.Instance().StopBgm();
  }

  // BGMを一時停止する
  public static void PauseBgm()
  {
    AudioSystem.Instance().PauseBgm();
  }

  // BGMの停止を解除する
  public static void ResumeBgm()
  {
    AudioSystem.Instance().ResumeBgm();
  }

  // BGMが始まっているかのチェック
  public static bool CheckPlayBgm(string name)
  {
    return AudioSystem.Instance().CheckPlayBgm(name);
  }

  // システム音を再生する
  public static void PlaySystem(int se)
  {
    // The integer is cast straight to SystemClip and used as an index into system_clip_.
    AudioSystem.Instance().PlaySystem((AudioSystem.SystemClip)se);
  }
  
  // SEを再生する
  // ファイル名と字幕文字を指定
  // 返り値の AudioSourceForLua で fade_time などを調整できる
  [TaldaDor.MkGo.Lua.MkLuaDynamicBind]
  public static int PlaySe(UniLua.ILuaState lua)
  {
    string file_name = lua.ToString(1);
    string subtitle = lua.ToString(2);
    // Clears the Lua stack so the pushed handle is the only return value, matching the returned
    // count of 1.
    lua.SetTop(0);

    LuaBind_AudioSourceForLua.PushInstance(lua,
      new AudioSourceForLua(PlaySeInternal(file_name, subtitle)));

    return 1;
  }

  //ビルド対策で作成
  private static AudioSourceWrapper PlaySeInternal(string file_name, string subtitle = null)
  {
    int seachIndex = file_name.LastIndexOf('/');
    if (seachIndex >= 0) {
      file_name = file_name.Substring(seachIndex + 1);
    }

    // A non-null subtitle goes through PlaySeSubtitle, which also shows the text and ties it to
    // this sound.
    if (subtitle == null) {
      return AudioSystem.Instance().PlaySe(file_name);
    }
    else {
      return AudioSystem.Instance().PlaySeSubtitle(file_name, subtitle);
    }
  }

  // SEを停止する
  public static void StopSe()
  {
    AudioSystem.Instance().StopSe();
  }

  // Voiceを再生する
  [TaldaDor.MkGo.Lua.MkLuaDynamicBind]
  public static int PlayVoice(UniLua.ILuaState lua)
  {
    string file_name = lua.ToString(1);
    string subtitle = lua.ToString(2);
    lua.SetTop(0);

    LuaBind_AudioSourceForLua.PushInstance(lua,
      new AudioSourceForLua(PlayVoiceInternal(file_name, subtitle)));

    return 1;
  }

  //ビルド対策で作成
  private static AudioSourceWrapper PlayVoiceInternal(string file_name, string subtitle)
  {
    int seachIndex = file_name.LastIndexOf('/');
    if (seachIndex >= 0) {
      file_name = file_name.Substring(seachIndex + 1);
    }

    return AudioSystem.Instance().PlayVoice(file_name, subtitle);
  }

  // Voiceを停止する
  public static void StopVoice()
  {
    AudioSystem.Instance().StopVoice();
  }
}

/// <summary>
/// Lua handle around one AudioSourceWrapper, returned by PlaySe and PlayVoice.
/// </summary>
public class AudioSourceForLua
{
  public AudioSourceForLua(AudioSourceWrapper source)
  {
    source_ = source;
  }

  public void Stop()
  {
    if (source_ != null) {
      source_.Stop();
    }
  }

  public bool IsPlaying()
  {
    return source_.is_playing;
  }

  public float GetLength()
  {
    // Clip length in seconds, or 0 when no clip is set.
    return (source_.audio_source.clip != null) 
      ? source_.audio_source.clip.length : 0.0f;
  }

  public void SetVolume(float volume)
  {
    // Sets the clamped secondary volume, which a running fade overwrites on the next Update.
    source_.secondary_volume = volume;
  }

  // ロードが終了したかどうか
  public bool IsLoading()
  {
    // Always false; clips are loaded synchronously through Resources.Load before this handle
    // exists.
    return false;
  }

  // メンバー変数

  AudioSourceWrapper source_;

}
