/*
 * Edits a pit box strategy command. The stored Message is parsed into a PitBoxCommand that fills
 * the check boxes, radio buttons and confirmation text. On OK the controls are written back into
 * Message through PitBoxCommand.ToString. The Clear All box forces the wheel and fuel choices and
 * locks them. Device button changes go straight into CommandData, Load keeps a copy of them in
 * _device, and Cancel restores that copy.
 */
using System;
using System.Windows.Forms;
using BrineRa.Commands;
using BrineRa.Helpers;
using BrineRa.Managers;
using LanguageHelper = BrineRa.Helpers.LanguageHelper;

namespace BrineRa
{
	public partial class FormPitboxStrategy : Form
	{
		#region Properties

		public CommandData CommandData { get; set; }

		public string PitBoxCommandStr { get; set; }

		private CommandData _device;

		#endregion

		#region Initialize

		public FormPitboxStrategy()
		{
			InitializeComponent();
			CommandData = new CommandData
			{
				Type = CommandTypeEnum.PitBox,
				Action = CommandManager.PITBOX_STRATEGY
			};
		}

		#endregion

		#region Form Control Events

		private void LoadStrategy()
		{
			textBoxCommand.Text = CommandData.Command;
			labelDeviceCompose.Text = CommandData.GetDeviceInfo();
			// When no strategy comes back, the designer defaults stay: fuel and tyres by user, all
			// boxes unchecked. SetStrategyView is also skipped, which those defaults do not need.
			PitBoxCommand strategy = PitBoxCommand.FromString(CommandData.Message);
			if (null == strategy)
				return;
			checkBoxClearAll.Checked = strategy.ClearAll;
			checkBoxWs.Checked = strategy.WS;
			checkBoxFr.Checked = strategy.FR;
			// Checking one radio button unchecks the others in its group. So if several flags are
			// true, the last one assigned wins: NotLoad for fuel, Right for tyres. If all are
			// false, the group shows no selection.
			radioButtonFuelByUser.Checked = strategy.FuelByUser;
			radioButtonFuelAutomatic.Checked = strategy.FuelAutomatic;
			radioButtonFuelFull.Checked = strategy.FuelFull;
			radioButtonFuelNotLoad.Checked = strategy.FuelNotLoad;
			radioButtonTiresAll.Checked = strategy.TyresAll;
			radioButtonTiresByUser.Checked = strategy.TyresByUser;
			radioButtonTiresClear.Checked = strategy.TyresClear;
			radioButtonTiresLeft.Checked = strategy.TyresLeft;
			radioButtonTiresRight.Checked = strategy.TyresRight;
			textBoxConfirmation.Text = strategy.ConfirmationMessage;
			chkPreserveAfterPitStop.Checked = strategy.PreserveAfterPitStop;
			chkPittingInMessage.Checked = strategy.PittingInMessage;
			PitBoxCommandStr = string.Empty;
			// Runs after every value is loaded, so a stored ClearAll overrides and locks them.
			SetStrategyView();
		}

		/// <summary>
		/// Message holds the whole strategy as the string PitBoxCommand.ToString produces, the same
		/// text LoadStrategy passes to FromString.
		/// </summary>
		private void SaveStrategy()
		{
			CommandData.Command = textBoxCommand.Text;
			CommandData.Message = new PitBoxCommand()
			{
				ClearAll = checkBoxClearAll.Checked,
				WS = checkBoxWs.Checked,
				FR = checkBoxFr.Checked,
				FuelAutomatic = radioButtonFuelAutomatic.Checked,
				FuelByUser = radioButtonFuelByUser.Checked,
				FuelFull = radioButtonFuelFull.Checked,
				FuelNotLoad = radioButtonFuelNotLoad.Checked,
				TyresAll = radioButtonTiresAll.Checked,
				TyresByUser = radioButtonTiresByUser.Checked,
				TyresClear = radioButtonTiresClear.Checked,
				TyresLeft = radioButtonTiresLeft.Checked,
				TyresRight = radioButtonTiresRight.Checked,
				ConfirmationMessage = textBoxConfirmation.Text,
				PreserveAfterPitStop = chkPreserveAfterPitStop.Checked,
				PittingInMessage = chkPittingInMessage.Checked
			}.ToString();
		}

		/// <summary>
		/// buttonOk carries DialogResult.OK, so the form closes after this handler whatever was
		/// entered. The device key is registered only when a button is bound, as GUID, underscore
		/// and button number.
		/// </summary>
		private void btOk_Click(object sender, EventArgs e)
		{
			SaveStrategy();
			if (CommandData.DeviceButton != -1)
				CommandHelper.AddDeviceAssigned(CommandData.DeviceGuid.ToString() + "_" + CommandData.DeviceButton, CommandData.Command);
		}

		/// <summary>
		/// buttonCancel carries DialogResult.Cancel, which closes the form after this handler.
		/// </summary>
		private void btCancel_Click(object sender, EventArgs e)
		{
			// Cancel: the device button as it was.
			CommandData.DeviceGuid = _device.DeviceGuid;
			CommandData.DeviceName = _device.DeviceName;
			CommandData.DeviceIsKeyboard = _device.DeviceIsKeyboard;
			CommandData.DeviceButton = _device.DeviceButton;
		}

		private void FormPitboxStrategy_Load(object sender, EventArgs e)
		{
			LoadStrategy();
			_device = new CommandData { DeviceGuid = CommandData.DeviceGuid, DeviceName = CommandData.DeviceName, DeviceIsKeyboard = CommandData.DeviceIsKeyboard, DeviceButton = CommandData.DeviceButton };
		}

		/// <summary>
		/// For a user click the box has already toggled, so SetStrategyView sees the new state.
		/// </summary>
		private void checkBoxClearAll_Click(object sender, EventArgs e)
		{
			SetStrategyView();
		}

		/// <summary>
		/// Turning Clear All on forces WS and FR off, fuel to not load and tyres to clear, then
		/// disables them. Turning it off only re-enables the controls and keeps those forced
		/// values.
		/// </summary>
		private void SetStrategyView()
		{
			if (checkBoxClearAll.Checked)
			{
				checkBoxWs.Checked = false;
				checkBoxFr.Checked = false;
				radioButtonFuelNotLoad.Checked = true;
				radioButtonTiresClear.Checked = true;
			}
			groupBoxWheels.Enabled = !checkBoxClearAll.Checked;
			groupBoxFuel.Enabled = !checkBoxClearAll.Checked;
			checkBoxWs.Enabled = !checkBoxClearAll.Checked;
			checkBoxFr.Enabled = !checkBoxClearAll.Checked;
		}

		private void btButtonSelection_Click(object sender, EventArgs e)
		{
			using (FormCapture formCapture = new FormCapture())
			{
				formCapture.SetCheckDuplicates(CommandData.DeviceGuid, CommandData.DeviceButton);
				formCapture.ShowDialog();
				// Only a capture that reports both a button and a device replaces the binding.
				if ((formCapture.Button != -1) && (null != formCapture.JoystickInfo))
				{
					CommandData.DeviceGuid = formCapture.JoystickInfo.Guid;
					CommandData.DeviceName = formCapture.JoystickInfo.DeviceName;
					CommandData.DeviceIsKeyboard = formCapture.JoystickInfo.DeviceType == SharpDX.DirectInput.DeviceType.Keyboard;
					CommandData.DeviceButton = formCapture.Button;
					labelDeviceCompose.Text = CommandData.GetDeviceInfo();
				}
			}
		}

		private void btClearButton_Click(object sender, EventArgs e)
		{
			// -1 marks no bound button, which btOk checks before registering the assignment.
			CommandData.DeviceGuid = Guid.Empty;
			CommandData.DeviceName = string.Empty;
			CommandData.DeviceIsKeyboard = false;
			CommandData.DeviceButton = -1;
			labelDeviceCompose.Text = CommandData.GetDeviceInfo();
		}

		#endregion
	}
}
