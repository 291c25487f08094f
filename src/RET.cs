/*
 * Defines the integer return codes shared by the program and maps any code to a user-facing
 * message. Zero means success, and failure codes are grouped in blocks of one hundred per module:
 * 100 for JSON, 200 for server communication, 300 for certificate store work, 400 for the GUI, 500
 * for the issuing process and 600 for tests, each code being its block's base plus a suffix.
 * GetMessage first looks for a code-specific text in SpecialMessageTable and otherwise returns the
 * generic text of the code's block from BaseMessageTable.
 */
using System;
using System.Diagnostics.Eventing.Reader;

namespace IssueCertApp
{
    /// <summary>
    /// リターンコード
    /// </summary>
    /// <remarks>
    /// ゼロが正常で、0以外が異常
    /// </remarks>
    public static class Ret
    {
        // リターンコードは０以上の整数で、大きいほど異常であることを表す。
        public const Int32 OK = 0;

        // 各ベース値の加算幅
        private const Int32 NUM_ER_CODE_PER_MODULE = 100;

        // 現在値の最終モジュールの現在番号
        private const Int32 NUM_MODULE = 6;

        // 各ベース値
        private const Int32 BASE_JSON = NUM_ER_CODE_PER_MODULE * 1;             // 100
        /// <summary>
        /// Each base is 100 times the module's position, so a code's module is code / 100. A suffix
        /// must stay within 1 to 99, because a suffix of 100 or more lands in the next module's
        /// block and picks up that block's message. Adding a new base also means raising NUM_MODULE
        /// and extending BaseMessageTable.
        /// </summary>
        private const Int32 BASE_SERVER = NUM_ER_CODE_PER_MODULE * 2;           // 200
        private const Int32 BASE_CERT = NUM_ER_CODE_PER_MODULE * 3;             // 300
        private const Int32 BASE_GUI = NUM_ER_CODE_PER_MODULE * 4;              // 400
        private const Int32 BASE_CERT_IS_PROC = NUM_ER_CODE_PER_MODULE * 5;     // 500
        private const Int32 BASE_TEST = NUM_ER_CODE_PER_MODULE * 6;             // 600


        /// <summary>
        /// JSON解析エラー codeJSON_01:認証局からのレスポンスJSONの解析に失敗しました。
        /// </summary>
        public const Int32 ER_JSON_01 = (BASE_JSON + 01);
        /// <summary>
        /// JSON解析エラー codeJSON_02:認証局へのリクエストJSONの構築に失敗しました。
        /// </summary>
        public const Int32 ER_JSON_02 = (BASE_JSON + 02);
        /// <summary>
        /// P10応答メッセージの変換に失敗しました。
        /// </summary>
        public const Int32 ER_JSON_10 = (BASE_JSON + 10);
        /// <summary>
        /// P10応答メッセージのエンコードに失敗しました。
        /// </summary>
        public const Int32 ER_JSON_11 = (BASE_JSON + 11);
        /// <summary>
        /// These codes are 198 and 199; they have no special text, so GetMessage reports them with
        /// the JSON block message, 198 / 100 - 1 = 0.
        /// </summary>
        public const Int32 ER_JSON_98 = (BASE_JSON + 98);
        public const Int32 ER_JSON_99 = (BASE_JSON + 99);


        /// <summary>
        /// 認証局からのエラー レスポンスは{200が返ってきましたが、showResult:False}です。
        /// </summary>
        public const Int32 ER_SERVER = (BASE_SERVER + 01);

        /// <summary>
        /// 400 Bad Request.
        /// </summary>
        public const Int32 ER_SERVER_HTTP_BadRequest = (BASE_SERVER + 11);

        /// <summary>
        /// 401 Unauthorized.
        /// </summary>
        public const Int32 ER_SERVER_HTTP_Unauthorized = (BASE_SERVER + 12);

        /// <summary>
        /// 402 Payment Required.
        /// </summary>
        public const Int32 ER_SERVER_HTTP_PaymentRequiredExperimental = (BASE_SERVER + 13);

        /// <summary>
        /// 403 Forbidden.
        /// </summary>
        public const Int32 ER_SERVER_HTTP_Forbidden = (BASE_SERVER + 14);

        /// <summary>
        /// 404 Not Found.
        /// </summary>
        public const Int32 ER_SERVER_HTTP_NotFound = (BASE_SERVER + 15);

        /// <summary>
        /// 407 Proxy Authentication Required.
        /// </summary>
        public const Int32 ER_SERVER_HTTP_ProxyAuthRequired = (BASE_SERVER + 16);

        /// <summary>
        /// サーバーからレスポンスを正常に取得したが、処理の結果が成功以外。1XX
        /// </summary>
        public const Int32 ER_SERVER_HTTP_1XX = (BASE_SERVER + 20);

        /// <summary>
        /// サーバーからレスポンスを正常に取得したが、処理の結果が成功以外。2XX
        /// </summary>
        public const Int32 ER_SERVER_HTTP_2XX = (BASE_SERVER + 21);

        /// <summary>
        /// サーバーからレスポンスを正常に取得したが、処理の結果が成功以外。3XX
        /// </summary>
        public const Int32 ER_SERVER_HTTP_3XX = (BASE_SERVER + 22);

        /// <summary>
        /// サーバーからレスポンスを正常に取得したが、処理の結果が成功以外。4XX
        /// </summary>
        public const Int32 ER_SERVER_HTTP_4XX = (BASE_SERVER + 23);

        /// <summary>
        /// サーバーからレスポンスを正常に取得したが、処理の結果が成功以外。5XX
        /// </summary>
        public const Int32 ER_SERVER_HTTP_5XX = (BASE_SERVER + 24);

        /// <summary>
        /// サーバーからレスポンスを正常に取得したが、処理の結果が成功以外。対応するContextがない。
        /// </summary>
        public const Int32 ER_SERVER_HTTP_Other = (BASE_SERVER + 25);

        /// <summary>
        /// パスワードを４回間違えたか、パスワード有効期限切れです。
        /// </summary>
        public const Int32 ER_SERVER_RESULT_WrongPwd = (BASE_SERVER + 31);

        /// <summary>
        /// ｼｽﾃﾑに登録されている氏名・生年月日と異なるため
        /// 認証依頼者を確認できなかったか、入力された申請番号で
        /// 証明書発行可能状態の申請が見つかりませんでした。
        /// 
        /// あるいは、処理中にエラーが発生しました。ｼｽﾃﾑ管理者にご連絡ください。(エラーコード:A018)
        /// </summary>
        public const Int32 ER_SERVER_RESULT_AuthErr = (BASE_SERVER + 32);
        /// <summary>
        /// 233 and 234 fall in the server block; having no entries in SpecialMessageTable, they
        /// show the generic communication message rather than a text of their own.
        /// </summary>
        public const Int32 ER_SERVER_RESULT_InternalErr = (BASE_SERVER + 33);
        public const Int32 ER_SERVER_RESULT_NoCert = (BASE_SERVER + 34);

        /// <summary>
        /// 235, reported with the same server block message.
        /// </summary>
        public const Int32 ER_SERVER_RESULT_AlreadyRevoked = (BASE_SERVER + 35);

        /// <summary>
        /// 基地サーバから返却されたP10応答メッセージのResultがNGＯＫＡＹ以外。
        /// </summary>
        public const Int32 ER_SERVER_RESULT_Other = (BASE_SERVER + 36);

        /// <summary>
        /// レスポンスのContents-Typeが想定外
        /// </summary>
        public const Int32 ER_SERVER_HEADER_INV_CONTENTS_TYPE = (BASE_SERVER + 51);
        /// <summary>
        /// 298 is the server block's exception code; 298 / 100 - 1 = 1 selects the communication
        /// message.
        /// </summary>
        public const Int32 ER_SERVER_Exception = (BASE_SERVER + 98);


        /// <summary>
        /// 301 opens the certificate block; 301 / 100 - 1 = 2 selects the certificate store
        /// message, as it does for every code up to 399.
        /// </summary>
        public const Int32 ER_CERT_REQUEST = (BASE_CERT + 01);
        /// <summary>
        /// CryptoAPI機能が失敗しました。
        /// </summary>
        public const Int32 ER_CERT_REQUEST_KP_Create = (BASE_CERT + 02);
        /// <summary>
        /// CryptoAPI機能が失敗しました。
        /// </summary>
        public const Int32 ER_CERT_REQUEST_KP_ProviderName = (BASE_CERT + 03);
        /// <summary>
        /// CryptoAPI機能が失敗しました。
        /// </summary>
        public const Int32 ER_CERT_REQUEST_KP_ProviderType = (BASE_CERT + 04);
        /// <summary>
        /// CryptoAPI機能が失敗しました。
        /// </summary>
        public const Int32 ER_CERT_REQUEST_KP_KeySpec = (BASE_CERT + 05);
        /// <summary>
        /// CryptoAPI機能が失敗しました。
        /// </summary>
        public const Int32 ER_CERT_REQUEST_KP_Length = (BASE_CERT + 06);
        /// <summary>
        /// CryptoAPI機能が失敗しました。
        /// </summary>
        public const Int32 ER_CERT_REQUEST_KP_ExportPolicy = (BASE_CERT + 07);
        /// <summary>
        /// CryptoAPI機能が失敗しました。
        /// </summary>
        public const Int32 ER_CERT_REQUEST_KP_KeyProtection = (BASE_CERT + 08);
        /// <summary>
        /// CryptoAPI機能が失敗しました。
        /// </summary>
        public const Int32 ER_CERT_REQUEST_KP_MachineContext = (BASE_CERT + 09);
        /// <summary>
        /// CryptoAPI機能が失敗しました。
        /// </summary>
        public const Int32 ER_CERT_REQUEST_RQ_Create = (BASE_CERT + 10);
        /// <summary>
        /// CryptoAPI機能が失敗しました。
        /// </summary>
        public const Int32 ER_CERT_REQUEST_RQ_Initialize = (BASE_CERT + 11);
        /// <summary>
        /// CryptoAPI機能が失敗しました。
        /// </summary>
        public const Int32 ER_CERT_REQUEST_SJ_Create = (BASE_CERT + 12);
        /// <summary>
        /// CryptoAPI機能が失敗しました。
        /// </summary>
        public const Int32 ER_CERT_REQUEST_SJ_Encode = (BASE_CERT + 13);
        /// <summary>
        /// CryptoAPI機能が失敗しました。
        /// </summary>
        public const Int32 ER_CERT_REQUEST_RQ_Subject = (BASE_CERT + 14);
        /// <summary>
        /// CryptoAPI機能が失敗しました。
        /// </summary>
        public const Int32 ER_CERT_REQUEST_EN_Create = (BASE_CERT + 15);
        /// <summary>
        /// CryptoAPI機能が失敗しました。
        /// </summary>
        public const Int32 ER_CERT_REQUEST_EN_Initialize = (BASE_CERT + 16);
        /// <summary>
        /// CryptoAPI機能が失敗しました。
        /// </summary>
        public const Int32 ER_CERT_REQUEST_EN_CreateRequest = (BASE_CERT + 17);

        /// <summary>
        /// 328 is still within 301 to 399, so it maps to the certificate store message like the
        /// codes above it.
        /// </summary>
        public const Int32 ER_CERT_REQUEST_Exception = (BASE_CERT + 28);

        /// <summary>
        /// 証明書発行要求エラー。機能[証明書取得T_InstallCert]が失敗しました。
        /// </summary>
        public const Int32 ER_CERT_INSTALL = (BASE_CERT + 31);
        /// <summary>
        /// CryptoAPI機能が失敗しました。
        /// </summary>
        public const Int32 ER_CERT_INSTALL_EN_Create = (BASE_CERT + 32);
        /// <summary>
        /// CryptoAPI機能が失敗しました。
        /// </summary>
        public const Int32 ER_CERT_INSTALL_EN_Initialize = (BASE_CERT + 33);
        /// <summary>
        /// CryptoAPI機能が失敗しました。
        /// </summary>
        public const Int32 ER_CERT_INSTALL_EN_Install = (BASE_CERT + 34);

        /// <summary>
        /// 348, the install exception code, also maps to the certificate store message.
        /// </summary>
        public const Int32 ER_CERT_INSTAL_Exception = (BASE_CERT + 48);
        // 証明書発行アプリケーションの固有のメッセージ

        /// <summary>
        /// 中断ボタンが押されました。
        /// </summary>
        public const Int32 ER_GUI_CANCELED = (BASE_GUI + 01);

        /// <summary>
        /// キャンセルトークンの作成に失敗しました。
        /// </summary>
        public const Int32 ER_GUI_MAKE_CANCELTOKEN = (BASE_GUI + 02);

        /// <summary>
        /// 進捗バーの表示に失敗しました。
        /// </summary>
        public const Int32 ER_GUI_MAKE_PROGRESSOBJ = (BASE_GUI + 03);

        /// <summary>
        /// 証明書発行処理の実行に失敗しました。
        /// </summary>
        public const Int32 ER_GUI_RUN_ISSUECERT_TASK = (BASE_GUI + 04);

        /// <summary>
        /// 進捗バーの実行に失敗しました。
        /// </summary>
        public const Int32 ER_GUI_RUN_PROGRESS_TASK = (BASE_GUI + 05);

        /// <summary>
        /// 進捗バー実行中に例外が発生しました。
        /// </summary>
        public const Int32 ER_GUI_PROGRESS_TASK_EXCEPTION = (BASE_GUI + 06);

        /// <summary>
        /// 中断チェック処理の実行に失敗しました。
        /// </summary>
        public const Int32 ER_GUI_CHECK_CANCEL = (BASE_GUI + 07);

        /// <summary>
        /// 進捗バー表示スレッドの終了を待機している途中でエラーになった。
        /// </summary>
        public const Int32 ER_GUI_PROGRESS_TASK_WAIT = (BASE_GUI + 08);

        /// <summary>
        /// 進捗バー演算の実行に失敗しました。
        /// </summary>
        public const Int32 ER_GUI_CALC_PROGRESS = (BASE_GUI + 09);

        /// <summary>
        /// 進捗バー更新に失敗しました。
        /// </summary>
        public const Int32 ER_GUI_UPDATE_PROGRESS_BAR = (BASE_GUI + 10);

        /// <summary>
        /// ユーザ指定のstageが不正
        /// </summary>
        public const Int32 ER_GUI_INVALID_STAGE = (BASE_GUI + 11);

        /// <summary>
        /// 証明書発行処理中に例外が発生しました。
        /// </summary>
        public const Int32 ER_GUI_ISSUE_TASK_EXCEPTION = (BASE_GUI + 12);

        /// <summary>
        /// 証明書発行要求処理の実行に失敗しました。
        /// </summary>
        public const Int32 ER_GUI_MAKE_CERT_REQ = (BASE_GUI + 13);

        /// <summary>
        /// 証明書発行処理の実行に失敗しました。
        /// </summary>
        public const Int32 ER_GUI_ISSUE_CERT = (BASE_GUI + 14);

        /// <summary>
        /// 証明書発行要求の処理の実行に失敗しました。
        /// </summary>
        public const Int32 ER_GUI_INSTALL_CERT = (BASE_GUI + 15);

        /// <summary>
        /// 証明書失効依頼の処理の実行に失敗しました。
        /// </summary>
        public const Int32 ER_GUI_REVOKE_CERT = (BASE_GUI + 16);



        /// <summary>
        /// 証明書発行要求処理で例外が発生
        /// </summary>
        public const Int32 ER_CERT_IS_PROC = (BASE_CERT_IS_PROC + 01);

        /// <summary>
        /// 証明書発行要求処理でRequestCerが失敗。
        /// </summary>
        public const Int32 ER_CERT_IS_PROC_CREQ = (BASE_CERT_IS_PROC + 02);

        /// <summary>
        /// 証明書発行要求処理で認証局への証明書発行要求が失敗。
        /// </summary>
        public const Int32 ER_CERT_IS_PROC_SVRREQ = (BASE_CERT_IS_PROC + 03);

        /// <summary>
        /// 証明書失効依頼処理で認証局への証明書失効要求が失敗。
        /// </summary>
        public const Int32 ER_CERT_IS_PROC_SVRRVK = (BASE_CERT_IS_PROC + 04);

        /// <summary>
        /// 証明書発行要求処理でInstallCertが失敗。
        /// </summary>
        public const Int32 ER_CERT_IS_PROC_CINST = (BASE_CERT_IS_PROC + 05);

        /// <summary>
        /// その他のInitializeに失敗。
        /// </summary>
        public const Int32 ER_CERT_IS_INITIALIZE = (BASE_CERT_IS_PROC + 06);

        /// <summary>
        /// テスト用
        /// </summary>
        public const Int32 ER_TEST_XXX = (BASE_TEST + 01);

        /// <summary>
        /// テスト用特殊メッセージ１
        /// </summary>
        public const Int32 ER_TEST_SPECIAL1 = (BASE_TEST + 50);

        /// <summary>
        /// テスト用特殊メッセージ２
        /// </summary>
        public const Int32 ER_TEST_SPECIAL2 = (BASE_TEST + 51);


        /// <summary>下位プログラムでエラー処理をしたので、上位プログラムで再度例外を作る場合。</summary>
        public const Int32 ER_TEST_UNSUCCESSFUL = (BASE_TEST + 60);

        /// <summary>
        /// テスト用で予期せぬ例外が発生しました。
        /// </summary>
        public const Int32 ER_TEST_Exception = (BASE_TEST + 98);

        // 以降が共通メッセージ

        /// <summary>
        /// リターンコードに対応した文字列を返す。
        /// </summary>
        public static string GetMessage(int RetCode)
        {
            // Accepts only 100 through 699, the blocks of the NUM_MODULE modules; with NUM_MODULE
            // at 6 the upper bound is 100 * 7 = 700. OK (0), negative codes and anything from 700
            // up return the internal error text. The check has to come first, because a code such
            // as 50 would give index 50 / 100 - 1 = -1 and make the array lookup throw.
            if (RetCode < NUM_ER_CODE_PER_MODULE || NUM_ER_CODE_PER_MODULE * (1 + NUM_MODULE) <= RetCode)
            {
                return "内部エラー";
            }

            // まず、このリターンコードのメッセージが特別なものか判定
            if (SpecialMessageTable.ContainsKey(RetCode))
            {
                // A specific text wins over the block text, since the table is checked before the
                // array; for example 231 returns the wrong-password text, while 215, which has no
                // entry, goes on to the block lookup.
                return SpecialMessageTable[RetCode];
            }

            // 次に共通の基本となるエラー文字列を一つ取得する。

            return BaseMessageTable[(RetCode / NUM_ER_CODE_PER_MODULE) - 1];

        }

        /// <summary>
        /// Indexed by code / 100 - 1, so the entries must follow the base order JSON, server,
        /// certificate, GUI, issuing process, test; for example 215 gives 2 - 1 = 1, the
        /// communication message, and 648 gives 6 - 1 = 5, the test message. The array needs
        /// exactly NUM_MODULE entries, because raising NUM_MODULE without adding an entry lets the
        /// range check pass codes whose index falls past the end.
        /// </summary>
        private static readonly string[] BaseMessageTable = new string[]
            {
                "JSON解析に失敗しました。",
                "発行サービスとの通信に失敗しました。",
                "証明書ストアの操作に失敗しました。",
                "GUIでエラーが発生しました。",
                "証明書発行処理でエラーが発生しました。",
                "テストメッセージ"
            };
        /// <summary>
        /// The keys are codes, so each one must be unique, or the initializer throws when the type
        /// loads.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<Int32, string> SpecialMessageTable = new System.Collections.Generic.Dictionary<Int32, string>
            {
                {Ret.ER_SERVER_RESULT_WrongPwd, "パスワードを4回間違えたか、\nパスワード有効期限切れです。" },
                {Ret.ER_SERVER_RESULT_AuthErr, "入力された認証情報に誤りがあります。\nまたは、証明書取得済みです。" },
                {Ret.ER_GUI_CANCELED, "中断ボタンが押されました。" },

                {Ret.ER_SERVER_HTTP_ProxyAuthRequired, "プロキシ認証エラーです。" },

                {Ret.ER_TEST_SPECIAL1, "特殊メッセージ１" },
                {Ret.ER_TEST_SPECIAL2, "特殊メッセージ２" }
            };
    }
}
