namespace IssueCertApp
{
    partial class AppInfoForm
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージド リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        private void InitializeComponent()
        {
            this.appNameLabe = new System.Windows.Forms.Label();
            this.versionTitleLabel = new System.Windows.Forms.Label();
            this.urlTitleLabel = new System.Windows.Forms.Label();
            this.keyAlgTitleLabel = new System.Windows.Forms.Label();
            this.keyLenTitleLabel = new System.Windows.Forms.Label();
            this.fingerPrintTitleLabel = new System.Windows.Forms.Label();
            this.versionValueLabel = new System.Windows.Forms.Label();
            this.urlValueLabel = new System.Windows.Forms.Label();
            this.keyAlgValueLabel = new System.Windows.Forms.Label();
            this.keyLenValueLabel = new System.Windows.Forms.Label();
            this.fingerPrintValueLabel = new System.Windows.Forms.Label();
            this.confirmButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // appNameLabe
            // 
            this.appNameLabe.AutoSize = true;
            this.appNameLabe.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.appNameLabe.Location = new System.Drawing.Point(25, 25);
            this.appNameLabe.Name = "appNameLabe";
            this.appNameLabe.Size = new System.Drawing.Size(193, 16);
            this.appNameLabe.TabIndex = 0;
            this.appNameLabe.Text = "証明書発行アプリケーション";
            // 
            // versionTitleLabel
            // 
            this.versionTitleLabel.AutoSize = true;
            this.versionTitleLabel.Location = new System.Drawing.Point(35, 70);
            this.versionTitleLabel.Name = "versionTitleLabel";
            this.versionTitleLabel.Size = new System.Drawing.Size(160, 12);
            this.versionTitleLabel.TabIndex = 0;
            this.versionTitleLabel.Text = "バージョン";
            // 
            // urlTitleLabel
            // 
            this.urlTitleLabel.AutoSize = true;
            this.urlTitleLabel.Location = new System.Drawing.Point(35, 90);
            this.urlTitleLabel.Name = "urlTitleLabel";
            this.urlTitleLabel.Size = new System.Drawing.Size(160, 12);
            this.urlTitleLabel.TabIndex = 0;
            this.urlTitleLabel.Text = "認証局URL";
            // 
            // keyAlgTitleLabel
            // 
            this.keyAlgTitleLabel.AutoSize = true;
            this.keyAlgTitleLabel.Location = new System.Drawing.Point(35, 110);
            this.keyAlgTitleLabel.Name = "keyAlgTitleLabel";
            this.keyAlgTitleLabel.Size = new System.Drawing.Size(160, 12);
            this.keyAlgTitleLabel.TabIndex = 0;
            this.keyAlgTitleLabel.Text = "鍵アルゴリズム";
            // 
            // keyLenTitleLabel
            // 
            this.keyLenTitleLabel.AutoSize = true;
            this.keyLenTitleLabel.Location = new System.Drawing.Point(35, 130);
            this.keyLenTitleLabel.Name = "keyLenTitleLabel";
            this.keyLenTitleLabel.Size = new System.Drawing.Size(160, 12);
            this.keyLenTitleLabel.TabIndex = 0;
            this.keyLenTitleLabel.Text = "鍵長";
            // 
            // fingerPrintTitleLabel
            // 
            this.fingerPrintTitleLabel.AutoSize = true;
            this.fingerPrintTitleLabel.Location = new System.Drawing.Point(35, 150);
            this.fingerPrintTitleLabel.Name = "fingerPrintTitleLabel";
            this.fingerPrintTitleLabel.Size = new System.Drawing.Size(160, 12);
            this.fingerPrintTitleLabel.TabIndex = 0;
            this.fingerPrintTitleLabel.Text = "認証局証明書フィンガープリント";
            // 
            // versionValueLabel
            // 
            this.versionValueLabel.AutoSize = true;
            this.versionValueLabel.Location = new System.Drawing.Point(200, 70);
            this.versionValueLabel.Name = "versionValueLabel";
            this.versionValueLabel.Size = new System.Drawing.Size(11, 12);
            this.versionValueLabel.TabIndex = 0;
            this.versionValueLabel.Text = "： " + AppParameter.Version;
            // 
            // urlValueLabel
            // 
            this.urlValueLabel.AutoSize = true;
            this.urlValueLabel.Location = new System.Drawing.Point(200, 90);
            this.urlValueLabel.Name = "urlValueLabel";
            this.urlValueLabel.Size = new System.Drawing.Size(11, 12);
            this.urlValueLabel.TabIndex = 0;
            this.urlValueLabel.Text = "： " + AppParameter.URL;
            // 
            // keyAlgValueLabel
            // 
            this.keyAlgValueLabel.AutoSize = true;
            this.keyAlgValueLabel.Location = new System.Drawing.Point(200, 110);
            this.keyAlgValueLabel.Name = "keyAlgValueLabel";
            this.keyAlgValueLabel.Size = new System.Drawing.Size(11, 12);
            this.keyAlgValueLabel.TabIndex = 0;
            this.keyAlgValueLabel.Text = "： " + AppParameter.Algorithm;
            // 
            // keyLenValueLabel
            // 
            this.keyLenValueLabel.AutoSize = true;
            this.keyLenValueLabel.Location = new System.Drawing.Point(200, 130);
            this.keyLenValueLabel.Name = "keyLenValueLabel";
            this.keyLenValueLabel.Size = new System.Drawing.Size(11, 12);
            this.keyLenValueLabel.TabIndex = 0;
            this.keyLenValueLabel.Text = "： " + AppParameter.KeyLength.ToString();
            // 
            // fingerPrintValueLabel
            // 
            this.fingerPrintValueLabel.AutoSize = true;
            this.fingerPrintValueLabel.Location = new System.Drawing.Point(200, 150);
            this.fingerPrintValueLabel.Name = "fingerPrintValueLabel";
            this.fingerPrintValueLabel.Size = new System.Drawing.Size(11, 12);
            this.fingerPrintValueLabel.TabIndex = 0;
            this.fingerPrintValueLabel.Text = "： " + AppParameter.CACERTFingerPrint;
            // 
            // confirmButton
            // 
            this.confirmButton.Location = new System.Drawing.Point(200, 200);
            this.confirmButton.Name = "confirmButton";
            this.confirmButton.Size = new System.Drawing.Size(75, 20);
            this.confirmButton.TabIndex = 1;
            this.confirmButton.Text = "OK";
            this.confirmButton.UseVisualStyleBackColor = true;
            this.confirmButton.Click += new System.EventHandler(this.ConfirmButton_Click);
            // 
            // AppInfoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(484, 261);
            this.ControlBox = false;
            this.Controls.Add(this.confirmButton);
            this.Controls.Add(this.versionValueLabel);
            this.Controls.Add(this.fingerPrintTitleLabel);
            this.Controls.Add(this.keyLenTitleLabel);
            this.Controls.Add(this.keyAlgTitleLabel);
            this.Controls.Add(this.fingerPrintValueLabel);
            this.Controls.Add(this.keyLenValueLabel);
            this.Controls.Add(this.keyAlgValueLabel);
            this.Controls.Add(this.urlValueLabel);
            this.Controls.Add(this.urlTitleLabel);
            this.Controls.Add(this.versionTitleLabel);
            this.Controls.Add(this.appNameLabe);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "AppInfoForm";
            this.Text = "アプリケーション情報";
            this.Load += new System.EventHandler(this.AppInfoForm_Load);
            this.Click += new System.EventHandler(this.ConfirmButton_Click);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label appNameLabe;
        private System.Windows.Forms.Label versionTitleLabel;
        private System.Windows.Forms.Label urlTitleLabel;
        private System.Windows.Forms.Label keyAlgTitleLabel;
        private System.Windows.Forms.Label keyLenTitleLabel;
        private System.Windows.Forms.Label fingerPrintTitleLabel;
        private System.Windows.Forms.Label versionValueLabel;
        private System.Windows.Forms.Label urlValueLabel;
        private System.Windows.Forms.Label keyAlgValueLabel;
        private System.Windows.Forms.Label keyLenValueLabel;
        private System.Windows.Forms.Label fingerPrintValueLabel;
        private System.Windows.Forms.Button confirmButton;
    }
}
