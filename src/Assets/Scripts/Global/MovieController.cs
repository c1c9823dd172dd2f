/*
 * Wraps the PSVitaVideoPlayer API and tracks playback in four flags. The flags change through
 * Play, Stop, Pause and Resume, and through the player's OnMovieEvent callbacks. Start must pass
 * renderTexture to Init before any Play. A successful Play only marks a pending request, and the
 * player's Play event turns it into IsPlaying. Stop, called directly, on destroy or from the
 * player's Stop event, clears every flag except IsFinish, which it sets. OnPostRender pumps the
 * player once per rendered frame.
 */
using UnityEngine;

using UnityEngine.PSVita;

public class MovieController : MonoBehaviour {
	public string MovieName = string.Empty;
	public RenderTexture renderTexture;
	/// <summary>
	/// True from a successful Play call until the player's Play event confirms it or Stop runs;
	/// Isbusy reports it.
	/// </summary>
	private bool play_request;
	private bool playing_;
	private bool pause_;
	private bool finish_;

	public bool Isbusy()
	{
		return play_request;
	}

	public bool IsPlaying {
		get {
			return playing_;
		}
		private set {
			playing_      = value;
		}
	}
	public bool IsPausing {
		get {
			return pause_;
		}
		private set {
			pause_      = value;
		}
	}
	public bool IsFinish {
		get {
			return finish_;
		}
		private set {
			finish_     = value;
		}
	}

	public bool JumpToTime(ulong time)
		{
		return PSVitaVideoPlayer.JumpToTime(time);
	}
	
	public ulong GetCurrentTime()
	{
		return PSVitaVideoPlayer.GetCurrentTime();
	}

	public bool Play( string newFilename ) {
		this.MovieName = newFilename;
		return Play();
	}
	/// <summary>
	/// With an empty MovieName this returns false without touching the player. A playing movie is
	/// stopped first, so IsFinish stays true until the new Play event arrives.
	/// </summary>
	public bool Play() {
		if ( MovieName == string.Empty ) {
			Debug.Log( "[WARNING] : " + ToString() + ".MovieController.MovieName is empty!" );
			return false;
		}

		if ( IsPlaying ) {
			Stop();
		}

		var path = GetMoviePath();
		play_request = PSVitaVideoPlayer.Play(path, PSVitaVideoPlayer.Looping.None, PSVitaVideoPlayer.Mode.Normal);
		Debug.Log( "MovieController.Play = " + play_request.ToString() + ", path = " + path );
		Debug.Log( "Video length : " + PSVitaVideoPlayer.GetVideoLength());
		return play_request;
	}
	
	public void Stop() {
		play_request   = false;
		playing_       = false;
		pause_         = false;
		finish_        = true;
		PSVitaVideoPlayer.Stop();
	}
	public bool Resume() {
		// pause_ is set to the opposite of Resume's result, so a failed resume leaves the
		// controller marked as paused.
		pause_ = !PSVitaVideoPlayer.Resume();
		return !pause_;
	}
	public bool Pause() {
		pause_ = PSVitaVideoPlayer.Pause();
		return pause_;
	}

	private string GetMoviePath()
	{
		// The path is relative: MovieName "intro.mp4" becomes "StreamingAssets/Movies/intro.mp4".
		return "StreamingAssets/Movies/" + MovieName;
		}

	void Start() {
		PSVitaVideoPlayer.Init(renderTexture);
	}

	void OnDestroy() {
		Stop();
	}

	/// <summary>
	/// Unity calls OnPostRender only on components attached to a camera, so the player is updated
	/// only when this sits on one.
	/// </summary>
	void OnPostRender() {
		// Update
		PSVitaVideoPlayer.Update();
	}

	void OnMovieEvent( int eventID ) {
		var id = (PSVitaVideoPlayer.MovieEvent)eventID;
		switch ( id ) {
		case PSVitaVideoPlayer.MovieEvent.Stop:
			Stop();
			Debug.Log( "MovieController : Stop" );
			break;
		case PSVitaVideoPlayer.MovieEvent.Ready:
			Debug.Log( "MovieController : Ready" );
			break;
		case PSVitaVideoPlayer.MovieEvent.Play:
			// Only a pending request is promoted to playing; a Play event with nothing pending
			// leaves every flag unchanged.
			if ( play_request ) {
				play_request = false;
				playing_	 = true;
				pause_		 = false;
				finish_		 = false;
			}
			Debug.Log( "MovieController : Play" );
			break;
		case PSVitaVideoPlayer.MovieEvent.Pause:
			Debug.Log( "MovieController : Pause" );
			break;
		case PSVitaVideoPlayer.MovieEvent.Buffering:
			Debug.Log( "MovieController : Buffering" );
			break;
		case PSVitaVideoPlayer.MovieEvent.TimedText:
			Debug.Log( "MovieController : Timed text delivery : " + PSVitaVideoPlayer.subtitleText );
			break;
		case PSVitaVideoPlayer.MovieEvent.Warning:
			Debug.Log( "MovieController : Warning ID" );
			break;
		case PSVitaVideoPlayer.MovieEvent.Encryption:
			Debug.Log( "MovieController : Encryption" );
			break;
		}
	}
}
