/*
 * Plays one AudioClip as an intro followed by an endless loop, using two AudioSources that take
 * turns on the DSP clock so each seam is scheduled ahead rather than started from a frame. Play
 * schedules the first source from sample 0 to the loop end, and the second from the loop start for
 * one loop length right after. Update then re-arms whichever source has finished for the slot held
 * in next_loop_point_. CalcAudioTime turns the sample positions into seconds before Play schedules
 * anything, and Start creates both sources, so Play needs Start to have run. The component's
 * enabled flag doubles as the playing state, so Update runs only while playing.
 */
using UnityEngine;
using TaldaDor.MkGo.Sounder;

namespace TaldaDor.MkGo.Sounder {
	/// <summary>
	/// 独自仕様のBGMコントローラー
	/// AudioSourceからのPlayScheduledを使用して、クリップ再生をコントロールする
	/// </summary>
	[AddComponentMenu("MkGo/Sound/BgmController")]
	public class MkBgmController : MonoBehaviour {
		/// <summary>
		/// ループ再生される波形(流し込み用)
		/// </summary>
		[SerializeField]
		private AudioClip _BgmClip = null;

		/// <summary>
		/// ループ再生開始位置(最初の一回だけ再生される)
		/// </summary>
		[SerializeField]
		private int _LoopStartSampleTime = 0;

		/// <summary>
		/// ループ再生終了位置
		/// </summary>
		[SerializeField]
		private int _LoopEndSampleTime = 0;

		/// <summary>
		/// 音量
		/// </summary>
		[Range(0.0f,  1.0f)]
		[SerializeField]
		private float _Volume = 1.0f;

		/// <summary>
		/// 左右音量パン (0 が中央)
		/// </summary>
		[Range(-1.0f, 1.0f)]
		[SerializeField]
		private float _Pan = 0.0f;

		/// <summary>
		/// ループ開始位置
		/// </summary>
		public int LoopStartSampleTime
		{
			get
			{
				return _LoopStartSampleTime;
			}
			set
			{
				_LoopStartSampleTime = value;
			}
		}

		/// <summary>
		/// ループ終了位置
		/// </summary>
		public int LoopEndSampleTime
		{
			get
			{
				return _LoopEndSampleTime;
			}
			set
			{
				_LoopEndSampleTime = value;
			}
		}

		/// <summary>
		/// ボリューム
		/// </summary>
		public float Volume
		{
			get
			{
				return _Volume;
			}

			set
			{
				SetVolume(value);
			}
		}

		/// <summary>
		/// Pan
		/// </summary>
		public float Pan
		{
			get
			{
				return _Pan;
			}
			set
			{
				SetPan(value);
			}
		}

		/// <summary>
		/// クリップ
		/// </summary>
		public AudioClip Clip
		{
			get
			{
				return _BgmClip;
			}
			set
			{
				SetClip(value);
			}
		}

		/// <summary>
		/// プレイ中かどうか
		/// </summary>
		public bool IsPlaying
		{
			get
			{ 
				// Playing means the component is enabled: Play sets the flag, and Stop and Start
				// clear it. It does not report whether a source is actually audible.
				return enabled;
			}
		}

		/// <summary>
		/// 現在のクリップのループ回数
		/// </summary>
		public uint LoopCount
		{
			get
			{
				return loop_count_;
			}
		}

		/// <summary>
		/// 再生中のクリップのTime
		/// </summary>
		public float Time
		{
			get
			{
				return playing_audio_.time;
			}
		}

		/// <summary>
		/// 再生中のクリップのTimeSamples
		/// </summary>
		public float TimeSamples
		{
			get
			{
				return playing_audio_.timeSamples;
			}
		}

		/// <summary>
		/// プレイ開始から計測したプレイ時間
		/// </summary>
		public double PlayTime {
			get
			{
				return GetPalyTime();
			}
		}

		/// <summary>
		/// 再生開始
		/// </summary>
		public void Play()
		{
			if (_BgmClip == null) {
				return;
			}

			if (IsPlaying) {
				return;
			}
			
			// CalcAudioTime also replaces a zero loop end with the clip's sample count, so a clip
			// with no loop points loops whole.
			if (!CalcAudioTime()) {
				return;
			}

			loop_count_ = 0;

			// Every schedule point is an absolute DSP time measured from this one reading.
			// Example: at 44100 Hz with loop start 44100 and loop end 441000 samples, starting at
			// dspTime 100.0, the first source plays 100.0 to 110.0. The second plays from sample
			// 44100 during 110.0 to 119.0, and next_loop_point_ becomes 119.0.
			play_start_point_ = AudioSettings.dspTime;

			double start_pos = play_start_point_;

			double end_pos = start_pos + loop_end_time_;

			double start_p2 = end_pos;

			double end_p2 = start_p2 + loop_time_length_;

			next_loop_point_ = end_p2;
			
			// The first source runs from sample 0 to the loop end, so it covers the intro plus the
			// first pass of the looped section.
			first_audio_.timeSamples = 0;

			first_audio_.PlayScheduled(start_pos);

			first_audio_.SetScheduledEndTime(end_pos);

			// The second source starts at the loop start, so it repeats only the looped section.
			second_audio_.timeSamples = _LoopStartSampleTime;

			second_audio_.PlayScheduled(start_p2);

			second_audio_.SetScheduledEndTime(end_p2);

			playing_audio_ = first_audio_;

			enabled = true;
		}

		/// <summary>
		/// 再生停止
		/// </summary>
		public void Stop()
		{
			if (!_BgmClip) {
				return;
			}

			if (!enabled) {
				return;
			}

			// Both sources are rewound to the positions Play would give them. next_loop_point_ and
			// loop_count_ are left as they are and are reset by the next Play.
			first_audio_.Stop();
			second_audio_.Stop();
			first_audio_.timeSamples = 0;
			second_audio_.timeSamples = _LoopStartSampleTime;

			enabled = false;
		}

		/// <summary>
		/// 開始
		/// </summary>
		private void Start()
		{
			// AudioSourceを二つ動的に追加します。
			first_audio_ = gameObject.AddComponent<AudioSource>();
			second_audio_ = gameObject.AddComponent<AudioSource>();

			InitAudioSource(first_audio_);
			InitAudioSource(second_audio_);

			playing_audio_ = first_audio_;

			// Runs once here so a clip set in the inspector gets its loop end filled in before any
			// Play. Disabling afterwards keeps Update idle until Play.
			CalcAudioTime();

			enabled = false;
		}

		/// <summary>
		/// 更新処理
		/// </summary>
		private void Update()
		{
			// While unfocused the frame is skipped and no source is re-armed. OnApplicationFocus
			// only changes this flag when the app does not run in the background.
			if (!application_focus_) {
				return;
			}

			// Once its scheduled end passes, a stopped source is re-armed at the loop start for
			// the slot after the one already queued, and playing_audio_ switches to the other
			// source. In the example above, the first source ends at 110.0 and is scheduled for
			// 119.0 to 128.0, and next_loop_point_ moves to 128.0.
			if (!first_audio_.isPlaying) {
				loop_count_++;
				first_audio_.timeSamples = _LoopStartSampleTime;
				first_audio_.PlayScheduled(next_loop_point_);
				first_audio_.SetScheduledEndTime(next_loop_point_ + loop_time_length_);
				next_loop_point_ += loop_time_length_;
				playing_audio_ = second_audio_;
			}
			
			// This is checked separately from the first branch, so if both sources ended in the
			// same frame, both are re-armed into consecutive slots.
			if (!second_audio_.isPlaying) {
				loop_count_++;
				second_audio_.timeSamples = _LoopStartSampleTime;
				second_audio_.PlayScheduled(next_loop_point_);
				second_audio_.SetScheduledEndTime(next_loop_point_ + loop_time_length_);
				next_loop_point_ += loop_time_length_;
				playing_audio_ = first_audio_;
			}
		}

		/// <summary>
		/// アプリケーションのフォーカスが変わったときの挙動
		/// </summary>
		/// <param name="focus">true : フォーカスOK false : フォーカスNG</param>
		private void OnApplicationFocus(bool focus)
		{	
			// バックグラウンドで実行しない場合のみ
			if (Application.runInBackground) {
				return;
			}

			application_focus_ = focus;
		}

		/// <summary>
		/// AudioSourceの初期化
		/// </summary>
		/// <param name="audio_source">AudioSource.</param>
		private void InitAudioSource(AudioSource audio_source)
		{
			audio_source.loop = false;
			audio_source.playOnAwake = false;
			// プライオリティに重要度を付ける仕組みがないので、BGMだからとりあえず高めって感じで…
			audio_source.priority = 0;
			audio_source.volume = _Volume;
			audio_source.clip = _BgmClip;
			audio_source.pan = _Pan;
			// 隠し情報
			audio_source.hideFlags = HideFlags.HideInInspector;
		}

		/// <summary>
		/// Audio用の時間系を初期化する
		/// </summary>
		/// <returns>true : 成功, false : 失敗</returns>
		private bool CalcAudioTime()
		{
			if (_BgmClip == null) {
				return false;
			}
	
			// A loop end of 0 means the clip's full length. The filled-in value is written back to
			// the field, and SetClip compares against it to recognise it.
			if (_LoopEndSampleTime == 0) {
				_LoopEndSampleTime = _BgmClip.samples;
			}

			int freq = _BgmClip.frequency;

			// ループ開始時間
			loop_start_time_ = _LoopStartSampleTime / (double)(freq);

			// ループ終了時間
			loop_end_time_ = _LoopEndSampleTime / (double)(freq);

			// ループする時間の長さ
			loop_time_length_ = loop_end_time_ - loop_start_time_;
		
			return true;
		}

		/// <summary>
		/// ボリュームの設定を行います。
		/// </summary>
		/// <param name="volume">volume(0.0 ~ 1.0).</param>
		private void SetVolume(float volume)
		{
			// The clamped value is what gets stored and returned by Volume. Before Start there are
			// no sources, so the value is only stored, and InitAudioSource applies it later.
			volume = Mathf.Clamp(volume, 0f, 1f);

			if (first_audio_ != null) {
				first_audio_.volume = volume;
				second_audio_.volume = volume;
			}

			_Volume = volume;
		}

		/// <summary>
		/// パンを設定する
		/// </summary>
		/// <param name="pan">Pan.(-1.0 ~ 1.0).</param>
		private void SetPan(float pan)
		{
			pan = Mathf.Clamp(pan, -1.0f, 1.0f);

			if (first_audio_ != null) {
				first_audio_.pan = pan;
				second_audio_.pan = pan;
			}

			_Pan = pan;
		}

		/// <summary>
		/// クリップを設定する
		/// 再生中の変更は出来ない。
		/// </summary>
		/// <returns>true : 成功, false : 失敗</returns>
		/// <param name="clip">Clip.</param>
		private bool SetClip(AudioClip clip)
		{
			// Returns false while playing. The Clip setter discards this result, so a change made
			// during playback has no effect.
			if (IsPlaying) {
				return false;
			}

			// 前のクリップから自動で埋めたループ終了位置は新しいクリップで埋め直す
			if (_BgmClip != null && _LoopEndSampleTime == _BgmClip.samples) {
				_LoopEndSampleTime = 0;
			}
		
			_BgmClip = clip;

			// Loop times for the new clip are only recalculated by the next Play.
			if (first_audio_ != null) {
				first_audio_.clip = clip;
				second_audio_.clip = clip;
			}

			return true;
		}

		/// <summary>
		/// 再生時間の計測
		/// </summary>
		/// <returns>再生が開始されてからの時間</returns>
		private double GetPalyTime()
		{
			if (!IsPlaying) {
				return 0.0;
			}

			// Elapsed DSP seconds since Play, including the intro and every loop pass; it does not
			// wrap at the loop length.
			double play_time = AudioSettings.dspTime - play_start_point_;

			return play_time;
		}

		/// <summary>
		/// ループ開始時間
		/// </summary>
		private double loop_start_time_ = 0.0;

		/// <summary>
		/// ループ終了時間
		/// </summary>
		private double loop_end_time_ = 0.0;

		/// <summary>
		/// ループの長さ
		/// </summary>
		private double loop_time_length_ = 0.0;

		/// <summary>
		/// 次ループ点
		/// </summary>
		private double next_loop_point_;

		/// <summary>
		/// ファーストオーディオ
		/// </summary>
		private AudioSource first_audio_;

		/// <summary>
		/// セカンドオーディオ
		/// </summary>
		private AudioSource second_audio_;

		/// <summary>
		/// 再生中のAudioSource
		/// </summary>
		private AudioSource playing_audio_;

		/// <summary>
		/// プレイ開始地点
		/// </summary>
		private double play_start_point_ = 0.0;

		/// <summary>
		/// ループカウント.
		/// </summary>
		private uint loop_count_ = 0;

		/// <summary>
		/// アプリケーションのフォーカス処理.
		/// </summary>
		private bool application_focus_ = true;
	}
} /// namespace TaldaDor.MkGo.Sounder
