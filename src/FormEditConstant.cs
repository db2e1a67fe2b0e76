using System.Drawing;
using System.Windows.Forms;

namespace BrineRa
{
    /// <summary>
    /// Edits the text of one constant command.
    /// </summary>
    public class FormEditConstant : Form
    {
        private Label labelName;
        private Label labelText;
        private TextBox txtMessage;
        private Button btnOk;
        private Button btnCancel;

        public FormEditConstant()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Write-only; it sets the bold heading and nothing reads it back.
        /// </summary>
        public string ConstantLabel
        {
            set { this.labelName.Text = value; }
        }

        public string ConstantValue
        {
            get { return this.txtMessage.Text; }
            set { this.txtMessage.Text = value; }
        }

        /// <summary>
        /// labelText is given a Name so FormEditEvent can find it through Controls["labelText"].
        /// </summary>
        private void InitializeComponent()
        {
            this.labelName = new Label { Location = new Point(12, 12), Size = new Size(400, 18), Font = new Font(Control.DefaultFont, FontStyle.Bold) };
            this.labelText = new Label { Name = "labelText", Location = new Point(12, 38), Size = new Size(400, 18), Text = "Text spoken for this constant:" };
            this.txtMessage = new TextBox { Location = new Point(12, 58), Size = new Size(400, 22) };
            this.btnOk = new Button { Location = new Point(256, 92), Size = new Size(75, 23), Text = "OK", DialogResult = DialogResult.OK };
            this.btnCancel = new Button { Location = new Point(337, 92), Size = new Size(75, 23), Text = "Cancel", DialogResult = DialogResult.Cancel };
            this.SuspendLayout();
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(424, 127);
            this.Controls.AddRange(new Control[] { this.labelName, this.labelText, this.txtMessage, this.btnOk, this.btnCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Edit constant";
            this.ResumeLayout(false);
        }
    }
}
