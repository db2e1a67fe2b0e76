/*
 * Shows the message, stack trace and source of an exception, plus one inner exception, in a
 * multiline text box. Callers construct the form, call SetException, then show it; OK closes it.
 */
namespace BrineRa
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Resources;
	using System.Windows.Forms;
	using System.Xml.Serialization;

    public class FormError : Form
    {
        private IContainer components;
        private TextBox txtError;
        private Button btnOK;
        private Label label1;
        private Button btnCopyToClipboard;

        public FormError()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Adds the exception to the window.
        /// </summary>
        public void SetException(Exception ex)
        {
            // Sections are message, stack trace and source, separated by blank lines; ex must not
            // be null.
            txtError.AppendText("Message: " + ex.Message + Environment.NewLine);
            txtError.AppendText(Environment.NewLine);
            txtError.AppendText("StackTrace: " + ex.StackTrace + Environment.NewLine);

            txtError.AppendText(Environment.NewLine);
            txtError.AppendText("Source: " + ex.Source + Environment.NewLine);

            // Only the direct inner exception is shown; deeper ones are not walked.
            if (ex.InnerException != null)
            {
                txtError.AppendText(Environment.NewLine + "Inner Exception" + Environment.NewLine);
                txtError.AppendText("Message: " + ex.InnerException.Message + Environment.NewLine);
                txtError.AppendText(Environment.NewLine);
                txtError.AppendText("StackTrace: " + ex.InnerException.StackTrace + Environment.NewLine);

                txtError.AppendText(Environment.NewLine);
                txtError.AppendText("Source: " + ex.InnerException.Source + Environment.NewLine);
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnCopyToClipboard_Click(object sender, EventArgs e)
        {
            // Clipboard.SetText throws when the text is empty, as it is before SetException adds
            // anything; the button is created hidden.
            Clipboard.SetText(this.txtError.Text);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Positions and sizes are fixed in code, with only the icon loaded from resources.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormError));
            this.txtError = new TextBox();
            this.btnOK = new Button();
            this.label1 = new Label();
            this.btnCopyToClipboard = new Button();
            this.SuspendLayout();
            // 
            // txtError
            // 
            this.txtError.Location = new Point(13, 39);
            this.txtError.Multiline = true;
            this.txtError.Name = "txtError";
            this.txtError.ScrollBars = ScrollBars.Both;
            this.txtError.Size = new Size(450, 222);
            this.txtError.TabIndex = 0;
            this.txtError.WordWrap = false;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(388, 267);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 30);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(13, 13);
            this.label1.Name = "label1";
            this.label1.Size = new Size(141, 17);
            this.label1.TabIndex = 2;
            this.label1.Text = "An error has occurred:";
            // 
            // btnCopyToClipboard
            // 
            this.btnCopyToClipboard.DialogResult = DialogResult.OK;
            this.btnCopyToClipboard.Location = new Point(12, 267);
            this.btnCopyToClipboard.Name = "btnCopyToClipboard";
            this.btnCopyToClipboard.Size = new Size(170, 30);
            this.btnCopyToClipboard.TabIndex = 3;
            this.btnCopyToClipboard.Text = "Copy to Clipboard";
            this.btnCopyToClipboard.UseVisualStyleBackColor = true;
            this.btnCopyToClipboard.Visible = false;
            this.btnCopyToClipboard.Click += new EventHandler(this.btnCopyToClipboard_Click);
            // 
            // FormError
            // 
            this.AutoScaleDimensions = new SizeF(8F, 16F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(478, 309);
            this.Controls.Add(this.btnCopyToClipboard);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.txtError);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormError";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Error";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
