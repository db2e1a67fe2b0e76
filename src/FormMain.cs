/*
 * Runs the main window of a fuel and session monitor: it starts the audio engine, voice
 * recognition, joystick push-to-talk and the fuel calculation monitor, then refreshes the
 * on-screen displays on a 100 ms UI timer. Fuel events from FuelCalcManager go straight to
 * CommandManager, while the timer reads iRacingPublicData.Instance into the labels and digital
 * displays and checks the alarm. Joystick button changes switch recognition on or off according to
 * the hold, toggle and inverted settings, and every changed button is also passed to
 * CommandManager. InitializeSystem and TerminateSystem must be called as a pair: the configuration
 * dialog terminates the system, then restarts it with restart set so the once-only guard is
 * bypassed. Settings are read from ConfigHelper during initialization and written back when the
 * form closes.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Media;
using System.Threading;
using System.Windows.Forms;
using AutoUpdaterDotNET;
using SharpDX.DirectInput;
using BrineRa.Commands;
using BrineRa.Controls;
using BrineRa.Data;
using BrineRa.Helpers;
using BrineRa.Managers;
using BrineRa.Properties;
using BrineRa.Simulator;
using BrineRa.SingleInstanceHelper;

namespace BrineRa
{
    public partial class FormMain : Form
    {
        /// <summary>
        /// Windows sends this message when devices are added or removed; WndProc answers it by
        /// rebuilding the joystick state.
        /// </summary>
        private const int WM_DEVICECHANGE = 0x0219;
        /// <summary>
        /// Cleared the first time SetFormLocation runs from Load, Resize or ShowWindow, so the
        /// saved location is applied only once.
        /// </summary>
        private bool _firstVisible = true;
        /// <summary>
        /// A WinForms timer ticks on the UI thread, so its handler can write to controls directly.
        /// </summary>
        private System.Windows.Forms.Timer _timerUpdateCalc = new System.Windows.Forms.Timer();
        /// <summary>
        /// Stays true from the moment the alarm plays until second 10 of a minute, so the several
        /// 100 ms ticks inside second 0 play it only once.
        /// </summary>
        private bool _alarmSound = false;
        /// <summary>
        /// Index of the configured push-to-talk button; -1 means no button is configured.
        /// </summary>
        private int _button = -1;
        private string _deviceName = string.Empty;
        /// <summary>
        /// Compared with JoystickInfo.Guid in the button handler; Guid.Empty when no saved device
        /// matched.
        /// </summary>
        private Guid _deviceGuid = Guid.Empty;
        private bool _initializedSystem = false;
        private bool _isInitializingSystem = false;
        /// <summary>
        /// When true, a release of the button flips recognition on or off instead of recognition
        /// following the held button.
        /// </summary>
        private bool _vrToggleButton = false;
        private bool _voiceRecognitionActivated = false;
        /// <summary>
        /// Set when the speech engine fails to initialize or reports that it is disabled; the
        /// button handler then does nothing and the status label shows "---".
        /// </summary>
        private bool _noMicrophone = false;
        /// <summary>
        /// Reverses hold mode: recognition runs while the button is up and stops while it is held.
        /// </summary>
        private bool _pttInverted = false;
        private JoystickManager _joystickManager = null;

        /// <summary>
        /// When true, SetVisibleCore keeps the window hidden and starts the system without showing
        /// the form.
        /// </summary>
        public bool NotVisible { get; set; }

        /// <summary>
        /// Guards CheckForUpdate so the update check runs at most once per process.
        /// </summary>
        private bool _updateChecked = false;

        /// <summary>
        /// Constructor
        /// </summary>
        public FormMain()
        {
            InitializeComponent();

            // Overrides the designer values (vertical, amplitude 7) so the meter starts empty and
            // horizontal.
            volumeMeter1.Amplitude = 0;
            volumeMeter1.Orientation = Orientation.Horizontal;

            // Both hooks are needed: ThreadException covers the UI thread, UnhandledException
            // covers every other thread.
            AppDomain.CurrentDomain.UnhandledException += CurrDomain_UnhandledException;
            Application.ThreadException += Application_ThreadException;
        }

        /// <summary>
        /// Logs the exception to the Windows Application event log, shows it in a modal error form,
        /// then ends the process.
        /// </summary>
        private void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            string source = "BrineRa";
            try
            {
                // Registering a new event source needs administrator rights; only
                // SecurityException is caught here.
                if (!EventLog.SourceExists(source))
                {
                    EventLog.CreateEventSource(source, "Application");
                }

                string mensaje = $"Error: {e.Exception.Message}\nStactTrace: {e.Exception.StackTrace}";

                EventLog.WriteEntry(source, mensaje, EventLogEntryType.Error);
            }
            catch (System.Security.SecurityException)
            {
                // Not an administrator and the source not registered: no log entry, the error form still shows.
            }

            using (var formError = new FormError())
            {
                formError.SetException(e.Exception);
                formError.ShowDialog();
            }

            // The process exits with code -1 once the error dialog closes, so the application
            // never carries on after such an exception.
            Environment.Exit(-1);
        }

        /// <summary>
        /// Does the same as the UI-thread handler for exceptions raised on any other thread.
        /// </summary>
        private void CurrDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            string source = "BrineRa";
            try
            {
                if (!EventLog.SourceExists(source))
                {
                    EventLog.CreateEventSource(source, "Application");
                }

                string mensaje = $"Error: {((Exception)e.ExceptionObject).Message}\nStactTrace: {((Exception)e.ExceptionObject).StackTrace}";

                EventLog.WriteEntry(source, mensaje, EventLogEntryType.Error);
            }
            catch (System.Security.SecurityException)
            {
                // Not an administrator and the source not registered: no log entry, the error form still shows.
            }

            using (var formError = new FormError())
            {
                formError.SetException((Exception)e.ExceptionObject);
                formError.ShowDialog();
            }

            Environment.Exit(-1);
        }

        /// <summary>
        /// Used when the window is hidden.
        /// </summary>
        /// <param name="value"></param>
        protected override void SetVisibleCore(bool value)
        {
            // Runs on every visibility change. In hidden mode the handle is still created, because
            // JoystickManager and control invokes need Handle, and then the system is started.
            if (NotVisible)
            {
                value = false;
                if (!IsHandleCreated) CreateHandle();

                InitializeHidden();
            }
            else
            {
                // CheckForUpdate has its own guard, so calling it on each visibility change starts
                // the updater only once.
                CheckForUpdate();
            }

            Text = "EVBENOR iRacing Fuel Calculator - Version: " + ApplicationVersion();
            lblVersion.Text = @"V" + ApplicationVersion();

            base.SetVisibleCore(value);
        }

        /// <summary>
        /// Initialize monitor and voice recognition.
        /// </summary>
        public void InitializeSystem(bool restart = false)
        {
            // Check if try to re-initialize system.
            if (!restart)
            {
                // Without restart, a second call returns at once, so Shown and InitializeHidden
                // cannot start the system twice.
                if (_isInitializingSystem || _initializedSystem) return;
            }

            _isInitializingSystem = true;

            // The settings are copied before Initialize so that the engine starts with them.
            AudioEngine.VoiceName = ConfigHelper.VoiceName;
            AudioEngine.VoiceRate = ConfigHelper.VoiceRate;
            AudioEngine.WaveOutDevice = ConfigHelper.WaveOutDevice;
            AudioEngine.WaveOutVolume = ConfigHelper.WaveOutVolume;

            AudioEngine.Initialize();

            // Must run before UpdateJoystick, which depends on _pttInverted and the alarm and
            // format controls filled in here.
            ReadConfig();

            // Re-Initialize Voice Recognition Engine if changes language.
            if (!_initializedSystem || ConfigHelper.VoiceLanguage != VoiceRecognitionManager.Language)
            {
                // The recognition engine is rebuilt only on first start or after a language
                // change; if that fails, the button handler is disabled through _noMicrophone.
                VoiceRecognitionManager.Language = ConfigHelper.VoiceLanguage;
                if (!VoiceRecognitionManager.InitializeSpeechRecognitionEngine())
                {
                    _noMicrophone = true;
                }

                // Show initialized icon.
                if (!_initializedSystem)
                {
                    pctbVoiceRecognition.Visible = VoiceRecognitionManager.Initialized;

                    // Lets the loading panel repaint the new icon while initialization keeps
                    // running on the UI thread.
                    Application.DoEvents();
                }
            }
            else // We need to ensure the current input device is properly set.
            {
                // When the language is unchanged, the engine is kept; only the input device and
                // voice commands are applied again from the current configuration.
                if (!_noMicrophone && VoiceRecognitionManager.SetInputDevice(ConfigHelper.WaveInDevice, false))
                {
                    VoiceRecognitionManager.SetVoiceCommands();
                }
            }

            // Update object reference.
            VoiceRecognitionManager.InputVolume += VoiceRecognitionManager_InputVolume;
            // TerminateSystem removes these handlers, so the terminate-then-restart cycle does not
            // subscribe them twice.
            VoiceRecognitionManager.EnableVoiceRecognition += VoiceRecognitionManager_EnableVoiceRecognition;

            // A restart skips the UpdateJoystick call below, because buttonConfiguration_Click
            // calls it itself after this method returns.
            labelInputDevice.Text = VoiceRecognitionManager.GetInputDeviceName();

            // Re-Initialize Joystick Device if changes Audio device and Joystick button.
            if (!restart) UpdateJoystick();

            // Start planned information monitor.
            FuelCalcManager.FuelCalcEvent += FuelCalcManager_FuelCalcEvent;
            // FuelCalcEvent is removed again and the monitor stopped in TerminateSystem.
            FuelCalcManager.Start();

            // Show initialized icon.
            if (!_initializedSystem)
            {
                pctbIRacing.Visible = true;
                Application.DoEvents();
            }

            // Both flags are set only at the end, so a call that returns early never marks the
            // system as initialized.
            _initializedSystem = true;
            _isInitializingSystem = false;
        }

        /// <summary>
        /// Keeps _noMicrophone equal to the engine's reported state and empties the meter when
        /// recognition is turned off.
        /// </summary>
        private void VoiceRecognitionManager_EnableVoiceRecognition(object sender, EnableVoiceRecognitionEventArgs e)
        {
            _noMicrophone = !e.Enabled;
            ShowVoiceRecognitionEnabled(e.Enabled);

            if (!e.Enabled)
            {
                if (volumeMeter1.Amplitude != 0)
                {
                    volumeMeter1.Amplitude = 0;
                }
            }
        }

        /// <summary>
        /// The meter shows the peak sample only while recognition is enabled; otherwise it is held
        /// at zero, and the check avoids setting it again when it is already zero.
        /// </summary>
        private void VoiceRecognitionManager_InputVolume(object sender, InputVolumeEventArgs e)
        {
            if (VoiceRecognitionManager.EnabledRecognition)
            {
                volumeMeter1.Amplitude = e.MaxSampleValue;
            }
            else
            {
                if (volumeMeter1.Amplitude != 0)
                {
                    volumeMeter1.Amplitude = 0;
                }
            }
        }

        /// <summary>
        /// Shows the device name when both a name and a button are known; otherwise "[No Device
        /// Configured]" if noConfigured is true or "[No Device]" if not, and the voice recognition
        /// message overrides either.
        /// </summary>
        private void UpdateJoystickConnected(bool noConfigured)
        {
            if (_joystickManager != null)
            {
                if (!string.IsNullOrEmpty(_deviceName) && _button > -1)
                {
                    labelDeviceName.Text = _deviceName;
                }
                else
                {
                    labelDeviceName.Text = @"[No Device" + (noConfigured ? " Configured]" : "]");
                }

                if (!VoiceRecognitionManager.Initialized)
                {
                    labelDeviceName.Text = "[Voice Recognition not initialized]";
                }
            }
            else
            {
                labelDeviceName.Text = @"[No Device" + (noConfigured ? " Configured]" : "]");
            }
        }

        /// <summary>
        /// Rebuilds the joystick state. Saved device names whose text begins with a backslash are
        /// deleted first, because later matching expects names that equal a device Guid string.
        /// </summary>
        private void UpdateJoystick()
        {
            _button = -1;
            _deviceName = null;
            var savedDevices = LiteDbManager.GetDevices();
            if (savedDevices.Any(x => x.Name.StartsWith(@"\")))
            {
                foreach (var deviceInfo in savedDevices.Where(x => x.Name.StartsWith(@"\")))
                {
                    LiteDbManager.DeleteDevice(deviceInfo.Id);
                }

                savedDevices = LiteDbManager.GetDevices();
            }

            // Initialize joystick manager object.
            if (VoiceRecognitionManager.Initialized)
            {
                if (_joystickManager != null)
                {
                    // Only one manager is kept at a time; the old one is disposed before it is
                    // replaced, which matters when WM_DEVICECHANGE calls this method again.
                    _joystickManager.Dispose();
                    _joystickManager = null;
                }

                if (_joystickManager == null)
                {
                    // Needs the window handle, which SetVisibleCore creates even in hidden mode.
                    _joystickManager = new JoystickManager(Handle);
                    _joystickManager.ButtonChangeState += _joystickManager_ButtonChangeState;
                }

                // Get guid joystick device.
                var deviceGuids = CommandManager.GetDeviceGuids();

                // Attach device.
                _joystickManager.AttachDevices(deviceGuids);

                // With no saved device, recognition is switched on and left on; buttons are still
                // captured so that bound commands keep working.
                if (savedDevices.Count == 0)
                {
                    ShowVoiceRecognitionEnabled(true);
                    VoiceRecognitionManager.StartRecognition();
                    _joystickManager.StartCaptureButton();
                }
                else
                {
                    // Blocks the UI thread for one second before connected devices are listed.
                    Thread.Sleep(1000);
                    ShowVoiceRecognitionEnabled(false);

                    var joystickDevices = _joystickManager.GetDevices();
                    // Picks the first saved record whose Name equals the Guid text of a connected
                    // device.
                    var deviceConfigInfo = savedDevices.FirstOrDefault(x => joystickDevices.Any(y => y.Guid.ToString() == x.Name));
                    if (deviceConfigInfo != null)
                    {
                        // Get device guid, button and name.
                        _deviceGuid = new Guid(deviceConfigInfo.Name);
                        _button = deviceConfigInfo.Button;
                        _deviceName = deviceConfigInfo.FriendlyName;

                        // Verify if guid device exist.
                        var joystickInfo = joystickDevices.FirstOrDefault(x => x.Guid == _deviceGuid);
                        if (joystickInfo != null)
                        {
                            if (_joystickManager.IsDeviceAttached(joystickInfo.Guid) || _joystickManager.AttachDevice(joystickInfo))
                            {
                                // Sets the starting state: with inverted push-to-talk recognition
                                // starts active, otherwise it starts inactive; toggle mode starts
                                // from the same value.
                                _voiceRecognitionActivated = _pttInverted;
                                ShowVoiceRecognitionEnabled(_voiceRecognitionActivated);
                                if (_voiceRecognitionActivated) VoiceRecognitionManager.StartRecognition();
                                _joystickManager.StartCaptureButton();
                            }
                        }
                        else
                        {
                            // Clearing these makes UpdateJoystickConnected report no device and
                            // makes the button handler ignore the old device.
                            _deviceGuid = Guid.Empty;
                            _button = -1;
                            _deviceName = null;
                        }
                    }

                    // Show initialized icon.
                    if (!_initializedSystem)
                    {
                        // If a device and button are configured, the icon shows whether that
                        // device is attached; otherwise the icon is shown.
                        pctbJoystick.Visible = !string.IsNullOrEmpty(_deviceName) && _button > 0 ? _joystickManager.IsDeviceAttached(_deviceGuid) : true;
                        Application.DoEvents();
                    }
                }
            }
            else
            {
                // Without recognition no manager exists, so joystick buttons are not handled and
                // device-change messages are ignored in WndProc.
                if (_joystickManager != null)
                {
                    _joystickManager.Dispose();
                    _joystickManager = null;
                }

                ShowVoiceRecognitionEnabled(false);
            }

            // noConfigured is true when no saved device remains after the purge.
            UpdateJoystickConnected(savedDevices == null || savedDevices.Count == 0);
        }

        /// <summary>
        /// For the configured device in hold mode, pressing starts recognition and releasing stops
        /// it; with inverted set, the two are swapped. In toggle mode a press does nothing and each
        /// release flips the state and speaks the matching command.
        /// </summary>
        private void _joystickManager_ButtonChangeState(object sender, JoystickInfo joystickInfo)
        {
            // Returning here also skips the general button-command processing below.
            if (_noMicrophone) return;

            if (joystickInfo.Guid == _deviceGuid)
            {
                if (joystickInfo.IsButtonPressed(_button))
                {
                    if (!_vrToggleButton)
                    {
                        ShowVoiceRecognitionEnabled(!_pttInverted);
                        if (!_pttInverted) VoiceRecognitionManager.StartRecognition();
                        else VoiceRecognitionManager.StopRecognition();
                    }
                }
                else if (joystickInfo.IsButtonReleased(_button))
                {
                    if (!_vrToggleButton)
                    {
                        ShowVoiceRecognitionEnabled(_pttInverted);
                        if (_pttInverted) VoiceRecognitionManager.StartRecognition();
                        else VoiceRecognitionManager.StopRecognition();
                    }
                    else
                    {
                        _voiceRecognitionActivated = !_voiceRecognitionActivated;
                        ShowVoiceRecognitionEnabled(_voiceRecognitionActivated);
                        if (_voiceRecognitionActivated)
                        {
                            VoiceRecognitionManager.StartRecognition();
                            CommandManager.ProcessVoiceCommand(CommandManager.VOICE_RECOGNITION_ENABLED);
                        }
                        else
                        {
                            VoiceRecognitionManager.StopRecognition();
                            CommandManager.ProcessVoiceCommand(CommandManager.VOICE_RECOGNITION_DISABLED);
                        }
                    }
                }
            }

            // Process joystick button state if this command defined.
            CommandManager.ProcessButtonCommands(joystickInfo.Guid, joystickInfo.ChangedButtons);
        }

        /// <summary>
        /// Terminate monitor and voice recognition.
        /// </summary>
        /// <param name="final"></param>
        private void TerminateSystem(bool final = false)
        {
            // Stop joystick device.
            if (_joystickManager != null)
            {
                // The joystick is disposed first, so no button event can restart recognition while
                // shutdown continues.
                _joystickManager.Dispose();
                _joystickManager = null;
            }

            // Stop voice recognition..
            ShowVoiceRecognitionEnabled(false);

            // Stop planned information monitor.
            FuelCalcManager.FuelCalcEvent -= FuelCalcManager_FuelCalcEvent;
            // Polls every 200 ms until the connection flag clears or about three seconds pass; the
            // UI thread is blocked meanwhile.
            FuelCalcManager.Stop();

            // Wait until end process
            var sw = new Stopwatch();
            sw.Start();
            while (FuelCalcManager.iRacingConnected && sw.Elapsed.Seconds < 3)
            {
                Thread.Sleep(200);
            }

            sw.Stop();
            sw = null;

            // Stop voice recognition.
            VoiceRecognitionManager.InputVolume -= VoiceRecognitionManager_InputVolume;
            // These removals pair with the subscriptions in InitializeSystem.
            VoiceRecognitionManager.EnableVoiceRecognition -= VoiceRecognitionManager_EnableVoiceRecognition;
            VoiceRecognitionManager.StopRecognition();

            // The engines are released only on final shutdown; the configuration restart keeps
            // them, and InitializeSystem rebuilds the recognizer only on a language change.
            if (final)
            {
                VoiceRecognitionManager.DisposeSpeechRecognitionEngine();
            }

            if (final)
            {
                AudioEngine.Terminate();
            }
        }

        /// <summary>
        /// Information event planned.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FuelCalcManager_FuelCalcEvent(object sender, FuelCalcEventArgs e)
        {
            // Fuel calculation results are handed on to CommandManager; the displays are refreshed
            // by the timer instead.
            CommandManager.ProcessFuelCalcEvent(e);
        }

        /// <summary>
        /// Display information in window form.
        /// </summary>
        private void ShowFuelCalData()
        {
            // Skipped while minimized, because Resize hides the window then. Null values are shown
            // as empty text, or as "--" for the driver.
            if (WindowState != FormWindowState.Minimized)
            {
                lblSession.InvokeIfRequired(c => { c.Text = iRacingPublicData.Instance.SessionType; });
                lblSessionTime.InvokeIfRequired(c => { c.Text = iRacingPublicData.Instance.SessionTimeEx; });
                lblSessionTimeRemain.InvokeIfRequired(c => { c.Text = iRacingPublicData.Instance.SessionTimeRemainEx; });
                lblSof.InvokeIfRequired(c => { c.Text = iRacingPublicData.Instance.SoFLabel; });

                ddcSessionLaps.DigitText = iRacingPublicData.Instance.SessionLaps ?? "";
                ddcAverageFuelBurn.DigitText = iRacingPublicData.Instance.AverageFuel ?? "";
                ddcFuelRemaining.DigitText = iRacingPublicData.Instance.FuelRemaining ?? "";
                ddcPitOnLap.DigitText = iRacingPublicData.Instance.PitOnLap ?? "";
                ddcEstimatedLaps.DigitText = iRacingPublicData.Instance.EstimatedLaps ?? "";
                ddcStintLaps.DigitText = iRacingPublicData.Instance.StintLaps ?? "";
                ddcFuelRequiredAtPitstopVar.DigitText = iRacingPublicData.Instance.FuelRequiredAtPitStop ?? "";
                ddcRemainingLaps.DigitText = iRacingPublicData.Instance.RemainLaps ?? "";
                lblLocalHour.InvokeIfRequired(c => { c.Text = iRacingPublicData.Instance.LocalTime; });
                lblDriver.InvokeIfRequired(c => { c.Text = iRacingPublicData.Instance.DriverName ?? "--"; });
                lblTrackTemp.InvokeIfRequired(c => { c.Text = iRacingPublicData.Instance.TrackTempCrew + iRacingPublicData.Instance.TempLabel; });

                // The log button and test label appear only when a session exists and its user id
                // equals this fixed value. Once the label is visible, later ticks take the else
                // branch and refresh its PitStallTime text.
                if (!buttonLog.Visible && EvbenorSessionInfo.Instance.CurrentSession != null && EvbenorSessionInfo.Instance.UserId == 207726)
                {
                    buttonLog.Visible = true;
                }

                if (!labelTest.Visible && EvbenorSessionInfo.Instance.CurrentSession != null && EvbenorSessionInfo.Instance.UserId == 207726)
                {
                    labelTest.Visible = true;
                }
                else
                {
                    if (EvbenorSessionInfo.Instance.CurrentSession != null && EvbenorSessionInfo.Instance.CurrentSession.User != null)
                        labelTest.InvokeIfRequired(c => { c.Text = EvbenorSessionInfo.Instance.CurrentSession.User.PitStallTime.ToString(); });
                }
            }
        }

        private string ApplicationVersion()
        {
            var parts = Application.ProductVersion.Split('.');
            return parts[0] + "." + parts[1] + "." + parts[2];
        }

        /// <summary>
        /// Terminates with final set before saving, so the monitor and engines stop even if saving
        /// fails.
        /// </summary>
        private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            TerminateSystem(true);
            Cursor = Cursors.WaitCursor;
            SaveConfig();
            
            try
            {
                // When the form is minimized or maximized, RestoreBounds gives the normal-state
                // position, so that position is saved instead of the minimized one.
                if (WindowState == FormWindowState.Normal) Settings.Default.FormMainLocation = Location;
                else Settings.Default.FormMainLocation = RestoreBounds.Location;

                Settings.Default.Save();
            }
            catch (Exception)
            {
                // ignored
            }
        }

        private void btnTest_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Prefills the dialog with the current device when both a Guid and a button are known. The
        /// system is terminated while the dialog is open, then restarted with restart set so the
        /// once-only guard is bypassed and the new settings are read; UpdateJoystick is called
        /// because a restart skips it.
        /// </summary>
        private void buttonConfiguration_Click(object sender, EventArgs e)
        {
            using (var configForm = new FormConfig())
            {
                if (_joystickManager != null && _deviceGuid != Guid.Empty && _button > -1)
                {
                    var joystickInfo = _joystickManager.GetJoystickInfo(_deviceGuid);
                    if (joystickInfo != null)
                    {
                        configForm.DeviceName = _deviceGuid.ToString();
                        configForm.DeviceFriendlyName = joystickInfo.DeviceName;
                        configForm.DeviceIsKeyBoard = joystickInfo.DeviceType == DeviceType.Keyboard;
                        configForm.DeviceButton = _button;
                    }
                }

                TerminateSystem();

                configForm.ShowDialog();

                InitializeSystem(true);

                UpdateJoystick();
            }
        }

        protected override void WndProc(ref Message m)
        {
            // Another launch sends this message to the running instance to bring it to the front.
            if (m.Msg == SingleInstance.WM_SHOWFIRSTINSTANCE) ShowWindow();
            // Devices are rebuilt only while a manager exists; the message is always passed on to
            // the base handler.
            if (m.Msg == WM_DEVICECHANGE && _joystickManager != null) UpdateJoystick();
            base.WndProc(ref m);
        }

        /// <summary>
        /// Brings the window forward, runs the update check once, and places the window the first
        /// time it is shown in the normal state.
        /// </summary>
        public void ShowWindow()
        {
            WinApi.ShowToFront(Handle);
            CheckForUpdate();

            if (NotVisible == false && _firstVisible && WindowState == FormWindowState.Normal)
            {
                _firstVisible = false;
                SetFormLocation();
            }
        }

        protected void ShowVoiceRecognitionEnabled(bool enable)
        {
            // ON styling needs both the request and a working microphone; otherwise the label
            // shows "---" when no microphone is available and "OFF" when one is.
            if (enable && !_noMicrophone)
            {
                lblVoiceRecognition.InvokeIfRequired(x =>
                {
                    x.Text = "ON";
                    x.ForeColor = Color.Black;
                    x.BackColor = Color.YellowGreen;
                });
            }
            else
            {
                lblVoiceRecognition.InvokeIfRequired(x =>
                {
                    x.Text = _noMicrophone ? "---" : "OFF";
                    x.ForeColor = Color.Gray;
                    x.BackColor = Color.Black;
                });
            }
        }

        private void buttonExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Example with the alarm set to 14:30: the first tick at 14:30:00 plays the sound and sets
        /// the flag, later ticks in that second are skipped, and at 14:30:10 the flag clears. After
        /// that the seconds no longer equal zero, so the sound does not play again.
        /// </summary>
        private void ProcessAlarm()
        {
            if (!chkAlarm.Checked) return;

            var timeOfDay = DateTime.Now.TimeOfDay;
            if (_alarmSound)
            {
                if (timeOfDay.Seconds == 10) _alarmSound = false;
            }
            else if (dtpAlarm.Value.Hour == timeOfDay.Hours)
            {
                if (dtpAlarm.Value.Minute == timeOfDay.Minutes && timeOfDay.Seconds == 0)
                {
                    _alarmSound = true;
                    // SoundPlayer.Play starts playback without waiting, so the timer tick is not
                    // held up.
                    SoundPlayer simpleSound = new SoundPlayer(Resources.audio);
                    simpleSound.Play();
                }
            }
        }

        private void chkAlarm_CheckedChanged(object sender, EventArgs e)
        {
            chkAlarm.Text = chkAlarm.Checked ? "ON" : "OFF";
        }

        private void ReadConfig()
        {
            var alarmTime = ConfigHelper.AlarmTime;
            // An empty or unparsable stored time leaves the picker at its current value.
            if (alarmTime != string.Empty)
            {
                DateTime res;
                if (DateTime.TryParse(alarmTime, out res))
                {
                    dtpAlarm.Value = res;
                }
            }

            chkAlarm.Checked = ConfigHelper.AlarmEnabled;
            _vrToggleButton = ConfigHelper.VrToggleButton;
            _pttInverted = ConfigHelper.PttInverted;
            chk24h.Checked = ConfigHelper.TimeFormat24h;
        }

        private void SaveConfig()
        {
            // Saved in the picker's current format, "HH:mm" or "h:mm tt" as set by the timer, and
            // ReadConfig reads it back with DateTime.TryParse.
            ConfigHelper.AlarmTime = dtpAlarm.Value.ToString(dtpAlarm.CustomFormat);
            ConfigHelper.AlarmEnabled = chkAlarm.Checked;
            ConfigHelper.MainWindowLocation = Location.X + "," + Location.Y;
            ConfigHelper.TimeFormat24h = chk24h.Checked;
            ConfigHelper.SaveConfigMainWindow();
        }

        private void FormMain_Shown(object sender, EventArgs e)
        {
            // Runs startup only on the first Shown event: it initializes, pauses half a second,
            // hides the loading panel and starts the 100 ms refresh timer.
            if (_initializedSystem == false)
            {
                Application.DoEvents();
                InitializeSystem();

                Thread.Sleep(500);
                panelLoading.Hide();

                _timerUpdateCalc.Interval = 100;
                _timerUpdateCalc.Tick += _timerUpdateCalc_Tick;
                _timerUpdateCalc.Enabled = true;
            }
        }

        private void _timerUpdateCalc_Tick(object sender, EventArgs e)
        {
            // Example at 14:05: "14:05" in 24-hour mode, "2:05 PM" otherwise. The picker format is
            // changed only when it differs, so it is not reassigned on every tick.
            if (chk24h.Checked)
            {
                iRacingPublicData.Instance.LocalTime = DateTime.Now.ToString("HH:mm", CultureInfo.InvariantCulture);
                if (dtpAlarm.CustomFormat != "HH:mm")
                {
                    dtpAlarm.CustomFormat = "HH:mm";
                    dtpAlarm.Format = DateTimePickerFormat.Custom;
                }
            }
            else
            {
                iRacingPublicData.Instance.LocalTime = DateTime.Now.ToString("h:mm tt", CultureInfo.InvariantCulture);
                if (dtpAlarm.CustomFormat != "h:mm tt")
                {
                    dtpAlarm.CustomFormat = "h:mm tt";
                    dtpAlarm.Format = DateTimePickerFormat.Custom;
                }
            }

            ShowFuelCalData();
            ProcessAlarm();
        }

        /// <summary>
        /// Used when the window is hidden.
        /// </summary>
        public void InitializeHidden()
        {
            // Same startup sequence as FormMain_Shown, used when the window stays hidden.
            Application.DoEvents();
            InitializeSystem();

            Thread.Sleep(500);
            panelLoading.Hide();

            _timerUpdateCalc.Interval = 100;
            _timerUpdateCalc.Tick += _timerUpdateCalc_Tick;
            _timerUpdateCalc.Enabled = true;
        }

        private void FormMain_Resize(object sender, EventArgs e)
        {
            if (WindowState == FormWindowState.Minimized)
            {
                // A minimized window is hidden; ShowWindow brings it back.
                Hide();
            }
            else
            {
                if (NotVisible == false && _firstVisible && WindowState == FormWindowState.Normal)
                {
                    _firstVisible = false;
                    SetFormLocation();
                }
            }
        }

        public void CheckForUpdate()
        {
            if (!_updateChecked)
            {
                // The flag is set before the updater starts, so a later call does nothing whatever
                // the outcome.
                _updateChecked = true;

                AutoUpdater.LetUserSelectRemindLater = true;
                AutoUpdater.RunUpdateAsAdmin = true;
                AutoUpdater.Start(ConfigHelper.FEED_URL);
            }
        }

        private void btnUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                // Any error from the download is shown in a message box titled with the exception
                // type.
                AutoUpdater.DownloadUpdate();
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, exception.GetType().ToString(), MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        private void chk24h_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void buttonLog_Click(object sender, EventArgs e)
        {
            // Each click opens a new modeless testing window.
            var formTesting = new FormTesting();
            formTesting.Show();
        }

        private void FormMain_Load(object sender, EventArgs e)
        {
            // Applies the saved location once, and only when the window is visible and in the
            // normal state.
            if (NotVisible == false && _firstVisible && WindowState == FormWindowState.Normal)
            {
                _firstVisible = false;
                SetFormLocation();
            }
        }

        private void SetFormLocation()
        {
            try
            {
                // If reading or applying the stored location throws, the form is centered on the
                // primary screen; for example a 1920x1080 screen and an 800x600 form give (560,
                // 240).
                Location = Settings.Default.FormMainLocation;
            }
            catch (Exception)
            {
                try
                {
                    Location = new Point(Screen.PrimaryScreen.Bounds.Size.Width / 2 - Size.Width / 2, Screen.PrimaryScreen.Bounds.Size.Height / 2 - Size.Height / 2);
                }
                catch
                {
                    // ignored
                }
            }

        }
    }
}
