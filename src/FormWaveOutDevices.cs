using NAudio.Wave;
using BrineRa.Controls;
using BrineRa.Managers;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace BrineRa
{
    public partial class FormWaveOutDevices : Form
    {
        #region Fields

        public DirectSoundOut _directSoundOut;
        public System.Speech.Synthesis.SpeechSynthesizer _speech;
        #endregion

        #region Constructors

        public FormWaveOutDevices()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Properties

        public string SelectedDeviceGuid { get; set; }

        public string SelectedDeviceInId { get; set; }

        public int VolumeSelected { get; set; }

        public string VoiceNameSelected { get; set; }

        public string VoiceLanguageSelected { get; set; }

        public int RateSelected { get; set; }

        public double MinDb { get; set; }

        #endregion

        #region Methodss
        private void FormWaveOutDevices_Load(object sender, EventArgs e)
        {
            // GetDevices must run before the radio buttons are set. It clears SelectedDeviceGuid
            // when the saved device is no longer listed, which then falls back to None.
            this.GetDevices();
            this.LoadRecognitionLanguages();
            this.rbnNone.Checked = String.IsNullOrEmpty(this.SelectedDeviceGuid);
            this.rbnSpecific.Checked = !this.rbnNone.Checked;
            this.cmbDevices.Enabled = !this.rbnNone.Checked;

            // VolumeSelected must lie in 0..100; a TrackBar throws when Value is outside its
            // range.
            this.trkVolume.Value = this.VolumeSelected;
            this.lblVolume.Text = Language.Volume() + this.trkVolume.Value + Language.percent_volume();

            // RateSelected must lie within trkRate's range, whose minimum is -10, or this
            // assignment throws.
            this.trkRate.Value = this.RateSelected;
            this.lblSpeechRate.Text = Language.Speech_Rate() + this.trkRate.Value + Language.percent_speed();

            // These bounds replace the designer's -100 dB floor. Starting the amplitude at the
            // minimum shows the meter empty until input arrives.
            this.volumeMeter1.MinDb = -80.0f;
            this.volumeMeter1.MaxDb = 0.0f;
            this.volumeMeter1.Orientation = Orientation.Horizontal;
            this.volumeMeter1.Amplitude = this.volumeMeter1.MinDb;

            // The threshold slider shares the meter's scale of -80 to 0 dB. Minimum and Maximum
            // are set before Value, and MinDb must fall inside them. The cast drops the fraction,
            // so -12.7 becomes -12.
            this.trkMindB.Minimum = (int)this.volumeMeter1.MinDb;
            this.trkMindB.Maximum = (int)this.volumeMeter1.MaxDb;
            this.trkMindB.Value = (int)this.MinDb;
            this.lblMindb.InvokeIfRequired((c) =>
            {
                c.Text = this.trkMindB.Value + Language.DB();
            });

            // This reads the combo box rather than SelectedDeviceInId, so with no saved device the
            // first listed input is monitored. The handler added here is removed in FormClosing.
            string voiceInId = this.GetSelectedDeviceIdIn();
            if (!String.IsNullOrEmpty(voiceInId))
            {
                VoiceRecognitionManager.SetInputDevice(voiceInId, true);
                VoiceRecognitionManager.InputVolume += this.VoiceRecognitionManager_InputVolume;
                VoiceRecognitionManager.StartRecognition();
            }

        }

        private void VoiceRecognitionManager_InputVolume(object sender, InputVolumeEventArgs e)
        {
            this.volumeMeter1.Amplitude = e.MaxSampleValue;
        }

        private void GetDevices()
        {
            this.cmbDevices.Items.Clear();

            foreach (DirectSoundDevice device in AudioEngine.DirectSoundOutDevices)
            {
                this.cmbDevices.Items.Add(device);
                // Items are matched by id; if several match, the last one stays selected.
                if (this.SelectedDeviceGuid == device.Id)
                {
                    this.cmbDevices.SelectedIndex = this.cmbDevices.Items.Count - 1;
                }
            }
            if (this.cmbDevices.Items.Count > 0 && this.cmbDevices.SelectedIndex == -1)
            {
                this.cmbDevices.SelectedIndex = 0; // Select the first device if none was selected
                // The list falls back to the first device, but the property is cleared so an
                // unmatched id is not kept as a choice.
                this.SelectedDeviceGuid = string.Empty;
            }

            this.cmbVoices.Items.Clear();
            foreach (VoiceInfo voiceInfo in AudioEngine.VoiceInfos)
            {
                this.cmbVoices.Items.Add(voiceInfo);
                if (voiceInfo.Name == this.VoiceNameSelected)
                {
                    this.cmbVoices.SelectedIndex = this.cmbVoices.Items.Count - 1;
                }
            }

            if (this.cmbVoices.Items.Count > 0 && this.cmbVoices.SelectedIndex == -1)
            {
                this.cmbVoices.SelectedIndex = 0; // Select the first one if none was selected
                this.VoiceNameSelected = string.Empty;
            }

            this.cmbVoicesInputDevices.Items.Clear(); 
            foreach (var inputDevice in VoiceRecognitionManager.InputAudioDevices)
            {
                this.cmbVoicesInputDevices.Items.Add(inputDevice);
                if (this.SelectedDeviceInId == inputDevice.Id)
                {
                    this.cmbVoicesInputDevices.SelectedIndex = this.cmbVoicesInputDevices.Items.Count - 1;
                }
            }
            if (this.cmbVoicesInputDevices.Items.Count > 0 && this.cmbVoicesInputDevices.SelectedIndex == -1)
            {
                // This raises cmbVoicesInputDevices_SelectedIndexChanged while SelectedDeviceInId
                // still holds the unmatched id, so recognition switches to this first device.
                this.cmbVoicesInputDevices.SelectedIndex = 0; // Select the first one if none was selected
                this.SelectedDeviceInId = string.Empty;
            }
        }

        private void LoadRecognitionLanguages()
        {
            this.cmbRecognitionLanguages.Items.Clear();

            foreach (var item in VoiceRecognitionManager.GetLanguages())
            {
                this.cmbRecognitionLanguages.Items.Add(item);
                if (item.Name == this.VoiceLanguageSelected)
                {
                    this.cmbRecognitionLanguages.SelectedIndex = this.cmbRecognitionLanguages.Items.Count - 1;
                }
            }

            if (this.cmbRecognitionLanguages.Items.Count > 0 && this.cmbRecognitionLanguages.SelectedIndex == -1)
            {
                this.cmbRecognitionLanguages.SelectedIndex = 0; // Select the first one if none was selected
                this.VoiceLanguageSelected = string.Empty;
            }
        }

        private void rbnNone_CheckedChanged(object sender, EventArgs e)
        {
            this.cmbDevices.Enabled = this.rbnSpecific.Checked;
        }


        private void rbnSpecific_CheckedChanged(object sender, EventArgs e)
        {
            this.cmbDevices.Enabled = this.rbnSpecific.Checked;
        }

        private void trkVolume_Scroll(object sender, EventArgs e)
        {
            this.lblVolume.InvokeIfRequired((c) =>
            {
                c.Text = Language.Volume() + this.trkVolume.Value + Language.percent_volume();
            });
        }

        private void cmbDevices_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// This runs before the OK button's DialogResult closes the dialog, and the caller reads
        /// the chosen values from these properties. Cancel leaves them as Load left them.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            this.SelectedDeviceGuid = GetSelectedDeviceIdOut();
            this.VolumeSelected = this.trkVolume.Value;
            this.RateSelected = this.trkRate.Value;
            this.VoiceNameSelected = this.GetSelectedVoiceName();
            this.VoiceLanguageSelected = GetSelectedVoiceLanguage();
            this.SelectedDeviceInId = GetSelectedDeviceIdIn();
            this.MinDb = this.trkMindB.Value;
        }

        private string GetSelectedDeviceIdOut()
        {
            if (this.rbnNone.Checked)
                return string.Empty;

            if (this.cmbDevices.SelectedItem == null)
                return string.Empty;

            // cmbDevices only ever holds DirectSoundDevice items, added in GetDevices.
            DirectSoundDevice device = this.cmbDevices.SelectedItem as DirectSoundDevice;
            return device.Id;
        }

        private string GetSelectedDeviceIdIn()
        {
            if (this.cmbVoicesInputDevices.SelectedItem != null)
            {
                var device = this.cmbVoicesInputDevices.SelectedItem as InputAudioDeviceInfo;
                return device.Id;
            }
            return string.Empty;
        }

        private string GetSelectedVoiceName()
        {
            if (this.cmbVoices.SelectedItem == null)
            {
                return string.Empty;
            }
            VoiceInfo voiceInfo = this.cmbVoices.SelectedItem as VoiceInfo;
            return voiceInfo.Name;
        }

        private string GetSelectedVoiceLanguage()
        {
            if (this.cmbRecognitionLanguages.SelectedItem == null)
            {
                return string.Empty;
            }
            return (this.cmbRecognitionLanguages.SelectedItem as CultureInfo).Name;
        }

        private void btnTestSound_Click(object sender, EventArgs e)
        {
            // This pushes the unsaved choices straight into AudioEngine to play a sample. This
            // form does not restore the previous settings on Cancel.
            AudioEngine.WaveOutDevice = GetSelectedDeviceIdOut();
            AudioEngine.WaveOutVolume = this.trkVolume.Value;

            AudioEngine.VoiceName = this.GetSelectedVoiceName();
            AudioEngine.VoiceRate = this.trkRate.Value;
            AudioEngine.ApplySettings();
            AudioEngine.SpeakText(Language.TestVoiceToText());
        }

        private void btnOpenAudioControls_Click(object sender, EventArgs e)
        {
            string systemFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), "System32");
            string executablePath = Path.Combine(systemFolderPath, "control.exe");

            try
            {
                Process.Start(executablePath);
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                MessageBox.Show("Unable to open " + executablePath + "." + Environment.NewLine + Environment.NewLine + ex.Message, "Error Opening Audio Controls", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void FormWaveOutDevices_FormClosing(object sender, FormClosingEventArgs e)
        {
            // InputVolume is a static event, so unsubscribing keeps the manager from holding this
            // form after it closes.
            VoiceRecognitionManager.InputVolume -= this.VoiceRecognitionManager_InputVolume;
            VoiceRecognitionManager.StopRecognition();
        }

        private void trkRate_Scroll(object sender, EventArgs e)
        {
            this.lblSpeechRate.InvokeIfRequired((c) =>
            {
                c.Text = Language.Speech_Rate() + this.trkRate.Value + Language.percent_speed();
            });
        }

        private void trkThresholdMindb_Scroll(object sender, EventArgs e)
        {
            this.lblMindb.InvokeIfRequired((c) =>
            {
                c.Text = this.trkMindB.Value + Language.DB();
            });
        }

        private void cmbVoicesInputDevices_SelectedIndexChanged(object sender, EventArgs e)
        {
            var inDeviceId = this.GetSelectedDeviceIdIn();
            if (String.IsNullOrEmpty(inDeviceId))
            {
                return;
            }

            // SelectedDeviceInId changes only on OK, so this compares against the device the
            // dialog opened with.
            if (inDeviceId.Equals(this.SelectedDeviceInId))
            {
                return;
            }

            VoiceRecognitionManager.SetInputDevice(inDeviceId, true);
        }

        #endregion
    }
}
