using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BrineRa.Commands;
using BrineRa.Helpers;
using BrineRa.Managers;
using Xunit;

namespace BrineRa.Tests
{
    /// <summary>Push-to-talk, button commands and the PTT device as the program joins FormConfig, FormSelectDevice, FormCapture and FormMain, with devices and
    /// pressed buttons written to the DirectInput stand-in's state file and spoken text read from standard output.</summary>
    public class JoystickTests : IDisposable
    {
        /// <summary>
        /// Both GUIDs must match what Hold writes, since the dialog and JoystickManager find the
        /// devices by them.
        /// </summary>
        const string Keyboard = "6f1d2b61-d5a0-11cf-bfc7-444553540000";
        const string Wheel = "0f5c8a10-1d5e-11ee-8001-444553540000";
        static readonly string StateFile = Path.Combine(TestEnvironment.Folder, "directinput.txt");
        readonly TextWriter _console = Console.Out;
        readonly StringWriter _spoken = new StringWriter();
        FormMain _main;

        public JoystickTests()
        {
            // Set before Hold and before anything reads the devices. Hold then attaches both
            // devices with nothing held, so no test starts with a press left over from the one
            // before.
            Environment.SetEnvironmentVariable("DIRECTINPUT_STATE", StateFile);
            Hold(Wheel, "");
            // Saved devices are cleared so a test that saves none runs without a PTT device, and
            // so FormListDevices shows only the device a test saves.
            foreach (var device in LiteDbManager.GetDevices()) LiteDbManager.DeleteDevice(device.Id);
            // Synchronized because speech is written from the listener thread while the test
            // thread reads _spoken.
            Console.SetOut(TextWriter.Synchronized(_spoken));
        }

        public void Dispose()
        {
            // Null for the tests that never call StartMain.
            _main?.Close();
            _main?.Dispose();
            // CommandDataList is static, so the button-bound command a test adds would stay for
            // later tests. Commands whose DeviceButton is -1 are kept.
            CommandManager.CommandDataList.RemoveAll(c => c.DeviceButton != -1);
            Console.SetOut(_console);
        }

        /// <summary>FormConfig's "Select device..." lists the devices (FormSelectDevice); the one picked waits in
        /// FormCapture for a new press, skipping what is held when it starts; FormConfig saves it and FormListDevices lists
        /// it, a keyboard key by its name.</summary>
        [Theory]
        [InlineData(Wheel, "3 7", "3 7 5", "5")]
        [InlineData(Keyboard, "LeftControl LeftShift", "LeftControl LeftShift F1", "F1")]
        public void CapturedButtonIsSavedAndListed(string guid, string held, string pressed, string listed)
        {
            Hold(guid, held);
            using (var config = new FormConfig())
            {
                config.Show();
                // Only the controls one level inside the form are searched. Single fails if the
                // button's text changes or appears twice.
                var select = config.Controls.Cast<Control>().SelectMany(c => c.Controls.OfType<Button>()).Single(b => b.Text == "Select device...");
                DialogTests.Drive<FormSelectDevice>(select.PerformClick, (dialog, shown) =>
                {
                    var devices = DialogTests.Find<ListBox>(dialog, "listBox1");
                    // Exactly one listed device may carry this GUID.
                    devices.SelectedItem = devices.Items.Cast<JoystickInfo>().Single(d => d.Guid == new Guid(guid));
                    new Thread(() => { Thread.Sleep(2000); Hold(guid, pressed); }).Start(); // once the capture has noted what is held
                    DialogTests.Find<Button>(dialog, "buttonOK").PerformClick();
                });
            }

            using (var list = new FormListDevices())
            {
                list.Show();
                // Single: the constructor cleared the saved devices, so only the one captured here
                // is listed.
                var item = ((ListView)list.Controls.Find("lvwDevices", true)[0]).Items.Cast<ListViewItem>().Single();
                // The wheel is listed by its name and the keyboard as "Keyboard"; column 1 holds
                // the new press only, not what was already held.
                Assert.Equal(new[] { guid == Wheel ? "Stand-in Wheel" : "Keyboard", listed }, new[] { item.Text, item.SubItems[1].Text });
            }
        }

        /// <summary>Holding the saved PTT button turns recognition on (off when inverted); releasing turns it back.</summary>
        [Theory]
        [InlineData(false, "ON", "OFF")]
        [InlineData(true, "OFF", "ON")]
        public void PushToTalkFollowsTheButton(bool inverted, string held, string released)
        {
            LiteDbManager.AddDevice(Wheel, "Stand-in Wheel", 3, false);
            StartMain(inverted, false);
            // Before any press the label shows the released state: OFF, or ON when inverted.
            Assert.Equal(released, Label());

            Hold(Wheel, "3");
            // Both the label and the manager's flag must change; the label only follows once
            // WaitFor pumps the Invoke.
            Assert.True(WaitFor(() => Label() == held && VoiceRecognitionManager.EnabledRecognition == (held == "ON")));

            Hold(Wheel, "");
            Assert.True(WaitFor(() => Label() == released && VoiceRecognitionManager.EnabledRecognition == (released == "ON")));
        }

        /// <summary>With the VR toggle, each release of the PTT button toggles recognition and speaks the voice on/off constant.</summary>
        [Fact]
        public void VrToggleSwitchesOnEachRelease()
        {
            LiteDbManager.AddDevice(Wheel, "Stand-in Wheel", 3, false);
            StartMain(false, true);

            foreach (var step in new[] { Tuple.Create("ON", CommandManager.VOICE_RECOGNITION_ENABLED), Tuple.Create("OFF", CommandManager.VOICE_RECOGNITION_DISABLED) })
            {
                Hold(Wheel, "3");
                // The condition is never true, so this only pumps messages for 400 ms while the
                // button stays held.
                WaitFor(() => false, 400);
                // While held, the label still shows the state from before, because the toggle
                // happens on release.
                Assert.Equal(step.Item1 == "ON" ? "OFF" : "ON", Label());
                Hold(Wheel, "");
                Assert.True(WaitFor(() => Label() == step.Item1 && _spoken.ToString().Contains("Speech: " + CommandManager.GetConstant(step.Item2))));
            }
        }

        /// <summary>A command bound to a device button speaks its message when the button is pressed, with or without a PTT device.</summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ButtonCommandRunsWhenPressed(bool pttSaved)
        {
            if (pttSaved) LiteDbManager.AddDevice(Wheel, "Stand-in Wheel", 3, false);
            var command = new CommandData("button five", CommandTypeEnum.Message, "Button five pressed") { DeviceGuid = new Guid(Wheel), DeviceButton = 5 };
            CommandManager.CommandDataList.Add(command);
            StartMain(false, false);
            // FuelCalcManager.Start reloads the commands; only a registered user gets Commands.json (and this binding) back,
            // and the licence stand-in refuses every key: bind it again as that file would.
            if (!CommandManager.CommandDataList.Contains(command)) CommandManager.CommandDataList.Add(command);

            Hold(Wheel, "5");
            // Button 5 is not the PTT button 3 saved above, so the command runs in both cases.
            Assert.True(WaitFor(() => _spoken.ToString().Contains("Speech: Button five pressed")));
        }

        /// <summary>The capture of FormMain's JoystickManager, started again while it runs or after it is stopped,
        /// still reports the presses.</summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void CaptureStartsAgain(bool stopFirst)
        {
            // The bare form only supplies the window handle the manager is built with.
            using (var form = new Form())
            using (var manager = new JoystickManager(form.Handle))
            {
                bool pressed = false;
                // |= keeps the flag set once button 5 is seen, so a later event without it cannot
                // clear it.
                manager.ButtonChangeState += (sender, info) => pressed |= info.IsButtonPressed(5);
                manager.AttachDevices(new List<Guid> { new Guid(Wheel) });
                manager.StartCaptureButton();
                // Without stopFirst, the capture is started twice while it is running.
                if (stopFirst) manager.StopCaptureButton();
                manager.StartCaptureButton();

                Hold(Wheel, "5");
                Assert.True(WaitFor(() => pressed));
            }
        }

        void StartMain(bool pttInverted, bool vrToggle)
        {
            ConfigHelper.PttInverted = pttInverted;
            ConfigHelper.VrToggleButton = vrToggle;
            VoiceRecognitionManager.SelectedInputAudioDeviceId = null; // a new recognizer, as at the program's start
            _main = new FormMain();
            _main.InitializeSystem();
        }

        string Label()
        {
            // Searches nested controls, since the label is not directly on the form.
            return _main.Controls.Find("lblVoiceRecognition", true)[0].Text;
        }

        /// <summary>Pumps the window messages (the listener thread updates the label through Invoke) until the condition holds.</summary>
        static bool WaitFor(Func<bool> condition, int milliseconds = 5000)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                // A timeout returns false instead of throwing, so callers assert on the result,
                // and a never-true condition simply waits.
                if (watch.ElapsedMilliseconds > milliseconds) return false;
                Application.DoEvents();
                Thread.Sleep(20);
            }

            return true;
        }

        /// <summary>Both stand-in devices attached, the given buttons or keys held on one; the file is replaced whole.</summary>
        static void Hold(string guid, string pressed)
        {
            // Written beside the file and swapped in whole, so a reader never sees half a file.
            // File.Replace needs an existing target, so the first write is a Move instead.
            string temp = StateFile + ".new";
            // Both devices are always listed; only the one named by guid gets the pressed list,
            // and the other gets none.
            File.WriteAllText(temp, "keyboard " + Keyboard + " Keyboard | " + (guid == Keyboard ? pressed : "") + "\n"
                + "driving " + Wheel + " Stand-in Wheel | " + (guid == Wheel ? pressed : "") + "\n");
            if (File.Exists(StateFile)) File.Replace(temp, StateFile, null);
            else File.Move(temp, StateFile);
        }
    }
}
