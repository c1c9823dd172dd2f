using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime;
using System.Diagnostics;
using UnityEngine;

namespace TaldaDor.MkGo.Web {
/// <summary>
/// 接続を行うクラス
/// </summary>
[AddComponentMenu("MkGo/Web/Downloader")]
public class MkWebDownload : MonoBehaviour {
	/// <summary>
	/// ダウンロード処理のインターフェース
	/// </summary>
	public interface MkWebDonwloadStateInterface {
		/// <summary>
		/// Start runs once when SetState creates the state and may switch to another state at once.
		/// Update runs every frame while the component is enabled.
		/// </summary>
		void Start(MkWebDownload service);
		void Update(MkWebDownload service);
	}

	/// <summary>
	/// ダウンロード処理待機クラス
	/// </summary>
	public class MkWebDownloadIdleState : MkWebDonwloadStateInterface {

		#region MkWebDonwloadStateInterface implementation

		/// <summary>
		/// 開始
		/// </summary>
		/// <param name="service">Service.</param>
		public void Start(MkWebDownload service)
		{
			// Each request handled from idle begins with a fresh retry budget.
			service.retry_counter_ = 0;
		}

		/// <summary>
		/// 毎フレーム更新
		/// </summary>
		/// <param name="service">Service.</param>
		public void Update(MkWebDownload service)
		{
			if (service.IsRequestQueueEmpty) {
				// Sleeps on an empty queue. Request enables the component again.
				service.enabled = false;
				return;
			}

			service.SetState<MkWebDownloadConnectingState>();
		}

		#endregion
	}

	/// <summary>
	/// ダウンロード処理接続クラス
	/// </summary>
	public class MkWebDownloadConnectingState : MkWebDonwloadStateInterface {

		/// <summary>
		/// StopWatch
		/// </summary>
		private Stopwatch stop_watch_;

		/// <summary>
		/// 前回のプログレス
		/// </summary>
		private float previous_progress_;

		#region MkWebDonwloadStateInterface implementation

		/// <summary>
		/// 開始
		/// </summary>
		/// <param name="service">Service.</param>
		public void Start(MkWebDownload service)
		{
			// Peek, not Dequeue: the request stays at the head until it succeeds or runs out of
			// retries, so each retry resends the same request.
			MkWebDownloadRequest request = service.request_queue_.Peek();

			if (request.Header != null) {
				service.www_ = new WWW(request.Url, request.PostData, request.Header);
			} else {
				service.www_ = new WWW(request.Url, request.PostData);
			}

			stop_watch_ = new Stopwatch();
		}

		/// <summary>
		/// 毎フレーム更新
		/// </summary>
		/// <param name="service">Service.</param>
		public void Update(MkWebDownload service)
		{
			// ダウンロードが完了しているかどうか
			if (service.www_.isDone) {
				if (service.www_.error != null) {
					service.SetState<MkWebDownloadErrorState>();
				} else {
					service.SetState<MkWebDownloadCompleteState>();
				}
				return;
			}

			// ストップウォッチを使ってタイムアウト
			if (service.www_.progress == previous_progress_) {
				if (stop_watch_.IsRunning) {
					if (stop_watch_.ElapsedMilliseconds >= service.TimeOutTime) {
						stop_watch_.Stop();
						service.SetState<MkWebDownloadErrorState>();
					}
				} else {
					stop_watch_.Start();
				}
			} else {
				if (stop_watch_.IsRunning) {
					// Reset also stops the watch. It starts again on the next frame that shows no
					// progress.
					stop_watch_.Reset();
				}
				
				// プログレスバーが進んでいたらリセット
				previous_progress_ = service.www_.progress;
			}
		}

		#endregion
	}

	/// <summary>
	/// ダウンロード処理リトライ待機クラス
	/// </summary>
	public class MkWebDownloadRetryWaitState : MkWebDonwloadStateInterface {

		/// <summary>
		/// 時間を計測するストップウォッチ
		/// </summary>
		private Stopwatch stop_watch_;

		#region MkWebDonwloadStateInterface implementation

		/// <summary>
		/// 開始
		/// </summary>
		/// <param name="service">Service.</param>
		public void Start(MkWebDownload service)
		{
			stop_watch_ = Stopwatch.StartNew();
		}

		/// <summary>
		/// 毎フレーム更新
		/// </summary>
		/// <param name="service">Service.</param>
		public void Update(MkWebDownload service)
		{
			// Every retry waits the same MaxWaitTime milliseconds before reconnecting.
			if (stop_watch_.ElapsedMilliseconds >= service.MaxWaitTime) {
				stop_watch_.Stop();
				service.SetState<MkWebDownloadConnectingState>();
			}
		}

		#endregion
	}

	/// <summary>
	/// ダウンロード処理完了クラス
	/// </summary>
	public class MkWebDownloadCompleteState : MkWebDonwloadStateInterface {

		#region MkWebDonwloadStateInterface implementation

		/// <summary>
		/// 開始.
		/// </summary>
		/// <param name="service">Service.</param>
		public void Start(MkWebDownload service)
		{
			// The listener gets the WWW inside this synchronous SendMessage call. ReleaseWww
			// disposes it straight after, so the response must be read during the call.
			MkWebDownloadRequest request = service.request_queue_.Dequeue();
			request.ListenerObject.SendMessage(request.SuccessMessage, service.www_, SendMessageOptions.DontRequireReceiver);
			service.ReleaseWww();
			service.SetState<MkWebDownloadIdleState>();
		}

		/// <summary>
		/// 毎フレーム更新
		/// </summary>
		/// <param name="service">Service.</param>
		public void Update(MkWebDownload service)
		{
		}

		#endregion
	}

	/// <summary>
	/// ダウンロード処理エラークラス
	/// </summary>
	public class MkWebDownloadErrorState : MkWebDonwloadStateInterface {

		#region MkWebDonwloadStateInterface implementation

		/// <summary>
		/// 開始
		/// </summary>
		/// <param name="service">Service.</param>
		public void Start(MkWebDownload service)
		{
			service.ReleaseWww();

			// With MaxRetryCount 5, a request gets one attempt plus five retries, six connections
			// in all, before the error message is sent.
			if (service.retry_counter_ >= service.MaxRetryCount) {
				MkWebDownloadRequest request = service.request_queue_.Dequeue();
				// The listener receives this fixed text, not the WWW error string.
				request.ListenerObject.SendMessage(request.ErrorMessage, "MkWebServiceError : exceeded the maximum number of retries.", SendMessageOptions.DontRequireReceiver);
				service.SetState<MkWebDownloadIdleState>();
				return;
			}

			service.retry_counter_++;
			service.SetState<MkWebDownloadRetryWaitState>();
		}

		/// <summary>
		/// 毎フレーム更新
		/// </summary>
		/// <param name="service">Service.</param>
		public void Update(MkWebDownload service)
		{
		}

		#endregion
	}
	/// <summary>
	/// ダウンロード処理で使うリクエストクラス
	/// </summary>
	private class MkWebDownloadRequest {
		public GameObject ListenerObject;
		public byte[] PostData;
		public Hashtable Header;
		public string SuccessMessage = string.Empty;
		public string ErrorMessage = string.Empty;
		public string Url = string.Empty;
	}
	/// <summary>
	/// 初期キューサイズ
	/// </summary>
	[SerializeField]
	private int _InitQueueSize = 10;

	/// <summary>
	/// タイムアウト時間
	/// </summary>
	[SerializeField]
	private int _TimeOutTime = 10000;

	/// <summary>
	/// 最大リトライ数
	/// </summary>
	[SerializeField]
	private int _MaxRetryCount = 5;

	/// <summary>
	/// リトライときの最大待機時間.
	/// </summary>
	[SerializeField]
	private int _MaxWaitTime = 1000;

	/// <summary>
	/// Gets a value indicating whether this <see cref="TaldaDor.MkGo.Web.MkWebDownload"/> is request queue empty.
	/// </summary>
	/// <value><c>true</c> if is request queue empty; otherwise, <c>false</c>.</value>
	public bool IsRequestQueueEmpty
	{
		get
		{
			return request_queue_.Count == 0;
		}
	}

	/// <summary>
	/// プログレス
	/// </summary>
	public float Progress
	{
		get
		{
			return (www_ == null ? 0.0f : www_.progress);
		}
	}

	/// <summary>
	/// 接続中かどうか
	/// </summary>
	public bool IsConnecting
	{
		get
		{
			// state_ is first set in Awake, so this is only valid after Awake.
			return state_.GetType() == typeof(MkWebDownloadConnectingState);
		}
	}

	/// <summary>
	/// タイムアウトまでの時間.
	/// </summary>
	public int TimeOutTime
	{
		get
		{
			return _TimeOutTime;
		}
		set
		{
			_TimeOutTime = value;
		}
	}

	/// <summary>
	/// 最大リトライ数.
	/// </summary>
	public int MaxRetryCount
	{
		get
		{
			return _MaxRetryCount;
		}
		set
		{
			_MaxRetryCount = value;
		}
	}

	/// <summary>
	/// リトライまでの時間.
	/// </summary>
	public int MaxWaitTime
	{
		get
		{
			return _MaxWaitTime;
		}
		set
		{
			_MaxWaitTime = value;
		}
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		// The queue and idle state are set up in Awake, so Request works before the first Update.
		request_queue_ = new Queue<MkWebDownloadRequest>(_InitQueueSize);
		SetState<MkWebDownloadIdleState>();
	}


	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{
		state_.Update(this);
	}

	public bool Request(string url, byte[] post, Hashtable header, GameObject listener_object, string success_message, string error_message)
	{
		// Post data and header may be null. A refused request is not queued and leaves the enabled
		// state unchanged.
		if (string.IsNullOrEmpty(url) || listener_object == null || string.IsNullOrEmpty(success_message) || string.IsNullOrEmpty(error_message)) {
			return false;
		}

		enabled = true;

		MkWebDownloadRequest request = new MkWebDownloadRequest();
		request.Url = url;
		request.PostData = post;
		request.Header = header;
		request.ListenerObject = listener_object;
		request.SuccessMessage = success_message;
		request.ErrorMessage = error_message;

		request_queue_.Enqueue(request);

		return true;
	}

	/// <summary>
	/// ステート変更
	/// </summary>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	private void SetState<T>() where T : MkWebDonwloadStateInterface, new()
	{
		// A new instance on every switch, so the stopwatch and progress start fresh on each
		// attempt.
		state_ = new T();
		state_.Start(this);
	}

	/// <summary>
	/// WWWの開放
	/// </summary>
	private void ReleaseWww()
	{
		if (www_ == null) {
			return;
		}

		www_.Dispose();
		www_ = null;

		// A full forced collection runs after every completed or failed attempt.
		GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);
	}

	/// <summary>
	/// 処理ステート.
	/// </summary>
	private MkWebDonwloadStateInterface state_;

	/// <summary>
	/// リクエストリスト.
	/// </summary>
	private Queue<MkWebDownloadRequest> request_queue_;

	/// <summary>
	/// Wwwインスタンス.
	/// </summary>
	private WWW www_;

	/// <summary>
	/// リトライカウンター.
	/// </summary>
	private int retry_counter_;
				
} /// class MkWebDownload
} /// TaldaDor.MkGo.Web
