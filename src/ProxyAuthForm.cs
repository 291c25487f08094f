/*
 * Modal dialog that collects a proxy user name and password and stores them in the
 * ProxyAuthManager singleton. OK refuses to close the dialog until both fields are non-empty, and
 * the caller learns the outcome from DialogResult, OK after the credentials are stored or Cancel
 * with nothing changed.
 */
using System;
using System.Windows.Forms;

namespace IssueCertApp
{
    public partial class ProxyAuthForm : Form
    {
        public ProxyAuthForm()              
        {
            InitializeComponent();
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            using (new AppLog($"okButton Click[{Name}]"))
            {
                // Each empty field shows an error ConfirmForm centered on this dialog and returns,
                // leaving this dialog open for correction; the user name is checked before the
                // password.
                if (string.IsNullOrEmpty(userNameTextBox.Text))
                {
                    using (ConfirmForm confirmForm = new ConfirmForm())
                    {
                        confirmForm.Text = UIMessage.CONFFORM_TITLE_ERROR;
                        confirmForm.SetMessage(UIMessage.CONFFROM_MSG_PROXY_USERNAME_EMPTY);
                        UIUtil.ShowDialogCenter(confirmForm, this);
                        return;
                    }
                }
                if (string.IsNullOrEmpty(passwordTextBox.Text))
                {
                    using (ConfirmForm confirmForm = new ConfirmForm())
                    {
                        confirmForm.Text = UIMessage.CONFFORM_TITLE_ERROR;
                        confirmForm.SetMessage(UIMessage.CONFFROM_MSG_PROXY_PASSWORD_EMPTY);
                        UIUtil.ShowDialogCenter(confirmForm, this);
                        return;
                    }
                }
                //入力した値でProxyAuthManagerにユーザー名・パスワードを設定する。
                ProxyAuthManager.GetInstance().Set(userNameTextBox.Text, passwordTextBox.Text);
                // OK is set only after the credentials are stored, so a caller that sees OK can
                // read them back from ProxyAuthManager.
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        /// <summary>
        /// プロキシを設定する
        /// </summary>
        public void SetProxy(in string proxy)
        {
            using (new AppLog($"SetProxy[{Name}],proxy[{proxy}]"))
            {
                // Replaces the designer's placeholder host text, so it is called before the dialog
                // is shown.
                proxyServerValueLabel.Text = proxy;
            }
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            using (new AppLog($"cancelButton Click[{Name}]"))
            {
                // Cancel leaves ProxyAuthManager unchanged.
                DialogResult = DialogResult.Cancel;
                Close();
            }
        }
    }
}
