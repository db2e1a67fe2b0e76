/*
 * Lets the user enter a numeric ID and a register key, checks the pair with
 * RegisterHelper.CheckRegister and, only when the check passes, stores both in ConfigHelper and
 * closes. On load the boxes are filled from the same ConfigHelper values, so reopening the form
 * shows what was last saved.
 */
using System;
using BrineRa.Helpers;
using BrineRa.Managers;
using System.Diagnostics;

namespace BrineRa
{
    public class FormRegister : System.Windows.Forms.Form
    {
        public FormRegister()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hands a donation web address to Process.Start; the form's fields and saved settings are
        /// left unchanged.
        /// </summary>
        private void buttonRegister_Click(object sender, System.EventArgs e)
        {
            Process.Start(@"https://www.paypal.com/donate/?hosted_button_id=4MXD4WZB5TSNE");
        }

        /// <summary>
        /// Each check returns early with the same message box, so the form stays open and nothing
        /// is saved until every step passes; the ID must parse as an int after trimming, e.g. " 123
        /// " passes and "12a" fails.
        /// </summary>
        private void buttonOK_Click(object sender, System.EventArgs e)
        {
            if (string.IsNullOrEmpty(textBoxIrID.Text))
            {
                System.Windows.Forms.MessageBox.Show("該当なし");
                return;
            }
            if (string.IsNullOrEmpty(textBoxRegisterKey.Text))
            {
                System.Windows.Forms.MessageBox.Show("該当なし");
                return;
            }
            int irID = 0;
            if (!int.TryParse(textBoxIrID.Text.Trim(), out irID))
            {
                System.Windows.Forms.MessageBox.Show("該当なし");
                return;
            }
            // The check gets the parsed number turned back into text, so leading zeros and spaces
            // are dropped first, e.g. "007" is checked as "7".
            var checkResult = RegisterHelper.CheckRegister(irID.ToString(), textBoxRegisterKey.Text.Trim());
            if (!checkResult)
            {
                System.Windows.Forms.MessageBox.Show("該当なし");
                return;
            }
            // Both values are written only after the check succeeds, and the key is trimmed again
            // so the stored key matches the one that was checked.
            ConfigHelper.IRacingID = irID;
            ConfigHelper.RegisterCode = textBoxRegisterKey.Text.Trim();
            System.Windows.Forms.MessageBox.Show("登録完了！");

            Close();
        }

        private void buttonCancel_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        private void FormRegister_Load(object sender, System.EventArgs e)
        {
            // An ID of 0 counts as unset and leaves the ID box empty, while the stored key is
            // copied as it is.
            var iRacingID = ConfigHelper.IRacingID;

            if (iRacingID != 0)
            {
                textBoxIrID.Text = iRacingID.ToString();
            }

            textBoxRegisterKey.Text = ConfigHelper.RegisterCode;
        }

        private void textBoxRegisterKey_TextChanged(object sender, System.EventArgs e)
        {
            
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(FormRegister));
            buttonRegister = new System.Windows.Forms.Button();
            buttonOK = new System.Windows.Forms.Button();
            buttonCancel = new System.Windows.Forms.Button();
            textBoxIrIDGuest = new System.Windows.Forms.TextBox();
            guestKey = new System.Windows.Forms.Label();
            linkLabel1 = new System.Windows.Forms.LinkLabel();
            irID = new System.Windows.Forms.Label();
            textBoxIrID = new System.Windows.Forms.TextBox();
            textBoxRegisterKey = new System.Windows.Forms.TextBox();
            registerKey = new System.Windows.Forms.Label();
            SuspendLayout();
            // 
            // buttonRegister
            // 
            resources.ApplyResources(buttonRegister, "buttonRegister");
            buttonRegister.Name = "buttonRegister";
            buttonRegister.UseVisualStyleBackColor = true;
            buttonRegister.Click += new System.EventHandler(buttonRegister_Click);
            // 
            // buttonOK
            // 
            resources.ApplyResources(buttonOK, "buttonOK");
            buttonOK.Name = "buttonOK";
            buttonOK.UseVisualStyleBackColor = true;
            buttonOK.Click += new System.EventHandler(buttonOK_Click);
            // 
            // buttonCancel
            // 
            buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(buttonCancel, "buttonCancel");
            buttonCancel.Name = "buttonCancel";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click += new System.EventHandler(buttonCancel_Click);
            // 
            // textBoxIrIDGuest
            // 
            textBoxIrIDGuest.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(textBoxIrIDGuest, "textBoxIrIDGuest");
            textBoxIrIDGuest.Name = "textBoxIrIDGuest";
            textBoxIrIDGuest.ReadOnly = true;
            textBoxIrIDGuest.TextChanged += new System.EventHandler(textBoxRegisterKey_TextChanged);
            // 
            // guestKey
            // 
            resources.ApplyResources(guestKey, "guestKey");
            guestKey.Name = "guestKey";
            // 
            // linkLabel1
            // 
            resources.ApplyResources(linkLabel1, "linkLabel1");
            linkLabel1.Name = "linkLabel1";
            linkLabel1.TabStop = true;
            // 
            // irID
            // 
            resources.ApplyResources(irID, "irID");
            irID.Name = "irID";
            // 
            // textBoxIrID
            // 
            resources.ApplyResources(textBoxIrID, "textBoxIrID");
            textBoxIrID.Name = "textBoxIrID";
            // 
            // textBoxRegisterKey
            // 
            resources.ApplyResources(textBoxRegisterKey, "textBoxRegisterKey");
            textBoxRegisterKey.Name = "textBoxRegisterKey";
            // 
            // registerKey
            // 
            resources.ApplyResources(registerKey, "registerKey");
            registerKey.Name = "registerKey";
            // 
            // FormRegister
            // 
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            ControlBox = false;
            Controls.Add(textBoxRegisterKey);
            Controls.Add(registerKey);
            Controls.Add(textBoxIrID);
            Controls.Add(irID);
            Controls.Add(linkLabel1);
            Controls.Add(guestKey);
            Controls.Add(textBoxIrIDGuest);
            Controls.Add(buttonCancel);
            Controls.Add(buttonOK);
            Controls.Add(buttonRegister);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            Name = "FormRegister";
            ShowInTaskbar = false;
            Load += new System.EventHandler(FormRegister_Load);
            ResumeLayout(false);
            PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button buttonRegister;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.TextBox textBoxIrIDGuest;
        private System.Windows.Forms.Label guestKey;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private System.Windows.Forms.Label irID;
        private System.Windows.Forms.TextBox textBoxIrID;
        private System.Windows.Forms.TextBox textBoxRegisterKey;
        private System.Windows.Forms.Label registerKey;
    }
}
