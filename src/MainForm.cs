/*
 * Runs the main window of a certificate-acquisition tool. It collects a contractor number, a user
 * ID and a password, checks each entry as it is typed, and hands the joined ID and the password to
 * IssuingForm. On first show it stops unless a root certificate with the configured thumbprint is
 * in the current user's Root store and no other instance holds the named mutex; it then sets input
 * limits and initializes CertIssuerProc. Each text box pairs a KeyPress handler, which saves the
 * text before the key lands, with a TextChanged handler that validates and rolls back on failure.
 * _textboxChangedByProgram keeps that rollback from being validated again, and _forceCloseFlag
 * lets startup failures close without the exit prompt.
 */
using System;
using System.Windows.Forms;
using CertUtilLib;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Input;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using System.Linq;

namespace IssueCertApp{

    /// <summary>
    /// 証明書取得（更新）のメインウィンドウクラス
    /// </summary>
    public partial class MainForm : Form
    {
        /// <summary>
        /// 画面入力して開くタッチキーボードのプロセス
        /// </summary>
        private Process? ScreenKeyboardProcess;

        /// <summary>
        /// 終了の問合せをせずに画面を閉じることを許すフラグ
        /// </summary>
        private bool _forceCloseFlag;

        /// <summary>
        /// プログラムでTextBox.Textを変更したことによるTextChangedイベントかを示すフラグ
        /// </summary>
        private bool _textboxChangedByProgram;

        /// <summary>
        /// 二重起動の確認に使うミューテックス
        /// </summary>
        private Mutex? _singleInstanceMutex;

        /// <summary>
        /// ソフトウェアキーボード起動に使うアプリケーションファイルのパス
        /// </summary>
        private readonly string tabTip = @"C:\Program Files\Common Files\Microsoft Shared\ink\TabTip.exe";

        /// <summary>
        /// 文字テキストボックスの入力中の操作の制限のDLL関数宣言
        /// </summary>
        /// <param name="handle">文字テキストボックスのハンドル</param>
        /// <param name="scope">文字テキストボックスの入力を制限するスコープ</param>
        [DllImport("msctf.dll", PreserveSig = false)]
        static extern void SetInputScope(IntPtr handle, InputScopeNameValue scope);

        /// <summary>
        /// 証明書取得（更新）のメインウィンドウクラスの初期化
        /// </summary>
        public MainForm(){
            // Every handler in this class wraps its body in an AppLog scope and a catch-all, so an
            // exception is recorded and swallowed instead of reaching the message loop. Here Name
            // is read before InitializeComponent assigns it.
            using (AppLog logobj = new AppLog($"Form[{Name}]")){
                try{
                    // If this throws, the failure is only logged and the constructor still
                    // returns, leaving a form whose controls may be only partly created.
                    InitializeComponent();
                }catch(Exception ex){
                    logobj.Do(LP.E, $" 画面の初期化で例外が発生しました [ {ex} ]");
                }
            }
        }

        /// <summary>
        /// 各テキストボックスとボタンの初期化
        /// </summary>
        public void ClearTextBoxAndDisableIssuButton()
        {
            // Each assignment raises that box's TextChanged when the text actually changes, so
            // CustomTextBoxChanged runs on the empty string. An empty string passes both character
            // checks and the length check, so no dialog appears. IssuingForm is handed this form,
            // which gives it a way to reach this public reset.
            contractorTextBox.Text = "";
            userIdTextBox.Text = "";
            passwordTextBox.Text = "";
            // Nothing in this file sets issueButton.Enabled back to true, so after this call the
            // button stays disabled unless other code enables it.
            issueButton.Enabled = false;
        }

        /// <summary>
        /// 指定したフィンガープリントに該当する証明書ストアのルート証明書の有無を確認
        /// </summary>
        /// <param name="fp">フィンガープリント</param>
        /// <returns>
        /// あるとき -> true
        /// ないとき -> false
        /// </returns>
        private static bool IsExistRootCert(String fp)
        {
            // Looks in the current user's Root store, not the local machine store, so a root
            // installed only machine-wide is not found here.
            X509Store store = new(StoreName.Root, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            // Passing true for validOnly counts only certificates that also pass validation, so a
            // matching root that is expired or otherwise invalid still returns false.
            if (store.Certificates.Find(X509FindType.FindByThumbprint, fp, true).Count == 0) return (false);
            else return (true);
        }

        /// <summary>
        /// 証明書取得（更新）のメインウィンドウの表示前のイベント内でログを記録
        /// </summary>
        /// <param name="sender">イベント通知オブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void MainForm_Load(object? sender, EventArgs e){
            using (AppLog logobj = new AppLog($"Form Load[{Name}],Title[{Text}]")){
                try{

                }catch(Exception ex){
                    logobj.Do(LP.E, $" 画面の表示で例外が発生しました [ {ex} ]");
                }
            }
        }

        /// <summary>
        /// 証明書取得（更新）のメインウィンドウの「処理を停止し、×で閉じるか」の問合せ
        /// </summary>
        /// <param name="sender">イベント通知オブジェクト</param>
        /// <param name="e">処理を継続するかどうかを示すキャンセル イベント データを格納しているFormClosingEventArgs</param>
        private void MainForm_FormClosing(object? sender, FormClosingEventArgs e){
            using(AppLog logobj = new AppLog($"FormClosing[{Name}]")){
                try{
                    // Startup failures in MainForm_Shown set this flag before calling Close, so
                    // the form can close without asking. Closes that arrive without the flag reach
                    // the prompt below.
                    if( _forceCloseFlag ){ return; }
                    using (YesNoForm dlg = new YesNoForm()){
                        dlg.SetMessage(UIMessage.YNFORM_MSG_CLOSE_APP);
                        // Only Cancel vetoes the close. Any other dialog result, or an exception
                        // caught below, lets the form close.
                        if (UIUtil.ShowDialogCenter(dlg, this) == DialogResult.Cancel) e.Cancel = true;
                    }
                }catch(Exception ex){
                    logobj.Do(LP.E, $" 画面を閉じるで例外が発生しました [ {ex} ]");
                }
            }
        }

        /// <summary>
        /// 「閉じる」メニューの処理
        /// </summary>
        /// <param name="sender">イベント通知オブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void CloseToolStripMenuItem_Click(object? sender, EventArgs e){
            using(AppLog logobj = new AppLog($"closeToolStripMenuItem Click[{Name}]")){
                try{
                    // Close raises FormClosing, so this menu item goes through the same exit
                    // confirmation as the title-bar close button.
                    Close();
                }catch(Exception ex){
                    logobj.Do(LP.E, $" \"閉じる(&X)\"で例外が発生しました [ {ex} ]");
                }
            }
        }

        /// <summary>
        /// 「情報表示」メニューの処理
        /// </summary>
        /// <param name="sender">イベント通知オブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void InfoToolStripMenuItem_Click(object? sender, EventArgs e){
            using(AppLog logobj = new AppLog($"FormClosing[{Name}]")){
                try{
                    using (AppInfoForm dlg = new AppInfoForm()){
                        // The information dialog is modal and is disposed once it returns; its
                        // result is not used.
                        UIUtil.ShowDialogCenter(dlg, this);
                    }
                }catch(Exception ex){
                    logobj.Do(LP.E, $" \"情報表示(&I)...\"で例外が発生しました [ {ex} ]");
                }
            }
        }

        /// <summary>
        /// 「ログ出力」メニューの処理
        /// </summary>
        /// <param name="sender">イベント通知オブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void LogToolStripMenuItem_Click(object? sender, EventArgs e){
            using(AppLog logobj = new AppLog($"logToolStripMenuItem Click[{Name}]")){
                try{
                    // Records the check state before the toggle, so the log shows which direction
                    // the user asked for.
                    logobj.MainTextForOutLog += $" logToolStripMenuItem.Checked[{logToolStripMenuItem.Checked}]";
                    using (YesNoForm dlg = new YesNoForm()){
                        // The check mark decides the direction. LogWriter.Mode, the check mark and
                        // the window title change together, and only after the user answers OK;
                        // any other answer leaves all three as they were.
                        if (!logToolStripMenuItem.Checked){
                            dlg.SetMessage(UIMessage.YNFORM_MSG_START_LOG);
                            if (UIUtil.ShowDialogCenter(dlg, this) == DialogResult.OK){
                                /* デバッグログありがチェックされていない場合 */
                                LogWriter.Mode = 1;                     /* デバッグログを出力する */
                                logToolStripMenuItem.Checked = true; /* デバッグログありのチェックを入れる */
                                Text = UIMessage.MAINFORM_TITLE_IN_LOGGING;
                            }
                        }else{
                            dlg.SetMessage(UIMessage.YNFORM_MSG_STOP_LOG);
                            if (UIUtil.ShowDialogCenter(dlg, this) == DialogResult.OK){
                                /* デバッグログありがチェックされている場合 */
                                LogWriter.Mode = 0;                     /* デバッグログを出力しない */
                                logToolStripMenuItem.Checked = false;   /* デバッグログありのチェックをはずす */
                                Text = UIMessage.MAINFORM_TITLE_NORMAL;
                            }
                        }
                    }                 
                }catch(Exception ex){
                    logobj.Do(LP.E, $" \"ログ出力\"で例外が発生しました [ {ex} ]");
                }
            }
        }

        /// <summary>
        /// 「ご契約者番号」テキストボックスのKeyPressイベント処理
        /// </summary>
        /// <param name="sender">イベント通知オブジェクト</param>
        /// <param name="e">イベント情報を含んでいるKeyPressEventArgs</param>
        private void ContractorTextBox_KeyPress(object? sender, KeyPressEventArgs e){
            using(AppLog logobj = new AppLog($"contractorTextBox KeyPress[{Name}]")){
                try{
                    /* テキストボックスの入力前の文字列を変数に保持 */
                    contractorTextBox.PrevText = contractorTextBox.Text;
                    // KeyPress fires before the box inserts the character, which is why the text
                    // saved just above is the rollback point for the next TextChanged. The key
                    // code is logged in hex, e.g. 'A' is logged as 41H.
                    logobj.MainTextForOutLog += $" 押されたキーコード[{(int)e.KeyChar:X}H]";
                    logobj.MainTextForOutLog += $" 退避した文字列[\"{contractorTextBox.PrevText}\"]";

                }catch(Exception ex){
                    logobj.Do(LP.E, $" KeyPressイベントの処理で例外が発生しました [ {ex} ]");
                }
            }
        }

        /// <summary>
        /// 「ご契約者番号」テキストボックスのTextChangedイベント処理
        /// </summary>
        /// <param name="sender">イベント通知オブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void ContractorTextBox_TextChanged(object? sender, EventArgs e){
            using(AppLog logobj = new AppLog($"contractorTextBox TextChanged[{Name}]")){
                // Contractor numbers must be half-width ASCII letters and digits and no longer
                // than UIUtil.MAX_LEN_CONTRACTOR. On failure the text saved by
                // ContractorTextBox_KeyPress is restored.
                try{
                    /* 入力文字の種別、文字列長のチェック処理 */
                    CustomTextBoxChanged(contractorTextBox, InputScopeNameValue.AlphanumericHalfWidth, UIUtil.MAX_LEN_CONTRACTOR,
                                                            UIMessage.CONFFORM_MSG_CONTRACTOR_INV_CHAR, UIMessage.CONFFORM_MSG_CONTRACTOR_INV_LEN);
                }catch(Exception ex){
                    logobj.Do(LP.E, $" TextChangedイベントの処理で例外が発生しました [ {ex} ]");
                }
            }
        }

        /// <summary>
        /// 「利用者ID」テキストボックスのKeyPressイベント処理
        /// </summary>
        /// <param name="sender">イベント通知オブジェクト</param>
        /// <param name="e">イベント情報を含んでいるKeyPressEventArgs</param>
        private void UserIdTextBox_KeyPress(object? sender, KeyPressEventArgs e){
            using(AppLog logobj = new AppLog($"userIdTextBox KeyPress[{Name}]")){
                try{
                    /* テキストボックスの入力前の文字列を変数に保持 */
                    userIdTextBox.PrevText = userIdTextBox.Text;
                    logobj.MainTextForOutLog += $" 押されたキーコード[{(int)e.KeyChar:X}H]";
                    logobj.MainTextForOutLog += $" 退避した文字列[\"{userIdTextBox.PrevText}\"]";

                }catch(Exception ex){
                    logobj.Do(LP.E, $" KeyPressイベントの処理で例外が発生しました [ {ex} ]");
                }
            }
        }

        /// <summary>
        /// 「利用者ID」テキストボックスのTextChangedイベント処理
        /// </summary>
        /// <param name="sender">イベント通知オブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void UserIdTextBox_TextChanged(object? sender, EventArgs e){
            using(AppLog logobj = new AppLog($"userIdTextBox TextChanged[{Name}]")){
                // Same rules as the contractor box, with the user ID's own length limit and
                // messages.
                try{
                    /* 入力文字の種別、文字列長のチェック処理 */
                    CustomTextBoxChanged(userIdTextBox, InputScopeNameValue.AlphanumericHalfWidth, UIUtil.MAX_LEN_USERID,
                                                        UIMessage.CONFFORM_MSG_USERID_INV_CHAR, UIMessage.CONFFORM_MSG_USERID_INV_LEN);
                }catch(Exception ex){
                    logobj.Do(LP.E, $" TextChangedイベントの処理で例外が発生しました [ {ex} ]");
                }
            }
        }   

        /// <summary>
        /// 「パスワード」テキストボックスのKeyPressイベント処理
        /// </summary>
        /// <param name="sender">イベント通知オブジェクト</param>
        /// <param name="e">イベント情報を含んでいるKeyPressEventArgs</param>
        private void PasswordTextBox_KeyPress(object? sender, KeyPressEventArgs e){
            using(AppLog logobj = new AppLog($"passwordTextBox KeyPress[{Name}]")){
                // Unlike the other two KeyPress handlers, neither the key nor the saved text is
                // logged, so password characters stay out of the log.
                try{
                    /* テキストボックスの入力前の文字列を変数に保持 */
                    passwordTextBox.PrevText = passwordTextBox.Text;

                }catch(Exception ex){
                    logobj.Do(LP.E, $" KeyPressイベントの処理で例外が発生しました [ {ex} ]");
                }
            }
        }

        /// <summary>
        /// 「パスワード」テキストボックスのTextChangedイベント処理
        /// </summary>
        /// <param name="sender">イベント通知オブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void PasswordTextBox_TextChanged(object? sender, EventArgs e){
            using(AppLog logobj = new AppLog($"passwordTextBox TextChanged[{Name}]")){
                // The Password scope selects a deny-list check (no Japanese script, no space)
                // instead of the letters-and-digits-only rule.
                try{
                    /* 入力文字の種別、文字列長のチェック処理 */
                    CustomTextBoxChanged(passwordTextBox, InputScopeNameValue.Password, UIUtil.MAX_LEN_PASSWORD,
                                                        UIMessage.CONFFORM_MSG_PASSWORD_INV_CHAR, UIMessage.CONFFORM_MSG_PASSWORD_INV_LEN);

                }catch(Exception ex){
                    logobj.Do(LP.E, $" TextChangedイベントの処理で例外が発生しました [ {ex} ]");
                }
            }
        }
        
        /// <summary>
        /// 「取得開始」ボタン押下の処理
        /// </summary>
        /// <param name="sender">イベント通知オブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void IssueButton_Click(object? sender, EventArgs e){
            using(AppLog logobj = new AppLog($"issueButton Click[{Name}]")){
                try{
                    /* 入力されたご契約者番号、利用者ID、パスワードを取得 */
                    String contractorNumber = contractorTextBox.Text;
                    String userId = userIdTextBox.Text;
                    // The fields are checked in screen order. Only the first empty one is
                    // reported, and the method returns before the issuing dialog is opened.
                    String passwd = passwordTextBox.Text;

                    /* ご契約者番号が入力されていない場合 */
                    if (String.IsNullOrEmpty(contractorNumber)){
                        using (ConfirmForm dlg = new ConfirmForm()){
                            dlg.Text = UIMessage.CONFFORM_TITLE_ERROR;
                            dlg.SetMessage(UIMessage.CONFFORM_MSG_CONTRACTOR_EMPTY);
                            UIUtil.ShowDialogCenter(dlg, this);
                        }
                        return;
                    }

                    /* 利用者IDが入力されていない場合 */
                    if (String.IsNullOrEmpty(userId)){
                        using (ConfirmForm dlg = new ConfirmForm()){
                            dlg.Text = UIMessage.CONFFORM_TITLE_ERROR;
                            dlg.SetMessage(UIMessage.CONFFORM_MSG_USERID_EMPTY);
                            UIUtil.ShowDialogCenter(dlg, this);
                        }
                        return;
                    }

                    /* パスワードが入力されていない場合 */
                    if (String.IsNullOrEmpty(passwd)){
                        using (ConfirmForm dlg = new ConfirmForm()){
                            dlg.Text = UIMessage.CONFFORM_TITLE_ERROR;
                            dlg.SetMessage(UIMessage.CONFFORM_MSG_PASSWORD_EMPTY);
                            UIUtil.ShowDialogCenter(dlg, this);
                        }
                        return;
                    }

                    /* 証明書取得処理中画面を表示 */
                    using (IssuingForm dlg = new IssuingForm(contractorNumber + userId, passwd, this)){
                        // The ID passed on is the contractor number followed directly by the user
                        // ID with no separator, e.g. "0123456789" and "user01" give
                        // "0123456789user01". This form is passed as the owner argument as well.
                        UIUtil.ShowDialogCenter(dlg, this);
                    }
                }catch(Exception ex){
                    logobj.Do(LP.E, $" \"取得開始\"で例外が発生しました [ {ex} ]");
                }
            }
        }

        /// <summary>
        /// 「ソフトウェアキーボード入力」ボタン押下の処理
        /// </summary>
        /// <param name="sender">イベント通知オブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void SoftKBButton_Click(object? sender, EventArgs e){
            using(AppLog logobj = new AppLog($"softKBButton Click[{Name}]")){
                try{
                    /* 起動されているタッチキーボードがある場合は終了させる */
                    foreach (Process TouchKeybordProc in Process.GetProcessesByName("TabTip")){
                        TouchKeybordProc.Kill();
                        TouchKeybordProc.Dispose();
                    }

                    /* パスワードテキストボックスにフォーカスを合わせる */
                    passwordTextBox.Focus();

                    /* タッチキーボードを起動する */
                    ScreenKeyboardProcess?.Dispose();
                    // Disposing the previous Process object releases its handle before the field
                    // is overwritten. The field is nullable because Process.Start can return null.
                    ScreenKeyboardProcess = Process.Start(tabTip);


                    /* 半角英数字モードにする */
                    SetInputScope(passwordTextBox.Handle, InputScopeNameValue.AlphanumericHalfWidth);
                }catch(Exception ex){
                    logobj.Do(LP.E, $" ソフトウェアキーボードの処理で例外が発生しました [ {ex} ]");
                }
            }
        }

        /// <summary>
        /// テキストボックスのTextChangedイベント処理
        /// </summary>
        /// <param name="textBox">CustomTextBoxインスタンス</param>
        /// <param name="inputScope">入力文字の種別</param>
        /// <param name="maxLen">文字列の最大値</param>
        /// <param name="invChrMeg">入力文字の種別の間違っていた場合のエラーメッセージ</param>
        /// <param name="maxLenMeg">文字列長が超えた場合のエラーメッセージ</param>
        private void CustomTextBoxChanged(CustomTextBox textBox, InputScopeNameValue inputScope, int maxLen, string invChrMeg, string maxLenMeg){
            // Runs after the edit is already in the box. Restoring PrevText changes Text again and
            // raises a second TextChanged, which is why the flag is checked first. Within this
            // form, only the KeyPress handlers assign PrevText, so a change that arrives without a
            // keypress, such as a drop, rolls back to the text saved at the latest keypress.
            using(AppLog logobj = new AppLog($"CustomTextBoxChanged[{Name}]")){
                try{
                    /* プログラムでTextBox.Textを変更したことによるTextChangedイベントならば */
                    if (_textboxChangedByProgram){
                        logobj.MainTextForOutLog += " プログラムでTextBox.Textを変更したことによるTextChangedイベントのため、改めて文字列チェックしない。。";
                        // The flag is cleared by the first event that sees it, so it covers
                        // exactly one programmatic assignment.
                        _textboxChangedByProgram = false;
                        return;
                    }
                    
                    /* 入力された文字列を取得 */
                    String inputStr = textBox.Text;

                    /* パスワードでない場合はログ出力する */
                    if (inputScope != InputScopeNameValue.Password){
                        // Non-password input is logged as typed; password text is never added to
                        // the log here.
                        logobj.MainTextForOutLog += $" 入力文字[\"{inputStr}\"]";
                    }

                    // isCorrect reflects only the character check. A bad character returns before
                    // the length check, so one edit yields at most one dialog.
                    bool isCorrect = true;

                    /* 入力文字の種別に該当するかを確認する */
                    /* 半角数字英大文字小文字の場合*/
                    if (inputScope == InputScopeNameValue.AlphanumericHalfWidth){

                        /* 半角数字英大文字小文字以外が含まれる場合 */
                        if (inputStr.Length > 0 && !System.Text.RegularExpressions.Regex.IsMatch(inputStr, "^[0-9a-zA-Z]+$")){
                            // The pattern requires every character to be an ASCII digit or letter,
                            // so full-width "１" or "あ" fails. For example, "12A" followed by "あ"
                            // gives "12Aあ", which fails and reverts to "12A". An empty box skips
                            // the test, because "+" needs at least one character.
                            logobj.MainTextForOutLog += " 許可しない文字が含まれています。";
                            isCorrect = false;
                        }
                    
                    /* パスワードの場合*/
                    }else if (inputScope == InputScopeNameValue.Password && inputStr.Length > 0){

                        /* 日本語（ひらがな、カタカナ、漢字）が含まれている場合 もしくは スペースが含まれている場合*/
                        if ((System.Text.RegularExpressions.Regex.IsMatch(inputStr, @"[\p{IsHiragana}\p{IsKatakana}\p{IsCJKUnifiedIdeographs}]+"))
                            || inputStr.Contains(' ')){

                            // The password rule is a deny list: hiragana, katakana, CJK unified
                            // ideographs and the ASCII space are rejected, and every other
                            // character passes. For example, "pass word" is rejected and "p@ss!"
                            // is accepted.
                            logobj.MainTextForOutLog += " 許可しない文字が含まれています。";
                            isCorrect = false;
                        }
                    }
                    

                    /* 入力文字の種別が間違っていた場合 */
                    if (!isCorrect){

                        /* エラーダイアログを表示 */
                        using (ConfirmForm dlg = new ConfirmForm()){
                            // The dialog is modal and is shown before the rollback, so the
                            // rejected text is still visible while the message is open.
                            dlg.Text = UIMessage.CONFFORM_TITLE_ERROR;
                            dlg.SetMessage(invChrMeg);
                            UIUtil.ShowDialogCenter(dlg, this);
                        }

                        /* プログラムでTextBox.Textを変更したことによるTextChangedイベントのフラグをオンにする */
                        _textboxChangedByProgram = true;

                        /* TextBoxの文字列を変数PrevTextの値にする */
                        textBox.Text = textBox.PrevText;

                        /* TextBoxが持つテキストの最後尾にキャレットを移動する */
                        textBox.Select(textBox.Text.Length, 0);
                        // The flag was set before Text was assigned, so the TextChanged raised by
                        // the restore is ignored. Select then puts the caret after the last
                        // character, e.g. at 3 for "12A".
                        return;
                    }

                    /* 文字列長が超えていた場合 */
                    if (inputStr.Length > maxLen){

                        /* ログ出力 */
                        /* passwordでないならば */
                        if (inputScope != InputScopeNameValue.Password){
                            // For the password box even the length is kept out of the log.
                            logobj.MainTextForOutLog += $" 文字列長エラー[\"{inputStr.Length:d}\"]";
                        }else{
                            logobj.MainTextForOutLog += $" 文字列長エラー";
                        }

                        /* エラーダイアログを表示 */
                        using (ConfirmForm dlg = new ConfirmForm()){
                            // For example, with a maxLen of 10, an 11-character entry shows
                            // maxLenMeg and reverts to the previous text, the same way a bad
                            // character does.
                            dlg.Text = UIMessage.CONFFORM_TITLE_ERROR;
                            dlg.SetMessage(maxLenMeg);
                            UIUtil.ShowDialogCenter(dlg, this);
                        }

                        /* プログラムでTextBox.Textを変更したことによるTextChangedイベントのフラグをオンにする */
                        _textboxChangedByProgram = true;

                        /* TextBoxの文字列を変数PrevTextの値にする */
                        textBox.Text = textBox.PrevText;

                        /* TextBoxが持つテキストの最後尾にキャレットを移動する */
                        textBox.Select(textBox.Text.Length, 0);
                    }
                }catch(Exception ex){
                    logobj.Do(LP.E, $" CustomTextBoxChangedの処理で例外が発生しました [ {ex} ]");
                }
            }
        }

        /// <summary>
        /// 証明書取得（更新）のメインウィンドウの表示後のイベント内で初期化処理
        /// </summary>
        /// <param name="sender">イベント通知オブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void MainForm_Shown(object? sender, EventArgs e){
            using(AppLog logobj = new AppLog($"MainForm_Shown[{Name}]")){
                try{
                    /* 認証局証明書のフィンガープリントに該当する証明書が証明書ストアにない場合 */
                    if (!IsExistRootCert(AppParameter.CACERTFingerPrint)){
                        // The root-certificate check runs before the single-instance check, so a
                        // second copy on a machine without the root reports the missing
                        // certificate instead.
                        logobj.MainTextForOutLog += "証明書ストアに該当するルート証明書なし";
                        using (ConfirmForm dlg = new ConfirmForm()){
                            dlg.Text = UIMessage.CONFFORM_TITLE_ERROR;
                            dlg.SetMessage(UIMessage.CONFFORM_MSG_ROOTCERT_NOT_FOUND);
                            UIUtil.ShowDialogCenter(dlg, this);
                            // Setting the flag before Close lets FormClosing return at once, so
                            // the user is not asked to confirm an exit forced by the error.
                            _forceCloseFlag = true;
                        }
                        Close();
                        return;
                    }
                    
                    /* 二重起動の確認 */
                    _singleInstanceMutex = new Mutex(false, "ISSUECERTAPP");
                    // With a zero timeout WaitOne returns at once: true if this process now owns
                    // the named mutex, false if another instance holds it. Storing the Mutex in a
                    // field keeps it referenced for the form's lifetime.
                    if(!_singleInstanceMutex.WaitOne(0, false) ){
                        logobj.MainTextForOutLog += "アプリが二重起動された";
                        using (ConfirmForm dlg = new ConfirmForm()){
                            dlg.Text = UIMessage.CONFFORM_TITLE_ERROR;
                            dlg.SetMessage(UIMessage.CONFFORM_MSG_PROHIBIT_DOUBLE_ACTIVATION);
                            UIUtil.ShowDialogCenter(dlg, this);
                            _forceCloseFlag = true;
                        }
                        Close();
                        return;
                    }

                    /* 文字テキストボックスの最大文字数を設定 */
                    contractorTextBox.MaxLength = 11;
                    // These overwrite the designer values of 10, 16 and 20. The over-length branch
                    // in CustomTextBoxChanged can only be reached when MaxLength exceeds the
                    // matching UIUtil limit, so keep the two in step when either changes.
                    userIdTextBox.MaxLength = 17;
                    passwordTextBox.MaxLength = 21;

                    /* 入力の制限を行う */
                    SetInputScope(contractorTextBox.Handle, InputScopeNameValue.AlphanumericHalfWidth);
                    // SetInputScope is declared with PreserveSig false, so a failing HRESULT
                    // becomes an exception. That exception is caught below and skips the remaining
                    // steps, including the CertIssuerProc initialization. The password box gets
                    // the alphanumeric scope here even though its validation uses the Password
                    // rule.
                    SetInputScope(userIdTextBox.Handle, InputScopeNameValue.AlphanumericHalfWidth);
                    SetInputScope(passwordTextBox.Handle, InputScopeNameValue.AlphanumericHalfWidth);

                    /* ご契約者番号にフォーカスを合わせる */
                    contractorTextBox.Select();

                    /* 内部処理モジュールの初期化 */
                    if (CertIssuerProc.initialize() != 0){
                        // Any nonzero return from initialize is treated as failure.
                        logobj.MainTextForOutLog += "内部処理モジュールの初期化エラー";
                        using (ConfirmForm dlg = new ConfirmForm()){
                            dlg.Text = UIMessage.CONFFORM_TITLE_ERROR;
                            dlg.SetMessage(UIMessage.CONFFORM_MSG_INIT_CERT_PROC_ERR);
                            UIUtil.ShowDialogCenter(dlg, this);
                            _forceCloseFlag = true;
                        }
                        Close();
                        // Close runs with the flag set, so no exit prompt appears. The message box
                        // and Application.Exit then end the message loop.
                        MessageBox.Show("アプリケーションの初期化でエラーが発生しました", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        Application.Exit();
                    }
                }catch(Exception ex){
                    logobj.Do(LP.E, $" MainForm_Shownの処理で例外が発生しました [ {ex} ]");
                }
            }
        }
    }
}
