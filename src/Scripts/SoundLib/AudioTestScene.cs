/*
 * Keeps three inspector-edited name lists for BGM, sound effects and voice, and exposes them
 * read-only. Private helpers pass play, pause and stop requests to the AudioSystem instance that
 * Start fetches. BGM is tracked through the wrapper that PlayBgm returns, so later pause, resume
 * and stop act on that one track, while effects and voices are stopped as whole groups. Each
 * started effect's AudioSource is also handed to the MapAudioWave when one is assigned.
 */
using UnityEngine;
using Scene.Map;

namespace Scene.AudioTest {
public class AudioTestScene : MonoBehaviour {
	public  System.Collections.Generic.List<string> bgm_list { get { return bgm_list_; } }
	public  System.Collections.Generic.List<string> se_list { get { return se_list_; } }
	public  System.Collections.Generic.List<string> voice_list { get { return voice_list_; } }

	[SerializeField]
	private MapAudioWave audio_wave_ = null;

	[SerializeField]
	private System.Collections.Generic.List<string> bgm_list_ = new System.Collections.Generic.List<string>(); 

	[SerializeField]
	private System.Collections.Generic.List<string> se_list_ = new System.Collections.Generic.List<string>(); 

	[SerializeField]
	private System.Collections.Generic.List<string> voice_list_ = new System.Collections.Generic.List<string>(); 
	
	// Use this for initialization
	void Start () {
		audio_system_ = AudioSystem.Instance();
	}

	/// <summary>
	/// 終了
	/// </summary>
	private void OnDestroy()
	{
		// The null check keeps destruction from throwing when no AudioSystem was obtained.
		if (audio_system_ != null) {
			audio_system_.StopBgm();
			audio_system_.StopSe();
			audio_system_.StopVoice();
		}

		audio_system_ = null;
	}

	/// <param name="clip">Clip.</param>
	private void PlaySystem(AudioSystem.SystemClip clip)
	{
		audio_system_.PlaySystem(clip);
	}

	/// <summary>
	/// 停止
	/// </summary>
	private void StopBgm()
	{
		// Passes 1.0 to Stop, then drops the wrapper so that PauseOrPlayBgm does nothing until
		// PlayBgm assigns a new one.
		if (bgm_wrapper_ != null) {
			bgm_wrapper_.Stop(1.0f);
			bgm_wrapper_ = null;
		}
	}

	/// <summary>
	/// ポーズ開始再開
	/// </summary>
	private void PauseOrPlayBgm()
	{
		if (bgm_wrapper_ != null) {
			// Acts as a toggle: a playing track is paused, and any other track is started through
			// Play with both arguments set to 1.0.
			if (bgm_wrapper_.is_playing) {
				bgm_wrapper_.Pause();
			} else {
				bgm_wrapper_.Play(1.0f, 1.0f);
			}
		}
	}

	/// <summary>
	/// 再生
	/// </summary>
	private void PlayBgm(string name)
	{
		// Overwrites the previous wrapper without stopping that track, so StopBgm and
		// PauseOrPlayBgm afterwards reach only the newest track.
		bgm_wrapper_ = audio_system_.PlayBgm(name, true, 1.0f);
	}

	/// <summary>
	/// Ses the stop.
	/// </summary>
	private void StopSe()
	{
		audio_system_.StopSe();
	}

	/// <summary>
	/// Plaies the se.
	/// </summary>
	private void PlaySe(string name)
	{
		AudioSourceWrapper wrapper = audio_system_.PlaySe(name);

		// The wave display is optional; without it the effect just plays.
		if (audio_wave_ != null) {
			audio_wave_.AddAudioSource(wrapper.audio_source);
		}
	}

	/// <summary>
	/// Stops the voice.
	/// </summary>
	private void StopVoice()
	{
		audio_system_.StopVoice();
	}

	/// <summary>
	/// ボイスを再生する
	/// </summary>
	/// <param name="name">Name.</param>
	/// <param name="subtitle">Subtitle.</param>
	private void PlayVoice(string name, string subtitle)
	{
		audio_system_.PlayVoice(name, null);
	}

	private AudioSystem audio_system_;
	private AudioSourceWrapper bgm_wrapper_;
}
}
