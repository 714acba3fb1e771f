namespace Scripter2K5
{
    partial class ScriptRunner
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScriptRunner));
            this.executeScriptButton = new System.Windows.Forms.Button();
            this.openScripFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.serverNameLabel = new System.Windows.Forms.Label();
            this.serverNameTextBox = new System.Windows.Forms.TextBox();
            this.integratedSecurityCheckBox = new System.Windows.Forms.CheckBox();
            this.informationLabel = new System.Windows.Forms.Label();
            this.bannerPictureBox = new System.Windows.Forms.PictureBox();
            this.scriptRunnerProgressBar = new System.Windows.Forms.ProgressBar();
            this.scriptBackgroundWorker = new System.ComponentModel.BackgroundWorker();
            this.cancelButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.bannerPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // executeScriptButton
            // 
            this.executeScriptButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.executeScriptButton.Location = new System.Drawing.Point(280, 77);
            this.executeScriptButton.Name = "executeScriptButton";
            this.executeScriptButton.Size = new System.Drawing.Size(48, 24);
            this.executeScriptButton.TabIndex = 0;
            this.executeScriptButton.Text = "Execute";
            this.executeScriptButton.UseVisualStyleBackColor = true;
            this.executeScriptButton.Click += new System.EventHandler(this.executeScriptButton_Click);
            // 
            // openScripFileDialog
            // 
            this.openScripFileDialog.FilterIndex = 3;
            // 
            // serverNameLabel
            // 
            this.serverNameLabel.AutoSize = true;
            this.serverNameLabel.BackColor = System.Drawing.Color.Transparent;
            this.serverNameLabel.Location = new System.Drawing.Point(5, 83);
            this.serverNameLabel.Name = "serverNameLabel";
            this.serverNameLabel.Size = new System.Drawing.Size(93, 13);
            this.serverNameLabel.TabIndex = 5;
            this.serverNameLabel.Text = "SQL Server Name";
            // 
            // serverNameTextBox
            // 
            this.serverNameTextBox.Location = new System.Drawing.Point(96, 79);
            this.serverNameTextBox.Name = "serverNameTextBox";
            this.serverNameTextBox.Size = new System.Drawing.Size(181, 20);
            this.serverNameTextBox.TabIndex = 6;
            // 
            // integratedSecurityCheckBox
            // 
            this.integratedSecurityCheckBox.AutoSize = true;
            this.integratedSecurityCheckBox.BackColor = System.Drawing.Color.Transparent;
            this.integratedSecurityCheckBox.Location = new System.Drawing.Point(96, 106);
            this.integratedSecurityCheckBox.Name = "integratedSecurityCheckBox";
            this.integratedSecurityCheckBox.Size = new System.Drawing.Size(141, 17);
            this.integratedSecurityCheckBox.TabIndex = 7;
            this.integratedSecurityCheckBox.Text = "Windows Authentication";
            this.integratedSecurityCheckBox.UseVisualStyleBackColor = false;
            // 
            // informationLabel
            // 
            this.informationLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.informationLabel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.informationLabel.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.informationLabel.Location = new System.Drawing.Point(1, 62);
            this.informationLabel.Name = "informationLabel";
            this.informationLabel.Size = new System.Drawing.Size(332, 16);
            this.informationLabel.TabIndex = 9;
            this.informationLabel.Text = "Please Wait..............";
            this.informationLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.informationLabel.Visible = false;
            // 
            // bannerPictureBox
            // 
            this.bannerPictureBox.BackgroundImage = global::Scripter2K5.Properties.Resources.BannerScriptRunner;
            this.bannerPictureBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.bannerPictureBox.Location = new System.Drawing.Point(-139, 0);
            this.bannerPictureBox.Name = "bannerPictureBox";
            this.bannerPictureBox.Size = new System.Drawing.Size(534, 59);
            this.bannerPictureBox.TabIndex = 10;
            this.bannerPictureBox.TabStop = false;
            // 
            // scriptRunnerProgressBar
            // 
            this.scriptRunnerProgressBar.ForeColor = System.Drawing.Color.GreenYellow;
            this.scriptRunnerProgressBar.Location = new System.Drawing.Point(0, 129);
            this.scriptRunnerProgressBar.Name = "scriptRunnerProgressBar";
            this.scriptRunnerProgressBar.Size = new System.Drawing.Size(332, 15);
            this.scriptRunnerProgressBar.Step = 1;
            this.scriptRunnerProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.scriptRunnerProgressBar.TabIndex = 11;
            this.scriptRunnerProgressBar.Visible = false;
            // 
            // scriptBackgroundWorker
            // 
            this.scriptBackgroundWorker.WorkerReportsProgress = true;
            this.scriptBackgroundWorker.WorkerSupportsCancellation = true;
            this.scriptBackgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.scriptBackgroundWorker_DoWork);
            this.scriptBackgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.scriptBackgroundWorker_RunWorkerCompleted);
            this.scriptBackgroundWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.scriptBackgroundWorker_ProgressChanged);
            // 
            // cancelButton
            // 
            this.cancelButton.BackColor = System.Drawing.Color.Transparent;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cancelButton.Location = new System.Drawing.Point(280, 101);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(48, 24);
            this.cancelButton.TabIndex = 18;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = false;
            this.cancelButton.Visible = false;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // ScriptRunner
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Thistle;
            this.ClientSize = new System.Drawing.Size(332, 145);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.scriptRunnerProgressBar);
            this.Controls.Add(this.bannerPictureBox);
            this.Controls.Add(this.informationLabel);
            this.Controls.Add(this.serverNameTextBox);
            this.Controls.Add(this.serverNameLabel);
            this.Controls.Add(this.executeScriptButton);
            this.Controls.Add(this.integratedSecurityCheckBox);

            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ScriptRunner";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Braderen Script Tool";
            ((System.ComponentModel.ISupportInitialize)(this.bannerPictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button executeScriptButton;
        private System.Windows.Forms.OpenFileDialog openScripFileDialog;
        private System.Windows.Forms.Label serverNameLabel;
        private System.Windows.Forms.TextBox serverNameTextBox;
        private System.Windows.Forms.CheckBox integratedSecurityCheckBox;
        private System.Windows.Forms.Label informationLabel;
        private System.Windows.Forms.PictureBox bannerPictureBox;
        private System.Windows.Forms.ProgressBar scriptRunnerProgressBar;
        private System.ComponentModel.BackgroundWorker scriptBackgroundWorker;
        private System.Windows.Forms.Button cancelButton;
    }
}
