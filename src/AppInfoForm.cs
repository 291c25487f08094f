/*
 * Shows a fixed-size information dialog with the application version, certificate authority URL,
 * key algorithm, key length and CA certificate fingerprint, all read from AppParameter. The
 * constructor builds the controls, Load refreshes the value labels and puts focus on OK, and the
 * OK button or a click on the form body closes the dialog. Each step catches its own exceptions
 * and logs them through AppLog with LP.E instead of letting them escape.
 */
using System;
using System.Windows.Forms;

namespace IssueCertApp
{
    public partial class AppInfoForm : Form
    {
        /// <summary>
        /// 画面を構築する。
        /// </summary>
        public AppInfoForm()
        {
            using (var logger = new AppLog($"Form[{Name}]"))
            {
                try
                {
                    // An exception here is logged and not rethrown, so the constructor returns
                    // even if the layout was not fully built.
                    InitializeComponent();
                }
                catch (Exception Exp)
                {
                    // 例外処理
                    logger.Do(LP.E, " 画面の初期化で例外が発生しました [ " + Exp.ToString() + " ]");
                }
            }
        }

        #region コントロールのイベント

        /// <summary>
        /// 画面表示イベントハンドラ
        /// </summary>
        /// <remarks>
        /// この画面を表示するとき１回だけ実行される。
        /// </remarks>
        private void AppInfoForm_Load(object sender, EventArgs e)
        {
            using (var logger = new AppLog($"Form Load[{Name}]"))
            {
                try
                {
                    // The designer already fills these labels from AppParameter during
                    // construction; setting them again on Load shows the values current at the
                    // moment the dialog opens.
                    versionValueLabel.Text = "： " + AppParameter.Version;
                    urlValueLabel.Text = "： " + AppParameter.URL;
                    keyAlgValueLabel.Text = "： " + AppParameter.Algorithm;
                    keyLenValueLabel.Text = "： " + AppParameter.KeyLength.ToString();
                    fingerPrintValueLabel.Text = "： " + AppParameter.CACERTFingerPrint;

                    //OKボタンにフォーカスを設定
                    confirmButton.Select();
                }
                catch (Exception Exp)
                {
                    // 例外処理
                    logger.Do(LP.E, " 画面の表示で例外が発生しました [ " + Exp.ToString() + " ]");
                }
            }
        }

        /// <summary>
        /// OKボタンクリックイベント
        /// </summary>
        /// <remarks>
        /// OKボタンを左クリックと、エンターキーを入力、または、本画面をクリックしたときに実行される。
        /// </remarks>
        private void ConfirmButton_Click(object sender, EventArgs e)
        {
            using (var logger = new AppLog($"confirmButton Click[{Name}]"))
            {
                try
                {
                    // The designer wires this handler to both the OK button and the form's own
                    // Click, and the form has no control box, so these are the ways the dialog is
                    // closed.
                    Close();
                }
                catch (Exception Exp)
                {
                    // 例外処理
                    logger.Do(LP.E, " \"OK\"ボタンクリックで例外が発生しました [ " + Exp.ToString() + " ]");
                }
            }
        }

        #endregion コントロールのイベント
    }
}
