/*
 * Edits a pit-box command's message and command text and binds it to a device button captured from
 * a joystick or keyboard. On load, the dropdown is filled by reflecting over iRacingPublicData for
 * properties whose DisplayCommandAttribute has Show set, and the current CommandData is copied
 * into the controls. The device buttons write straight into CommandData, so a snapshot of the
 * device fields is taken at load and Cancel copies it back. OK rejects an empty command, writes
 * message and command back, registers the device binding and returns DialogResult.OK.
 */
namespace BrineRa
{
	using System;
	using System.Linq;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Reflection;
	using System.Resources;
	using System.Windows.Forms;
    using BrineRa.Commands;
    using BrineRa.Data;
    using BrineRa.Helpers;
    using BrineRa.Managers;
    using BrineRa.Properties;

    public class FormEditPitBox : Form
	{
        /// <summary>
        /// The command being edited; device fields change at once, while message and command change
        /// only on OK.
        /// </summary>
        private CommandData cdata;
        /// <summary>
        /// Snapshot of the four device fields as they were at load; only these fields are filled,
        /// and only Cancel reads them.
        /// </summary>
        private CommandData device;
        private IContainer components;
        private Label label1;
        private TextBox txtAction;
        private Label label2;
        private Button btnOK;
        private Button btnCancel;
        private Button btnTest;
        private Button btnKeysAdd;
        private Label label3;
        private ComboBox cmbKeys;
        private TextBox txtMessage;
        private TextBox txtCommand;
        private Label label4;
        private TextBox txtDevice;
        private Label label5;
        private Button btnSetCommandDevice;
        private Button btnClearDevice;

        /// <summary>
        /// Callers set this before showing the form, since Load reads whatever it holds at that
        /// moment.
        /// </summary>
        public CommandData CommandData
        {
            get
            {
                return this.cdata;
            }
            set
            {
                this.cdata = value;
            }
        }

        public FormEditPitBox()
		{
            InitializeComponent();
            // Default used when the caller never assigns CommandData.
            this.CommandData = new CommandData()
            {
                Type = CommandTypeEnum.PitBox,
            };
		}

        private void FormEditPitBox_Load(object sender, EventArgs e)
        {
            cmbKeys.Items.AddRange(this.GetFuelCalcDataValues());

            // Setting SelectedIndex to 0 on an empty ComboBox throws, so the selection is skipped
            // when no property qualifies.
            if (cmbKeys.Items.Count > 0)
            {
                cmbKeys.SelectedIndex = 0;
            }

            txtAction.Text = CommandData.Action;
            txtCommand.Text = CommandData.Command;
            txtMessage.Text = CommandData.Message;
            txtDevice.Text = CommandData.GetDeviceInfo();
            // Taken here rather than in the constructor so it captures the CommandData the caller
            // assigned after construction.
            device = new CommandData { DeviceGuid = CommandData.DeviceGuid, DeviceName = CommandData.DeviceName, DeviceIsKeyboard = CommandData.DeviceIsKeyboard, DeviceButton = CommandData.DeviceButton };
        }

        /// <summary>
        /// Properties are sorted by name and skipped when they lack the attribute or its Show is
        /// false, so an empty array is possible.
        /// </summary>
        public FuelCalcDataValue[] GetFuelCalcDataValues()
        {
            var valueList = new List<FuelCalcDataValue>();

            // Get all iRacingPublicData Properties that have the Display Attribute
            foreach (var propertyInfo in typeof(iRacingPublicData).GetProperties().OrderBy(x => x.Name))
            {
                // Inherited attributes are not searched, and if several are present only the first
                // is used.
                var commandAttribute = propertyInfo.GetCustomAttributes(typeof(DisplayCommandAttribute), false)
                                    .Cast<DisplayCommandAttribute>()
                                    .FirstOrDefault();

                if (commandAttribute == null)
                    continue;

                if (!commandAttribute.Show)
                    continue;

                // The description follows the current language: Spanish when Language.IsSpanish,
                // otherwise the default text.
                valueList.Add(new FuelCalcDataValue(propertyInfo.Name, Language.IsSpanish ? commandAttribute.DescriptionES: commandAttribute.DescriptionDefault));
            }

            return valueList.ToArray();
        }

        /// <summary>
        /// Adds in the selected name to the text box text
        /// </summary>
        private void btnKeysAdd_Click(object sender, EventArgs e)
        {
            // Returns when nothing is selected.
            if (!(cmbKeys.SelectedItem is FuelCalcDataValue fuelCalcDataValue))
                return;

            // Inserts the property name at the start of the selection without replacing selected
            // text; with "Fuel " and the caret at 5, the name is appended after the space.
            txtMessage.Text = txtMessage.Text.Insert(txtMessage.SelectionStart, fuelCalcDataValue.PropertyName);
        }

        /// <summary>
        /// Saves the Form values to the CommandData class and closes it.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // Only an empty command is rejected; whitespace passes, and the form stays open after
            // the message box.
            if(string.IsNullOrEmpty(txtCommand.Text))
            {
                MessageBox.Show(Resources.CommandNull);
                return;
            }
            else
            {
                this.CommandData.Message = txtMessage.Text;
                this.CommandData.Command = txtCommand.Text;
                // A button of -1 means unbound; otherwise the key joins GUID and button with an
                // underscore, e.g. button 5 gives "<guid>_5".
                if (this.CommandData.DeviceButton != -1)
                    CommandHelper.AddDeviceAssigned(this.CommandData.DeviceGuid.ToString() + "_" + this.CommandData.DeviceButton, CommandData.Command);
            }

            this.DialogResult = DialogResult.OK;
            base.Close();
        }

        /// <summary>
        /// Closes the Form.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Cancel: the device button as it was.
            this.CommandData.DeviceGuid = this.device.DeviceGuid;
            this.CommandData.DeviceName = this.device.DeviceName;
            this.CommandData.DeviceIsKeyboard = this.device.DeviceIsKeyboard;
            this.CommandData.DeviceButton = this.device.DeviceButton;
            // Message and command are left untouched, and btnCancel's DialogResult.Cancel becomes
            // the form result.
            base.Close();
        }

        private void btnTest_Click(object sender, EventArgs e)
        {
            // An empty message is not sent for testing.
            if (!string.IsNullOrEmpty(txtMessage.Text))
            {
                CommandHelper.TestMessage(txtMessage.Text);
            }
        }

        private void btnSetCommandDevice_Click(object sender, EventArgs e)
        {
            using (FormCapture fc = new FormCapture())
            {
                // Hands the current binding to the capture form before it is shown.
                fc.SetCheckDuplicates(this.CommandData.DeviceGuid, this.CommandData.DeviceButton);
                fc.ShowDialog();

                // Closing the capture form without a device or button leaves the binding
                // unchanged.
                if (fc.JoystickInfo == null || fc.Button == -1)
                    return;

                this.CommandData.DeviceGuid = fc.JoystickInfo.Guid;
                this.CommandData.DeviceName = fc.JoystickInfo.DeviceName;
                // The keyboard flag comes from the DirectInput device type.
                this.CommandData.DeviceIsKeyboard = (fc.JoystickInfo.DeviceType == SharpDX.DirectInput.DeviceType.Keyboard);
                this.CommandData.DeviceButton = fc.Button;

                this.txtDevice.Text = this.CommandData.GetDeviceInfo();
            }
        }

        private void btnClearDevice_Click(object sender, EventArgs e)
        {
            this.CommandData.DeviceGuid = Guid.Empty;
            this.CommandData.DeviceName = string.Empty;
            this.CommandData.DeviceIsKeyboard = false;
            // -1 is the unbound value that btnOK_Click checks, so no device assignment is
            // registered after clearing.
            this.CommandData.DeviceButton = -1;
            txtDevice.Text = this.CommandData.GetDeviceInfo();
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
        /// Layout and text come from resources; ControlBox is off, so the buttons are the way to
        /// close.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormEditPitBox));
            this.label1 = new Label();
            this.txtAction = new TextBox();
            this.label2 = new Label();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.btnTest = new Button();
            this.btnKeysAdd = new Button();
            this.label3 = new Label();
            this.cmbKeys = new ComboBox();
            this.txtMessage = new TextBox();
            this.txtCommand = new TextBox();
            this.label4 = new Label();
            this.txtDevice = new TextBox();
            this.label5 = new Label();
            this.btnSetCommandDevice = new Button();
            this.btnClearDevice = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // txtAction
            // 
            resources.ApplyResources(this.txtAction, "txtAction");
            this.txtAction.Name = "txtAction";
            this.txtAction.ReadOnly = true;
            this.txtAction.TabStop = false;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // btnTest
            // 
            resources.ApplyResources(this.btnTest, "btnTest");
            this.btnTest.Name = "btnTest";
            this.btnTest.UseVisualStyleBackColor = true;
            this.btnTest.Click += new EventHandler(this.btnTest_Click);
            // 
            // btnKeysAdd
            // 
            resources.ApplyResources(this.btnKeysAdd, "btnKeysAdd");
            this.btnKeysAdd.Name = "btnKeysAdd";
            this.btnKeysAdd.TabStop = false;
            this.btnKeysAdd.UseVisualStyleBackColor = true;
            this.btnKeysAdd.Click += new EventHandler(this.btnKeysAdd_Click);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // cmbKeys
            // 
            this.cmbKeys.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbKeys.FormattingEnabled = true;
            resources.ApplyResources(this.cmbKeys, "cmbKeys");
            this.cmbKeys.Name = "cmbKeys";
            this.cmbKeys.TabStop = false;
            // 
            // txtMessage
            // 
            resources.ApplyResources(this.txtMessage, "txtMessage");
            this.txtMessage.Name = "txtMessage";
            // 
            // txtCommand
            // 
            resources.ApplyResources(this.txtCommand, "txtCommand");
            this.txtCommand.Name = "txtCommand";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // txtDevice
            // 
            resources.ApplyResources(this.txtDevice, "txtDevice");
            this.txtDevice.Name = "txtDevice";
            this.txtDevice.ReadOnly = true;
            this.txtDevice.TabStop = false;
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // btnSetCommandDevice
            // 
            resources.ApplyResources(this.btnSetCommandDevice, "btnSetCommandDevice");
            this.btnSetCommandDevice.Name = "btnSetCommandDevice";
            this.btnSetCommandDevice.TabStop = false;
            this.btnSetCommandDevice.UseVisualStyleBackColor = true;
            this.btnSetCommandDevice.Click += new EventHandler(this.btnSetCommandDevice_Click);
            // 
            // btnClearDevice
            // 
            resources.ApplyResources(this.btnClearDevice, "btnClearDevice");
            this.btnClearDevice.Name = "btnClearDevice";
            this.btnClearDevice.TabStop = false;
            this.btnClearDevice.UseVisualStyleBackColor = true;
            this.btnClearDevice.Click += new EventHandler(this.btnClearDevice_Click);
            // 
            // FormEditPitBox
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.btnClearDevice);
            this.Controls.Add(this.btnSetCommandDevice);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.txtDevice);
            this.Controls.Add(this.txtCommand);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txtMessage);
            this.Controls.Add(this.btnKeysAdd);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cmbKeys);
            this.Controls.Add(this.btnTest);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtAction);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "FormEditPitBox";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new EventHandler(this.FormEditPitBox_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
