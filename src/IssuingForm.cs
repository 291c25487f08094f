/*
 * Runs certificate issuance behind a small progress dialog. When the form is shown, StartTask
 * starts IssueCert on a thread-pool task and awaits ControlProgress on another. ControlProgress
 * moves the progress bar and decides the result that is shown. The two tasks share state through
 * _stage and _ret: IssueCert and the Sub* helpers write the current stage, or STAGE_ERROR with a
 * code in _ret, and ControlProgress polls them. It keeps the bar inside the current stage's range
 * and returns _ret once it sees STAGE_ERROR. The cancel button cancels a token both tasks check,
 * and a cancel or install failure after issuance sends a revoke request; when ControlProgress
 * ends, StartTask shows a result dialog and closes the form.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace IssueCertApp
{
    public class IssuingForm : Form
    {
        // 証明書発行の処理状態
        private const int STAGE_START = 0;
        /// <summary>
        /// Stages written by IssueCert and read by ControlProgress; the values only need to be
        /// distinct, since ControlProgress maps each one to a percentage range in a switch and
        /// stops with EC_CPT_ConvStageDfault on any value not listed there.
        /// </summary>
        private const int STAGE_MAKING_CERTREQ = 1;
        private const int STAGE_ISSUING_CERT = 2;
        private const int STAGE_INSTALLING_CERT = 3;
        private const int STAGE_COMPLETED = 4;
        /// <summary>
        /// Means a step failed or was cancelled; each writer stores the error code in _ret just
        /// before setting this stage, and ControlProgress returns that _ret as the overall result.
        /// </summary>
        private const int STAGE_ERROR = 99;

        // 処理に要する時間の割合（%）
        private const int ESTIMATED_TIME_GENREQ = 1;
        /// <summary>
        /// Relative weights 1:2:1 of the three steps, total 4; ControlProgress turns them into the
        /// bar boundaries 1*100/4 = 25, (1+2)*100/4 = 75 and 4*100/4 = 100 percent.
        /// </summary>
        private const int ESTIMATED_TIME_ISSUECERT = 2;
        private const int ESTIMATED_TIME_INSTALLCERT = 1;
        private const int ESTIMATED_TIME_TOTAL = (ESTIMATED_TIME_GENREQ + ESTIMATED_TIME_ISSUECERT + ESTIMATED_TIME_INSTALLCERT);

        /// <summary>
        /// Written by IssueCert and the Sub* helpers, read on each pass of the progress loop.
        /// </summary>
        private int _stage;     // 処理進捗用の状態変数
        /// <summary>
        /// Error code that ControlProgress returns when it sees STAGE_ERROR; it is not written on
        /// success, where StartTask uses EC_OK instead.
        /// </summary>
        private int _ret;       // 戻り変数

        /// <summary>
        /// Created in StartTask before either task starts; InterruptButton_Click cancels it, and
        /// both tasks poll its token through SubCheckCancel.
        /// </summary>
        private CancellationTokenSource _cancelTokensource;

        /// <summary>
        /// Credentials passed to every certificate request and revoke call; the proxy credentials
        /// are kept separately in ProxyAuthManager.
        /// </summary>
        private readonly string _userName;
        private readonly string _password;
        /// <summary>
        /// StartTask calls ClearTextBoxAndDisableIssuButton on it only after a successful issue.
        /// </summary>
        private readonly MainForm _parent;

        private System.ComponentModel.IContainer components;
        private Label issuingLabel;
        /// <summary>
        /// Minimum and Maximum keep the ProgressBar defaults of 0 and 100, which is the range
        /// ControlProgress reports.
        /// </summary>
        public ProgressBar issuingProgressBar;
        /// <summary>
        /// Disabled by SubGetProxyAuthInfo while the proxy credential dialog is open.
        /// </summary>
        private Button interruptButton;

        /// <summary>
        /// Only stores the arguments and builds the controls; the work starts from the Shown event.
        /// An exception here is logged and not rethrown.
        /// </summary>
        public IssuingForm(string userName, string password, MainForm parent)
        {
            using (AppLog appLog = new AppLog($"Form[{nameof(IssuingForm)}]"))
            {
                try
                {
                    // 初期化
                    this._userName = userName;
                    this._password = password;
                    this._parent = parent;
                    
                    // 生成されたコード
                    this.InitializeComponent();
                }
                catch (Exception exp)
                {
                    // 初期化系の例外はシステムエラー
                    appLog.Do(LP.E, $" 画面の初期化で例外が発生しました [ {exp.ToString()} ]");
                }
            }
        }

        /// <summary>
        /// Refresh paints the label and bar before the work begins. StartTask is async void and
        /// returns at its first await, so this handler does not wait for issuance; later exceptions
        /// are handled inside StartTask.
        /// </summary>
        private void IssuingForm_Shown(object sender, EventArgs e)
        {
            using (AppLog appLog = new AppLog($"Form[{nameof(IssuingForm_Shown)}]"))
            {
                try
                {
                    // 再描画
                    this.Refresh();

                    // 証明書発行開始
                    StartTask();
                }
                catch (Exception exp)
                {
                    // 初期化系の例外はシステムエラー
                    appLog.Do(LP.E, $" 証明書発行中画面の初期化で例外が発生しました [ {exp.ToString()} ]");
                }
            }
        }

        /// <summary>
        /// EC_OK gives the completion message; any other code gives the failure message built from
        /// Ret.GetMessage(ret) and the numeric code. Called by StartTask and, during proxy retries,
        /// by IssueCert.
        /// </summary>
        private void ShowDialogBox(int ret)
        {
            // 確認ダイアログ生成
            ConfirmForm confimForm = new ConfirmForm();
            if (ret == AppUtil.EC_OK)
            {
                confimForm.Text = UIMessage.CONFFORM_TITLE_COMPLETE;
                confimForm.SetMessage(UIMessage.CONFFORM_MSG_COMPLETE_ISSUE_CERT);
            }
            else
            {
                confimForm.Text = UIMessage.CONFFORM_TITLE_ERROR;
                confimForm.SetMessage(string.Format(UIMessage.CONFFORM_MSG_FAILED_ISSUE_CERT, Ret.GetMessage(ret), ret));
            }
            // モーダル起動（確認画面終了まで戻ってこない）
            UIUtil.ShowDialogCenter(confimForm, this);
            // Disposed right after the modal dialog returns, since ShowDialogCenter only comes
            // back once the dialog is closed.
            confimForm.Dispose();
        }

        /// <summary>
        /// 証明書発行用タスクとプログレスバー進捗用タスクを並列に起動する。
        /// メソッド内にて画面クローズまで実施する。
        /// </summary>
        private async void StartTask()
        {
            // ret is set to the code of each step before that step runs, so the catch block hands
            // ShowDialogBox the code of the step that threw.
            int ret = AppUtil.EC_OK;
            string MsgBase = "タスク起動 ";    // 処理異常検出時の出力

            using (AppLog appLog = new AppLog($"StartTask[{Name}]"))
            {
                try
                {
                    // キャンセルトークン
                    appLog.MainTextForOutLog = MsgBase + "キャンセルトークン作成";
                    ret = AppUtil.EC_SAI_CreateCacelToken;
                    _cancelTokensource = new CancellationTokenSource();
                    CancellationToken cToken = _cancelTokensource.Token;
                    appLog.Do(LP.M, appLog.MainTextForOutLog + " OK");

                    // プログレスオブジェクト作成
                    appLog.MainTextForOutLog = MsgBase + "プログレスオブジェクト作成";
                    ret = AppUtil.EC_SAI_CreateProgress;
                    // Built here on the UI thread, so it captures the form's synchronization
                    // context and each Report made from the pool thread runs ShowProgress on the
                    // UI thread.
                    Progress<int> progress = new Progress<int>(ShowProgress);
                    appLog.Do(LP.M, appLog.MainTextForOutLog + " OK");
                    
                    // 証明書発行用タスクを起動
                    appLog.MainTextForOutLog = MsgBase + "証明書発行用タスク起動";
                    ret = AppUtil.EC_SAI_StartIssueCertTask;
                    // IssueCert is started and not awaited; what StartTask reports comes from
                    // ControlProgress, which learns of IssueCert's progress, failure or cancel
                    // only through _stage and _ret.
                    Task.Run(() => { IssueCert(cToken); });
                    appLog.Do(LP.M, appLog.MainTextForOutLog + " OK");

                    // プログレスバー進捗用のタスクにてチェックを完了させる
                    appLog.MainTextForOutLog = MsgBase + "プログレスバー進捗タスク起動";
                    ret = AppUtil.EC_SAI_StartProgressTask;
                    // Runs the progress loop on a pool thread so its Thread.Sleep calls do not
                    // block the UI; the await resumes on the UI thread, which the parent call, the
                    // dialog and Close below rely on.
                    int ret2 = await Task.Run(() => ControlProgress(progress, cToken));
                    appLog.Do(LP.M, appLog.MainTextForOutLog + " OK");

                    // 完了メッセージ表示
                    MsgBase = "証明書発行 ";
                    // 証明書発行用タスクの戻りをセット
                    if (ret2 != AppUtil.EC_OK)
                    {
                        appLog.MainTextForOutLog = MsgBase + "プログレスバー進捗タスク";
                        // A non-OK ret2 is the code stored in _ret, the cancel code, or a
                        // progress-task error code, and it becomes the code shown in the error
                        // dialog.
                        ret = ret2;
                        appLog.Do(LP.M, appLog.MainTextForOutLog + " " + $"ERR({ret})");
                    }
                    else
                    {
                        appLog.MainTextForOutLog = MsgBase + "プログレスバー進捗タスク";
                        appLog.Do(LP.M, appLog.MainTextForOutLog + " OK");

                        // ControlProgress returns EC_OK only after it has seen STAGE_COMPLETED, so
                        // this branch is the success path.
                        ret = AppUtil.EC_OK;
                        // 親画面をクリアしてボタン類を入力不可
                        this._parent.ClearTextBoxAndDisableIssuButton();
                    }

                    ShowDialogBox(ret);
                }
                catch (Exception exp)
                {
                    appLog.MainTextForOutLog += $"\nExp[{exp.Message}]";
                    appLog.Do(LP.E, appLog.MainTextForOutLog);
                    // ret still holds the code of the step that threw, so that code is shown.
                    ShowDialogBox(ret);
                }
                finally
                {
                    appLog.MainTextForOutLog += $" 戻り[{ret}]";
                }
            }
            // Reached on every path after the dialog; this is the form's only Close call, and with
            // ControlBox off there is no title-bar close button.
            Close();
        }

        /// <summary>
        /// Polls _stage every MILLISEC_PROGRESS_UPDATE and reports a percentage held inside the
        /// current stage's range, so the bar keeps moving but never passes the end of an unfinished
        /// stage. It has no await, so it runs on the pool thread Task.Run gives it. It returns
        /// EC_OK only after STAGE_COMPLETED, _ret on STAGE_ERROR, the cancel code when the token is
        /// cancelled, and a step code on an exception.
        /// </summary>
        private async Task<int> ControlProgress(IProgress<int> p, CancellationToken cancelToken)
        {
            int ret = AppUtil.EC_OK;
            string MsgBase = "プログレスバー進捗タスク "; // 処理異常検出時の出力

            using (AppLog appLog = new AppLog($"StartTask[{Name}]"))
            {
                try
                {
                    // 進捗%値
                    for (int ix = 0; ix <= 100; ix++)
                    {
                        // ix is both the loop counter and the reported percentage; the clamps
                        // below rewrite it, so the loop does not end after 101 passes but waits at
                        // a stage's cap until the stage changes.
                        appLog.MainTextForOutLog = MsgBase + $"進捗確認ループ(i={ix})";
                        // キャンセル確認
                        if ((ret = SubCheckCancel(appLog, MsgBase, cancelToken)) != AppUtil.EC_OK)
                        {
                            // Checking the token here lets the dialog end without waiting for
                            // IssueCert to reach its own next cancel check.
                            return ret;
                        }

                        // 進捗バーを更新してもらう時間を設ける
                        appLog.MainTextForOutLog = MsgBase + $"待機({AppUtil.MILLISEC_PROGRESS_UPDATE}msec)";
                        ret = AppUtil.EC_CPT_SleepAfterCancel;
                        Thread.Sleep(AppUtil.MILLISEC_PROGRESS_UPDATE);     // 40msec x 100 = 4s

                        // 状態変数の確認
                        int nowStage = this._stage;
                        // _stage is copied once so this pass of the switch works on one value
                        // while IssueCert may change it.
                        appLog.MainTextForOutLog = MsgBase + $"進捗計算(状態変数:{nowStage})";
                        ret = AppUtil.EC_CPT_ConvStage;
                        switch (nowStage)
                        {
                            case STAGE_START:
                            case STAGE_MAKING_CERTREQ:
                                // Until the request exists the bar stops at 25: once ix has
                                // reached 25 it is reported, incremented to 26 by the loop, set
                                // back to 25 here, and reported again on each pass.
                                ix = Math.Min(ESTIMATED_TIME_GENREQ * 100 / ESTIMATED_TIME_TOTAL, ix); // 1-25
                                break;
                            case STAGE_ISSUING_CERT:
                                // Issuing: ix jumps up to at least 25 and is held at 75 - 1 = 74,
                                // so the bar never shows the install range before installing has
                                // begun.
                                ix = Math.Max(ESTIMATED_TIME_GENREQ * 100 / ESTIMATED_TIME_TOTAL, ix); // 25-
                                ix = Math.Min((ESTIMATED_TIME_GENREQ + ESTIMATED_TIME_ISSUECERT) * 100 / ESTIMATED_TIME_TOTAL - 1, ix); // -74
                                break;
                            case STAGE_INSTALLING_CERT:
                                // Installing: at least 75 and at most 4*100/4 - 1 = 99.
                                ix = Math.Max((ESTIMATED_TIME_GENREQ + ESTIMATED_TIME_ISSUECERT) * 100 / ESTIMATED_TIME_TOTAL, ix); // 75-
                                ix = Math.Min((ESTIMATED_TIME_GENREQ + ESTIMATED_TIME_ISSUECERT + ESTIMATED_TIME_INSTALLCERT) * 100 / ESTIMATED_TIME_TOTAL - 1, ix);
                                break;
                            case STAGE_COMPLETED:
                                // Completed: ix is raised to 100 and reported, and the loop
                                // increment to 101 ends the loop; this is the only normal exit, as
                                // every other case caps ix below 100.
                                ix = Math.Max((ESTIMATED_TIME_GENREQ + ESTIMATED_TIME_ISSUECERT + ESTIMATED_TIME_INSTALLCERT) * 100 / ESTIMATED_TIME_TOTAL, ix);
                                break;
                            case STAGE_ERROR:
                                appLog.Do(LP.M, appLog.MainTextForOutLog + " " + $"エラー状態(_ret={_ret})");
                                // Any failure or cancel recorded by IssueCert or the helpers ends
                                // the progress task with the code they stored.
                                return this._ret; // 進捗バー途中で処理終了
                            default:
                                appLog.Do(LP.M, appLog.MainTextForOutLog + " 不正状態変数");
                                // An unknown stage value stops the progress task with its own code
                                // instead of reporting a percentage.
                                return AppUtil.EC_CPT_ConvStageDfault;
                        }

                        appLog.MainTextForOutLog = MsgBase + $"プログレスバー更新(進捗:{ix})";
                        ret = AppUtil.EC_CPT_Report;
                        // Report posts to the UI thread and returns; ShowProgress runs there
                        // afterwards.
                        p.Report(ix);
                        ret = AppUtil.EC_OK;
                    }
                }
                catch (Exception exp)
                {
                    appLog.MainTextForOutLog += $"\nExp[{exp.Message}]";
                    appLog.Do(LP.E, appLog.MainTextForOutLog);
                    appLog.MainTextForOutLog = "";

                    // EC_OK here means no step code was set when the exception was thrown, so
                    // EC_CPT_Exception is returned instead.
                    if (ret == AppUtil.EC_OK)
                    {
                        ret = AppUtil.EC_CPT_Exception;
                    }
                }
                finally
                {
                    // Appends the result code to the log text just before appLog is disposed.
                    appLog.MainTextForOutLog += $" 戻り[{ret}]";
                }
            }
            return ret;
        }

        /// <summary>
        /// 証明書失効リクエスト発行
        /// </summary>
        /// <param name="appLog"></param>
        /// <param name="msgBase"></param>
        /// <returns></returns>
        private async Task<int> SubRevokCert(AppLog appLog, string msgBase)
        {
            // Uses the revoke call with proxy credentials when ProxyAuthManager has them cached,
            // and the call without them otherwise. A failed revoke stores its code in _ret and
            // sets STAGE_ERROR; a successful one leaves _stage and _ret as they were.
            int ret = AppUtil.EC_OK;

            // ログ出力用メッセージを保持する
            string mainTextForOutLogBack = appLog.MainTextForOutLog;
            try
            {
                // 失効リクエスト発行
                ret = AppUtil.EC_RVK_Exception;
                appLog.MainTextForOutLog = "プロキシ認証情報既知確認";
                string userName = null;
                string password = null;
                ProxyAuthManager pam = ProxyAuthManager.GetInstance();
                bool getPam = pam.Get(out userName, out password);  // 失敗した場合は入力画面起動
                appLog.Do(LP.M, "OK:" + appLog.MainTextForOutLog + (getPam ? $" プロキシ認証情報既知(userName[{userName}], pssword[{ProxyAuthManager.ConvPassword(password)}])" : " プロキシ認証情報未知"));

                if (!getPam)
                {
                    appLog.MainTextForOutLog = msgBase + "証明書失効(DefaultCredential認証)";
                    ret = await CertIssuerProc.DoCertRevoke(this._userName, this._password);
                }
                else
                {
                    ret = await CertIssuerProc.DoCertRevoke(this._userName, this._password, userName, password);
                }

                if (ret == AppUtil.EC_OK)
                {
                    appLog.Do(LP.M, appLog.MainTextForOutLog + " OK");
                }
                else
                {
                    appLog.Do(LP.M, appLog.MainTextForOutLog + " " + $"ERR[{ret}]");
                    // IsProxyAuthOk is true only for the listed server answers; any other code
                    // clears the cached proxy credentials.
                    if (!IsProxyAuthOk(ret))
                    {
                        pam.Clear();    // 次回の証明書取得でキャッシュ情報が使われないようにNULLにする
                    }
                    this._ret = ret;
                    this._stage = STAGE_ERROR;
                }
                // Restores the caller's log text, saved on entry, so the caller's later messages
                // keep their own context.
                appLog.MainTextForOutLog = mainTextForOutLogBack;
                return ret;
            }
            catch (Exception exp)
            {
                appLog.MainTextForOutLog += $"\nExp[{exp.Message}]";
                appLog.Do(LP.E, appLog.MainTextForOutLog);
                appLog.MainTextForOutLog = mainTextForOutLogBack;
                if (ret == AppUtil.EC_OK)
                {
                    ret = AppUtil.EC_RVK_Exception;
                }
                this._ret = ret;
                this._stage = STAGE_ERROR;
                return ret;
            }
        }

        /// <summary>
        /// キャンセル確認
        /// </summary>
        /// <param name="appLog"></param>
        /// <param name="msgBase"></param>
        /// <param name="cancelToken"></param>
        /// <returns></returns>
        private int SubCheckCancel(AppLog appLog, string msgBase, CancellationToken cancelToken)
        {
            // ログ出力用メッセージを保持する
            string mainTextForOutLogBack = appLog.MainTextForOutLog;
            // On cancel it records EC_IIA_UserCancel in _ret and sets STAGE_ERROR itself, so
            // whichever task sees the cancel first also stops the other through _stage; both tasks
            // call it, and a later call writes the same values again.
            int ret = AppUtil.EC_OK;

            try
            {
                // キャンセル確認
                appLog.MainTextForOutLog = msgBase + "キャンセル確認";
                ret = AppUtil.EC_CCL_ChkCancel;
                if (cancelToken.IsCancellationRequested)
                {
                    appLog.Do(LP.M, appLog.MainTextForOutLog + " キャンセルボタンが押された");
                    appLog.MainTextForOutLog = mainTextForOutLogBack;
                    _ret = AppUtil.EC_IIA_UserCancel;
                    this._stage = STAGE_ERROR;
                    return AppUtil.EC_IIA_UserCancel;  // 進捗バー途中で処理終了
                }
                else
                {
                    appLog.Do(LP.M, appLog.MainTextForOutLog + " OK");
                }
                return AppUtil.EC_OK;
            }
            catch (Exception exp)
            {
                appLog.MainTextForOutLog += $"\nExp[{exp.Message}]";
                appLog.Do(LP.E, appLog.MainTextForOutLog);
                appLog.MainTextForOutLog = mainTextForOutLogBack;
                if (ret == AppUtil.EC_OK)
                {
                    ret = AppUtil.EC_CCL_ChkCancel;
                }
                this._ret = ret;
                this._stage = STAGE_ERROR;
                return ret;
            }
        }

        /// <summary>
        /// Called directly or through Invoke by SubGetProxyAuthInfo, which runs on the thread
        /// IssueCert is on.
        /// </summary>
        private void DisableInterrupButton()
        {
            // キャンセルボタン押下不可
            this.interruptButton.Enabled = false;
        }

        private void EnableInterrupButton()
        {
            // キャンセルボタン押下可
            this.interruptButton.Enabled = true;
        }

        /// <summary>
        /// proxy接続時のdefaultCredentialによる認証に失敗した場合に、UIより入力させる
        /// </summary>
        /// <param name="appLog"></param>
        /// <param name="msgBase"></param>
        /// <returns></returns>
        private int SubGetProxyAuthInfo(AppLog appLog, string msgBase)
        {
            // ログ出力用メッセージを保持する
            string mainTextForOutLogBack = appLog.MainTextForOutLog;
            // Returns EC_OK at once when ProxyAuthManager already has credentials. Otherwise it
            // shows ProxyAuthForm for pam.ProxyUri; a Cancel result returns EC_IIA_UserCancel with
            // STAGE_ERROR, and any other result returns EC_OK. The cancel button is disabled while
            // the dialog is open and re-enabled only after a result other than Cancel.
            int ret = AppUtil.EC_OK;

            try
            {
                appLog.MainTextForOutLog = "プロキシ認証情報既知確認";
                string userName = null;
                string password = null;
                ProxyAuthManager pam = ProxyAuthManager.GetInstance();
                bool getPam = pam.Get(out userName, out password);  // 失敗した場合は入力画面起動
                appLog.Do(LP.M, "OK:" + appLog.MainTextForOutLog + (getPam ? $" プロキシ認証情報既知(userName[{userName}], pssword[{ProxyAuthManager.ConvPassword(password)}])" : " プロキシ認証情報未知"));

                // ProxyAuth画面
                if (!getPam)
                {
                    appLog.MainTextForOutLog = "プロキシ認証情報入力";
                    // キャンセルボタン無効化
                    if (this.InvokeRequired)
                    {
                        this.Invoke(new Action(DisableInterrupButton));
                    }
                    else
                    {
                        DisableInterrupButton();
                    }

                    using (ProxyAuthForm proxyAuthForm = new ProxyAuthForm())
                    {
                        proxyAuthForm.SetProxy(pam.ProxyUri.ToString());
                        // Any result other than Cancel counts as input given; IssueCert reads the
                        // credentials back from ProxyAuthManager afterwards.
                        if (UIUtil.ShowDialogCenter(proxyAuthForm, this) == DialogResult.Cancel)
                        {
                            ret = AppUtil.EC_IIA_UserCancel;
                            appLog.Do(LP.M, appLog.MainTextForOutLog + " " + $"ERR[{ret}]");

                            this._ret = ret;
                            this._stage = STAGE_ERROR;
                            appLog.MainTextForOutLog = mainTextForOutLogBack;
                            return ret;
                        }
                    }

                    // キャンセルボタン復活
                    if (this.InvokeRequired)
                    {
                        this.Invoke(new Action(EnableInterrupButton));
                    }
                    else
                    {
                        EnableInterrupButton();
                    }

                    // 入力プロキシ認証情報確認
                    appLog.Do(LP.M, "OK:" + appLog.MainTextForOutLog + $" 入力値(userName[{userName}], pssword[{ProxyAuthManager.ConvPassword(password)}])");
                }
                appLog.MainTextForOutLog = mainTextForOutLogBack;
                return AppUtil.EC_OK;
            }
            catch (Exception exp)
            {
                appLog.MainTextForOutLog += $"\nExp[{exp.Message}]";
                appLog.Do(LP.E, appLog.MainTextForOutLog);
                appLog.MainTextForOutLog = mainTextForOutLogBack;
                if (ret == AppUtil.EC_OK)
                {
                    ret = AppUtil.EC_CCL_ChkCancel;
                }
                this._ret = ret;
                this._stage = STAGE_ERROR;
                return ret;
            }
        }

        /// <summary>
        /// ProxyAuthフォームの入力値が不正である以外で、それ以降のチェックに進んだ場合はTrueを返す
        /// </summary>
        /// <param name="ret"></param>
        /// <returns></returns>
        private static bool IsProxyAuthOk(int ret)
        {
            // The listed codes are answers from the server side; every other code returns false,
            // and callers then clear the cached proxy credentials.
            switch(ret)
            {
                case Ret.ER_SERVER_RESULT_WrongPwd:
                case Ret.ER_SERVER_RESULT_AuthErr:
                case Ret.ER_SERVER_RESULT_InternalErr:
                case Ret.ER_SERVER_RESULT_NoCert:
                case Ret.ER_SERVER_RESULT_AlreadyRevoked:
                case Ret.ER_SERVER_RESULT_Other:
                case Ret.ER_SERVER_HEADER_INV_CONTENTS_TYPE:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Runs the three steps in order, creating the request, sending it and installing the
        /// certificate, and checks the cancel token between them. It sets _stage before each step
        /// so the bar moves into that step's range. As async void it returns nothing: each failure
        /// stores its code in _ret and sets STAGE_ERROR. Once a certificate has been issued, a
        /// cancel or an install failure also sends a revoke request.
        /// </summary>
        private async void IssueCert(CancellationToken cancelToken)
        {
            // retNow is the result of the call just made and picks the branch; ret also holds the
            // code of the step about to run, for the catch block.
            int retNow;
            int ret = AppUtil.EC_OK;
            string MsgBase = "証明書発行タスク "; // 処理異常検出時の出力
            
            using (AppLog appLog = new AppLog($"IssueCert[{Name}]"))
            {
                try
                {
                    // 画面表示描画された状態からスタートさせるためスリープさせる
                    Thread.Sleep(AppUtil.MILLISEC_STARTUP_SLEEP);    // 100msec

                    // 処理中断案内
                    ret = retNow = SubCheckCancel(appLog, MsgBase, cancelToken);
                    // A cancel before any work needs no cleanup; SubCheckCancel has already set
                    // STAGE_ERROR.
                    if (retNow != AppUtil.EC_OK)
                    {
                        return;
                    }

                    // 証明書発行要求生成
                    appLog.MainTextForOutLog = MsgBase + "証明書発行要求生成";
                    // Set before the stage change and the call, so an exception thrown by request
                    // generation is reported with this step's code.
                    ret = AppUtil.EC_ICW_MakeCertreq;
                    this._stage = STAGE_MAKING_CERTREQ;
                    string algorithm = AppParameter.Algorithm;
                    long keyLength = AppParameter.KeyLength;
                    ret = retNow = CertIssuerProc.DoCreateCertRequest(algorithm, keyLength);
                    if (retNow != AppUtil.EC_OK)
                    {
                        appLog.Do(LP.M, appLog.MainTextForOutLog + " " + $"ERR[{ret}]");
                        this._ret = ret;
                        this._stage = STAGE_ERROR;
                        return;
                    }
                    appLog.Do(LP.M, appLog.MainTextForOutLog + " OK");
                    Thread.Sleep(AppUtil.MILLISEC_STARTUP_SLEEP);

                    // 処理中断案内
                    ret = retNow = SubCheckCancel(appLog, MsgBase, cancelToken);
                    if (retNow != AppUtil.EC_OK)
                    {
                        return;
                    }

                    // 証明書発行
                    appLog.MainTextForOutLog = MsgBase + "証明書発行処理(DefaultCredential認証)";
                    ret = AppUtil.EC_ICW_PostCertreq;
                    this._stage = STAGE_ISSUING_CERT;
                    // The first attempt passes no proxy credentials; EC_RPC_NeedProxyAuthReqMsg
                    // switches to the credential loop below, and any other error ends the task.
                    ret = retNow = await CertIssuerProc.DoCertRequest(this._userName, this._password);

                    switch (retNow)
                    {
                        case AppUtil.EC_OK:
                            appLog.Do(LP.M, appLog.MainTextForOutLog + " OK");
                            break;
                        case AppUtil.EC_RPC_NeedProxyAuthReqMsg:
                            appLog.Do(LP.M, appLog.MainTextForOutLog + " " + $"ERR[{ret}]");
                            // proxy認証が成功するか、proxy以外の理由でエラーが発生するまでループ
                            ProxyAuthManager pam = ProxyAuthManager.GetInstance();
                            bool retry = true;
                            // Ends only on success, on an error other than a proxy rejection, or
                            // when SubGetProxyAuthInfo fails or the proxy dialog is cancelled; the
                            // cancel token is not checked inside the loop.
                            while (retry)
                            {
                                // With credentials cached this returns at once; after pam.Clear
                                // below it shows the dialog again.
                                ret = retNow = SubGetProxyAuthInfo(appLog, MsgBase);
                                if (retNow != AppUtil.EC_OK)
                                {
                                    return;
                                }

                                appLog.MainTextForOutLog = MsgBase + "証明書発行処理(NetworkCredential認証)";
                                string proxyUserName = null;
                                string proxyPassword = null;
                                // Credentials are read back from the manager, since
                                // SubGetProxyAuthInfo returns only a code.
                                pam.Get(out proxyUserName, out proxyPassword);
                                ret = retNow = await CertIssuerProc.DoCertRequest(this._userName, this._password, proxyUserName, proxyPassword);
                                switch (retNow)
                                {
                                    case AppUtil.EC_OK:
                                        appLog.Do(LP.M, appLog.MainTextForOutLog + " OK");
                                        retry = false;
                                        break;
                                    case AppUtil.EC_RPC_NeedProxyAuthReqMsg:
                                        appLog.Do(LP.M, appLog.MainTextForOutLog + " " + $"ERR[{ret}]");
                                        // Rejected credentials: the error is shown, the cache is
                                        // cleared, and the next pass asks for new ones.
                                        ShowDialogBox(ret);
                                        pam.Clear();
                                        break;
                                    default:
                                        appLog.Do(LP.M, appLog.MainTextForOutLog + " " + $"ERR[{ret}]");
                                        if (!IsProxyAuthOk(ret))
                                        {
                                            pam.Clear();    // 次回の証明書取得でキャッシュ情報が使われないようにNULLにする
                                        }
                                        this._ret = ret;
                                        this._stage = STAGE_ERROR;
                                        return;
                                }
                            }
                            break;
                        default:
                            appLog.Do(LP.M, appLog.MainTextForOutLog + " " + $"ERR[{ret}]");
                            this._ret = ret;
                            this._stage = STAGE_ERROR;
                            return;
                    }
                    Thread.Sleep(AppUtil.MILLISEC_STARTUP_SLEEP);

                    // 処理中断
                    ret = retNow = SubCheckCancel(appLog, MsgBase, cancelToken);
                    if (retNow != AppUtil.EC_OK)
                    {
                        // The certificate was already issued when this cancel is seen, so it is
                        // revoked; SubCheckCancel has set _ret to the cancel code, and
                        // SubRevokCert replaces it only if the revoke fails.
                        retNow = await SubRevokCert(appLog, MsgBase);
                        ret = retNow;
                        return;
                    }

                    // 証明書インストール
                    appLog.MainTextForOutLog = MsgBase + "証明書インストール処理";
                    ret = AppUtil.EC_ICW_InstallCert;
                    this._stage = STAGE_INSTALLING_CERT;
                    ret = retNow = CertIssuerProc.DoCertInstall();
                    if (retNow != AppUtil.EC_OK)
                    {
                        appLog.Do(LP.M, appLog.MainTextForOutLog + " " + $"ERR[{ret}]");
                        // _ret and _stage are set before the revoke so the progress task can end
                        // with the install error; a failing revoke then writes its own code into
                        // _ret.
                        this._ret = ret;
                        this._stage = STAGE_ERROR;

                        // 証明書失効
                        await SubRevokCert(appLog, MsgBase);
                        return;
                    }
                    appLog.Do(LP.M, appLog.MainTextForOutLog + " OK");

                    // 処理中断
                    ret = retNow = SubCheckCancel(appLog, MsgBase, cancelToken);
                    if (retNow != AppUtil.EC_OK)
                    {
                        // A cancel during the install has already been reported to the user, so
                        // the installed certificate is revoked as after the issue.
                        ret = await SubRevokCert(appLog, MsgBase);
                        return;
                    }

                    // Set last, after the final cancel check, so ControlProgress reaches 100 and
                    // returns EC_OK only when every step has passed.
                    this._stage = STAGE_COMPLETED;
                }
                catch (Exception exp)
                {
                    appLog.MainTextForOutLog += $"\nExp[{exp.Message}]";
                    appLog.Do(LP.E, appLog.MainTextForOutLog);
                    appLog.MainTextForOutLog = "";

                    // EC_OK here means no step code was set when the exception was thrown, so
                    // EC_ICW_Exception is stored instead.
                    if (ret == AppUtil.EC_OK)
                    {
                        ret = AppUtil.EC_ICW_Exception;
                    }
                    this._ret = ret;
                    this._stage = STAGE_ERROR;
                }
                finally
                {
                    appLog.MainTextForOutLog += $" 戻り[_ret:{this._ret}]";
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread through the Progress&lt;int&gt; built in StartTask; percent stays
        /// within 0 to 100, the bar's default range.
        /// </summary>
        private void ShowProgress(int percent)
        {
            using (AppLog appLog = new AppLog($"ShowProgress[{Name}]"))
            {
                this.issuingProgressBar.Value = percent;
            }
        }

        /// <summary>
        /// Only signals the token. ControlProgress returns the cancel code at its next pass, or
        /// _ret if IssueCert has set STAGE_ERROR first. The null branch covers a click before
        /// StartTask has created the source.
        /// </summary>
        private void InterruptButton_Click(object sender, EventArgs e)
        {
            string MsgBase = "キャンセルボタンクリック "; // 処理異常検出時の出力
            using (AppLog appLog = new AppLog($"StartTask[{Name}]"))
            {
                try
                {
                    appLog.MainTextForOutLog = MsgBase + "キャンセル発行";
                    if (this._cancelTokensource != null)
                    {
                        this._cancelTokensource.Cancel();
                        appLog.Do(LP.M, appLog.MainTextForOutLog + " OK");
                    }
                    else
                    {
                        appLog.Do(LP.M, appLog.MainTextForOutLog + " ERR(_cancelTokensource = null)");
                    }
                }
                catch (Exception exp)
                {
                    appLog.MainTextForOutLog += $"\nExp[{exp.Message}]";
                    appLog.Do(LP.E, appLog.MainTextForOutLog);
                    appLog.MainTextForOutLog = "";
                }
                finally
                {
                    appLog.MainTextForOutLog += $" 戻り[_ret:{this._ret}]";
                }
            }
        }

        /// <summary>
        /// components is never assigned in InitializeComponent, so the null check skips it; the
        /// child controls are disposed by the base Form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a fixed-size dialog with no control box, holding the label, the progress bar and
        /// the cancel button wired to InterruptButton_Click. It also hooks Shown to
        /// IssuingForm_Shown, which starts the work.
        /// </summary>
        private void InitializeComponent()
        {
            this.issuingLabel = new Label();
            this.issuingProgressBar = new ProgressBar();
            this.interruptButton = new Button();
            this.SuspendLayout();
            // 
            // issuingLabel
            // 
            this.issuingLabel.AutoSize = true;
            this.issuingLabel.Location = new Point(47, 28);
            this.issuingLabel.Name = "issuingLabel";
            this.issuingLabel.Size = new Size(210, 12);
            this.issuingLabel.TabIndex = 0;
            this.issuingLabel.Text = "証明書取得中です。しばらくお待ちください。";
            // 
            // issuingProgressBar
            // 
            this.issuingProgressBar.Location = new Point(25, 64);
            this.issuingProgressBar.Name = "issuingProgressBar";
            this.issuingProgressBar.Size = new Size(232, 23);
            this.issuingProgressBar.TabIndex = 1;
            // 
            // interruptButton
            // 
            this.interruptButton.Location = new Point(111, 109);
            this.interruptButton.Name = "interruptButton";
            this.interruptButton.Size = new Size(75, 23);
            this.interruptButton.TabIndex = 2;
            this.interruptButton.Text = "中断";
            this.interruptButton.UseVisualStyleBackColor = true;
            this.interruptButton.Click += new EventHandler(this.InterruptButton_Click);
            // 
            // IssuingForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(284, 181);
            this.ControlBox = false;
            this.Controls.Add(this.interruptButton);
            this.Controls.Add(this.issuingProgressBar);
            this.Controls.Add(this.issuingLabel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "IssuingForm";
            this.Text = "証明書取得";
            this.Shown += new EventHandler(this.IssuingForm_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
