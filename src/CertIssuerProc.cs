/*
 * Static coordinator for the certificate workflow, keeping one shared request string and one
 * shared server reply between calls. initialize points LogWriter at the configured folder and
 * file, creates fresh request, server and install components, and loads the server URL, paths and
 * version from AppParameter. After that, DoCreateCertRequest stores a Base64 request,
 * DoCertRequest posts it and stores the reply, and DoCertInstall installs the CERT from that
 * reply, so the calls depend on that order. DoCertRevoke posts the revoke operation and overwrites
 * the same stored reply. Each method logs through AppLog and turns an escaping exception into its
 * own code from 502 to 506.
 */
using System;
using System.Threading.Tasks;
using CertUtilLib;


namespace IssueCertApp
{
    /// <summary>
    /// 証明書発行内部処理実装クラス
    /// </summary>
    /// <version>
    /// ◆Ver20250123.開発次期要件対応
    /// </version>
    public static class CertIssuerProc
    {
        /// <summary>
        /// The three components are settable, so other implementations of the interfaces can be put
        /// in. initialize replaces whatever is assigned with new default instances, so such
        /// assignments only last if made after it.
        /// </summary>
        public static ICreateCertRequestApi createCertRequestApi { get; set; } = new CreateCertRequestApi();
        public static IServerIf serverIf{ get; set; } = new ServerIf();
        public static ICertInstallApi certInstallApi { get; set; } = new CertInstallApi();

        /// <summary>
        /// Written by DoCreateCertRequest through the out argument and sent by both DoCertRequest
        /// and DoCertRevoke. The setter lets callers supply a request string directly.
        /// </summary>
        private static string _certRequest = "";
        public static string certRequest
        {
            get { return _certRequest; }
            set { _certRequest = value; }
        }
        /// <summary>
        /// Starts with empty result and CERT, so DoCertInstall before any server reply passes an
        /// empty string. Only the two server calls replace it, and there is no setter.
        /// </summary>
        private static SvrResponse _svrResponse = new SvrResponse { result = "", CERT = ""};
        public static SvrResponse svrResponse
        {
            get { return _svrResponse; }
        }


        // ◆Ver20250123.接続情報設定処理共通化
        /// <summary>
        /// 接続情報設定処理
        /// </summary>
        /// <returns>正常時0／異常時506</returns>
        public static int initialize()
        {
            using (AppLog appLog = new AppLog(""))
            {
                int rtValue = 0;
                try
                {   // elvaRio証明書発行トレース操作  「証明書発行内部処理実装クラスの初期化処理」
                    // Each step overwrites the text with =, so if a step throws, the error line
                    // names just that step, e.g. " set ServerIf" followed by the exception. After
                    // success, the closing line shows the VerInfo text followed by " 戻り[0]".
                    appLog.MainTextForOutLog = string.Format(" logDir[{0}]", AppParameter.LogDirectory);
                    LogWriter._logDir = AppParameter.LogDirectory;

                    appLog.MainTextForOutLog = string.Format(" logFile[{0}]", AppParameter.LogFileName);
                    LogWriter._logFileName = AppParameter.LogFileName;

                    // インスタンス生成
                    appLog.MainTextForOutLog = " set CreateCertRequestApi";
                    createCertRequestApi = new CreateCertRequestApi();

                    appLog.MainTextForOutLog = " set ServerIf";
                    serverIf = new ServerIf();

                    appLog.MainTextForOutLog = " set CertInstallApi";
                    certInstallApi = new CertInstallApi();

                    appLog.MainTextForOutLog = string.Format(" ServerIf.Url[{0}]", AppParameter.URL);
                    // URL, paths and version come from AppParameter, whose URL is taken from
                    // ISSUECERT_URL when that variable is set at the time AppParameter is first
                    // used.
                    serverIf.Url = AppParameter.URL;

                    appLog.MainTextForOutLog = string.Format(" ServerIf.UrlPathRequest[{0}]", AppParameter.URLPathRequest);
                    serverIf.UrlPathRequest = AppParameter.URLPathRequest;

                    appLog.MainTextForOutLog = string.Format(" ServerIf.UrlPathRevoke[{0}]", AppParameter.URLPathRevoke);
                    serverIf.UrlPathRevoke = AppParameter.URLPathRevoke;

                    appLog.MainTextForOutLog = string.Format(" ServerIf.VerInfo[{0}]", AppParameter.Version);
                    serverIf.VerInfo = AppParameter.Version;

                    return rtValue;
                }
                catch (Exception e)
                {
                    appLog.MainTextForOutLog += string.Format("\nExp[{0}]", e.Message);
                    appLog.Do(LP.E, appLog.MainTextForOutLog);
                    appLog.MainTextForOutLog = "";

                    // Any exception above yields 506 and leaves the partly done state in place,
                    // e.g. new components without a URL if the failure came before the URL step.
                    return rtValue = 506;
                }
                finally
                {
                    appLog.MainTextForOutLog += string.Format(" 戻り[{0}]", rtValue);
                }

            }
        }




        /// <summary>
        /// 証明書発行要求
        /// </summary>
        /// <param name="userName">証明書失効アプリケーションを実行するWindowsユーザ名
        ///                         <br/>◆Ver20250123.開発次期要件対応</param>
        /// <param name="password">証明書失効アプリケーションを実行するWindowsユーザのパスワード
        ///                         <br/>◆Ver20250123.開発次期要件対応</param>
        /// <returns></returns>
        public static async Task<int> DoCertRequest(string userName, string password)
        {
            // Delegates to the full overload with null for both proxy credentials.
            return await DoCertRequest(userName, password, null, null);
        }
        public static async Task<int> DoCertRequest(
                            string userName, string password,
                            string proxyUserName, string proxyPassword
                            )
        {
            using (AppLog appLog = new AppLog(""))
            
            {
                int ret = 0;

                try
                {   //使用用途：　サーバから情報取得
                    // ◆Ver20250123.開発次期要件対応
                    _svrResponse = await serverIf.DoPostApiAsync(SvrOpe.request, userName, password, _certRequest, proxyUserName, proxyPassword);

                    // The reply's own code is returned unchanged. If the await throws, the
                    // assignment never happens and the previous reply stays in _svrResponse.
                    return ret = _svrResponse.ret;
                }
                catch (Exception e)
                {
                    appLog.MainTextForOutLog += string.Format("\nExp[{0}]", e.Message);
                    appLog.Do(LP.E, appLog.MainTextForOutLog);
                    appLog.MainTextForOutLog = "";
                    // Only an exception escaping the server call becomes 502, which ErrToString
                    // labels as an issue error.
                    return ret = 502;
                }
                finally
                {
                    appLog.MainTextForOutLog += string.Format(" 戻り[{0}]", ret);
                }
            }
        }

        /// <summary>
        /// 証明書発行要求作成処理<br/>
        /// </summary>
        /// <param name="algorithm">
        /// 算出アルゴリズム
        /// </param>
        /// <param name="keyLength">
        /// 鍵長
        /// </param>
        /// <returns></returns>
        public static int DoCreateCertRequest(in string algorithm, in long keyLength)
        {
            using (AppLog appLog = new AppLog(""))
            {
                int ret = 0;
                try
                {
                    // The out argument is the static field itself, so the callee writes straight
                    // into _certRequest. The shown CreateCertRequestApi first sets it empty, so a
                    // failed creation leaves no earlier request behind.
                    ret = createCertRequestApi.CreateCertReqest(in algorithm, in keyLength, out _certRequest);
                    return ret;
                }
                catch (Exception e)
                {
                    appLog.MainTextForOutLog += string.Format("\nExp[{0}]", e.Message);
                    appLog.Do(LP.E, appLog.MainTextForOutLog);
                    appLog.MainTextForOutLog = "";
                    // 503 covers only exceptions escaping the component. The shown component
                    // catches its own exceptions and returns a Ret code, which passes through in
                    // ret.
                    return ret = 503;
                }
                finally
                {
                    appLog.MainTextForOutLog += string.Format(" 戻り[{0}]", ret);
                }
            }
        }

        /// <summary>
        /// 証明書インストールAPI処理<br/>
        /// CX509Enrollment.InstallResponse()を使い、取得した証明書を電子証明書ストアにインストールする<br/>
        /// </summary>
        /// <returns></returns>
        public static int DoCertInstall()
        {
            using (AppLog appLog = new AppLog(""))
            {
                int ret = 0;
                try
                {
                    // Sends CERT from the last stored reply. Before a successful DoCertRequest,
                    // this is the initial empty string or whatever a revoke reply left there.
                    ret = certInstallApi.DoCertInstall(in _svrResponse.CERT);
                    return ret;
                }
                catch (Exception e)
                {
                    appLog.MainTextForOutLog += string.Format("\nExp[{0}]", e.Message);
                    appLog.Do(LP.E, appLog.MainTextForOutLog);
                    appLog.MainTextForOutLog = "";
                    // 505 covers only exceptions escaping the install component; failures it
                    // catches come back as its own Ret code.
                    return ret = 505;
                }
                finally
                {
                    appLog.MainTextForOutLog += string.Format(" 戻り[{0}]", ret);
                }
            }
        }

        /// <summary>
        /// 証明書失効API処理<br/>
        /// ○目的　証明書失効要求送信をして、証明書発行先から失効結果を取得する<br/>
        /// </summary>
        /// <param name="userName">証明書失効アプリケーションを実行するWindowsユーザ名
        ///                         <br/>◆Ver20250123.開発次期要件対応</param>
        /// <param name="password">証明書失効アプリケーションを実行するWindowsユーザのパスワード
        ///                         <br/>◆Ver20250123.開発次期要件対応</param>
        /// <returns>処理完了: 0<br/>処理中断: どれかのエラーコード</returns>
        public static async Task<int> DoCertRevoke(string userName, string password)
        {
            return await DoCertRevoke(userName, password, null, null);
        }
        public static async Task<int> DoCertRevoke(
                            string userName, string password,
                            string proxyUserName, string proxyPassword
                            )
        {   // 証明書失効API処理
            using (AppLog appLog = new AppLog(""))
            
            {
                int ret = 0;
                try
                {   //使用用途：　サーバから情報取得
                    // ◆Ver20250123.開発次期要件対応
                    _svrResponse = await serverIf.DoPostApiAsync(SvrOpe.revoke, userName, password, _certRequest, proxyUserName, proxyPassword);

                    // ◆Ver20250123.開発次期要件対応
                    return ret = _svrResponse.ret;
                }
                catch (Exception e)
                {
                    appLog.MainTextForOutLog += string.Format("\nExp[{0}]", e.Message);
                    appLog.Do(LP.E, appLog.MainTextForOutLog);
                    appLog.MainTextForOutLog = "";
                    // As with the issue call, a thrown exception keeps the previous reply and
                    // returns 504.
                    return ret = 504;
                }
                finally
                {
                    appLog.MainTextForOutLog += string.Format(" 戻り[{0}]", ret);
                }
            }
        }

        /// <summary>
        /// 証明書発行内部処理実装クラスのエラー詳細を取得
        /// </summary>
        /// <param name="CertIssuerProcErr"></param>
        /// <returns></returns>
        public static string ErrToString(in int CertIssuerProcErr)
        {
            string log;
            // Codes passed through unchanged from the components, such as the reply's ret or the
            // Ret codes of the request and install APIs, are not cases here and get the default
            // text unless they equal a listed number. Those components' ErrToString methods
            // describe their codes.
            switch (CertIssuerProcErr)
            {   // ErrorCodeに重複を持たせないようにするのが望ましい
                case 0:
                    log = "処理成功";
                    break;
                case 506:
                    log = "証明書発行アプリケーションの初期化エラー";
                    break;
                case 501:
                    log = "内部処理代表エラーコード";
                    break;
                case 502:
                    log = "証明書発行エラー";
                    break;
                case 503:
                    log = "証明書発行要求生成エラー";
                    break;
                case 505:
                    log = "証明書インストールAPIエラー";
                    break;
                case 504:
                    log = "証明書失効処理エラー";
                    break;
                default:
                    log = "内部処理クラスで不明なエラー";
                    break;
            }
            return log;
        }
    }
}
