using System.Xml;

namespace TaldaDor.MkGo.Web {
	/// <summary>
	/// Web API のコマンド
	/// </summary>
	public interface MkWebApiInterface {
		/// <summary>
		/// コマンド名 (head/command に入る)
		/// </summary>
		string CommandName { get; }

		/// <summary>
		/// リクエストの body を作る
		/// </summary>
		bool RequestProcess(XmlElement body, XmlDocument document);

		/// <summary>
		/// レスポンスの body を読む
		/// </summary>
		bool ResponseProcess(XmlElement body, XmlDocument document);
	}
} /// namespace TaldaDor.MkGo.Web
