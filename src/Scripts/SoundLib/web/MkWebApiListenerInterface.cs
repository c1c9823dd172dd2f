namespace TaldaDor.MkGo.Web {
	/// <summary>
	/// Web API の結果を受け取るリスナー
	/// </summary>
	public interface MkWebApiListenerInterface {
		void ErrorResponse(string message);

		void CommandResponse(MkWebApiInterface api);
	}
} /// namespace TaldaDor.MkGo.Web
