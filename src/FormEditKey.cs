using System;
using System.ComponentModel;
using System.Windows.Forms;
using BrineRa.Commands;
using BrineRa.Helpers;
using BrineRa.Managers;
using BrineRa.Properties;

namespace BrineRa
{
    /// <summary>
    /// Edits a key command: its phrase, the key combination typed into tbActions, whether a
    /// confirmation is spoken, and its device button.
    /// </summary>
    public class FormEditKey : Form
    {
        #region Fields

        /// <summary>
        /// When true, each key press is added to the sequence; when false, each press replaces it
        /// with one combination.
        /// </summary>
        private bool _capturing;

        private CommandData _commandData;
        private CommandData _device;

        private IContainer components;

        private Label lbCommand;
        private TextBox tbActions;
        private Label lbMessage;
        private TextBox tbCommand;
        private Button btnCancel;
        private Button btnSave;
        private CheckBox cbShowMessage;
        private Button btCapture;
        private TextBox tbDevice;
        private Button btDevice;
        private Label label1;
        private TextBox tbJoystickInfo;
        private Button btClear;

        #endregion Fields

        #region Properties

        private bool Capturing
        {
            get
            {
                return this._capturing;
            }
            set
            {
                this._capturing = value;
            }
        }

        public CommandData CommandData
        {
            get
            {
                return this._commandData;
            }
            set
            {
                this._commandData = value;
            }
        }

        #endregion Properties

        public FormEditKey()
        {
            InitializeComponent();

            // Default for callers that do not set CommandData; Type is Key.
            this.CommandData = new CommandData { Type = CommandTypeEnum.Key };
        }

        #region Methods

        private bool ValidateData()
        {
            if (string.IsNullOrEmpty(tbActions.Text))
            {
                MessageBox.Show(Resources.ErrorAddKeyAction);
                return false;
            }
            if (string.IsNullOrEmpty(tbCommand.Text))
            {
                MessageBox.Show(Resources.ErrorSelectedCommand);
                return false;
            }
            return true;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            if (!ValidateData())
                return;

            this.CommandData.Command = tbCommand.Text;
            this.CommandData.Action = tbActions.Text;
            // Message holds only a flag here, Resources.Yes or empty, not spoken text; the load
            // handler compares against the same value.
            this.CommandData.Message = cbShowMessage.Checked ? Resources.Yes : string.Empty;

            // A button of -1 means none is assigned, so nothing is registered.
            if (CommandData.DeviceButton != -1)
                CommandHelper.AddDeviceAssigned(CommandData.DeviceGuid + @"_" + CommandData.DeviceButton, CommandData.Command);

            this.DialogResult = DialogResult.OK;
        }

        private void FormEditKey_Load(object sender, EventArgs e)
        {
            this.tbCommand.Text = this.CommandData.Command;
            this.tbActions.Text = this.CommandData.Action;
            // tbDevice mirrors the action text; the key handler keeps both boxes in step.
            this.tbDevice.Text = this.CommandData.Action;
            this.cbShowMessage.Checked = Resources.Yes.Equals(this.CommandData.Message, StringComparison.InvariantCulture);

            tbJoystickInfo.Text = CommandData.GetDeviceInfo();
            // Copy of the device fields for the cancel button to restore.
            _device = new CommandData { DeviceGuid = CommandData.DeviceGuid, DeviceName = CommandData.DeviceName, DeviceIsKeyboard = CommandData.DeviceIsKeyboard, DeviceButton = CommandData.DeviceButton };
        }

        /// <summary>
        /// With ControlBox off there is no close box, so this button is the way out that undoes
        /// device changes.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Cancel: the device button as it was.
            CommandData.DeviceGuid = _device.DeviceGuid;
            CommandData.DeviceName = _device.DeviceName;
            CommandData.DeviceIsKeyboard = _device.DeviceIsKeyboard;
            CommandData.DeviceButton = _device.DeviceButton;
            this.Close();
        }

        /// <summary>
        /// Outside capture, modifiers come in the order Alt, Shift, Control, joined with "+".
        /// Ctrl+Shift+F5 gives KeyHelper's Shift name, "+", its Control name, "+F5".
        /// </summary>
        private void tbActions_KeyDown(object sender, KeyEventArgs e)
        {
            if (!Capturing)
            {
                string modifiers = string.Empty;

                if (e.Alt)
                {
                    modifiers = KeyHelper.FromKey(Keys.Menu);
                }

                if (e.Shift)
                {
                    modifiers += (string.IsNullOrEmpty(modifiers) ? string.Empty : @"+") + KeyHelper.FromKey(Keys.ShiftKey);
                }

                if (e.Control)
                {
                    modifiers += (string.IsNullOrEmpty(modifiers) ? string.Empty : @"+") + KeyHelper.FromKey(Keys.ControlKey);
                }

                // A modifier pressed alone changes nothing, so holding it waits for the main key.
                switch (e.KeyCode)
                {
                    case Keys.Menu:
                    case Keys.ShiftKey:
                    case Keys.ControlKey:
                        break;
                    default:
                        if (!string.IsNullOrEmpty(modifiers))
                        {
                            modifiers += @"+";
                        }
                        tbActions.Text = modifiers + e.KeyCode;
                        tbDevice.Text = tbActions.Text;
                        break;
                }
            }
            else
            {
                // In capture the modifier state is ignored; each non-modifier key is appended,
                // e.g. A then B gives "A+B".
                switch (e.KeyCode)
                {
                    case Keys.Menu:
                    case Keys.ShiftKey:
                    case Keys.ControlKey:
                        break;
                    default:
                        if (!string.IsNullOrEmpty(tbActions.Text))
                        {
                            tbActions.Text += @"+";
                        }
                        tbActions.Text = tbActions.Text + e.KeyCode;
                        tbDevice.Text = tbActions.Text;
                        break;
                }
            }

            // Suppressed so the typed character never enters the box; only this handler sets its
            // text.
            e.SuppressKeyPress = true;
        }

        /// <summary>
        /// Entering capture clears both boxes so the sequence starts empty; the button reads Ok
        /// until capture ends.
        /// </summary>
        private void btCapture_Click(object sender, EventArgs e)
        {
            switch (Capturing)
            {
                case true:
                    btCapture.Text = Resources.Capture;
                    break;
                case false:
                    btCapture.Text = Resources.Ok;
                    this.tbActions.Text = string.Empty;
                    this.tbDevice.Text = string.Empty;
                    break;
            }

            this.Capturing = !Capturing;

            // Focus returns to tbActions so the next keys reach its KeyDown handler.
            this.tbActions.Focus();
        }

        private void btDevice_Click(object sender, EventArgs e)
        {
            using (FormCapture capture = new FormCapture())
            {
                capture.SetCheckDuplicates(CommandData.DeviceGuid,
                                           CommandData.DeviceButton);

                capture.ShowDialog();
                // The command changes only when both a button and a device were captured.
                if (capture.Button != -1 && capture.JoystickInfo != null)
                {
                    this.CommandData.DeviceGuid = capture.JoystickInfo.Guid;
                    this.CommandData.DeviceName = capture.JoystickInfo.DeviceName;
                    this.CommandData.DeviceIsKeyboard = capture.JoystickInfo.DeviceType == SharpDX.DirectInput.DeviceType.Keyboard;

                    this.CommandData.DeviceButton = capture.Button;

                    tbJoystickInfo.Text = CommandData.GetDeviceInfo();
                }
            }
        }

        private void btClear_Click(object sender, EventArgs e)
        {
            this.CommandData.DeviceGuid = Guid.Empty;
            this.CommandData.DeviceName = string.Empty;
            this.CommandData.DeviceIsKeyboard = false;
            this.CommandData.DeviceButton = -1;

            this.tbJoystickInfo.Text = CommandData.GetDeviceInfo();
        }

        #region IDisposable

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion IDisposable

        #region Component Designer

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormEditKey));
            this.lbCommand = new System.Windows.Forms.Label();
            this.tbActions = new System.Windows.Forms.TextBox();
            this.lbMessage = new System.Windows.Forms.Label();
            this.tbCommand = new System.Windows.Forms.TextBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.cbShowMessage = new System.Windows.Forms.CheckBox();
            this.btCapture = new System.Windows.Forms.Button();
            this.tbDevice = new System.Windows.Forms.TextBox();
            this.btDevice = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.tbJoystickInfo = new System.Windows.Forms.TextBox();
            this.btClear = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lbCommand
            // 
            resources.ApplyResources(this.lbCommand, "lbCommand");
            this.lbCommand.Name = "lbCommand";
            // 
            // tbActions
            // 
            resources.ApplyResources(this.tbActions, "tbActions");
            this.tbActions.Name = "tbActions";
            this.tbActions.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbActions_KeyDown);
            // 
            // lbMessage
            // 
            resources.ApplyResources(this.lbMessage, "lbMessage");
            this.lbMessage.Name = "lbMessage";
            // 
            // tbCommand
            // 
            resources.ApplyResources(this.tbCommand, "tbBinding");
            this.tbCommand.Name = "tbBinding";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnSave
            // 
            resources.ApplyResources(this.btnSave, "btnSave");
            this.btnSave.Name = "btnSave";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // cbShowMessage
            // 
            resources.ApplyResources(this.cbShowMessage, "cbShowMessage");
            this.cbShowMessage.Name = "cbShowMessage";
            this.cbShowMessage.UseVisualStyleBackColor = true;
            // 
            // btCapture
            // 
            resources.ApplyResources(this.btCapture, "btCapture");
            this.btCapture.Name = "btCapture";
            this.btCapture.UseVisualStyleBackColor = true;
            this.btCapture.Click += new System.EventHandler(this.btCapture_Click);
            // 
            // tbDevice
            // 
            resources.ApplyResources(this.tbDevice, "tbDevice");
            this.tbDevice.Name = "tbDevice";
            this.tbDevice.ReadOnly = true;
            // 
            // btDevice
            // 
            resources.ApplyResources(this.btDevice, "btDevice");
            this.btDevice.Name = "btDevice";
            this.btDevice.TabStop = false;
            this.btDevice.UseVisualStyleBackColor = true;
            this.btDevice.Click += new System.EventHandler(this.btDevice_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // tbJoystickInfo
            // 
            resources.ApplyResources(this.tbJoystickInfo, "tbJoystickInfo");
            this.tbJoystickInfo.Name = "tbJoystickInfo";
            this.tbJoystickInfo.ReadOnly = true;
            this.tbJoystickInfo.TabStop = false;
            // 
            // btClear
            // 
            resources.ApplyResources(this.btClear, "btClear");
            this.btClear.Name = "btClear";
            this.btClear.TabStop = false;
            this.btClear.UseVisualStyleBackColor = true;
            this.btClear.Click += new System.EventHandler(this.btClear_Click);
            // 
            // FormEditKey
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.btClear);
            this.Controls.Add(this.btDevice);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.tbJoystickInfo);
            this.Controls.Add(this.tbDevice);
            this.Controls.Add(this.btCapture);
            this.Controls.Add(this.cbShowMessage);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.tbCommand);
            this.Controls.Add(this.lbMessage);
            this.Controls.Add(this.tbActions);
            this.Controls.Add(this.lbCommand);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "FormEditKey";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.FormEditKey_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #endregion Methods
    }
}
