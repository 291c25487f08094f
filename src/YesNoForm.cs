/*
 * A two-button confirmation dialog. After construction a caller sets the question with SetMessage
 * and shows the form modally. Yes closes it with DialogResult.OK, No with DialogResult.Cancel, and
 * the Yes button takes focus when the form loads. Every constructor, handler and SetMessage wraps
 * its work in an AppLog scope and logs exceptions instead of letting them escape.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;



namespace IssueCertApp
{
    public partial class YesNoForm : Form
    {
        public YesNoForm()
        {
            // this.Name is read before InitializeComponent runs, so the log shows the name as it
            // stands before the designer code assigns it.
            using (AppLog appLog = new AppLog(string.Format("Form[{0}]", this.Name)))
            {
                try
                {
                    InitializeComponent();
                }
                catch (Exception ex)
                {
                    string str = " 画面の初期化で例外が発生しました [ " + ex.ToString() + " ]";
                    appLog.Do(LP.E, str);
                }
            }
        }

        private void YesNoForm_Load(object sender, EventArgs e)
        {
            using (AppLog appLog = new AppLog(
              string.Format("Form Load[{0}],Title[{1}],Message[{2}]",
              this.Name, this.Text, this.confirmLabel.Text)))
            {

                try
                {
                    // Selecting on Load, once the controls exist and just before the form appears,
                    // puts the focus on Yes, so pressing Enter answers Yes.
                    this.yesButton.Select(); //デフォルト選択肢を「はい」ボタンにする

                }
                catch (Exception ex)
                {

                    string str = " 画面の表示で例外が発生しました [ " + ex.ToString() + " ]";
                    appLog.Do(LP.E, str);
                }
            }
        }

        private void YesButton_Click(object sender, EventArgs e)
        {
            using (AppLog appLog = new AppLog(
               string.Format("YesButton Click[{0}]",
               this.Name)))
            {

                try
                {
                    // ShowDialog returns the DialogResult set here, and UIUtil.ShowDialogCenter
                    // passes it on to its caller.
                    this.DialogResult = DialogResult.OK;
                    this.Close();
                }
                catch (Exception ex)
                {

                    string str = " \"はい\"ボタンクリックで例外が発生しました [ " + ex.ToString() + " ]";
                    appLog.Do(LP.E, str);
                }
            }
        }

        private void NoButton_Click(object sender, EventArgs e)
        {
            using (AppLog appLog = new AppLog(
               string.Format("NoButton Click[{0}]",
               this.Name)))
            {

                try
                {
                    // No makes ShowDialog return Cancel; the designer turns the control box off,
                    // so these buttons are the dialog's on-screen way to close.
                    this.DialogResult = DialogResult.Cancel;
                    this.Close();
                }
                catch (Exception ex)
                {

                    string str = " \"いいえ\"ボタンクリックで例外が発生しました [ " + ex.ToString() + " ]";
                    appLog.Do(LP.E, str);
                }
            }

        }

        public void SetMessage(in string msg)
        {
            using (AppLog appLog = new AppLog(
               string.Format("SetMessage[{0}],Message[{1}]",
               this.Name, msg)))
            {
                try
                {
                    // The label is a fixed 200 by 12 pixels and centred, so the message is
                    // expected to fit on one line of that width.
                    this.confirmLabel.Text = msg;
                }
                catch (Exception ex)
                {
                    string str = " メッセージを設定で例外が発生しました [ " + ex.ToString() + " ]";
                    appLog.Do(LP.E, str);
                }
            }
        }

    }
}
