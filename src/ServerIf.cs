/*
 * Sends a certificate request or revoke operation to a server as an HTTP POST of hand-built JSON,
 * and turns the outcome into an integer code in SvrResponse.ret. DoPostApiAsync builds the body
 * from the operation, version and credentials, and joins Url with the operation's path. It then
 * picks a proxy from the system proxy settings, sends, and checks status, Content-Type and the
 * parsed JSON result in that order, returning at the first failure. RetOfHttpStatus maps HTTP
 * statuses to codes for both the non-200 path and the protocol-error exception path, and
 * ErrToString turns a numeric code back into Japanese text. Url, the two paths and VerInfo must be
 * set before a call; VerInfo and the HttpClient field are static, so every instance shares them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace IssueCertApp
{
    /// <summary>
    /// Posts a request or revoke operation as JSON to the certificate server. The result's ret
    /// holds a ServerIfErr value or Ret.ER_SERVER_HEADER_INV_CONTENTS_TYPE, and failures inside the
    /// request are returned as codes rather than thrown.
    /// </summary>
    public class ServerIf : IServerIf
    {
        /// <summary>
        /// The request URL is this string followed directly by _urlPathRequest or _urlPathRevoke
        /// with no separator added, so any slash between them has to be part of one of the two
        /// values.
        /// </summary>
        private string _url = "";
        private string _urlPathRequest = "";
        private string _urlPathRevoke = "";

        public string Url
        {
            get { return _url; }
            set { _url = value; }
        }
        public string UrlPathRequest
        {
            get { return _urlPathRequest; }
            set { _urlPathRequest = value; }
        }
        public string UrlPathRevoke
        {
            get { return _urlPathRevoke; }
            set { _urlPathRevoke = value; }
        }

        /// <summary>
        /// Static, so setting VerInfo on any instance changes the "ver" field sent by every
        /// ServerIf in the process.
        /// </summary>
        private static string _verInfo = "";
        public string VerInfo
        {
            get { return _verInfo; }
            set { _verInfo = value; }
        }

        /// <summary>
        /// Static and assigned a fresh HttpClient on every send, built after that send's proxy
        /// decision, so the handler reflects the proxy and credentials chosen for that request.
        /// </summary>
        private static HttpClient _httpClient = null;



        /// <summary>
        /// Passing null for both proxy credentials means that, if a proxy is needed, it
        /// authenticates with the logged-on user's default credentials.
        /// </summary>
        public async Task<SvrResponse> DoPostApiAsync(SvrOpe ope, string userName, string password, string KCSOSD_PUBLICKEY)
        {
            return await DoPostApiAsync(ope, userName, password, KCSOSD_PUBLICKEY, null, null);
        }
        /// <summary>
        /// ret is ERR_OK only when the status is 200, there is exactly one Content-Type starting
        /// with application/json, the JSON parses and result is "S000". KCSOSD_PUBLICKEY is read
        /// for its Length while the log line is built, before the try block, so it must not be null
        /// even for revoke.
        /// </summary>
        public async Task<SvrResponse> DoPostApiAsync(SvrOpe ope, string userName, string password, string KCSOSD_PUBLICKEY, string proxyUserName, string proxyPassword)
        {
            // The user password is logged as an empty string, and the proxy password only after
            // ProxyAuthManager.ConvPassword; the public key is logged whole together with its
            // length.
            string str = string.Format("url[{0}],ope[{1}],ver[{2}],usr[{3}],pw[{4}],pkSz[{5:d}],Dt[{6}],proxyUserName[{7}],proxyPassword[{8}]",
                _url, Enum.GetName(typeof(SvrOpe), ope), _verInfo, userName, "",
                KCSOSD_PUBLICKEY.Length, KCSOSD_PUBLICKEY, proxyUserName, ProxyAuthManager.ConvPassword(proxyPassword)
                );
            using (AppLog appLog = new AppLog(str))
            {
                // ERR_FAIL is used only for the invalid-operation return just below; every other
                // path sets its own code.
                int ret = (int)ServerIfErr.ERR_FAIL;
                // Pre-filled so the early returns and the finally block always have an object to
                // set ret on; on the parse path ParseResponse replaces it through its out
                // parameter.
                SvrResponse svrResponse = new SvrResponse() { result = "", CERT = "", ret = 0 };
                try
                {
                    //　パラメータからリクエストメッセージ本体生成
                    appLog.MainTextForOutLog = "要求電文生成";

                    // パラメータ確認

                    if (!(ope == SvrOpe.request || ope == SvrOpe.revoke))
                    {
                        // Any SvrOpe value other than request or revoke returns ERR_FAIL before
                        // any JSON is built or any network call is made.
                        appLog.MainTextForOutLog += " サーバオペレーション（SvrOpe）の指定が正しくありません。。";
                        svrResponse.ret = ret;
                        return svrResponse;
                    }

                    // JSON作成

                    // The user's values are escaped as JSON strings, so a quote or a backslash in
                    // them stays inside the value.
                    string JSON_Data = "{ " +
                        "\"ope\" : \"" + Enum.GetName(typeof(SvrOpe), ope) + "\", " + "\"ver\" : \"" + _verInfo + "\"  " + " , " +
                        "\"userName\" : \"" + HttpUtility.JavaScriptStringEncode(userName) + "\" , " + "\"password\" : \"" + HttpUtility.JavaScriptStringEncode(password) + "\""
                        ;

                    // 証明書発行の時のみ公開鍵を付加
                    if (ope == SvrOpe.request)
                    {
                        // Every Environment.NewLine is removed so that a multi-line key fits in
                        // one JSON string; apart from that the key is inserted as given.
                        JSON_Data += " , " + "\"KCSOSD_PUBLICKEY\" : " + "\"" + KCSOSD_PUBLICKEY.Replace(Environment.NewLine, "") + "\"";
                    }

                    // A revoke with version "1", user "u" and password "p" yields { "ope" :
                    // "revoke", "ver" : "1"   , "userName" : "u" , "password" : "p" }; a request
                    // adds the KCSOSD_PUBLICKEY field before the closing brace.
                    JSON_Data += " }";

                    //ログ出力用に,パスワードを伏せ字にする
                    string bodyLog = JSON_Data.Replace("\"password\" : \"" + HttpUtility.JavaScriptStringEncode(password) + "\"", "\"password\" : \"**********\"");

                    // bodyLog searches for the same escaped password fragment used to build
                    // JSON_Data, so the match succeeds and only the logged copy is masked;
                    // JSON_Data still carries the real password.
                    appLog.Do(LP.M, "OK:" + appLog.MainTextForOutLog + string.Format(" body[{0}]", bodyLog));

                    // HTTP送信部　StringContent変換
                    appLog.MainTextForOutLog = "content生成";

                    // Content Type　indicate json
                    var content =
                        new StringContent(JSON_Data, Encoding.UTF8, "application/json");

                    appLog.Do(LP.M, "OK:" + appLog.MainTextForOutLog + " Encoding.UTF8, application/json");

                    //　リクエスト生成
                    appLog.MainTextForOutLog = "HttpReqestMessage生成";


                    // Request Method URI set
                    string req_url
                        = _url + (ope == SvrOpe.request ? _urlPathRequest : _urlPathRevoke);
                    var request = new HttpRequestMessage(HttpMethod.Post, req_url);

                    // Add accept request header  Json form
                    request.Headers.Add("Accept", "application/json");

                    // Add contents
                    request.Content = content;

                    appLog.Do(LP.M, "OK:" + appLog.MainTextForOutLog
                        + string.Format("URL[{0}]", req_url) + " Accept, application/json");


                    // プロキシ要否判定
                    appLog.MainTextForOutLog = "proxy要否判定";

                    // IEのプロキシ取得
                    Uri svrUri = new Uri(req_url);
                    // GetSystemWebProxy follows the Windows (IE) proxy settings, and GetProxy
                    // returns the destination URI itself when no proxy applies or the host is
                    // bypassed, otherwise the proxy's URI.
                    Uri iePrxUri = WebRequest.GetSystemWebProxy().GetProxy(svrUri);

                    // IEのプロキシ有りか判定
                    bool useProxy = false;
                    // Uri inequality compares the two addresses by value, so a proxy is used only
                    // when GetProxy returned a different address; the proxy URI is then saved on
                    // the ProxyAuthManager singleton.
                    if (svrUri != iePrxUri)
                    {
                        // プロキシあり

                        useProxy = true;

                        // プロキシURI保持
                        ProxyAuthManager.GetInstance().ProxyUri = iePrxUri;

                        appLog.Do(LP.M, "OK:" + appLog.MainTextForOutLog + " use proxy."
                           + string.Format("[{0}]", iePrxUri));

                    }
                    else
                    {
                        // プロキシなし

                        useProxy = false;

                        appLog.Do(LP.M, "OK:" + appLog.MainTextForOutLog + " not use proxy.");
                    }

                    // HttpClient作成
                    appLog.MainTextForOutLog = "HttpClient作成";

                    // IEのプロキシ要否で生成を場分け
                    if (useProxy)
                    {
                        // IEでプロキシを使用する

                        //proxyUserName nullのチェック
                        if ((string.IsNullOrEmpty(proxyUserName)) || (string.IsNullOrEmpty(proxyPassword)))
                        {
                            // ＩＤとＰＷのいずれかがnullの場合　プロキシ認証はデフォルトにて行う

                            _httpClient = new HttpClient(new HttpClientHandler
                            {
                                Proxy = new WebProxy(iePrxUri)
                                {
                                    UseDefaultCredentials = true
                                }
                            });

                            // Reached when either proxy credential is null or empty; both must be
                            // non-empty for explicit credentials to be used, otherwise the proxy
                            // sees the logged-on user's default credentials.
                            appLog.Do(LP.M, "OK:" + appLog.MainTextForOutLog + "[UseDefaultCredentials = true]");
                        }
                        else
                        {
                            // 指定のユーザ、パスワードでプロキシ認証を行う場合
                            _httpClient = new HttpClient(new HttpClientHandler
                            {
                                Proxy = new WebProxy(iePrxUri)
                                {
                                    Credentials = new NetworkCredential(proxyUserName, proxyPassword)
                                }
                            });

                            // Both values were given, so the proxy receives them as a
                            // NetworkCredential; the password is logged only through ConvPassword.
                            appLog.Do(LP.M, "OK:" + appLog.MainTextForOutLog
                                + string.Format("[ NetworkCredential(\"{0}\", \"{1}\")]",
                                  proxyUserName, ProxyAuthManager.ConvPassword(proxyPassword)));
                        }

                    }
                    else
                    {
                        //プロキシを使用しない
                        _httpClient = new HttpClient();

                        appLog.Do(LP.M, "OK:" + appLog.MainTextForOutLog + "[noproxy]");
                    }


                    // Expect100Continue is a process-wide ServicePointManager setting; turning it
                    // off makes the POST send its body at once instead of first waiting for a 100
                    // Continue reply.
                    appLog.MainTextForOutLog = "リクエスト送信";
                    // Expect 100-continue使わない
                    ServicePointManager.Expect100Continue = false;

                    // HTTPリクエストの送信
                    var response = await _httpClient.SendAsync(request);

                    // ステータス
                    string httpStatus = string.Format("[{0:d}][{1}]",
                            response.StatusCode, response.StatusCode.ToString());

                    // {0:d} formats the status enum as its number and ToString as its name, so a
                    // not-found reply logs as [404][NotFound].
                    appLog.Do(LP.M, "OK:http status code [" + httpStatus + "]");

                    appLog.MainTextForOutLog += string.Format(" http status code {0}",
                            httpStatus);

                    // HTTPレスポンス解析
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        // HTTPステータスがOK以外の場合の処理　HTTPエラー終了

                        appLog.MainTextForOutLog += " HTTPステータスがエラーを示しています。";
                        appLog.MainTextForOutLog += string.Format(" \"期待値[{0}]", HttpStatusCode.OK);

                        // Any status other than exactly 200 fails here, other 2xx included; for
                        // example 201 is not a specific case and 201 / 100 * 100 = 200, so it
                        // becomes ERR_STAT_200S.
                        svrResponse.ret = RetOfHttpStatus((int)response.StatusCode);

                        return svrResponse;

                    }

                    appLog.Do(LP.M, "OK:" + appLog.MainTextForOutLog);

                    // HTTPレスポンス処理
                    appLog.MainTextForOutLog = "HTTPヘッダ取得";

                    // HTTPヘッダ取得
                    var headerContent = response.Content.Headers.ToString();

                    appLog.MainTextForOutLog += string.Format(" \"HTTPヘッダ[{0}]",
                            headerContent);

                    appLog.Do(LP.M, "OK:" + appLog.MainTextForOutLog);

                    appLog.MainTextForOutLog = "HTTPボディ取得";

                    // The body is read twice, as bytes for the log and later as a string for
                    // parsing; HttpClient buffers the content by default, so the second read still
                    // sees the whole body.
                    byte[] byteResponse = await response.Content.ReadAsByteArrayAsync();

                    // ASCII decoding turns every non-ASCII byte into '?' in the logged copy only;
                    // the string that gets parsed comes from ReadAsStringAsync, which uses the
                    // charset in the headers.
                    string strResponse = System.Text.Encoding.ASCII.GetString(byteResponse);

                    appLog.MainTextForOutLog += string.Format(" \"HTTPボディ[{0}]",
                            strResponse);

                    appLog.Do(LP.M, "OK:" + appLog.MainTextForOutLog);

                    appLog.MainTextForOutLog = "レスポンス受信";
                    // レスポンス受信
                    var jsonString = await response.Content.ReadAsStringAsync();

                    appLog.Do(LP.M, "OK:" + appLog.MainTextForOutLog);


                    // HTTPヘッダにContent-Type : application/jsonが入っているかのチェック
                    IEnumerable<string> tp = response.Content.Headers.GetValues("Content-Type");

                    appLog.MainTextForOutLog += string.Format(" Content-Type Count[{0}]",
                         tp.Count());

                    // GetValues throws when Content-Type is absent, and that case ends in the
                    // general catch as ERR_EXCEPTION. ER_SERVER_HEADER_INV_CONTENTS_TYPE is
                    // returned only for a count other than one or a non-JSON type.
                    if (tp.Count() != 1)
                    {
                        appLog.MainTextForOutLog += " ヘッダ内のContent-Typeの数が不正です。 期待値[1]";
                        svrResponse.ret = Ret.ER_SERVER_HEADER_INV_CONTENTS_TYPE;
                        return svrResponse;
                    }

                    appLog.MainTextForOutLog += string.Format(" Content-Type[{0}]",
                         tp.First());
                    // StartsWith lets parameters follow the media type, so "application/json;
                    // charset=utf-8" passes, while the comparison is case-sensitive, so
                    // "Application/JSON" is rejected.
                    if (tp.First().StartsWith("application/json") == false)
                    {
                        appLog.MainTextForOutLog += " Content-Typeが不適切です。 期待値[application/json]";
                        svrResponse.ret = Ret.ER_SERVER_HEADER_INV_CONTENTS_TYPE;
                        return svrResponse;
                    }

                    appLog.Do(LP.M, "OK:" + appLog.MainTextForOutLog);

                    // 戻り値の処理
                    appLog.MainTextForOutLog = "応答パース";

                    // JSON文字型の分解
                    JsonProc jsonProc = new JsonProc();
                    // After this call svrResponse is whatever ParseResponse produced, so ret must
                    // be set again on every path that follows.
                    int ret2 = jsonProc.ParseResponse(ope, jsonString, out svrResponse);

                    if (ret2 != (int)ServerIfErr.ERR_OK)
                    {
                        appLog.MainTextForOutLog += " JSONパース失敗。";
                        svrResponse.ret = ret2;
                        return svrResponse;
                    }

                    // Only the exact string "S000" counts as success; anything else, empty or null
                    // included, goes to the switch below.
                    if (!(svrResponse.result == "S000"))  //処理成功"S000"以外は処理失敗
                    {
                        appLog.MainTextForOutLog += string.Format(" サーバからエラー報告[result:{0}]",
                            svrResponse.result);

                        // Same mapping as RetOfResult; a result matching none of the five
                        // ServeResultStrings constants becomes ERR_RES_UNKNOWN.
                        switch (svrResponse.result)
                        {
                            case ServeResultStrings.stE101:
                                svrResponse.ret = (int)ServerIfErr.ERR_RES_E101;
                                break;
                            case ServeResultStrings.stE102:
                                svrResponse.ret = (int)ServerIfErr.ERR_RES_E102;
                                break;
                            case ServeResultStrings.stE201:
                                svrResponse.ret = (int)ServerIfErr.ERR_RES_E201;
                                break;
                            case ServeResultStrings.stE202:
                                svrResponse.ret = (int)ServerIfErr.ERR_RES_E202;
                                break;
                            case ServeResultStrings.stE203:
                                svrResponse.ret = (int)ServerIfErr.ERR_RES_E203;
                                break;
                            default:
                                svrResponse.ret = (int)ServerIfErr.ERR_RES_UNKNOWN;
                                break;
                        }
                        return svrResponse;
                    }

                    appLog.Do(LP.M, "OK:" + appLog.MainTextForOutLog);

                    // 処理成功終了
                    appLog.MainTextForOutLog = "";
                    svrResponse.ret = (int)ServerIfErr.ERR_OK;
                    return svrResponse;

                }
                catch (HttpRequestException ex)
                {
                    // Appending to the current MainTextForOutLog lets the error log name the step
                    // that was running when the request failed.
                    appLog.MainTextForOutLog += string.Format("\nExp[{0}]", ex.Message);

                    appLog.Do(LP.E, appLog.MainTextForOutLog);

                    // HTTPプロトコルエラーか判定
                    WebException webex = ex.InnerException as WebException;

                    // ProtocolError means the server answered with an error status, which is
                    // mapped the same way as a non-200 response above. An inner exception that is
                    // not a WebException goes to the else branch.
                    if (webex != null && webex.Status == WebExceptionStatus.ProtocolError)
                    {
                        // HTTPプロトコルエラーの場合

                        appLog.MainTextForOutLog = "InnerExceptionの例外がプロトコルエラー";

                        appLog.Do(LP.E, appLog.MainTextForOutLog);

                        // webex.Response is cast to HttpWebResponse to read the reply's headers
                        // and status; a proxy answering 407, for instance, becomes
                        // ERR_STAT_PROXY_AUTH_REQUIRE.
                        HttpWebResponse httpResponse = (HttpWebResponse)webex.Response;

                        var headerContent = httpResponse.Headers.ToString();

                        appLog.MainTextForOutLog = string.Format(" \"エラーレスポンスヘッダ[{0}]",
                                headerContent);

                        appLog.Do(LP.E, appLog.MainTextForOutLog);


                        appLog.MainTextForOutLog = string.Format(" \"エラーレスポンスステータス[{0}]",
                                httpResponse.StatusCode);

                        appLog.Do(LP.E, appLog.MainTextForOutLog);

                        // HTTPステータスエラーを返す
                        svrResponse.ret = RetOfHttpStatus((int)httpResponse.StatusCode);

                        return svrResponse;

                    }
                    else
                    {
                        // エラー(ここに来る場合はアプリ起因の非同期処理エラー)

                        appLog.MainTextForOutLog
                            = string.Format("InnerExceptionの例外がプロトコルエラー以外[msg:{0},status:{1}]",
                                    ex.InnerException?.Message, webex?.Status);

                        // The null-conditional operators keep this log line from throwing when
                        // there is no inner exception or it is not a WebException; those values
                        // are then printed empty.
                        appLog.Do(LP.E, appLog.MainTextForOutLog);

                        appLog.MainTextForOutLog = "";
                        svrResponse.ret = (int)ServerIfErr.ERR_EXCEPTION;

                        return svrResponse;

                    }
                }
                catch (Exception ex)
                {
                    // Every exception that is not an HttpRequestException, such as one raised
                    // while building the request or reading the response, is logged with the
                    // current step and reported as ERR_EXCEPTION.
                    appLog.MainTextForOutLog += string.Format("\nExp[{0}]", ex.Message);

                    appLog.Do(LP.E, appLog.MainTextForOutLog);

                    // エラー(ここに来る場合はアプリ起因の非同期処理エラー)
                    appLog.MainTextForOutLog = "";

                    svrResponse.ret = (int)ServerIfErr.ERR_EXCEPTION;

                    return svrResponse;
                }
                finally
                {
                    // 各処理部で既にエラーログ二状況が出力されているはずなので
                    // 当関数の終了時リターン値だけ出力する
                    appLog.MainTextForOutLog += string.Format(" 戻り[{0}]", svrResponse.ret);

                }
            }
        }


        /// <summary>
        /// Six statuses (400, 401, 402, 403, 404, 407) have their own codes, and the rest are
        /// grouped by hundreds with integer division. For example, 503 / 100 * 100 = 500 gives
        /// ERR_STAT_500S and 405 gives ERR_STAT_400S, while anything below 100 or at 600 and above
        /// gives ERR_STAT_UNKN.
        /// </summary>
        public static int RetOfHttpStatus(in int httpStatus)
        {
            switch (httpStatus)
            {
                case 400:
                    return (int)ServerIfErr.ERR_STAT_WRONG_REQUEST;
                case 401:
                    return (int)ServerIfErr.ERR_STAT_UNAUTHORIZED;
                case 402:
                    return (int)ServerIfErr.ERR_STAT_NOT_PAID;
                case 403:
                    return (int)ServerIfErr.ERR_STAT_FOBIDDEN;
                case 404:
                    return (int)ServerIfErr.ERR_STAT_NOT_FOUND;
                case 407:
                    return (int)ServerIfErr.ERR_STAT_PROXY_AUTH_REQUIRE;
                default:
                    switch (httpStatus / 100 * 100)
                    {
                        case 100:
                            return (int)ServerIfErr.ERR_STAT_100S;
                        case 200:
                            return (int)ServerIfErr.ERR_STAT_200S;
                        case 300:
                            return (int)ServerIfErr.ERR_STAT_300S;
                        case 400:
                            return (int)ServerIfErr.ERR_STAT_400S;
                        case 500:
                            return (int)ServerIfErr.ERR_STAT_500S;
                        default:
                            return (int)ServerIfErr.ERR_STAT_UNKN;
                    }
            }
        }
        /// <summary>
        /// Null or any string matching none of the five constants gives ERR_RES_UNKNOWN; no case
        /// returns ERR_OK, so a caller tests for success first, as DoPostApiAsync does with "S000".
        /// </summary>
        public static int RetOfResult(in string result)
        {
            switch (result)
            {
                case ServeResultStrings.stE101:
                    return (int)ServerIfErr.ERR_RES_E101;
                case ServeResultStrings.stE102:
                    return (int)ServerIfErr.ERR_RES_E102;
                case ServeResultStrings.stE201:
                    return (int)ServerIfErr.ERR_RES_E201;
                case ServeResultStrings.stE202:
                    return (int)ServerIfErr.ERR_RES_E202;
                case ServeResultStrings.stE203:
                    return (int)ServerIfErr.ERR_RES_E203;
                default:
                    return (int)ServerIfErr.ERR_RES_UNKNOWN;
            }
        }
        /// <summary>
        /// The parameter shares the enum's name, so inside this method ServerIfErr is the int. The
        /// cases are plain numbers, for example 211 returns the text for HTTP 400 and 298 the text
        /// for an exception, and any number not listed gets the generic unknown-error text.
        /// </summary>
        public static string ErrToString(in int ServerIfErr)
        {
            switch (ServerIfErr)
            {
                case 0:
                    return "処理成功";
                case 201:
                    return "代表エラーコード";
                case 211:
                    return "HTTPステータス 400";
                case 212:
                    return "HTTPステータス 401";
                case 213:
                    return "HTTPステータス 402";
                case 214:
                    return "HTTPステータス 403";
                case 215:
                    return "HTTPステータス 404";
                case 220:
                    return "HTTPステータス 100～199";
                case 221:
                    return "HTTPステータス 200～299";
                case 222:
                    return "HTTPステータス 300～399";
                case 223:
                    return "HTTPステータス 400～499（上記以外）";
                case 224:
                    return "HTTPステータス 500～599";
                case 225:
                    return "HTTPステータス その他";
                case 231:
                    return "サーバからのresult \"E101\"";
                case 232:
                    return "サーバからのresult \"E102\"";
                case 233:
                    return "サーバからのresult \"E201\"";
                case 234:
                    return "サーバからのresult \"E202\"";
                case 235:
                    return "サーバからのresult \"E203\"";
                case 236:
                    return "サーバからのresult その他";
                case 298:
                    return "処理例外発生";
                default:
                    return "証明書発行サーバIF処理で不明なエラー";
            }
        }


    }


}
