namespace TaldaDor.MkGo.BaseCommon {
    #region Class declaration.

	/// <summary>
	/// MkGo で使用する共通変数集.
	/// </summary>
    public class MkBaseCommon
    {
        public const int kMajorVersion = 1;		// メジャー．ブランド(MkGo) + MajorVersion.
        public const int kMinorVersion = 8;		// マイナー．QA MTG に向けてマイナーを上げる. 小文字アルファベット.

		// リリースバージョンの更新は QA MTG 以降. .
        public const int kReleaseVersion = 1;	// リリース．大文字アルファベット.
        public const string kCandidate = "alpha";	// リリースバージョン．リリース候補版なら candidate. 半角空白が挿入されます. alpha, beta, candidate.
        public const bool kHotfix = false;	// ホットフィックス. 外部に出しているバージョンに対するホットフィックスなら true.

		/// <summary>
		/// MkGoVersion
		/// </summary>
        public static string Version
        {
            get
            {
                // Builds major.minor.release, then the candidate after one space, then " Hotfix"
                // when kHotfix is set. The current constants give "1.8.1 alpha".
                return string.Format(
                    "{0}.{1}.{2}{3}{4}"
                    , kMajorVersion
                    , kMinorVersion
                    , kReleaseVersion
                    , string.IsNullOrEmpty(kCandidate) ? kCandidate : " " + kCandidate
                    , kHotfix ? " Hotfix" : string.Empty
                    );
            }
        }
    }
    #endregion
}
