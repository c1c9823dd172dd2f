// Stand-in for Unity's UnityEngine.PSVita.PSVitaVideoPlayer: every movie plays for kMovieLength seconds of game
// time, advanced by Update(); its events reach the scripts' OnMovieEvent(int) through SendMessage.
using System.Linq;

namespace UnityEngine.PSVita
{
	public static class PSVitaVideoPlayer
	{
		public enum Looping { None }
		public enum Mode { Normal }
		public enum MovieEvent { Stop = 1, Ready, Play, Pause, Buffering, TimedText, Warning, Encryption }

		/// <summary>
		/// Every movie lasts this fixed time in this stub, while Unity's player plays the file and
		/// reports its real length.
		/// </summary>
		public const float kMovieLength = 3f;
		public static string subtitleText = string.Empty;
		static RenderTexture target_;
		static string path_;
		static bool playing_, paused_, starting_;
		static float time_;

		/// <summary>
		/// Nothing is ever drawn into target here; Unity's player renders the video frames into it.
		/// </summary>
		public static void Init(RenderTexture target) { target_ = target; }

		public static bool Play(string path, Looping looping, Mode mode)
		{
			path_ = path;
			time_ = 0f;
			playing_ = starting_ = true;
			paused_ = false;
			return true;
		}

		public static void Stop() { playing_ = starting_ = paused_ = false; }

		public static bool Pause() { return paused_ = playing_; }

		public static bool Resume()
		{
			paused_ = false;
			return playing_;
		}

		public static ulong GetVideoLength() { return path_ == null ? 0UL : (ulong)(kMovieLength * 1000f); }

		public static ulong GetCurrentTime() { return (ulong)(time_ * 1000f); }

		public static bool JumpToTime(ulong time)
		{
			if (!playing_) return false;
			time_ = Mathf.Min(time / 1000f, kMovieLength);
			return true;
		}

		public static void Update()
		{
			if (!playing_) return;
			if (starting_) {
				starting_ = false;
				Send(MovieEvent.Ready);
				Send(MovieEvent.Play);
				return;
			}
			if (paused_) return;
			time_ += Time.deltaTime;
			if (time_ >= kMovieLength) {
				time_ = kMovieLength;
				playing_ = false;
				Send(MovieEvent.Stop);
			}
		}

		static void Send(MovieEvent id)
		{
			foreach (GameObject receiver in GameObject.scene_.ToList()) receiver.SendMessage("OnMovieEvent", (int)id, SendMessageOptions.DontRequireReceiver);
		}
	}
}
