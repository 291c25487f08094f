using CertUtilLib;

namespace IssueCertApp
{
    partial class MainForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.howToLabel = new System.Windows.Forms.Label();
            this.cautionLabel = new System.Windows.Forms.Label();
            this.logoPictureBox = new System.Windows.Forms.PictureBox();
            this.contractorTextBox = new CustomTextBox();
            this.contractorLabel = new System.Windows.Forms.Label();
            this.userIdLabel = new System.Windows.Forms.Label();
            this.userIdTextBox = new CustomTextBox();
            this.passwordLabel = new System.Windows.Forms.Label();
            this.passwordTextBox = new CustomTextBox();
            this.passwordNote1Label = new System.Windows.Forms.Label();
            this.passwordNote2Label = new System.Windows.Forms.Label();
            this.passwordLongNoteLabel = new System.Windows.Forms.Label();
            this.CopyrightPictureBox = new System.Windows.Forms.PictureBox();
            this.softKBButton = new System.Windows.Forms.Button();
            this.issueButton = new System.Windows.Forms.Button();
            this.userIdNoteLabel = new System.Windows.Forms.Label();
            this.contractorNoteLabel = new System.Windows.Forms.Label();
            this.windowMenu = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.closeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.infoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.logToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.logoPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CopyrightPictureBox)).BeginInit();
            this.windowMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // howToLabel
            // 
            this.howToLabel.Location = new System.Drawing.Point(25, 70);
            this.howToLabel.Name = "howToLabel";
            this.howToLabel.Size = new System.Drawing.Size(550, 12);
            this.howToLabel.TabIndex = 0;
            this.howToLabel.Text = "下記の項目を全てご入力いただいた後に「取得開始」ボタンを押してください。";
            // 
            // cautionLabel
            // 
            this.cautionLabel.ForeColor = System.Drawing.Color.Red;
            this.cautionLabel.Location = new System.Drawing.Point(25, 90);
            this.cautionLabel.Name = "cautionLabel";
            this.cautionLabel.Size = new System.Drawing.Size(550, 12);
            this.cautionLabel.TabIndex = 0;
            this.cautionLabel.Text = "パスワードを4回間違えるとご入力されたパスワードが無効となり、再発行の手続きが必要なりますのでご注意ください。";
            // 
            // logoPictureBox
            // 
            this.logoPictureBox.BackColor = System.Drawing.Color.Blue;
            this.logoPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("logoPictureBox.Image")));
            this.logoPictureBox.Location = new System.Drawing.Point(2, 25);
            this.logoPictureBox.Name = "logoPictureBox";
            this.logoPictureBox.Size = new System.Drawing.Size(580, 35);
            this.logoPictureBox.TabIndex = 2;
            this.logoPictureBox.TabStop = false;
            // 
            // contractorTextBox
            // 
            this.contractorTextBox.AllowDrop = true;
            this.contractorTextBox.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.contractorTextBox.Location = new System.Drawing.Point(180, 110);
            this.contractorTextBox.MaxLength = 10;
            this.contractorTextBox.Name = "contractorTextBox";
            this.contractorTextBox.PrevText = "";
            this.contractorTextBox.Size = new System.Drawing.Size(165, 19);
            this.contractorTextBox.TabIndex = 3;
            this.contractorTextBox.TextChanged += new System.EventHandler(this.ContractorTextBox_TextChanged);
            this.contractorTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ContractorTextBox_KeyPress);
            // 
            // contractorLabel
            // 
            this.contractorLabel.Location = new System.Drawing.Point(45, 110);
            this.contractorLabel.Name = "contractorLabel";
            this.contractorLabel.Size = new System.Drawing.Size(100, 12);
            this.contractorLabel.TabIndex = 0;
            this.contractorLabel.Text = "ご契約者番号";
            // 
            // userIdLabel
            // 
            this.userIdLabel.Location = new System.Drawing.Point(45, 150);
            this.userIdLabel.Name = "userIdLabel";
            this.userIdLabel.Size = new System.Drawing.Size(100, 12);
            this.userIdLabel.TabIndex = 0;
            this.userIdLabel.Text = "利用者ID";
            // 
            // userIdTextBox
            // 
            this.userIdTextBox.AllowDrop = true;
            this.userIdTextBox.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.userIdTextBox.Location = new System.Drawing.Point(180, 150);
            this.userIdTextBox.MaxLength = 16;
            this.userIdTextBox.Name = "userIdTextBox";
            this.userIdTextBox.PrevText = "";
            this.userIdTextBox.Size = new System.Drawing.Size(165, 19);
            this.userIdTextBox.TabIndex = 4;
            this.userIdTextBox.TextChanged += new System.EventHandler(this.UserIdTextBox_TextChanged);
            this.userIdTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.UserIdTextBox_KeyPress);
            // 
            // passwordLabel
            // 
            this.passwordLabel.Location = new System.Drawing.Point(45, 190);
            this.passwordLabel.Name = "passwordLabel";
            this.passwordLabel.Size = new System.Drawing.Size(100, 12);
            this.passwordLabel.TabIndex = 0;
            this.passwordLabel.Text = "パスワード（注）";
            // 
            // passwordTextBox
            // 
            this.passwordTextBox.ImeMode = System.Windows.Forms.ImeMode.Alpha;
            this.passwordTextBox.Location = new System.Drawing.Point(180, 190);
            this.passwordTextBox.MaxLength = 20;
            this.passwordTextBox.Name = "passwordTextBox";
            this.passwordTextBox.PasswordChar = '*';
            this.passwordTextBox.PrevText = "";
            this.passwordTextBox.Size = new System.Drawing.Size(165, 19);
            this.passwordTextBox.TabIndex = 5;
            this.passwordTextBox.TextChanged += new System.EventHandler(this.PasswordTextBox_TextChanged);
            this.passwordTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.PasswordTextBox_KeyPress);
            // 
            // passwordNote1Label
            // 
            this.passwordNote1Label.Location = new System.Drawing.Point(180, 212);
            this.passwordNote1Label.Name = "passwordNote1Label";
            this.passwordNote1Label.Size = new System.Drawing.Size(130, 12);
            this.passwordNote1Label.TabIndex = 0;
            this.passwordNote1Label.Text = "※ 半角でご入力ください。";
            // 
            // passwordNote2Label
            // 
            this.passwordNote2Label.Location = new System.Drawing.Point(180, 234);
            this.passwordNote2Label.Name = "passwordNote2Label";
            this.passwordNote2Label.Size = new System.Drawing.Size(250, 12);
            this.passwordNote2Label.TabIndex = 0;
            this.passwordNote2Label.Text = "※ 英字は大文字小文字の違いにご注意ください。";
            // 
            // passwordLongNoteLabel
            // 
            this.passwordLongNoteLabel.Location = new System.Drawing.Point(25, 260);
            this.passwordLongNoteLabel.Name = "passwordLongNoteLabel";
            this.passwordLongNoteLabel.Size = new System.Drawing.Size(550, 42);
            this.passwordLongNoteLabel.TabIndex = 0;
            this.passwordLongNoteLabel.Text = "（注）初めて証明書を取得される場合および再発行時は、証明書取得パスワード 16 文字を連続でご入力ください。\r\n電子証明書更新のお知らせを受け取った場合は、現在お使いのログインパスワード(本日ログインパスワードを変更された場合は変更前のパスワード)をご入力ください。";
            // 
            // CopyrightPictureBox
            // 
            this.CopyrightPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("CopyrightPictureBox.Image")));
            this.CopyrightPictureBox.Location = new System.Drawing.Point(90, 340);
            this.CopyrightPictureBox.Name = "CopyrightPictureBox";
            this.CopyrightPictureBox.Size = new System.Drawing.Size(400, 50);
            this.CopyrightPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.CopyrightPictureBox.TabIndex = 3;
            this.CopyrightPictureBox.TabStop = false;
            // 
            // softKBButton
            // 
            this.softKBButton.Enabled = false;
            this.softKBButton.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.softKBButton.Location = new System.Drawing.Point(360, 190);
            this.softKBButton.Name = "softKBButton";
            this.softKBButton.Size = new System.Drawing.Size(170, 20);
            this.softKBButton.TabIndex = 6;
            this.softKBButton.Text = "ソフトウェアキーボード入力";
            this.softKBButton.UseVisualStyleBackColor = true;
            this.softKBButton.Visible = false;
            this.softKBButton.Click += new System.EventHandler(this.SoftKBButton_Click);
            // 
            // issueButton
            // 
            this.issueButton.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.issueButton.Location = new System.Drawing.Point(220, 310);
            this.issueButton.Name = "issueButton";
            this.issueButton.Size = new System.Drawing.Size(75, 20);
            this.issueButton.TabIndex = 7;
            this.issueButton.Text = "取得開始";
            this.issueButton.UseVisualStyleBackColor = true;
            this.issueButton.Click += new System.EventHandler(this.IssueButton_Click);
            // 
            // userIdNoteLabel
            // 
            this.userIdNoteLabel.Location = new System.Drawing.Point(180, 172);
            this.userIdNoteLabel.Name = "userIdNoteLabel";
            this.userIdNoteLabel.Size = new System.Drawing.Size(130, 12);
            this.userIdNoteLabel.TabIndex = 0;
            this.userIdNoteLabel.Text = "※ 半角でご入力ください。";
            // 
            // contractorNoteLabel
            // 
            this.contractorNoteLabel.Location = new System.Drawing.Point(180, 132);
            this.contractorNoteLabel.Name = "contractorNoteLabel";
            this.contractorNoteLabel.Size = new System.Drawing.Size(130, 12);
            this.contractorNoteLabel.TabIndex = 0;
            this.contractorNoteLabel.Text = "※ 半角でご入力ください。";
            // 
            // windowMenu
            // 
            this.windowMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.windowMenu.Location = new System.Drawing.Point(0, 0);
            this.windowMenu.Name = "windowMenu";
            this.windowMenu.Size = new System.Drawing.Size(584, 24);
            this.windowMenu.TabIndex = 1;
            this.windowMenu.TabStop = true;
            this.windowMenu.Text = "WindowsMenu";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.closeToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(67, 20);
            this.fileToolStripMenuItem.Text = "ファイル(&F)";
            // 
            // closeToolStripMenuItem
            // 
            this.closeToolStripMenuItem.Name = "closeToolStripMenuItem";
            this.closeToolStripMenuItem.Size = new System.Drawing.Size(119, 22);
            this.closeToolStripMenuItem.Text = "閉じる(&X)";
            this.closeToolStripMenuItem.Click += new System.EventHandler(this.CloseToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.infoToolStripMenuItem,
            this.logToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(65, 20);
            this.helpToolStripMenuItem.Text = "ヘルプ(&H)";
            // 
            // infoToolStripMenuItem
            // 
            this.infoToolStripMenuItem.Name = "infoToolStripMenuItem";
            this.infoToolStripMenuItem.Size = new System.Drawing.Size(142, 22);
            this.infoToolStripMenuItem.Text = "情報表示(&I)...";
            this.infoToolStripMenuItem.Click += new System.EventHandler(this.InfoToolStripMenuItem_Click);
            // 
            // logToolStripMenuItem
            // 
            this.logToolStripMenuItem.Name = "logToolStripMenuItem";
            this.logToolStripMenuItem.Size = new System.Drawing.Size(142, 22);
            this.logToolStripMenuItem.Text = "ログ出力";
            this.logToolStripMenuItem.Click += new System.EventHandler(this.LogToolStripMenuItem_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(584, 391);
            this.Controls.Add(this.issueButton);
            this.Controls.Add(this.softKBButton);
            this.Controls.Add(this.CopyrightPictureBox);
            this.Controls.Add(this.passwordLongNoteLabel);
            this.Controls.Add(this.passwordNote2Label);
            this.Controls.Add(this.contractorNoteLabel);
            this.Controls.Add(this.userIdNoteLabel);
            this.Controls.Add(this.passwordNote1Label);
            this.Controls.Add(this.passwordTextBox);
            this.Controls.Add(this.passwordLabel);
            this.Controls.Add(this.userIdTextBox);
            this.Controls.Add(this.userIdLabel);
            this.Controls.Add(this.contractorLabel);
            this.Controls.Add(this.contractorTextBox);
            this.Controls.Add(this.logoPictureBox);
            this.Controls.Add(this.cautionLabel);
            this.Controls.Add(this.howToLabel);
            this.Controls.Add(this.windowMenu);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MainMenuStrip = this.windowMenu;
            this.Name = "MainForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "電子証明書の取得（更新）";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Shown += new System.EventHandler(this.MainForm_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.logoPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CopyrightPictureBox)).EndInit();
            this.windowMenu.ResumeLayout(false);
            this.windowMenu.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label howToLabel;
        private System.Windows.Forms.Label cautionLabel;
        private System.Windows.Forms.PictureBox logoPictureBox;
        private CustomTextBox contractorTextBox;
        private System.Windows.Forms.Label contractorLabel;
        private System.Windows.Forms.Label userIdLabel;
        private CustomTextBox userIdTextBox;
        private System.Windows.Forms.Label passwordLabel;
        private CustomTextBox passwordTextBox;
        private System.Windows.Forms.Label passwordNote1Label;
        private System.Windows.Forms.Label passwordNote2Label;
        private System.Windows.Forms.Label passwordLongNoteLabel;
        private System.Windows.Forms.PictureBox CopyrightPictureBox;
        private System.Windows.Forms.Button softKBButton;
        private System.Windows.Forms.Button issueButton;
        private System.Windows.Forms.Label userIdNoteLabel;
        private System.Windows.Forms.Label contractorNoteLabel;
        private System.Windows.Forms.MenuStrip windowMenu;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem closeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem infoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem logToolStripMenuItem;
    }
}
