using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BrineRa.Commands;
using BrineRa.Helpers;
using BrineRa.Managers;
using BrineRa.Simulator;
using Xunit;

namespace BrineRa.Tests
{
    /// <summary>The start, the main window's alarm, the configuration dialog, the testing window, the
    /// error dialog and the update check.</summary>
    public class MainWindowTests
    {
        /// <summary>A second start of the program only asks the first (started hidden) to show itself, and ends.</summary>
        [Fact]
        public void SecondStartOnlyBringsTheFirstToFront()
        {
            // A home of its own, so the data folder the started processes use under XDG_DATA_HOME
            // is kept apart from the tests'.
            string home = Path.Combine(TestEnvironment.Folder, "start-home");
            string folder = Path.Combine(home, ".local", "share", "BrineRa");
            using (var first = Start(home, "background"))
            {
                try
                {
                    // The second start must wait for the lock; started earlier, it could take the
                    // first one's place.
                    Assert.True(WaitFor(() => File.Exists(Path.Combine(folder, "instance.lock")), 30000));
                    using (var second = Start(home))
                    {
                        // A bounded wait, so a second start that does not end fails the test
                        // instead of hanging it.
                        Assert.True(second.WaitForExit(30000));
                        Assert.Equal(0, second.ExitCode);
                    }

                    // The request counts as taken once instance.show is gone, and the first
                    // instance must still be running after it.
                    Assert.True(WaitFor(() => !File.Exists(Path.Combine(folder, "instance.show")), 30000));
                    Assert.False(first.HasExited);
                }
                finally
                {
                    // In finally, so a failed assertion does not leave the background program
                    // running.
                    first.Kill();
                }
            }
        }

        /// <summary>The alarm is saved on close as the picker shows it (24 h or 12 h) and read back at start to the
        /// hour and minute it was set to, on, with the same clock format.</summary>
        [Theory]
        [InlineData(true, "HH:mm")]
        [InlineData(false, "h:mm tt")]
        public void AlarmIsReadBackAtStartAtTheMinuteItWasSet(bool clock24h, string shown)
        {
            // 14:48 shows as 14:48 in the 24 h format but with hour 2 in the 12 h one, so the two
            // cases store different text.
            var alarm = DateTime.Today.AddHours(14).AddMinutes(48);
            using (var closing = new FormMain())
            {
                Field<CheckBox>(closing, "chk24h").Checked = clock24h;
                Call(closing, "_timerUpdateCalc_Tick", null, EventArgs.Empty); // the clock's tick sets the picker's format
                Field<DateTimePicker>(closing, "dtpAlarm").Value = alarm;
                Field<CheckBox>(closing, "chkAlarm").Checked = true;
                Call(closing, "SaveConfig");
            }

            // The stored text follows the picker's format, so it changes with the clock setting.
            Assert.Contains(LiteDbManager.GetConfig(), c => c.Name == "AlarmTime" && c.Value == alarm.ToString(shown));
            using (var starting = new FormMain())
            {
                // A new form, so the values can only come from the store.
                Call(starting, "ReadConfig");
                Assert.Equal(alarm, Field<DateTimePicker>(starting, "dtpAlarm").Value);
                Assert.True(Field<CheckBox>(starting, "chkAlarm").Checked);
                Assert.Equal(clock24h, Field<CheckBox>(starting, "chk24h").Checked);
            }
        }

        /// <summary>OK saves what the dialog edits (margins in litres as hundredths) and it opens with it next time.</summary>
        [Fact]
        public void ConfigurationSavesWhatItEditsOnOk()
        {
            // The opposite of the current value, so OK must change it whatever an earlier test
            // left.
            bool imperial = !ConfigHelper.ImperialUnits;
            using (var config = new FormConfig())
            {
                config.Show();
                Field<CheckBox>(config, "chkImperialUnits").Checked = imperial;
                // Saved as hundredths: 1.37 becomes "137" below.
                Field<NumericUpDown>(config, "nudPitLiters").Value = 1.37m;
                Field<NumericUpDown>(config, "nudLastCountdown").Value = 6.5m;
                Field<CheckBox>(config, "chkStartAtLogon").Checked = true;
                ((Button)config.AcceptButton).PerformClick();
            }

            // The second pass unticks start at logon and checks the task is disabled, so the test
            // leaves it off.
            Assert.True(KeyRegistryHelper.IsTaskEnabled());

            var saved = LiteDbManager.GetConfig().ToDictionary(c => c.Name, c => c.Value);
            Assert.Equal(imperial.ToString(), saved["ImperialUnits"]);
            Assert.Equal("137", saved["FuelMarginPitStopLiters"]);
            // Compared as a number, not as text.
            Assert.Equal(6.5f, float.Parse(saved["PitLastCountdownSecond"]));
            using (var config = new FormConfig())
            {
                config.Show();
                Assert.Equal(imperial, Field<CheckBox>(config, "chkImperialUnits").Checked);
                Assert.Equal(1.37m, Field<NumericUpDown>(config, "nudPitLiters").Value);
                Assert.Equal(6.5m, Field<NumericUpDown>(config, "nudLastCountdown").Value);
                Assert.True(Field<CheckBox>(config, "chkStartAtLogon").Checked);
                Field<CheckBox>(config, "chkStartAtLogon").Checked = false;
                ((Button)config.AcceptButton).PerformClick();
            }

            Assert.False(KeyRegistryHelper.IsTaskEnabled());
        }

        /// <summary>Through FormConfig, a device already saved, picked with "replace" unticked, is shown with its saved button.</summary>
        [Fact]
        public void ConfigurationShowsThePickedSavedDevice()
        {
            const string Wheel = "0f5c8a10-1d5e-11ee-8001-444553540000";
            // Kept so finally can restore the variable for the other tests.
            string state = Path.Combine(TestEnvironment.Folder, "config-directinput.txt"), was = Environment.GetEnvironmentVariable("DIRECTINPUT_STATE");
            Action<string> hold = pressed => // the file replaced whole: the stand-in reads it at any time
            {
                File.WriteAllText(state + ".new", "keyboard 6f1d2b61-d5a0-11cf-bfc7-444553540000 Keyboard |\ndriving " + Wheel + " Stand-in Wheel | " + pressed + "\n");
                if (File.Exists(state)) File.Replace(state + ".new", state, null);
                else File.Move(state + ".new", state);
            };
            // The file exists, with nothing pressed, before the variable points at it.
            hold("");
            Environment.SetEnvironmentVariable("DIRECTINPUT_STATE", state);
            foreach (var device in LiteDbManager.GetDevices()) LiteDbManager.DeleteDevice(device.Id);
            // The dialog opens with this keyboard device and F1, as the first label check shows.
            LiteDbManager.AddDevice("6f1d2b61-d5a0-11cf-bfc7-444553540000", "Keyboard", (int)SharpDX.DirectInput.Key.F1, true);
            LiteDbManager.AddDevice(Wheel, "Stand-in Wheel", 3, false);
            try
            {
                using (var config = new FormConfig())
                {
                    config.Show();
                    Assert.Equal("Keyboard: Key F1", Field<Label>(config, "labelDevice").Text);
                    var select = config.Controls.Cast<Control>().SelectMany(c => c.Controls.OfType<Button>()).Single(b => b.Text == "Select device...");
                    DialogTests.Drive<FormSelectDevice>(select.PerformClick, (dialog, shown) =>
                    {
                        var devices = DialogTests.Find<ListBox>(dialog, "listBox1");
                        devices.SelectedItem = devices.Items.Cast<JoystickInfo>().Single(d => d.Guid == new Guid(Wheel));
                        // With "replace" unticked, the captured press must not overwrite the
                        // wheel's saved button.
                        DialogTests.Find<CheckBox>(dialog, "checkBox1").Checked = false;
                        new System.Threading.Thread(() => { System.Threading.Thread.Sleep(2000); hold("5"); }).Start(); // once the capture has noted what is held
                        DialogTests.Find<Button>(dialog, "buttonOK").PerformClick();
                    });

                    // Button 3 although 5 was pressed: the saved button is kept.
                    Assert.Equal("Stand-in Wheel: Button 3", Field<Label>(config, "labelDevice").Text);
                    config.Close();
                }
            }
            finally
            {
                // Cleared in finally so later tests start without these devices.
                foreach (var device in LiteDbManager.GetDevices()) LiteDbManager.DeleteDevice(device.Id);
                Environment.SetEnvironmentVariable("DIRECTINPUT_STATE", was);
            }
        }

        /// <summary>In a session of user 207726 the main window shows the log button; it opens the testing window,
        /// whose logs fill from the sim, and whose user log stays empty while the sim's next event (its pit box not known yet)
        /// has no session.</summary>
        [Fact]
        public void LogButtonOfItsUserOpensTheTestingWindowWithItsLogs()
        {
            string folder = Path.Combine(TestEnvironment.Folder, "tester");
            Directory.CreateDirectory(folder);
            // The sample session with its user id replaced by the one the log button is shown for.
            File.WriteAllText(Path.Combine(folder, "session-lap1.yaml"), File.ReadAllText(Sim.Sample("session-lap1.yaml")).Replace("412345", "207726"));
            // The same session with a new SessionID and a pit box position of 0, the next event
            // whose pit box is not known yet.
            File.WriteAllText(Path.Combine(folder, "next-event.yaml"), File.ReadAllText(Path.Combine(folder, "session-lap1.yaml")).Replace("SessionID: 245871233", "SessionID: 245871234").Replace("DriverPitTrkPct: 0.960000", "DriverPitTrkPct: 0.000000"));
            // 150 steps of 0.1 s (15 s of session time) before next-event.yaml is loaded, then
            // 1050 more: 1200 steps in all, as before.
            File.WriteAllText(Path.Combine(folder, "parked.replay"), File.ReadAllText(TestEnvironment.DataFile(Path.Combine("Commands", "parked.replay")))
                .Replace("repeat 1200", "repeat 150 SessionTime+=0.1 SessionTimeRemain+=-0.1\nyaml=next-event.yaml\nrepeat 1050"));
            Environment.SetEnvironmentVariable("IRACING_REPLAY", Path.Combine(folder, "parked.replay"));
            DataUpdater.ForceUpdate(); // session info and recognizer anew, as in a new process
            VoiceRecognitionManager.SelectedInputAudioDeviceId = null;
            try
            {
                using (var main = new FormMain())
                {
                    main.Show();
                    var log = Field<Button>(main, "buttonLog");
                    // This WaitFor only sleeps, so the condition pumps the messages itself.
                    Assert.True(WaitFor(() => { Application.DoEvents(); return log.Visible; }, 20000));
                    log.PerformClick();
                    using (var testing = Application.OpenForms.OfType<FormTesting>().Single())
                    {
                        var runtime = (ListBox)testing.Controls.Find("listBoxSessionInfo", true)[0];
                        Assert.True(WaitFor(() => { Application.DoEvents(); return runtime.Items.Count > 0; }, 5000));
                        // Waits until the sim has moved to the next event, where there is no
                        // current session.
                        Assert.True(WaitFor(() => EvbenorSessionInfo.Instance.CurrentSession == null, 30000));
                        ((ComboBox)testing.Controls.Find("comboBoxSettings", true)[0]).SelectedItem = StringManager.USER;
                        // Recorded instead of thrown, so the window is closed before the assertion
                        // can fail.
                        var failure = Record.Exception(() => Call(testing, "TimerEstimations_Tick", null, EventArgs.Empty)); // the log's next second
                        testing.Close();
                        Assert.Null(failure);
                    }

                    main.Close();
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("IRACING_REPLAY", null);
            }
        }

        /// <summary>The main window's first show hands the update feed setting to the update check.</summary>
        [Fact]
        public void FirstShowChecksTheUpdateFeed()
        {
            // A local file as the feed, so the check needs no network.
            ConfigHelper.FEED_URL = "file://" + Path.Combine(TestEnvironment.Folder, "feed.xml");
            VoiceRecognitionManager.SelectedInputAudioDeviceId = null; // a new recognizer, as at the program's start
            using (var main = new FormMain())
            {
                main.Show();
                main.Close();
            }

            // AppCastUrl is a non-public static, read through reflection.
            Assert.Equal(ConfigHelper.FEED_URL, typeof(AutoUpdaterDotNET.AutoUpdater).GetProperty("AppCastUrl", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
        }

        /// <summary>The error dialog shows the exception and the one inside it.</summary>
        [Fact]
        public void ErrorDialogShowsTheExceptionAndItsInnerOne()
        {
            using (var error = new FormError())
            {
                error.SetException(new InvalidOperationException("outer failure", new IOException("inner failure")));
                // Exactly one TextBox sits directly on the form, holding both messages.
                string text = error.Controls.OfType<TextBox>().Single().Text;
                Assert.Contains("Message: outer failure", text);
                Assert.Contains("Message: inner failure", text);
            }
        }

        static Process Start(string home, string arguments = "")
        {
            // Runs BrineRa.exe under mono from the tests' own output folder.
            var start = new ProcessStartInfo("mono", "BrineRa.exe " + arguments) { UseShellExecute = false, WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory };
            start.EnvironmentVariables["HOME"] = home;
            start.EnvironmentVariables["XDG_DATA_HOME"] = Path.Combine(home, ".local", "share");
            start.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(home, ".config");
            // Removed so the started program uses none of the replay, speech, device or audio
            // settings the tests set in this process.
            foreach (var name in new[] { "IRACING_REPLAY", "SPEECH_INPUT", "DIRECTINPUT_STATE", "AUDIO_OUT" }) start.EnvironmentVariables.Remove(name);
            return Process.Start(start);
        }

        /// <summary>
        /// Unlike the JoystickTests helper, this one pumps no window messages.
        /// </summary>
        static bool WaitFor(Func<bool> condition, int milliseconds)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > milliseconds) return false;
                System.Threading.Thread.Sleep(100);
            }

            return true;
        }

        // The controls and the save/read steps are private; the way through them in the program (Show, close) starts the
        // speech, the sim and the devices.
        static T Field<T>(object form, string name) => (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

        static void Call(object form, string name, params object[] args) => form.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, args);
    }
}
