using System;

namespace IssueCertApp
{
    /// <summary>
    /// elvaRio証明書発行固定値<br/>
    /// </summary>
    public static class AppParameter
    {
        /// <summary>
        /// AppParameterバージョン<br/>
        /// </summary>
        public static string Version { get; } = "elvaRio_1.0.0";

        /// <summary>
        /// 発行先URL<br/>
        /// </summary>
        /// <remarks>
        /// 環境変数ISSUECERT_URLがあればその値
        /// </remarks>
        public static string URL { get; }
        = Environment.GetEnvironmentVariable("ISSUECERT_URL") ?? "https://www.cert.issuer.example/certissue/";

        /// <summary>
        /// 証明書発行URL<br/>
        /// </summary>
        /// <returns></returns>
        public static string URLPathRequest { get; } = "onestep_install/OnestepServlet";

        /// <summary>
        /// 証明書失効URL<br/>
        /// </summary>
        public static string URLPathRevoke { get; } = "onestep_installcancel/OnestepInstallCancelServlet";

        /// <summary>
        /// 算出アルゴリズム<br/>
        /// </summary>
        public static string Algorithm { get; } = "RSA";

        /// <summary>
        /// 鍵長<br/>
        /// </summary>
        public static long KeyLength { get; } = 2048;

        /// <summary>
        /// 運用CA証明書 フィンガープリント値<br/>
        /// </summary>
        /// <remarks>
        /// 環境変数ISSUECERT_CACERTFINGERPRINTがあればその値
        /// </remarks>
        public static string CACERTFingerPrint { get; } = Environment.GetEnvironmentVariable("ISSUECERT_CACERTFINGERPRINT") ?? "0ec4310210471f7a49ced2f7c25980b71fc708b8";

        /// <summary>
        /// ログファイル名<br/>
        /// </summary>
        public static string LogFileName { get; } = "IssueCert";

        /// <summary>
        /// ログフォルダパス<br/>
        /// </summary>
        /// <remarks>
        /// 環境変数ISSUECERT_LOGDIRがあればその値
        /// </remarks>
        public static string LogDirectory { get; } = Environment.GetEnvironmentVariable("ISSUECERT_LOGDIR") ?? "C:\\IssueCert";
    }
}
