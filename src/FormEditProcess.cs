/*
 * Edits a command that launches a program. The caller sets CommandData before showing the form,
 * and Load copies its fields into the controls. On OK the fields are written back, once the
 * command name is non-empty and the executable path names an existing file. Picking or clearing a
 * device button writes to CommandData at once, so Load keeps a copy of the device fields in
 * _device for Cancel to put back.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using BrineRa.Commands;
using BrineRa.Helpers;
using BrineRa.Managers;
using LanguageHelper = BrineRa.Helpers.LanguageHelper;

namespace BrineRa
{
	public partial class FormEditProcess : Form
	{
		public CommandData CommandData { get; set; }

		/// <summary>
		/// Only its device fields are set and read.
		/// </summary>
		private CommandData _device;

		public FormEditProcess()
		{
			InitializeComponent();

			CommandData = new CommandData
			{
				Type = CommandTypeEnum.Process
			};
		}

		/// <summary>
		/// Returns false, after showing a message, when the command name is empty or the path is
		/// empty or names no existing file. txtMessage is read-only, so its path comes only from
		/// Load or btFile.
		/// </summary>
		private bool ValidateData()
		{
			if (string.IsNullOrEmpty(txtCommand.Text))
			{
				MessageBox.Show(LanguageHelper.EmptyCommand);
				return false;
			}
			if ((string.IsNullOrEmpty(txtMessage.Text)) || (!System.IO.File.Exists(txtMessage.Text)))
			{
				MessageBox.Show(LanguageHelper.FileNotExist);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns the chosen path, or an empty string when the dialog is dismissed, which btFile
		/// ignores.
		/// </summary>
		private string ExecFileDialog()
		{
			using (OpenFileDialog fileDialog = new OpenFileDialog())
			{
				fileDialog.Title = Language.IsSpanish ? "Ubicaci&ón Fichero" : "File Selector";
				fileDialog.Filter = Language.IsSpanish ? "Ejecutables (*.exe)|*.exe|Todos los Ficheros (*.*)|*.*" : "Executable (*.exe)|*.exe|All Files (*.*)|*.*";
				fileDialog.CheckFileExists = true;
				fileDialog.CheckPathExists = true;
				fileDialog.RestoreDirectory = false;
				fileDialog.Multiselect = false;
				if (fileDialog.ShowDialog() == DialogResult.OK)
				{
					return fileDialog.FileName;
				}
			}
			return string.Empty;
		}

		private void FormEditProcess_Load(object sender, EventArgs e)
		{
			cbAction.Items.Clear();
			cbAction.Items.Add(LanguageHelper.ShortPress);
			cbAction.Items.Add(LanguageHelper.LongPress);
			cbAction.Items.Add(LanguageHelper.Toggle);
			// The list is filled before the stored Action is matched. A null or unlisted Action
			// leaves no selection, and the check below then picks the first item, ShortPress.
			cbAction.SelectedItem = CommandData.Action;
			txtCommand.Text = CommandData.Command;
			txtMessage.Text = CommandData.Message;
			if (cbAction.SelectedIndex == -1)
			{
				cbAction.SelectedIndex = 0;
			}
			labelDeviceCompose.Text = CommandData.GetDeviceInfo();
			_device = new CommandData { DeviceGuid = CommandData.DeviceGuid, DeviceName = CommandData.DeviceName, DeviceIsKeyboard = CommandData.DeviceIsKeyboard, DeviceButton = CommandData.DeviceButton };
		}

		private void btOk_Click(object sender, EventArgs e)
		{
			if (!ValidateData())
			{
				return;
			}
			CommandData.Action = cbAction.SelectedItem as string;
			CommandData.Command = txtCommand.Text;
			CommandData.Message = txtMessage.Text;
			// A button of -1 means none is bound. Otherwise the key is the device GUID, an
			// underscore and the button number, so button 5 gives "<guid>_5".
			if (CommandData.DeviceButton != -1)
				CommandHelper.AddDeviceAssigned(CommandData.DeviceGuid.ToString() + "_" + CommandData.DeviceButton, CommandData.Command);
			// btOk has no DialogResult in the designer, so setting it here is what closes the
			// dialog. A failed check above returns first and keeps the form open.
			DialogResult = DialogResult.OK;
		}

		private void btCancel_Click(object sender, EventArgs e)
		{
			// Cancel: the device button as it was.
			CommandData.DeviceGuid = _device.DeviceGuid;
			CommandData.DeviceName = _device.DeviceName;
			CommandData.DeviceIsKeyboard = _device.DeviceIsKeyboard;
			CommandData.DeviceButton = _device.DeviceButton;
			Close();
		}

		private void btFile_Click(object sender, EventArgs e)
		{
			string fileName = ExecFileDialog();
			if (!string.IsNullOrEmpty(fileName))
			{
				txtMessage.Text = fileName;
			}
		}

		private void btButtonSelection_Click(object sender, EventArgs e)
		{
			using (FormCapture formCapture = new FormCapture())
			{
				formCapture.SetCheckDuplicates(CommandData.DeviceGuid, CommandData.DeviceButton);
				formCapture.ShowDialog();
				// The capture result replaces the binding only when it reports both a button and a
				// device; otherwise the binding stays as it was.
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
			// Resets to the unbound state, with -1 as the button value that btOk tests before
			// registering.
			CommandData.DeviceGuid = Guid.Empty;
			CommandData.DeviceName = string.Empty;
			CommandData.DeviceIsKeyboard = false;
			CommandData.DeviceButton = -1;
			labelDeviceCompose.Text = CommandData.GetDeviceInfo();
		}
	}
}
