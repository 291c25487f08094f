/*
 * Shows a fixed-size dialog with one message label and an OK button that closes it. Each handler
 * opens an AppLog scope and logs any exception through log.Do at LP.E, so no exception leaves the
 * form. A caller constructs the form and then calls SetMessage. When the form loads, it logs its
 * title and message and moves focus to OK. With ControlBox off, the title bar has no close box, so
 * OK is the only close control the form shows.
 */
using System;
using System.Windows.Forms;

namespace IssueCertApp
{
	public class ConfirmForm : Form
	{
		private System.ComponentModel.IContainer components = null;
		private Label messageLabel;
		private Button confirmButton;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ConfirmForm()
		{
			// The scope label is built before InitializeComponent runs, so it reads Name before
			// InitializeComponent assigns "ConfirmForm".
			using (var log = new AppLog(string.Format("Form[{0}]", this.Name)))
			{
				try
				{
					InitializeComponent();
				}
				catch (Exception ex)
				{   // 画面初期化で例外
					log.Do(LP.E, " 画面の初期化で例外が発生しました [ " + ex.ToString() + " ]");
				}
			}
		}

		/// <summary>
		/// 画面表示時に処理
		/// </summary>
		/// <param name="sender">event</param>
		/// <param name="e">event</param>
		private void ConfirmForm_Load(object sender, EventArgs e)
		{
			// The message text is read at load time, so the log shows it only if SetMessage was
			// called before the form is shown.
			using (var log = new AppLog(string.Format("Form Load[{0}],Title[{1}],Message[{2}]", this.Name, this.Text, this.messageLabel.Text)))
			{
				try
				{
					// OKボタンフォーカス
					this.confirmButton.Select();
				}
				catch (Exception ex)
				{   // 画面表示で例外
					log.Do(LP.E, " 画面の表示で例外が発生しました [ " + ex.ToString() + " ]");
				}
			}
		}

		/// <summary>
		/// OKボタンクリック時処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ConfirmButton_Click(object sender, EventArgs e)
		{
			using (var log = new AppLog(string.Format("confirmButton Click[{0}]", this.Name)))
			{
				// 画面を閉じる
				try
				{
					this.Close();
				}
				catch (Exception ex)
				{   // OKボタンをクリック時で例外
					log.Do(LP.E, " \"OK\"ボタンクリックで例外が発生しました [ " + ex.ToString() + " ]");
				}
			}
		}

		/// <summary>
		/// 画面に表示するメッセージを設定する
		/// </summary>
		/// <param name="msg">画面に表示するメッセージ</param>
		public void SetMessage(in string msg)
		{
			using (var log = new AppLog(string.Format("SetMessage[{0}],Message[{1}]", this.Name, msg)))
			{
				try
				{
					// messageLabel exists only after InitializeComponent succeeds; if
					// initialization failed, this assignment throws and the exception is logged
					// instead.
					this.messageLabel.Text = msg;
				}
				catch (Exception ex)
				{   // メッセージ設定で例外
					log.Do(LP.E, " メッセージを設定で例外が発生しました [ " + ex.ToString() + " ]");
				}
            }
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates both controls, sets their layout, and wires ConfirmButton_Click and
		/// ConfirmForm_Load.
		/// </summary>
		private void InitializeComponent()
		{
			this.messageLabel = new System.Windows.Forms.Label();
			this.confirmButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// messageLabel
			// 
			this.messageLabel.Location = new System.Drawing.Point(18, 21);
			this.messageLabel.Name = "messageLabel";
			this.messageLabel.Size = new System.Drawing.Size(240, 36);
			this.messageLabel.TabIndex = 0;
			this.messageLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// confirmButton
			// 
			this.confirmButton.Location = new System.Drawing.Point(102, 96);
			this.confirmButton.Name = "confirmButton";
			this.confirmButton.Size = new System.Drawing.Size(75, 23);
			this.confirmButton.TabIndex = 1;
			this.confirmButton.Text = "OK";
			this.confirmButton.UseVisualStyleBackColor = true;
			this.confirmButton.Click += new System.EventHandler(this.ConfirmButton_Click);
			// 
			// ConfirmForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(284, 161);
			this.ControlBox = false;
			this.Controls.Add(this.confirmButton);
			this.Controls.Add(this.messageLabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "ConfirmForm";
			this.Text = "ConfirmForm";
			this.Load += new System.EventHandler(this.ConfirmForm_Load);
			this.ResumeLayout(false);
		}
	}
}
