using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SharpDX.DirectInput;
using BrineRa.Commands;
using BrineRa.Data;
using BrineRa.Helpers;

namespace BrineRa
{
    /// <summary>
    /// Configuration: the ConfigHelper settings that no other dialog edits, and the other settings dialogs.
    /// </summary>
    public class FormConfig : Form
    {
        /// <summary>
        /// Holds the logon-task state read at load, so OK calls SetTask only when the box was
        /// changed.
        /// </summary>
        private bool _taskEnabled;

        private CheckBox chkImperialUnits, chkAutomaticFuel, chkPitboxMessages, chkGridGoInCar, chkGridFuel, chkStartAtLogon;
        private CheckBox chkVrToggle, chkPttInverted;
        private CheckBox chkMarginByLiters, chkMarginByCar, chkMarginByTrack;
        private NumericUpDown nudLapsPercent, nudTimePercent, nudPitPercent, nudLapsLiters, nudTimeLiters, nudPitLiters;
        private CheckBox chkPitStall, chkPitStallByCar, chkPitStallByTrack;
        private NumericUpDown nudLastCountdown, nudSpaceCountdown;
        private Label labelDevice;

        public FormConfig()
        {
            this.InitializeComponent();
        }

        #region Properties

        /// <summary>
        /// Push-to-talk device in use: guid, name, keyboard or not, button.
        /// </summary>
        public string DeviceName { get; set; }

        public string DeviceFriendlyName { get; set; }

        public bool DeviceIsKeyBoard { get; set; }

        /// <summary>
        /// -1 means no button is configured, and ShowDevice then reports no device.
        /// </summary>
        public int DeviceButton { get; set; } = -1;

        #endregion

        #region Methods

        private void FormConfig_Load(object sender, EventArgs e)
        {
            this.chkImperialUnits.Checked = ConfigHelper.ImperialUnits;
            this.chkAutomaticFuel.Checked = ConfigHelper.AutomaticFuel;
            this.chkPitboxMessages.Checked = ConfigHelper.PitboxMessages;
            this.chkGridGoInCar.Checked = ConfigHelper.GridGoInCarWarning;
            this.chkGridFuel.Checked = ConfigHelper.GridFuelWarning;
            this.chkStartAtLogon.Checked = this._taskEnabled = KeyRegistryHelper.IsTaskEnabled();
            this.chkVrToggle.Checked = ConfigHelper.VrToggleButton;
            this.chkPttInverted.Checked = ConfigHelper.PttInverted;
            this.chkMarginByLiters.Checked = ConfigHelper.FuelMarginByLiters;
            this.chkMarginByCar.Checked = ConfigHelper.FuelMarginByCar;
            this.chkMarginByTrack.Checked = ConfigHelper.FuelMarginByTrack;
            this.chkPitStall.Checked = ConfigHelper.PitStallEnabled;
            this.chkPitStallByCar.Checked = ConfigHelper.PitStallByCar;
            this.chkPitStallByTrack.Checked = ConfigHelper.PitStallByTrack;
            // Called directly with a null sender to fill the number boxes before any By car / By
            // track toggle fires.
            this.ShowFuelMargins(null, EventArgs.Empty);
            this.ShowPitStallCountdown(null, EventArgs.Empty);

            // No device given (none attached now): show the first one saved.
            var saved = LiteDbManager.GetDevices().FirstOrDefault();
            // A device passed in by the caller takes precedence over the saved ones.
            if (string.IsNullOrEmpty(this.DeviceName) && saved != null)
            {
                this.SetDevice(saved.Name, saved.FriendlyName, saved.isKeyboard, saved.Button);
            }

            this.ShowDevice();
        }

        private void ShowFuelMargins(object sender, EventArgs e)
        {
            FuelMarginData margin = LiteDbManager.ReadFuelMarginData(this.chkMarginByCar.Checked, this.chkMarginByTrack.Checked);
            SetValue(this.nudLapsPercent, margin.LapsRaceMargin);
            SetValue(this.nudTimePercent, margin.TimeRaceMargin);
            SetValue(this.nudPitPercent, margin.PitStopMargin);
            // Litre margins are stored as hundredths in a ushort, so a stored 250 shows as 2.50
            // litres.
            SetValue(this.nudLapsLiters, margin.LapsRaceMarginLiters / 100m);
            SetValue(this.nudTimeLiters, margin.TimeRaceMarginLiters / 100m);
            SetValue(this.nudPitLiters, margin.PitStopMarginLiters / 100m);
        }

        private void ShowPitStallCountdown(object sender, EventArgs e)
        {
            // The By car / By track boxes choose which stored countdown set is read.
            PitStallCountdownData countdown = LiteDbManager.ReadPitStallCountdownData(this.chkPitStallByCar.Checked, this.chkPitStallByTrack.Checked);
            SetValue(this.nudLastCountdown, (decimal)countdown.LastCountdownSecond);
            SetValue(this.nudSpaceCountdown, (decimal)countdown.SpaceSecondsCountdown);
        }

        private static void SetValue(NumericUpDown nud, decimal value)
        {
            // NumericUpDown throws ArgumentOutOfRangeException outside Minimum..Maximum, so stored
            // values are clamped into the box's range first.
            nud.Value = Math.Max(nud.Minimum, Math.Min(nud.Maximum, value));
        }

        private void SetDevice(string name, string friendlyName, bool isKeyboard, int button)
        {
            this.DeviceName = name;
            this.DeviceFriendlyName = friendlyName;
            this.DeviceIsKeyBoard = isKeyboard;
            this.DeviceButton = button;
        }

        private void ShowDevice()
        {
            // A keyboard button number is shown through the DirectInput Key enum name, while other
            // devices show the raw number.
            this.labelDevice.Text = string.IsNullOrEmpty(this.DeviceName) || this.DeviceButton == -1
                ? "[No Device Configured]"
                : this.DeviceFriendlyName + ": " + (this.DeviceIsKeyBoard ? "Key " + (Key)this.DeviceButton : "Button " + this.DeviceButton);
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            ConfigHelper.ImperialUnits = this.chkImperialUnits.Checked;
            ConfigHelper.AutomaticFuel = this.chkAutomaticFuel.Checked;
            ConfigHelper.PitboxMessages = this.chkPitboxMessages.Checked;
            ConfigHelper.GridGoInCarWarning = this.chkGridGoInCar.Checked;
            ConfigHelper.GridFuelWarning = this.chkGridFuel.Checked;
            ConfigHelper.VrToggleButton = this.chkVrToggle.Checked;
            ConfigHelper.PttInverted = this.chkPttInverted.Checked;

            ConfigHelper.FuelMarginByLiters = this.chkMarginByLiters.Checked;
            ConfigHelper.FuelMarginByCar = this.chkMarginByCar.Checked;
            ConfigHelper.FuelMarginByTrack = this.chkMarginByTrack.Checked;
            LiteDbManager.SaveFuelMarginData(new FuelMarginData
            {
                LapsRaceMargin = (ushort)this.nudLapsPercent.Value,
                TimeRaceMargin = (ushort)this.nudTimePercent.Value,
                PitStopMargin = (ushort)this.nudPitPercent.Value,
                LapsRaceMarginLiters = (ushort)(this.nudLapsLiters.Value * 100),
                TimeRaceMarginLiters = (ushort)(this.nudTimeLiters.Value * 100),
                PitStopMarginLiters = (ushort)(this.nudPitLiters.Value * 100)
            });

            ConfigHelper.PitStallEnabled = this.chkPitStall.Checked;
            ConfigHelper.PitStallByCar = this.chkPitStallByCar.Checked;
            ConfigHelper.PitStallByTrack = this.chkPitStallByTrack.Checked;
            LiteDbManager.SavePitStallCountdownData(new PitStallCountdownData
            {
                LastCountdownSecond = (float)this.nudLastCountdown.Value,
                SpaceSecondsCountdown = (float)this.nudSpaceCountdown.Value
            });

            ConfigHelper.SaveConfig();

            // The scheduled task is touched only when the checkbox differs from its state at load.
            if (this.chkStartAtLogon.Checked != this._taskEnabled)
            {
                KeyRegistryHelper.SetTask(this.chkStartAtLogon.Checked);
            }

            // Setting DialogResult closes the modal dialog.
            this.DialogResult = DialogResult.OK;
        }

        private void buttonSelectDevice_Click(object sender, EventArgs e)
        {
            using (var f = new FormSelectDevice())
            {
                f.ShowDialog(this);
                // An empty name means no device was picked, so the current device stays.
                if (string.IsNullOrEmpty(f.DeviceName)) return;

                // Unticked "update": an already saved device keeps its button.
                if (f.UpdateDevice || !LiteDbManager.DeviceExists(f.DeviceName))
                {
                    LiteDbManager.AddDevice(f.DeviceName, f.DeviceFriendlyName, f.Button, f.IsKeyBoard);
                    this.SetDevice(f.DeviceName, f.DeviceFriendlyName, f.IsKeyBoard, f.Button);
                    this.ShowDevice();
                }
                else
                {
                    // DeviceExists has just reported this name, so First is expected to find it.
                    var saved = LiteDbManager.GetDevices().First(x => x.Name == f.DeviceName);
                    this.SetDevice(saved.Name, saved.FriendlyName, saved.isKeyboard, saved.Button);
                    this.ShowDevice();
                }
            }
        }

        private void buttonListDevices_Click(object sender, EventArgs e)
        {
            using (var f = new FormListDevices())
            {
                f.ShowDialog(this);
            }

            // The list dialog may have deleted the current device. If so, the selection is reset
            // to none.
            if (!string.IsNullOrEmpty(this.DeviceName) && !LiteDbManager.DeviceExists(this.DeviceName))
            {
                this.SetDevice(null, null, false, -1);
                this.ShowDevice();
            }
        }

        private void buttonAudio_Click(object sender, EventArgs e)
        {
            using (var f = new FormWaveOutDevices())
            {
                f.SelectedDeviceGuid = ConfigHelper.WaveOutDevice;
                f.VolumeSelected = ConfigHelper.WaveOutVolume;
                f.VoiceNameSelected = ConfigHelper.VoiceName;
                f.RateSelected = ConfigHelper.VoiceRate;
                f.VoiceLanguageSelected = ConfigHelper.VoiceLanguage;
                f.SelectedDeviceInId = ConfigHelper.WaveInDevice;
                f.MinDb = ConfigHelper.WaveInMinDb;

                // Cancelling leaves every audio and voice setting unchanged.
                if (f.ShowDialog(this) != DialogResult.OK) return;

                ConfigHelper.WaveOutDevice = f.SelectedDeviceGuid;
                ConfigHelper.WaveOutVolume = f.VolumeSelected;
                ConfigHelper.VoiceName = f.VoiceNameSelected;
                ConfigHelper.VoiceRate = f.RateSelected;
                ConfigHelper.VoiceLanguage = f.VoiceLanguageSelected;
                ConfigHelper.WaveInDevice = f.SelectedDeviceInId;
                ConfigHelper.WaveInMinDb = f.MinDb;
                ConfigHelper.SaveConfig();
            }
        }

        private void buttonEditor_Click(object sender, EventArgs e)
        {
            using (var f = new FormEditor())
            {
                f.ShowDialog(this);
            }

            // The editor sets the new lap / lap time event options.
            ConfigHelper.SaveConfig();
        }

        private void buttonViewCommands_Click(object sender, EventArgs e)
        {
            using (var f = new FormViewCommands())
            {
                f.ShowDialog(this);
            }
        }

        private void buttonRegister_Click(object sender, EventArgs e)
        {
            using (var f = new FormRegister())
            {
                f.ShowDialog(this);
            }

            ConfigHelper.SaveConfig();
        }

        #endregion

        #region Layout

        /// <summary>
        /// Controls are built in code. Load is hooked here so that FormConfig_Load fills them after
        /// they exist. Toggling By car or By track reloads the shown values from the store, so
        /// unsaved edits in those boxes are replaced.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();

            var general = AddGroup(this, "General", 12, 12, 300, 180);
            this.chkImperialUnits = AddCheck(general, "Imperial units", 10, 20);
            this.chkAutomaticFuel = AddCheck(general, "Automatic fuel", 10, 45);
            this.chkPitboxMessages = AddCheck(general, "Pit entry and exit messages", 10, 70);
            this.chkGridGoInCar = AddCheck(general, "Grid warning: go in car", 10, 95);
            this.chkGridFuel = AddCheck(general, "Grid warning: check fuel", 10, 120);
            this.chkStartAtLogon = AddCheck(general, "Start at logon", 10, 145);

            var ptt = AddGroup(this, "Push-to-talk", 12, 200, 300, 150);
            this.labelDevice = AddLabel(ptt, string.Empty, 10, 22, 280);
            this.chkVrToggle = AddCheck(ptt, "VR toggle button (press on, press off)", 10, 45);
            this.chkPttInverted = AddCheck(ptt, "Inverted (press to stop listening)", 10, 70);
            AddButton(ptt, "Select device...", 10, 105, 135, this.buttonSelectDevice_Click);
            AddButton(ptt, "Saved devices...", 155, 105, 135, this.buttonListDevices_Click);

            var margins = AddGroup(this, "Fuel margins", 324, 12, 300, 180);
            this.chkMarginByLiters = AddCheck(margins, "In litres (not percent)", 10, 20);
            this.chkMarginByCar = AddCheck(margins, "By car", 10, 45, 90);
            this.chkMarginByTrack = AddCheck(margins, "By track", 110, 45, 90);
            AddLabel(margins, "%", 130, 75, 70);
            AddLabel(margins, "litres", 210, 75, 70);
            AddLabel(margins, "Race by laps", 10, 97, 115);
            AddLabel(margins, "Race by time", 10, 122, 115);
            AddLabel(margins, "Pit stop", 10, 147, 115);
            this.nudLapsPercent = AddNumber(margins, 130, 95, 300, 0);
            this.nudTimePercent = AddNumber(margins, 130, 120, 400, 0);
            this.nudPitPercent = AddNumber(margins, 130, 145, 100, 0);
            this.nudLapsLiters = AddNumber(margins, 210, 95, 15, 2);
            this.nudTimeLiters = AddNumber(margins, 210, 120, 15, 2);
            this.nudPitLiters = AddNumber(margins, 210, 145, 4, 2);
            this.chkMarginByCar.CheckedChanged += new EventHandler(this.ShowFuelMargins);
            this.chkMarginByTrack.CheckedChanged += new EventHandler(this.ShowFuelMargins);

            var pitStall = AddGroup(this, "Pit stall countdown", 324, 200, 300, 150);
            this.chkPitStall = AddCheck(pitStall, "Count down to the pit stall (3, 2, 1)", 10, 20);
            this.chkPitStallByCar = AddCheck(pitStall, "By car", 10, 45, 90);
            this.chkPitStallByTrack = AddCheck(pitStall, "By track", 110, 45, 90);
            AddLabel(pitStall, "Last count (seconds before)", 10, 77, 195);
            AddLabel(pitStall, "Seconds between counts", 10, 107, 195);
            this.nudLastCountdown = AddNumber(pitStall, 210, 75, 30, 1);
            this.nudSpaceCountdown = AddNumber(pitStall, 210, 105, 10, 1);
            this.chkPitStallByCar.CheckedChanged += new EventHandler(this.ShowPitStallCountdown);
            this.chkPitStallByTrack.CheckedChanged += new EventHandler(this.ShowPitStallCountdown);

            AddButton(this, "Commands...", 12, 362, 95, this.buttonEditor_Click);
            AddButton(this, "View commands...", 112, 362, 110, this.buttonViewCommands_Click);
            AddButton(this, "Audio devices...", 227, 362, 100, this.buttonAudio_Click);
            AddButton(this, "Register...", 332, 362, 80, this.buttonRegister_Click);
            this.AcceptButton = AddButton(this, "OK", 468, 362, 75, this.buttonOk_Click);
            this.CancelButton = AddButton(this, "Cancel", 549, 362, 75, null);
            ((Button)this.CancelButton).DialogResult = DialogResult.Cancel;

            this.ClientSize = new Size(636, 397);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Configuration";
            this.Load += new EventHandler(this.FormConfig_Load);
            this.ResumeLayout(false);
        }

        private static GroupBox AddGroup(Control parent, string text, int x, int y, int width, int height)
        {
            var group = new GroupBox { Text = text, Location = new Point(x, y), Size = new Size(width, height) };
            parent.Controls.Add(group);
            return group;
        }

        private static CheckBox AddCheck(Control parent, string text, int x, int y, int width = 280)
        {
            var check = new CheckBox { Text = text, Location = new Point(x, y), Size = new Size(width, 22) };
            parent.Controls.Add(check);
            return check;
        }

        private static Label AddLabel(Control parent, string text, int x, int y, int width)
        {
            var label = new Label { Text = text, Location = new Point(x, y), Size = new Size(width, 18) };
            parent.Controls.Add(label);
            return label;
        }

        private static NumericUpDown AddNumber(Control parent, int x, int y, decimal maximum, int decimals)
        {
            // Minimum keeps its default of 0. Boxes with any decimals step by 0.1, and the others
            // step by 1.
            var nud = new NumericUpDown
            {
                Location = new Point(x, y),
                Size = new Size(70, 22),
                Maximum = maximum,
                DecimalPlaces = decimals,
                Increment = decimals == 0 ? 1m : 0.1m
            };
            parent.Controls.Add(nud);
            return nud;
        }

        private static Button AddButton(Control parent, string text, int x, int y, int width, EventHandler click)
        {
            var button = new Button { Text = text, Location = new Point(x, y), Size = new Size(width, 25) };
            // A null handler leaves the button with no Click handler, as the Cancel button relies
            // on DialogResult.
            if (click != null) button.Click += click;
            parent.Controls.Add(button);
            return button;
        }

        #endregion
    }
}
