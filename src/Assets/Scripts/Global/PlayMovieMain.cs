/*
 * Plays one movie that the static Setup queued before this scene loaded, then leaves for the
 * queued next scene. Update runs a phase machine. Phase 0 fades the adventure fade in. Phase 1
 * starts the queued movie, handles Select/Start input while it plays, and fades out once the
 * controller reports IsFinish. Phase 2 waits for that fade and then exits. A next-scene name
 * ending in "?" sends the exit through MapSystem instead of Common.LoadLevel. Every fade is
 * skipped when the adventure fade was not visible at Start.
 */
using UnityEngine;
using System.Collections;

public class PlayMovieMain : MonoBehaviour {
	/// <summary>
	/// Static so Setup can fill it before this component exists; it is cleared after the first Play
	/// attempt, so each Setup starts at most one movie.
	/// </summary>
	private static string AutoPlayFilename_ = string.Empty;
	private VitaButtonInput vita_button_input_;
	private FadeEffect adventure_fade_;
	private static string nextScene = string.Empty;
	[SerializeField]
	private MovieController ctrl;

	/// <summary>
	/// The fade object is looked up by path; only its visibility at this moment decides whether any
	/// fade runs later.
	/// </summary>
	private void InitAdvFade() {
		{
			GameObject obj = GameObject.Find ("AdventureSystem/Fade");
			if (obj != null) {
				adventure_fade_ = obj.GetComponent<FadeEffect> ();
			}
		}
		if ( adventure_fade_ != null ) {
			visible_last_adventure_fade_ =	(adventure_fade_.state == FadeQuad.State.kVisible );
		}
		else {
			Debug.Log( "[PlayMovieMain] is not found \"AdventureSystem/Fade\" gameobject." );
		}
	}
	private void ChangeAdvFade( bool is_fadeout ) {
		Debug.Log( "[PlayMovieMain] ChangeAdbFade is_fadeout = " + is_fadeout + "." );
		// Nothing happens if the fade was not visible at start or a fade is already running;
		// busy_adventure_fade_ gates phases 1 and 2 in Update.
		if ( visible_last_adventure_fade_ && !busy_adventure_fade_ ) {
			busy_adventure_fade_ = true;
			StartCoroutine( AdvFadeCoroutine( is_fadeout ));
		}
	}

	private IEnumerator AdvFadeCoroutine( bool is_fadeout ) {
		if ( is_fadeout ) {
			Debug.Log( "[PlayMovieMain] AdvFadeout." );
			adventure_fade_.Fadeout();
		}
		else {
			Debug.Log( "[PlayMovieMain] AdvFadein." );
			adventure_fade_.Fadein();
		}
		// yield return 0 resumes next frame, so this polls once per frame until the fade ends.
		while ( adventure_fade_.IsFading() ) {
			yield return 0;
		}
		busy_adventure_fade_ = false;
	}
	private void ChangePause() {
		if ( ctrl.IsPausing ) {
			ctrl.Resume();
		}
		else {
			ctrl.Pause();
		}
	}
	private void Stop() {
		ctrl.Stop();
	}

	/// <summary>
	/// With no next scene, disabling the component stops Update for good.
	/// </summary>
	private void Exit() {

		if (nextScene != string.Empty) {
						StartCoroutine (ChangeSceneCoroutine ());
				}
				else {
						Debug.LogWarning ("PlayMovieMain. nextScene is non-designation!");
						this.enabled = false;
				}
	}
	private IEnumerator ChangeSceneCoroutine() {
		Common common = Common.Instance ();
		
		// Waits for any level-load fade in progress before switching scenes.
		while (common.is_level_load_fading) {
						yield return 0;
				}
		// For example, "Town?" logs "Town" but loads through MapSystem.LoadMapLevel, while "Town"
		// goes to Common.LoadLevel.
		string new_scene = nextScene.Replace ("?", string.Empty);
		Debug.Log ("[PlayMovieMain] next scene name is [" + new_scene + "]");

		if (nextScene.IndexOf ("?") < 0) {
						common.LoadLevel (new_scene);
				} else {
						Scene.Map.MapSystem.Instance ().LoadMapLevel ();
				}
		nextScene = string.Empty;
	}

	void Update() {
		// Phase -1 has no case, so Update does nothing after Exit.
		switch ( phese_ ) {
		case 0: //  start  advfade 0 
			ChangeAdvFade( false );
			phese_ = 1;
			break;
		case 1:
			if ( !busy_adventure_fade_ ) {

				if ( ctrl.IsFinish ) {
					ChangeAdvFade( true );
					phese_ = 2;
				}
				else if ( ctrl.IsPlaying ) {
					UpdateInput();
					UpdateRequest();
				}
				else if ( !ctrl.Isbusy() && AutoPlayFilename_ != string.Empty ) {
					if ( !ctrl.Play(AutoPlayFilename_) ) {
						ctrl.Stop();	// 再生できない : 終了扱い
					}
					AutoPlayFilename_ = string.Empty;
				}
			}
			break;
		case 2:
			if ( !busy_adventure_fade_ ) {
				Exit();
				phese_ = -1;
			}
			break;
		}
	}

	/// <summary>
	/// Select wins over Start in the same frame. Each request only becomes true when Setup enabled
	/// it.
	/// </summary>
	private void UpdateInput(){
		if ( vita_button_input_.IsButtonDown( VitaButtonInput.ButtonFlag.kSelect )) {
			request_pause_ = enable_pause_;
		}
		else if ( vita_button_input_.IsButtonDown( VitaButtonInput.ButtonFlag.kStart )) {
			request_skip_ = enable_skip_;
		}
	}
	private void UpdateRequest(){
		if ( request_pause_ ) {	// select : Change pause.
			ChangePause();
			request_pause_ = false;	// done
		}
		if ( request_skip_ ) {	// start : Skip scene.
			Stop();
			request_skip_ = false; // done
		}
	}

	void Start() {
		InitAdvFade();	// SceneがMapの場合のみ
		vita_button_input_ = VitaButtonInput.Instance();
	}

	void OnDestroy(){
	}

	private int phese_ = 0;
	private bool visible_last_adventure_fade_ = false;
	private bool busy_adventure_fade_ = false;
	bool request_skip_	= false;
	bool request_pause_	= false;
	private static bool enable_pause_ = false;
	private static bool enable_skip_ = false;

	/// <summary>
	/// Appends ".mp4" when missing: "op" becomes "op.mp4", and "op.mp4" stays as it is.
	/// </summary>
	public static void Setup(string filename, string next_scene, bool enable_skip, bool enable_pause) {
		if ( !filename.EndsWith(".mp4") ) {
			filename += ".mp4";
		}
		AutoPlayFilename_ = filename;
		nextScene = next_scene;
		enable_skip_ = enable_skip;
		enable_pause_ = enable_pause;
		Debug.Log( "[PlayMovieMain] Setup filename = " + AutoPlayFilename_ );
	}

	// MapSceneから呼ばれる事前提
	public static void SetupToMapForLua(string filename, bool enable_skip, bool enable_pause){
		// The "?" suffix makes ChangeSceneCoroutine return through MapSystem.LoadMapLevel.
		Setup (filename,Common.Instance().game_data.map_scene_name + "?", enable_skip, enable_pause);
	}
}
