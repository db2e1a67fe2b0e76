using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BrineRa.Commands;
using BrineRa.Data;
using BrineRa.Helpers;
using BrineRa.Managers;
using BrineRa.Properties;

namespace BrineRa
{
    /// <summary>
    /// Edits a message command: its phrase, the spoken text with data property names inserted, and
    /// its device button.
    /// </summary>
    public class FormEditMessage : Form
    {
        #region Fields

        private CommandData _commandData;
        private CommandData _device;
        
        private IContainer components;
        
        private Label lbCommand;
        private TextBox tbBinding;
        private TextBox tbMessage;
        private Label lbDataValue;
        private ComboBox cbDataValue;
        private Label lbMessage;
        private Button btInsertProperty;
        private Button btnSave;
        private Button btnCancel;
        private Button btTest;
        private Button btDevice;
        private Label label1;
        private TextBox tbJoystickInfo;
        private Button btClear;

        #endregion Fields

        #region Properties
        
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

        #region Constructors

        public FormEditMessage()
        {
            InitializeComponent();

            this.CommandData = new CommandData { Type = CommandTypeEnum.Message };
        }

        #endregion Constructors

        #region Methods

        private void FormEditMessage_Load(object sender, EventArgs e)
        {
            // The list is rebuilt on each load; the first entry is preselected when there is one.
            this.cbDataValue.Items.AddRange(GetFuelCalcDataValues());

            if (this.cbDataValue.Items.Count > 0)
            {
                this.cbDataValue.SelectedIndex = 0;
            }

            if (CommandData != null)
            {
                this.tbBinding.Text = CommandData.Command;
                this.tbMessage.Text = CommandData.Message;
            }

            tbJoystickInfo.Text = CommandData.GetDeviceInfo();
            _device = new CommandData { DeviceGuid = CommandData.DeviceGuid, DeviceName = CommandData.DeviceName, DeviceIsKeyboard = CommandData.DeviceIsKeyboard, DeviceButton = CommandData.DeviceButton };
        }

        /// <summary>
        /// Lists properties of iRacingPublicData that carry DisplayCommandAttribute with Show set,
        /// sorted by name. The description follows Language.IsSpanish. With none, the result is an
        /// empty array.
        /// </summary>
        public FuelCalcDataValue[] GetFuelCalcDataValues()
        {
            List<FuelCalcDataValue> collection = new List<FuelCalcDataValue>();

            foreach (PropertyInfo info in typeof(iRacingPublicData).GetProperties().OrderBy(q => q.Name))
            {
                DisplayCommandAttribute attribute = info.GetCustomAttributes(typeof(DisplayCommandAttribute), false).Cast<DisplayCommandAttribute>().FirstOrDefault();
                if (attribute == null) continue;

                if (!attribute.Show) continue;
                collection.Add(new FuelCalcDataValue(info.Name, Language.IsSpanish ? attribute.DescriptionES : attribute.DescriptionDefault));
            }

            return collection.ToArray();
        }

        private void btInsertProperty_Click(object sender, EventArgs e)
        {
            FuelCalcDataValue value = this.cbDataValue.SelectedItem as FuelCalcDataValue;

            if (value == null) return;

            // Inserts the property name at the caret; selected text stays, e.g. caret 10 in "Fuel
            // left " appends the name.
            this.tbMessage.Text = this.tbMessage.Text.Insert(this.tbMessage.SelectionStart, value.PropertyName);
        }

        private bool ValidateData()
        {
            if (string.IsNullOrEmpty(this.tbBinding.Text))
            {
                MessageBox.Show(Resources.ErrorSelectedCommand);
                return false;
            }

            return true;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            if (!ValidateData()) return;

            // With no CommandData a new one is built; otherwise it is edited in place, so the
            // caller's object sees the change.
            if (CommandData == null) CommandData = new CommandData(tbBinding.Text, CommandTypeEnum.Message, tbMessage.Text);
            else
            {
                CommandData.Command = tbBinding.Text;
                CommandData.Message = tbMessage.Text;
            }

            // A button of -1 means none is assigned, so nothing is registered.
            if (CommandData.DeviceButton != -1)
                CommandHelper.AddDeviceAssigned(CommandData.DeviceGuid + @"_" + CommandData.DeviceButton, CommandData.Command);

            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Puts back the device fields captured at load, so a device set in this session is undone.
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

        private void btTest_Click(object sender, EventArgs e)
        {
            // An empty message is not passed to TestMessage.
            if (string.IsNullOrEmpty(tbMessage.Text)) return;

            CommandHelper.TestMessage(tbMessage.Text);
        }

        private void btDevice_Click(object sender, EventArgs e)
        {
            using (FormCapture capture = new FormCapture())
            {
                capture.SetCheckDuplicates(CommandData.DeviceGuid,
                                           CommandData.DeviceButton);

                capture.ShowDialog();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormEditMessage));
            this.lbCommand = new System.Windows.Forms.Label();
            this.tbBinding = new System.Windows.Forms.TextBox();
            this.tbMessage = new System.Windows.Forms.TextBox();
            this.lbMessage = new System.Windows.Forms.Label();
            this.cbDataValue = new System.Windows.Forms.ComboBox();
            this.lbDataValue = new System.Windows.Forms.Label();
            this.btInsertProperty = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btTest = new System.Windows.Forms.Button();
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
            // tbBinding
            // 
            resources.ApplyResources(this.tbBinding, "tbBinding");
            this.tbBinding.Name = "tbBinding";
            // 
            // tbMessage
            // 
            resources.ApplyResources(this.tbMessage, "tbMessage");
            this.tbMessage.Name = "tbMessage";
            // 
            // lbMessage
            // 
            resources.ApplyResources(this.lbMessage, "lbMessage");
            this.lbMessage.Name = "lbMessage";
            // 
            // cbDataValue
            // 
            this.cbDataValue.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDataValue.FormattingEnabled = true;
            resources.ApplyResources(this.cbDataValue, "cbDataValue");
            this.cbDataValue.Name = "cbDataValue";
            this.cbDataValue.TabStop = false;
            // 
            // lbDataValue
            // 
            resources.ApplyResources(this.lbDataValue, "lbDataValue");
            this.lbDataValue.Name = "lbDataValue";
            // 
            // btInsertProperty
            // 
            resources.ApplyResources(this.btInsertProperty, "btInsertProperty");
            this.btInsertProperty.Name = "btInsertProperty";
            this.btInsertProperty.TabStop = false;
            this.btInsertProperty.UseVisualStyleBackColor = true;
            this.btInsertProperty.Click += new System.EventHandler(this.btInsertProperty_Click);
            // 
            // btnSave
            // 
            resources.ApplyResources(this.btnSave, "btnSave");
            this.btnSave.Name = "btnSave";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btTest
            // 
            resources.ApplyResources(this.btTest, "btTest");
            this.btTest.Name = "btTest";
            this.btTest.UseVisualStyleBackColor = true;
            this.btTest.Click += new System.EventHandler(this.btTest_Click);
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
            // FormEditMessage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.btClear);
            this.Controls.Add(this.btDevice);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.tbJoystickInfo);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btTest);
            this.Controls.Add(this.btInsertProperty);
            this.Controls.Add(this.lbDataValue);
            this.Controls.Add(this.cbDataValue);
            this.Controls.Add(this.tbMessage);
            this.Controls.Add(this.lbMessage);
            this.Controls.Add(this.tbBinding);
            this.Controls.Add(this.lbCommand);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "FormEditMessage";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.FormEditMessage_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #endregion Methods
    }
}
