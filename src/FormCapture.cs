/*
 * Runs a modal button capture: its Shown handler acquires a button through a JoystickManager, then
 * sets Button and DialogResult, which closes the dialog. While the manager field is set, Cancel
 * and window closing only raise AcquireCancel and leave the close to the Shown handler. With
 * duplicate checking on, a button bound to another command is warned about and dropped.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BrineRa.Helpers;
using BrineRa.Managers;

namespace BrineRa
{
    /// <summary>
    /// Waits for a button pressed on one device (JoystickInfo set before ShowDialog)
    /// or on any device (JoystickInfo null); then Button and JoystickInfo tell which.
    /// </summary>
    public class FormCapture : Form
    {
        /// <summary>
        /// Non-null only while the Shown handler is acquiring; Cancel and FormClosing check it to
        /// tell a wait in progress from an idle dialog.
        /// </summary>
        private JoystickManager _joystickManager;
        private bool _checkDuplicates;
        /// <summary>
        /// The edited command's own binding, so pressing the button it already has is not flagged
        /// as a duplicate.
        /// </summary>
        private Guid _ownGuid = Guid.Empty;
        private int _ownButton = -1;

        private Label labelPress;
        private Button buttonCancel;

        public FormCapture()
        {
            this.InitializeComponent();
            this.Button = -1;
        }

        /// <summary>
        /// Device to listen to (null: any device); after ShowDialog, the device the button came from.
        /// </summary>
        public JoystickInfo JoystickInfo { get; set; }

        /// <summary>
        /// Pressed button, -1 when none.
        /// </summary>
        public int Button { get; private set; }

        /// <summary>
        /// Reports a button already bound to another command; guid and button are the edited command's own binding.
        /// </summary>
        public void SetCheckDuplicates(Guid deviceGuid, int deviceButton)
        {
            this._checkDuplicates = true;
            this._ownGuid = deviceGuid;
            this._ownButton = deviceButton;
        }

        private void FormCapture_Shown(object sender, EventArgs e)
        {
            if (this.JoystickInfo != null) this.labelPress.Text = "Press a button on " + this.JoystickInfo.DeviceName + "...";
            // Refresh paints the new label now, before acquiring starts in this same handler.
            this.Refresh();

            int button = -1;
            this._joystickManager = new JoystickManager(this.Handle);
            if (this.JoystickInfo != null)
            {
                button = this._joystickManager.AcquireFromOne(this.Handle, this.JoystickInfo);
            }
            else
            {
                var joystickInfo = this._joystickManager.AcquireFromAny(this.Handle);
                if (joystickInfo != null)
                {
                    this.JoystickInfo = joystickInfo;
                    button = joystickInfo.GetFirstPressedButton();
                }
            }

            // Read before Dispose so that a -1 button can be told apart: either the user
            // cancelled, or no device gave a button.
            bool cancelled = this._joystickManager.AcquireCancel;
            this._joystickManager.Dispose();
            // Clearing the field lets Cancel and FormClosing close the dialog normally from here
            // on.
            this._joystickManager = null;

            if (button == -1 && !cancelled)
            {
                MessageBox.Show("No device found to read a button from.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else if (button != -1 && this.IsAssignedElsewhere(button))
            {
                button = -1;
            }

            this.Button = button;
            // Setting DialogResult closes the modal dialog; a refused duplicate or a cancel ends
            // as Cancel.
            this.DialogResult = button != -1 ? DialogResult.OK : DialogResult.Cancel;
        }

        private bool IsAssignedElsewhere(int button)
        {
            // No check unless SetCheckDuplicates was called; the command's own device and button
            // never count as taken.
            if (!this._checkDuplicates || (this.JoystickInfo.Guid == this._ownGuid && button == this._ownButton)) return false;

            // Bindings are looked up by "<device guid>_<button>"; an empty result means the button
            // is free.
            string command = CommandHelper.GetValueDeviceAssigned(this.JoystickInfo.Guid + "_" + button);
            if (string.IsNullOrEmpty(command)) return false;

            MessageBox.Show("Button " + button + " of " + this.JoystickInfo.DeviceName + " is already assigned to: " + command,
                this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return true;
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            if (this._joystickManager != null) this._joystickManager.AcquireCancel = true;
            else this.DialogResult = DialogResult.Cancel;
        }

        private void FormCapture_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Still waiting: stop waiting first; FormCapture_Shown then closes the dialog.
            if (this._joystickManager == null) return;
            this._joystickManager.AcquireCancel = true;
            e.Cancel = true;
        }

        private void InitializeComponent()
        {
            this.labelPress = new Label();
            this.buttonCancel = new Button();
            this.SuspendLayout();
            // 
            // labelPress
            // 
            this.labelPress.Location = new Point(12, 12);
            this.labelPress.Size = new Size(296, 40);
            this.labelPress.Text = "Press a button on the device...";
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new Point(233, 60);
            this.buttonCancel.Size = new Size(75, 23);
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            // 
            // FormCapture
            // 
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(320, 95);
            this.Controls.Add(this.labelPress);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Capture";
            this.FormClosing += new FormClosingEventHandler(this.FormCapture_FormClosing);
            this.Shown += new EventHandler(this.FormCapture_Shown);
            this.ResumeLayout(false);
        }
    }
}
