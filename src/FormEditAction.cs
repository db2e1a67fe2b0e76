using System;
using System.Drawing;
using System.Windows.Forms;
using BrineRa.Commands;
using BrineRa.Helpers;
using BrineRa.Properties;

namespace BrineRa
{
    /// <summary>
    /// Edits an action command: its phrase, its spoken confirmation and its device button; the action stays.
    /// </summary>
    public class FormEditAction : Form
    {
        private TextBox txtCommand;
        private TextBox txtAction;
        private TextBox txtMessage;
        private TextBox txtDevice;
        /// <summary>
        /// Copy of the device fields taken at load, so a cancelled dialog can put the device button
        /// back.
        /// </summary>
        private CommandData _device;

        public FormEditAction()
        {
            this.InitializeComponent();
        }

        public CommandData CommandData { get; set; }

        private void FormEditAction_Load(object sender, EventArgs e)
        {
            this.txtCommand.Text = this.CommandData.Command;
            this.txtAction.Text = this.CommandData.Action;
            this.txtMessage.Text = this.CommandData.Message;
            this.txtDevice.Text = this.CommandData.GetDeviceInfo();
            // The device buttons write straight into CommandData, so this separate copy is what
            // the close handler restores.
            this._device = new CommandData { DeviceGuid = this.CommandData.DeviceGuid, DeviceName = this.CommandData.DeviceName, DeviceIsKeyboard = this.CommandData.DeviceIsKeyboard, DeviceButton = this.CommandData.DeviceButton };
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // An empty command keeps the dialog open because DialogResult is left unset.
            if (string.IsNullOrEmpty(this.txtCommand.Text))
            {
                MessageBox.Show(Resources.CommandNull);
                return;
            }

            // Action is not written back; its box is read-only, so the action stays as loaded.
            this.CommandData.Command = this.txtCommand.Text;
            this.CommandData.Message = this.txtMessage.Text;
            // A button of -1 means none is assigned. The key joins device and button, e.g. a
            // device Guid and button 3 give "<guid>_3".
            if (this.CommandData.DeviceButton != -1)
                CommandHelper.AddDeviceAssigned(this.CommandData.DeviceGuid + "_" + this.CommandData.DeviceButton, this.CommandData.Command);
            this.DialogResult = DialogResult.OK;
        }

        private void FormEditAction_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Only OK keeps the edits; Cancel, Esc or any other close restores the device fields.
            if (this.DialogResult == DialogResult.OK) return;

            // Cancel: the device button as it was.
            this.CommandData.DeviceGuid = this._device.DeviceGuid;
            this.CommandData.DeviceName = this._device.DeviceName;
            this.CommandData.DeviceIsKeyboard = this._device.DeviceIsKeyboard;
            this.CommandData.DeviceButton = this._device.DeviceButton;
        }

        private void btnDevice_Click(object sender, EventArgs e)
        {
            using (var capture = new FormCapture())
            {
                capture.SetCheckDuplicates(this.CommandData.DeviceGuid, this.CommandData.DeviceButton);
                capture.ShowDialog(this);
                // If the capture ends without both a button and a device, the current assignment
                // stays.
                if (capture.Button == -1 || capture.JoystickInfo == null) return;

                this.CommandData.DeviceGuid = capture.JoystickInfo.Guid;
                this.CommandData.DeviceName = capture.JoystickInfo.DeviceName;
                this.CommandData.DeviceIsKeyboard = capture.JoystickInfo.DeviceType == SharpDX.DirectInput.DeviceType.Keyboard;
                this.CommandData.DeviceButton = capture.Button;
                this.txtDevice.Text = this.CommandData.GetDeviceInfo();
            }
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            this.CommandData.DeviceGuid = Guid.Empty;
            this.CommandData.DeviceName = string.Empty;
            this.CommandData.DeviceIsKeyboard = false;
            this.CommandData.DeviceButton = -1;
            this.txtDevice.Text = this.CommandData.GetDeviceInfo();
        }

        /// <summary>
        /// The Cancel button gets no handler: its DialogResult closes the form, and FormClosed then
        /// does the restore.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.txtCommand = this.AddRow("Command (what you say):", 12, false);
            this.txtAction = this.AddRow("Action:", 62, true);
            this.txtMessage = this.AddRow("Confirmation (spoken):", 112, false);
            this.txtDevice = this.AddRow("Device button:", 162, true);
            this.txtDevice.Width = 238;
            this.AddButton("Set button...", 256, 181, this.btnDevice_Click);
            this.AddButton("Clear", 337, 181, this.btnClear_Click);
            this.AcceptButton = this.AddButton("OK", 256, 222, this.btnOk_Click);
            this.CancelButton = this.AddButton("Cancel", 337, 222, null);
            ((Button)this.CancelButton).DialogResult = DialogResult.Cancel;
            this.ClientSize = new Size(424, 257);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Edit action";
            this.Load += new EventHandler(this.FormEditAction_Load);
            this.FormClosed += new FormClosedEventHandler(this.FormEditAction_FormClosed);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The label sits at y and its text box 19 below it; callers space rows 50 apart.
        /// </summary>
        private TextBox AddRow(string label, int y, bool readOnly)
        {
            var textBox = new TextBox { Location = new Point(12, y + 19), Size = new Size(400, 22), ReadOnly = readOnly };
            this.Controls.Add(new Label { Text = label, Location = new Point(12, y), Size = new Size(400, 18) });
            this.Controls.Add(textBox);
            return textBox;
        }

        private Button AddButton(string text, int x, int y, EventHandler click)
        {
            var button = new Button { Text = text, Location = new Point(x, y), Size = new Size(75, 23) };
            if (click != null) button.Click += click;
            this.Controls.Add(button);
            return button;
        }
    }
}
