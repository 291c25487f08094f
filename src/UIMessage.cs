/*
 * Collects the Japanese strings the app shows on screen as constants: main window titles, message
 * box texts and captions, and yes/no confirmation prompts. Name prefixes group them by form:
 * MAINFORM, CONFFORM (also spelled CONFFROM) and YNFORM.
 */
namespace IssueCertApp
{
  /// <summary>
  /// 画面表示メッセージ
  /// </summary>
  public static class UIMessage
  {
    public const string MAINFORM_TITLE_NORMAL = "電子証明書の取得（更新）";
    /// <summary>
    /// Title text marked as logging in progress; it pairs with the normal title above.
    /// </summary>
    public const string MAINFORM_TITLE_IN_LOGGING = "電子証明書の取得（更新）【ログ出力中】";
    public const string CONFFORM_MSG_START_LOG_ERR = "デバッグログ開始に失敗しました。";
    public const string CONFFORM_MSG_STOP_LOG_ERR = "デバッグログ停止に失敗しました。";
    public const string CONFFORM_MSG_CONTRACTOR_INV_CHAR = "ご契約者番号は英数字のみです。";
    /// <summary>
    /// The 10, 16 and 20 character limits exist only in these texts, so a changed length check
    /// needs the matching message edited too.
    /// </summary>
    public const string CONFFORM_MSG_CONTRACTOR_INV_LEN = "ご契約者番号は10文字までです。";
    public const string CONFFORM_MSG_USERID_INV_CHAR = "利用者IDは英数字のみです。";
    public const string CONFFORM_MSG_USERID_INV_LEN = "利用者IDは16文字までです。";
    public const string CONFFORM_MSG_PASSWORD_INV_CHAR = "パスワードはスペース以外の英数記号文字です。";
    public const string CONFFORM_MSG_PASSWORD_INV_LEN = "パスワードは20文字までです。";
    public const string CONFFORM_MSG_COMPLETE_ISSUE_CERT = "電子証明書の取得（更新）が成功しました。";
    public const string CONFFORM_MSG_SUSPEND_ISSUE_CERT = "電子証明書の取得（更新）を中断しました。";
    /// <summary>
    /// Composite format string: {0} takes the message and {1} the error code, which goes on a
    /// second line.
    /// </summary>
    public const string CONFFORM_MSG_FAILED_ISSUE_CERT = "{0}\n（エラーコード{1}）";
    public const string CONFFORM_MSG_CONTRACTOR_EMPTY = "ご契約者番号が入力されていません。";
    public const string CONFFORM_MSG_USERID_EMPTY = "利用者IDが入力されていません。";
    public const string CONFFORM_MSG_PASSWORD_EMPTY = "パスワードが入力されていません。";
    /// <summary>
    /// The embedded \n splits the text into two lines in the dialog.
    /// </summary>
    public const string CONFFORM_MSG_ROOTCERT_NOT_FOUND = "正しい認証局証明書が\nインストールされていません。";
    public const string CONFFORM_MSG_PROHIBIT_DOUBLE_ACTIVATION = "アプリを同時に複数実行できません。";
    public const string CONFFORM_MSG_INIT_CERT_PROC_ERR = "内部処理モジュールの初期化に失敗しました。";
    public const string CONFFROM_MSG_PROXY_USERNAME_EMPTY = "プロキシユーザ名が入力されていません。";
    public const string CONFFROM_MSG_PROXY_PASSWORD_EMPTY = "プロキシパスワードが入力されていません。";
    public const string CONFFORM_TITLE_ERROR = "エラー";
    public const string CONFFORM_TITLE_COMPLETE = "完了";
    public const string CONFFORM_TITLE_SUSPEND = "中断";
    public const string YNFORM_MSG_START_LOG = "デバッグログを出力しますか。";
    public const string YNFORM_MSG_STOP_LOG = "デバッグログを停止しますか。";
    public const string YNFORM_MSG_CLOSE_APP = "アプリケーションを終了しますか。";
    public const string YNFORM_TITLE_CONFIRM = "確認";
  }
}
