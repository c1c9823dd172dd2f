/*
 * Holds the game-wide services and data, and runs scene changes behind a fade. Instance builds the
 * object from a prefab on first use, keeps it across scene loads and calls Initialize, which
 * fetches the other singletons, adds the fade quad and applies the camera culling setup to the
 * scene already loaded. Update pumps NP and button input and counts play time each frame.
 * LoadLevel starts a coroutine that fades out, passes through an intermediate scene to free
 * memory, loads the target and fades back in, with two flags exposing its progress.
 */
using UnityEngine;
using System.Collections;
using Scene.Map;
using Adventure;

/// <summary>
/// 共通クラス
/// </summary>
public class Common : MonoBehaviour {

	/// <summary>　
	/// 	シングルトン用インスタンス
	/// </summary>
	static Common instance_ = null;

	/// <summary>　
	/// 	直後に初期化されているか
	/// </summary>
	private bool initialized_;

	/// <summary>
	/// 	SONY NP
	/// </summary>
	private Haunted.SonyNp sony_np_;

	/// <summary>　
	/// 	VITA ボタン入力情報
	/// </summary>
	private VitaButtonInput vita_button_input_;

	/// <summary>　
	/// 	フェードクアッド
	/// </summary>
	private FadeQuad fade_;

	/// <summary>　
	/// 	オーディオシステム
	/// </summary>
	private AudioSystem audio_system_;

	private AdventureSystem adventure_system_;

	/// <summary>
	/// レベルのロード中かどうか
	/// </summary>
	private bool is_level_loading_ = false;

	/// <summary>
	/// レベルのロード時の画面遷移中かどうか
	/// </summary>
	private bool is_level_load_fading_ = false;

	//===========ここから編集===========

	/// <summary>
	/// UI用カメラ
	/// </summary>
	[SerializeField]
	private tk2dCamera tk2d_camera_;

	/// <summary>
	/// ロード中に表示するオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject loading_object_;
	//===========ここまで編集===========

	/// <summary>
	/// セーブしないデータ
	/// </summary>
	private Haunted.SystemData system_data_;

	/// <summary>
	/// セーブするデータ
	/// </summary>
	private Haunted.GameData game_data_;

	/// <summary>
	/// 1.0が1秒
	/// </summary>
	private float play_time_millisecond_ = 0;

	/// <summary>
	/// ロード中かどうか
	/// </summary>
	public bool is_level_loading { get { return is_level_loading_; } }

	/// <summary>
	/// レベルのロード時の画面遷移中かどうか
	/// </summary>
	public bool is_level_load_fading { get { return is_level_load_fading_; } }

	/// <summary>　
	///		読み込み、書き込みするデータ(セーブしないデータ)への受け渡しデータ
	/// </summary>
	public Haunted.SystemData system_data { get { return system_data_; } }

	/// <summary>
	///		読み込み、書き込みするデータ(セーブするデータ)への受け渡しデータ
	/// </summary>
	public Haunted.GameData game_data { get { return game_data_; } }

	/// <summary>
	/// ゲームデータからのゲーム再開
	/// </summary>
	public void ResumeGameData()
	{
		adventure_system_.ResetOnChapterStartOrLoad ();
		adventure_system_.CallChapterScript ();
		Scene.Map.MapSystem map_system = Scene.Map.MapSystem.Instance ();
		map_system.RefreshPlayerCharacter ();
		map_system.LoadMapLevel ();
	}

	/// <summary>
	///		インスタンスを取得する関数
	/// </summary>
	/// <returns>インスタンス</returns>
	public static Common Instance()
	{
		// Only the first call creates the object; DontDestroyOnLoad keeps it, and every coroutine
		// it runs, alive across scene loads.
		if (instance_ == null) {
			GameObject prefab = Resources.Load ("Prefabs/Common") as GameObject;
			GameObject instance = Instantiate (prefab) as GameObject;
			instance.name = prefab.name;
			DontDestroyOnLoad (instance);

			instance_ = instance.GetComponent<Common> ();
			instance_.Initialize ();
		}
		return instance_;
	}

	/// <summary>
	///		初期設定
	/// </summary>
	void Initialize()
	{
		// Set first so that Start, which runs on a later frame, keeps this component instead of
		// removing it.
		initialized_ = true;
		sony_np_ = Haunted.SonyNp.Instance ();
		vita_button_input_ = VitaButtonInput.Instance ();
		system_data_ = new Haunted.SystemData ();
		game_data_ = new Haunted.GameData ();
		audio_system_ = AudioSystem.Instance ();
		HauntedLua.Instance ();
		adventure_system_ = AdventureSystem.Instance ();
		fade_ = gameObject.AddComponent<FadeQuad> ();
		loading_object_.SetActive (false);
		// Called by hand because Unity does not send this message for the scene that was already
		// loaded when this object was created.
		OnLevelWasLoaded(Application.loadedLevel);
		audio_system_.PostLevelLoad ();
	}

	void Start()
	{
		// A Common that never went through Initialize disables and removes its own component,
		// leaving the GameObject in place.
		if (initialized_ == false) {
			enabled = false;
			Destroy (this);
		}
	}

	void Update()
	{
		sony_np_.Update ();
		vita_button_input_.Update ();

		// Dividing scaled deltaTime by timeScale counts real seconds even when game time is
		// slowed. Whole seconds move into play_time; e.g. 0.9 carried plus 0.25 gives 1.15, adding
		// one second and keeping 0.15.
		play_time_millisecond_ += Time.deltaTime / Time.timeScale;
		while (play_time_millisecond_ >= 1.0f) {
			--play_time_millisecond_;
			++system_data_.play_time;
			if (system_data_.play_time >= Haunted.Constants.kMaxPlayTime) {
				// 打ち止め
				system_data_.play_time = Haunted.Constants.kMaxPlayTime;
			}
		}
	}

	void OnDestroy()
	{
		// シングルトンなので通常は破壊されませんが、Unity脱出時に破壊される可能性はあります
		vita_button_input_ = null;
		tk2d_camera_ = null;
	}

	void OnLevelWasLoaded(int level)
	{
		Camera camera = Camera.main;
		// Skipped when there is no main camera, or when the main camera is the UI camera itself,
		// where clearing its own layers would hide the UI.
		if ((camera != null) && (camera != tk2d_camera_))
		{
			// UI用カメラに映るオブジェクトを、それ以外のカメラに映らなくする
			camera.cullingMask &= ~tk2d_camera_.ScreenCamera.cullingMask;
		}
	}
	
	/// <summary>
	/// レベル(scenファイル)の変更のロード処理
	/// </summary>
	/// <param name="scene_name">Scene name.</param>
	public bool LoadLevel(string scene_name)
	{
		// Rejects a new request with false until the previous load's fade-in has finished.
		if (!is_level_load_fading_) {
			is_level_loading_ = true;
			is_level_load_fading_ = true;
			StartCoroutine (LoadLevelCoroutine (scene_name));
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// レベルロード中のコルチーン
	/// </summary>
	/// <returns>The level coroutine.</returns>
	/// <param name="scene_name">Scene name.</param>
	private IEnumerator LoadLevelCoroutine(string scene_name)
	{
		// ポーズ
		adventure_system_.SetTimerPause (true);

		// フェードアウト
		fade_.Fadeout ();
		while (fade_.IsFading () == true) {
			yield return 0;
		}

		// オブジェクト表示
		loading_object_.SetActive (true);

		// ボイス音停止
		audio_system_.PreLevelLoad ();

		// 一瞬黒い画面
		{
			// Switching to the intermediate scene first releases the old scene's objects, so the
			// collection and unload below can reclaim them before the target scene loads.
			AsyncOperation async = Application.LoadLevelAsync ("Void");
			yield return async;
		}

		// メモリ開放
		System.GC.Collect ();
		Resources.UnloadUnusedAssets ();

		// 3フレーム待とう
		int wait_frame = 3;
		while (wait_frame > 0) {
			yield return null;
			--wait_frame;
		}

		// Levelロード
		{
			AsyncOperation async = Application.LoadLevelAsync (scene_name);
			yield return async;
		}

		// ロード後のセッティング
		audio_system_.PostLevelLoad ();

		// 使っていないアセット削除
		Resources.UnloadUnusedAssets ();

		// 1フレーム待る
		yield return 0;

		// オブジェクト非表示
		loading_object_.SetActive (false);

		// フェードイン
		is_level_loading_ = false;
		// is_level_loading_ is already false here, while is_level_load_fading_ stays true until
		// the fade-in ends and the timer is unpaused.
		fade_.Fadein ();
		while (fade_.IsFading () == true) {
			yield return 0;
		}

		// ポーズ解除
		adventure_system_.SetTimerPause (false);
		is_level_load_fading_ = false;
	}

	/// <summary>
	/// ゲームデータのリセット
	/// </summary>
	public void ResetGameData()
	{
		// Replaces the object rather than clearing it, so a reference taken earlier from game_data
		// still points at the old data.
		game_data_ = new Haunted.GameData();
	}
}
