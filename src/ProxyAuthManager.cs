/*
 * Holds one process-wide set of proxy credentials and a proxy URI in an eagerly created singleton.
 * The proxy login dialog fills it through Set, Get hands the credentials back only when both are
 * non-empty, and Clear drops them. Each of these calls records its outcome in the logger's
 * MainTextForOutLog with the password replaced by a mask from ConvPassword. ProxyUri is a separate
 * property that Set and Clear never touch.
 */
using System;

namespace IssueCertApp
{
    /// <summary>
    /// プロキシ認証情報（ユーザ名・パスワード）を保持する。
    /// </summary>
    /// <remarks>
    /// シングルトンクラス
    /// </remarks>
    public sealed class ProxyAuthManager
    {
        /// <summary>本クラスのインスタンス</summary>
        private static ProxyAuthManager _instance = new ProxyAuthManager();

        /// <summary>プロキシ認証するためのユーザ名</summary>
        private string _userName;

        /// <summary>プロキシ認証するためのパスワード</summary>
        private string _password;

        /// <summary>プロキシ認証情報の擬似パスワード</summary>
        private static string MASKED_PASSWORD = "**********"; // 10文字

        /// <summary>空のパスワード文字列</summary>
        private static string EMPTY_PASSWORD = "EMPTY";  // 5文字

        /// <summary>プロキシのURI</summary>
        public Uri ProxyUri { get; set; }

        /// <summary>
        /// プライベートコンストラクタ
        /// </summary>
        private ProxyAuthManager()
        {
            //プロキシのURIをクリア
            ProxyUri = null;
        }

        /// <summary>
        ///　このクラスのインスタンスを取得する。
        /// </summary>
        public static ProxyAuthManager GetInstance()
        {
            using (new AppLog("引数なし"))
            {
                // The same instance is returned on every call; the AppLog block only traces the
                // call.
                return _instance;
            }
        }

        /// <summary>
        /// パスワード文字列をマスク文字列に変換する。
        /// </summary>
        /// <param name="password"></param>
        /// <returns></returns>
        /// <remarks>
        /// ログ出力用。
        /// </remarks>
        public static string ConvPassword(string password)
        {
            if (!string.IsNullOrEmpty(password))
            {
                // The mask has a fixed length, so the log never reveals how long the password is:
                // "a" and a 30-character password both log as ten asterisks.
                return MASKED_PASSWORD;
            }
            // Null and empty both log as the word EMPTY, which tells a missing password apart from
            // a set one in the log.
            return EMPTY_PASSWORD;
        }

        /// <summary>
        /// プロキシ認証情報を設定する
        /// </summary>
        public void Set(string userName, string password)
        {
            using (var logger = new AppLog($"userName[{userName}],password[{ConvPassword(password)}]"))
            {
                logger.MainTextForOutLog = "プロキシ認証情報設定";
                // Nothing is validated here; an empty user name or password is stored as given and
                // is only rejected later by Get.
                _userName = userName;
                _password = password;
                logger.MainTextForOutLog += string.Format(" 成功(_userName[{0}],_password[{1}])", _userName, ConvPassword(_password));
            }
        }

        /// <summary>
        /// プロキシ認証情報を取得する
        /// </summary>
        public bool Get(out string userName, out string password)
        {
            using (var logger = new AppLog("INPUT引数なし"))
            {
                logger.MainTextForOutLog = "プロキシ認証情報取得";
                // Both values must be non-empty; for example, after Set("user", "") this branch
                // returns false and sets both outputs to null.
                if (string.IsNullOrEmpty(_userName) || string.IsNullOrEmpty(_password))
                {
                    logger.MainTextForOutLog += string.Format(" 失敗(_userName[{0}],_password[{1}])", _userName, ConvPassword(_password));
                    userName = null;
                    password = null;
                    return false;
                }
                else
                {
                    userName = _userName;
                    password = _password;
                    logger.MainTextForOutLog += string.Format(" 成功(userName[{0}],password[{1}])", userName, ConvPassword(password));
                    return true;
                }
            }
        }

        /// <summary>
        /// プロキシ認証情報をクリアする
        /// </summary>
        public void Clear()
        {
            using (var logger = new AppLog("引数なし"))
            {
                logger.MainTextForOutLog = "プロキシ認証情報クリア";
                // Only the credentials are cleared; ProxyUri keeps its value.
                _userName = null;
                _password = null;

                logger.MainTextForOutLog += " 成功(_userName[null],_password[null])";
            }
        }
    }
}
