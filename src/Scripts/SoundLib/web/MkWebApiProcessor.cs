/*
 * Turns API commands into an XML envelope, encrypts it, posts it through an MkWebDownload
 * component, and hands the decrypted reply back to the command's listener. SendCommand queues a
 * command and enables the component. Update dequeues one only when no command is in flight, sends
 * it, and disables itself when there is nothing to do. The downloader reports back by sending a
 * WebResponse or WebError message to this object. Both handlers clear the in-flight command and
 * re-enable Update so the next queued command can go out.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Xml;
using UnityEngine;
using TaldaDor.MkGo.Crypto;


namespace TaldaDor.MkGo.Web {
	[AddComponentMenu("MkGo/Web/ApiProcessor")]
	public class MkWebApiProcessor : MonoBehaviour {
		public const string kWebApiVersion = "1.0.0";
		public const int kInitCommandQueueSize = 30;

		/// <summary>
		/// ダウンローダー
		/// </summary>
		[SerializeField]
		private MkWebDownload _MkWebDownloader = null;

		/// <summary>
		/// コマンド送信先のURL
		/// </summary>
		[SerializeField]
		private string _CommandUrl = string.Empty;

		/// <summary>
		/// 暗号化のpassword
		/// </summary>
		[SerializeField]
		private string _Password = "password";

		/// <summary>
		/// 暗号化のsalt
		/// </summary>
		[SerializeField]
		private string _Salt = "saltword";

		/// <summary>
		/// 暗号化処理の強度
		/// </summary>
		[SerializeField]
		private int _IterationCount = 5000;

		/// <summary>
		/// コマンドキュー
		/// </summary>
		private Queue<MkWebApiCommand> command_queue_;

		/// <summary>
		/// 現在送信しているコマンド
		/// </summary>
		private MkWebApiCommand processing_command_;

		/// <summary>
		/// 暗号化
		/// </summary>
		private MkAES256Crypto crypto_;

		/// <summary>
		/// 自分のゲームオブジェクト
		/// </summary>
		private GameObject my_gameobject_;
		
		public MkWebDownload Downloader
		{
			get
			{
				return _MkWebDownloader;
			}
			set
			{
				_MkWebDownloader = value;
			}
		}

		/// <summary>
		/// コマンドの送信
		/// </summary>
		/// <param name="api">Api.</param>
		/// <param name="listener">リスナー</param>
		public bool SendCommand(MkWebApiInterface api, MkWebApiListenerInterface listener)
		{
			// Returns false without queuing when the api, the listener or the downloader is
			// missing.
			if (api == null || listener == null || _MkWebDownloader == null) {
				return false;
			}

			MkWebApiCommand command = new MkWebApiCommand();

			command.Api = api;
			command.Listener = listener;

			command_queue_.Enqueue(command);
			enabled = true;

			return true;
		}

		/// <summary>
		/// アウェイク
		/// </summary>
		private void Awake()
		{
			my_gameobject_ = gameObject;

			command_queue_ = new Queue<MkWebApiCommand>(kInitCommandQueueSize);
		
			// The crypto object is built once from the serialized password, salt and iteration
			// count, so later changes to those fields do not affect this instance.
			crypto_ = new MkAES256Crypto(_Password, _Salt, _IterationCount);
		}

		/// <summary>
		/// 毎フレーム更新
		/// </summary>
		private void Update()
		{
			// This also covers waiting for a reply: while a command is in flight the component
			// stays disabled until a response handler re-enables it.
			if (command_queue_.Count == 0 || _MkWebDownloader == null || processing_command_ != null) {
				enabled = false;
				return;
			}

			MkWebApiCommand command = command_queue_.Dequeue();

			bool request_result = RequestApi(command);

			// The listener is told and the command is dropped. processing_command_ stays null, so
			// a later frame moves on to the next queued command.
			if (!request_result) {
				command.Listener.ErrorResponse("Request Error!!!");
				return;
			}

			this.processing_command_ = command;
		}

		/// <summary>
		/// APIのリクエスト
		/// </summary>
		/// <returns><c>true</c>, if request was apied, <c>false</c> otherwise.</returns>
		/// <param name="command">Command.</param>
		private bool RequestApi(MkWebApiCommand command)
		{
			XmlDocument xs = new XmlDocument();
			xs.AppendChild(xs.CreateXmlDeclaration("1.0", "UTF-8", null));

			XmlElement root = xs.CreateElement("root");
			XmlElement head = xs.CreateElement("head");
			XmlElement body = xs.CreateElement("body");
			xs.AppendChild(root);
			root.AppendChild(head);
			root.AppendChild(body);

			// The api fills the body first. If it declines, nothing is sent and the head is never
			// filled in.
			bool body_result = command.Api.RequestProcess(body, xs);
	        if (!body_result) {
	        	return false;
			}

		    XmlElement api_element = (XmlElement)head.AppendChild(xs.CreateElement("command"));
			XmlElement udid	=  (XmlElement)head.AppendChild(xs.CreateElement("udid"));
			XmlElement version	=  (XmlElement)head.AppendChild(xs.CreateElement("version"));
			XmlElement status	=  (XmlElement)head.AppendChild(xs.CreateElement("status"));

			api_element.InnerText = command.Api.CommandName;
			udid.InnerText = SystemInfo.deviceUniqueIdentifier;
			version.InnerText = kWebApiVersion;
			status.InnerText = "ok";

			// UTF8Encoding(false) writes no byte-order mark, so the encrypted payload begins
			// directly with the XML declaration.
			UTF8Encoding encoding = new UTF8Encoding(false);
			System.IO.MemoryStream ms = new System.IO.MemoryStream();

			XmlTextWriter xtw = new XmlTextWriter(ms, encoding);
			xtw.Formatting = System.Xml.Formatting.Indented;
			xtw.IndentChar = ' ';
			xs.Save(xtw);

			// The whole indented document is encrypted as one byte array and posted to _CommandUrl
			// with no extra headers.
			byte[] data  = crypto_.Encrypt(ms.ToArray());

			xtw.Close();
			ms.Close();
			ms.Dispose();

			// Success and failure come back as messages named WebResponse and WebError sent to
			// this object, so those two method names must stay as they are.
			_MkWebDownloader.Request(_CommandUrl, data, null, my_gameobject_, "WebResponse", "WebError");

			return true;
		}

		/// <summary>
		/// Webからのレスポンス
		/// </summary>
		/// <param name="www">Www.</param>
		private void WebResponse(WWW www)
		{
			try {
				XmlDocument xs = new XmlDocument();
				// A null resolver stops the parser from fetching external resources referenced by
				// the decrypted XML.
				xs.XmlResolver = null;
				xs.LoadXml(crypto_.DecryptText(www.bytes));
				XmlElement element = (XmlElement)xs.SelectNodes("/root/body")[0];

			 	// Any exception thrown from decryption onward, including one from the listener's
			 	// CommandResponse, lands in the catch and is reported through ErrorResponse with
			 	// the exception message.
			 	bool result = processing_command_.Api.ResponseProcess(element, xs);

			    if (!result) {
			        processing_command_.Listener.ErrorResponse("Response Process Error!!!");
			        processing_command_ = null;
					enabled = true;
			        return;
			    }

			    processing_command_.Listener.CommandResponse(processing_command_.Api);
			    processing_command_ = null;
				enabled = true;
			} catch(System.Exception e) {
				processing_command_.Listener.ErrorResponse(e.Message);
			    processing_command_ = null;
				enabled = true;
			}
		}

		/// <summary>
		/// Webのエラー
		/// </summary>
		/// <param name="message">Message.</param>
		private void WebError(string message)
		{
			// MkWebDownload sends this only after its retries are used up, passing its own message
			// text.
			processing_command_.Listener.ErrorResponse(message);
		    processing_command_ = null;
			enabled = true;
		}

		/// <summary>
		/// コマンド実行時に受け渡すためのクラス
		/// </summary>
		private class MkWebApiCommand
		{
			public MkWebApiInterface Api;
			public MkWebApiListenerInterface Listener;
		}

	}/// class MkWebApiProcessor
} /// namespace TaldaDor.MkGo.Web
