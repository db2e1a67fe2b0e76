using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using BrineRa.Commands;
using BrineRa.Data;
using BrineRa.Helpers;
using BrineRa.Managers;
using BrineRa.Properties;
using BrineRa.Simulator;
using Xunit;

namespace BrineRa.Tests
{
    /// <summary>Race events, voice commands, automatic fuel and the screenshot as the program joins them: FuelCalcManager's events and the recognized phrases go to
    /// CommandManager; what is spoken is read from the speech stand-in's "Speech: " lines, what reaches the sim from the pit log.</summary>
    public class CommandTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test captures standard output from
        /// its own start.
        /// </summary>
        readonly Speech _speech = new Speech();

        /// <summary>
        /// Each test starts from the en-US commands, so the English phrases asserted below match.
        /// </summary>
        public CommandTests() => Sim.English();

        public void Dispose()
        {
            // Stopped before the console is restored, so a recognizer started by a test does not
            // run on into the next one.
            VoiceRecognitionManager.StopRecognition();
            _speech.Dispose();
        }

        /// <summary>A short timed race speaks its events with the messages of the default commands, data filled in.</summary>
        [Fact]
        public void RaceEventsAreSpokenWithTheirData()
        {
            // Waits until the replay has played out and disconnected; leaving the using then
            // unjoins the events.
            using (new Sim("race.replay"))
                Assert.True(Sim.Wait(() => !FuelCalcManager.iRacingConnected, 20000));

            var spoken = _speech.Spoken();
            var expected = new[] { "Pit window open", @"Refuel \d+[.,]\d liters", @"\d+[.,]\d\d seconds at pit box\. You go out with \d+[.,]\d liters, for \d+[.,]\d laps\.",
                                   @"5 laps to go\.", @"2 laps to go\.", @"Last lap\." };
            int found = 0;
            // The expected texts must come in this order, but other spoken lines may come between
            // them.
            foreach (var line in spoken)
                if (found < expected.Length && Regex.IsMatch(line, "^" + expected[found] + "$")) found++;
            Assert.True(found == expected.Length, string.Join(Environment.NewLine, spoken));
        }

        /// <summary>With recognition on, a phrase of the commands runs its command, "repeat" says it again, others do nothing.</summary>
        [Fact]
        public void SaidCommandRunsAndAnUnknownPhraseDoesNothing()
        {
            // Fuel data is set directly, so the "fuel" message has a known value without a sim.
            iRacingPublicData.Instance.FuelRequiredAtPitStop = "12";
            iRacingPublicData.Instance.FuelUnits = CommandManager.GetConstant(CommandManager.LITERS);
            StartRecognitionAsTheProgramStarts();
            VoiceRecognitionManager.StartRecognition();

            // "what is this" is no command and must speak nothing; "repeat" says the last message
            // again, so exactly two equal lines come.
            Say("what is this", "fuel", "repeat");

            Assert.Equal(new[] { "At the pit stop you need 12 liters", "At the pit stop you need 12 liters" }, _speech.Spoken(2));
        }

        /// <summary>Choosing the microphone (FormWaveOutDevices) builds a new recognizer, which must go on recognizing.</summary>
        [Fact]
        public void RecognitionGoesOnAfterTheMicrophoneIsChosen()
        {
            iRacingPublicData.Instance.FuelRequiredAtPitStop = "12";
            StartRecognitionAsTheProgramStarts();
            // The microphone is chosen after the recognizer is built, as the form does, so the
            // rebuilt recognizer is the one that must hear "fuel".
            VoiceRecognitionManager.SetInputDevice(VoiceRecognitionManager.InputAudioDevices[0].Id, true);
            VoiceRecognitionManager.StartRecognition();

            Say("fuel");

            Assert.Single(_speech.Spoken(1));
        }

        /// <summary>"Fill fuel to", "20" said on the way is honoured on entering the pits (10.2 L left).</summary>
        [Fact]
        public void FillFuelToIsHonouredAtPitEntry()
        {
            using (var sim = new Sim("race.replay"))
            {
                CommandManager.ProcessVoiceCommand("Fill fuel to");
                CommandManager.ProcessVoiceCommand("20");
                // 20 − 10.2 = 9.8 liters to add, sent as whole liters: AddFuel 10.
                Assert.True(Sim.Wait(() => sim.PitCommands.Any()));
                Assert.Equal("AddFuel 10", sim.PitCommands[0]);
            }

            // Read after the sim is disposed; Spoken() still waits for everything queued before
            // it.
            Assert.Contains("Fill fuel to 20", _speech.Spoken());
        }

        /// <summary>The screenshot command saves an image of the screen.</summary>
        [Fact]
        public void ScreenshotCommandSavesAnImageOfTheScreen()
        {
            string folder = Path.Combine(LiteDbManager.DOCUMENTS_PATH, "Screenshots");
            // Files already there are left out, so Single() fails if the command saved none, or
            // more than one.
            string[] before = Directory.Exists(folder) ? Directory.GetFiles(folder) : new string[0];

            CommandManager.ProcessVoiceCommand("screenshot");

            using (var image = Image.FromFile(Directory.GetFiles(folder).Except(before).Single()))
                Assert.Equal(SystemInformation.VirtualScreen.Size, image.Size);
        }

        /// <summary>$Property$ becomes the value, a number with the decimal separator of the culture.</summary>
        [Fact]
        public void MessageDataIsFilledInWithTheDecimalSeparator()
        {
            iRacingPublicData.Instance.FuelRequiredAtPitStop = "12.3";
            iRacingPublicData.Instance.FuelUnits = CommandManager.GetConstant(CommandManager.LITERS);
            // The culture is restored in finally, so a failing command cannot leave de-DE on this
            // thread for later tests.
            var current = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                CommandManager.ProcessVoiceCommand("fuel");
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = current;
            }

            // "12.3" is read as invariant text, yet spoken with the comma of de-DE.
            Assert.Equal(new[] { "At the pit stop you need 12,3 liters" }, _speech.Spoken());
        }

        /// <summary>
        /// Under Mono's X11 WinForms the form is given the X input focus directly, so the keys sent
        /// reach it.
        /// </summary>
        [DllImport("libX11")] static extern IntPtr XOpenDisplay(IntPtr name);
        [DllImport("libX11")] static extern int XSetInputFocus(IntPtr display, IntPtr window, int revertTo, IntPtr time);
        [DllImport("libX11")] static extern int XCloseDisplay(IntPtr display);

        /// <summary>A key command, as FormEditKey saves it with "show message", presses its keys in the window that has the
        /// focus and says the confirmation. (Under Mono, SendKeys turns F-keys into letters: none here.)</summary>
        [Fact]
        public void KeyCommandPressesItsKeys()
        {
            var down = new System.Collections.Generic.List<Keys>();
            using (var sim = new Form())
            {
                var box = new TextBox();
                sim.Controls.Add(box);
                // Shift's own KeyDown is skipped, leaving only the combined Shift+A.
                box.KeyDown += (s, e) => { if (e.KeyCode != Keys.ShiftKey) down.Add(e.KeyData); };
                sim.Show();
                Application.DoEvents();
                IntPtr display = XOpenDisplay(IntPtr.Zero);
                // 2 is Xlib's RevertToParent and a zero time is CurrentTime.
                XSetInputFocus(display, sim.Handle, 2, IntPtr.Zero);
                XCloseDisplay(display);

                CommandManager.CommandDataList.Add(new CommandData("press shift a", CommandTypeEnum.Key, "Shift+A", Resources.Yes));
                CommandManager.ProcessVoiceCommand("press shift a");
                // DoEvents inside the wait lets the form's message loop deliver the keys; the
                // assertions below give the detail if none came.
                Sim.Wait(() => { Application.DoEvents(); return down.Any(); }, 3000);
            }

            Assert.Equal(new[] { (int)(Keys.Shift | Keys.A) }, down.Select(k => (int)k));
            Assert.Equal(new[] { CommandManager.GetConstant(CommandManager.KEY_COMMAND_CONFIRMATION) }, _speech.Spoken());
        }

        /// <summary>A process command, as FormEditProcess saves it, starts, closes (by the program's name) or restarts its
        /// program and says the confirmation. The program: a copy of tail named like it runs it, so that it runs until killed.</summary>
        [Theory]
        [InlineData(CommandManager.PROCESS_START, false)]
        [InlineData(CommandManager.PROCESS_CLOSE, true)]
        [InlineData(CommandManager.PROCESS_RESTART, true)]
        public void ProcessCommandStartsClosesOrRestartsItsProgram(string action, bool running)
        {
            // Eight hex digits make the name 15 characters, the length Linux keeps of a process
            // name, and the random part keeps other runs' processes out of GetProcessesByName.
            string name = "brinera" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string program = Path.Combine(TestEnvironment.Folder, name), runner = Path.Combine(TestEnvironment.Folder, "bin", name);
            Directory.CreateDirectory(Path.GetDirectoryName(runner));
            File.Copy("/usr/bin/tail", runner);
            // The kernel runs the script as "runner -fn0 program": tail follows the script file,
            // prints nothing and runs until killed, under the copy's name.
            File.WriteAllText(program, "#!" + runner + " -fn0\n");
            // Both need the execute bit: the script to be started, the copy to be its interpreter.
            Process.Start("chmod", "+x " + runner + " " + program).WaitForExit();
            int[] Running() => Process.GetProcessesByName(name).Select(p => p.Id).ToArray();
            try
            {
                int[] before = new int[0];
                if (running)
                {
                    Process.Start(program);
                    // before keeps the earlier process id, so restart must end that process and
                    // start another.
                    Assert.True(Sim.Wait(() => (before = Running()).Length == 1));
                }

                CommandManager.CommandDataList.Add(new CommandData("run " + name, CommandTypeEnum.Process, action, program));
                CommandManager.ProcessVoiceCommand("run " + name);

                // Close must leave none; start and restart exactly one, never one of the ids in
                // before.
                int after = action == CommandManager.PROCESS_CLOSE ? 0 : 1;
                Assert.True(Sim.Wait(() => Running().Length == after && !Running().Intersect(before).Any()));
                Assert.Equal(new[] { CommandManager.GetConstant(CommandManager.KEY_COMMAND_CONFIRMATION) }, _speech.Spoken());
            }
            finally
            {
                // Kills whatever is left, so a failing assertion leaves no tail running.
                foreach (int id in Running()) Process.GetProcessById(id).Kill();
            }
        }

        /// <summary>
        /// Path of the current speech input file, shared by the helpers below.
        /// </summary>
        static string _input;

        /// <summary>As FormMain starts it: a new recognizer for the saved microphone (none chosen yet) and language.</summary>
        static void StartRecognitionAsTheProgramStarts()
        {
            // The old recognizer is stopped and disposed before a new one is built for no chosen
            // microphone.
            VoiceRecognitionManager.StopRecognition();
            VoiceRecognitionManager.DisposeSpeechRecognitionEngine();
            VoiceRecognitionManager.SelectedInputAudioDeviceId = null;
            ConfigHelper.WaveInDevice = string.Empty;
            VoiceRecognitionManager.Language = ConfigHelper.VoiceLanguage;
            Assert.True(VoiceRecognitionManager.InitializeSpeechRecognitionEngine());
            // A fresh, empty input file each time, so phrases written by an earlier test are not
            // heard again.
            _input = Path.Combine(TestEnvironment.Folder, "speech-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(_input, string.Empty);
            Environment.SetEnvironmentVariable("SPEECH_INPUT", _input);
        }

        /// <summary>Says the phrases into the recognition stand-in, once it has looked at the new (empty) input.</summary>
        static void Say(params string[] phrases)
        {
            Thread.Sleep(300);
            File.AppendAllText(_input, string.Join("\n", phrases) + "\n");
        }
    }

    /// <summary>Pit box and action commands need a sim connected: a parked car in the sample's race.</summary>
    public class SimCommandTests : IClassFixture<SimCommandTests.Parked>, IDisposable
    {
        /// <summary>
        /// One parked sim for all tests of the class, so its pit log gathers the commands of every
        /// case.
        /// </summary>
        public sealed class Parked : IDisposable
        {
            public readonly Sim Sim;

            public Parked() => Sim = new Sim("parked.replay");

            public void Dispose() => Sim.Dispose();
        }

        readonly Sim _sim;
        readonly Speech _speech = new Speech();

        public SimCommandTests(Parked parked) => _sim = parked.Sim;

        public void Dispose() => _speech.Dispose();

        /// <summary>Pit box commands send theirs; a number said right after "Refuel" / "Fill fuel to" is the amount.</summary>
        [Theory]
        [InlineData("Refuel|20", "AddFuel 20", "Refuel 20")]
        [InlineData("Fill fuel to|20", "", "Fill fuel to 20")]
        [InlineData("Fill fuel to|Refuel|20", "AddFuel 20", "Refuel 20")]
        [InlineData("Refuel|change tires|20", "ChangeTires LF LR RF RR", "change tires")]
        [InlineData("20", "", "")]
        [InlineData("do not change tires", "ClearTires", "Do not change tires")]
        [InlineData("only repair", "Clear|FastRepair", "only repair.")]
        [InlineData("higher pressure", "ChangeTires LF:155 LR:153 RF:155 RR:153", "Higher pressure")] // before any stop: the car's pressures plus the step
        public void PitBoxCommandReachesTheSim(string said, string sent, string spoken)
        {
            // Only commands sent after this count are compared, since the shared log keeps earlier
            // cases' commands.
            int before = _sim.PitCommands.Length;

            foreach (var phrase in said.Split('|'))
                CommandManager.ProcessVoiceCommand(phrase);

            Assert.Equal(sent.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries), _sim.PitCommands.Skip(before));
            Assert.Equal(spoken.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries), _speech.Spoken());
        }

        /// <summary>Action commands switch automatic fuel and the new lap / lap time events (those two named in the editor).</summary>
        [Theory]
        [InlineData(CommandManager.AUTOMATIC_FUEL, true)]
        [InlineData(CommandManager.NO_AUTOMATIC_FUEL, false)]
        [InlineData(CommandManager.NEW_LAP_EVENT_ENABLED, true)]
        [InlineData(CommandManager.NEW_LAP_EVENT_DISABLED, false)]
        [InlineData(CommandManager.LAP_TIME_EVENT_ENABLED, true)]
        [InlineData(CommandManager.LAP_TIME_EVENT_DISABLED, false)]
        public void ActionCommandSwitchesItsSetting(string action, bool on)
        {
            // All three are first set to the opposite, so the assertion shows the command switched
            // its own setting.
            FuelCalcManager.AutomaticFuel = FuelCalcManager.NewLapEvent = FuelCalcManager.LapTimeEvent = !on;
            var command = CommandManager.CommandDataList.First(c => c.Type == CommandTypeEnum.Action && c.Action == action);
            // Where the default commands give no phrase, one is made from the action, e.g. "A_B"
            // gives "a b".
            if (command.Command == string.Empty) command.Command = action.ToLowerInvariant().Replace('_', ' ');

            CommandManager.ProcessVoiceCommand(command.Command);

            // EndsWith, so the NO_ action falls in the fuel case as well.
            bool setting = action.EndsWith("AUTOMATIC_FUEL") ? FuelCalcManager.AutomaticFuel
                         : action.StartsWith("NEW_LAP") ? FuelCalcManager.NewLapEvent : FuelCalcManager.LapTimeEvent;
            Assert.Equal(on, setting);
        }
    }

    /// <summary>What reaches AudioEngine: the speech stand-in writes each spoken text as a "Speech: " line to standard output.</summary>
    internal sealed class Speech : IDisposable
    {
        /// <summary>
        /// Static, so no two Speech objects use the same marker text.
        /// </summary>
        static int _markers;
        /// <summary>
        /// Kept before SetOut, so Dispose can restore it.
        /// </summary>
        readonly TextWriter _console = Console.Out;
        readonly StringWriter _output = new StringWriter();
        readonly TextWriter _writer;
        int _read;

        public Speech()
        {
            AudioEngine.VoiceRate = 10; // the fastest: the speaker stand-in plays in real time
            AudioEngine.ApplySettings();
            // TextWriter.Synchronized locks on the writer itself, so lock(_writer) in Lines keeps
            // writes from other threads out while it reads.
            _writer = TextWriter.Synchronized(_output);
            Console.SetOut(_writer);
        }

        /// <summary>The texts spoken since the last call, once at least this many are and all queued before are spoken.</summary>
        public string[] Spoken(int atLeast = 0)
        {
            Assert.True(Sim.Wait(() => Lines().Count - _read >= atLeast), string.Join(Environment.NewLine, Lines()));
            // Speech is spoken in queue order, so once the marker shows, all queued before it has
            // been spoken.
            string marker = "marker " + ++_markers;
            AudioEngine.SpeakText(marker);
            Assert.True(Sim.Wait(() => Lines().Contains(marker)), "nothing spoken");
            var lines = Lines();
            int end = lines.IndexOf(marker);
            var spoken = lines.Skip(_read).Take(end - _read).ToArray();
            // Past the marker, so the next call neither returns nor searches it.
            _read = end + 1;
            return spoken;
        }

        System.Collections.Generic.List<string> Lines()
        {
            string text;
            lock (_writer) text = _output.ToString();
            // TrimEnd('\r') allows Windows line ends; 8 is the length of "Speech: ".
            return text.Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.StartsWith("Speech: ")).Select(l => l.Substring(8)).ToList();
        }

        /// <summary>Leaves nothing queued for the next test.</summary>
        public void Dispose()
        {
            // A test that never read its speech still waits here for what it queued, so that
            // speech does not show up in the next test's output.
            if (_read == 0) Spoken();
            Console.SetOut(_console);
        }
    }

    /// <summary>The sim: a recording in Data/Commands replayed through FuelCalcManager.Start() with its events joined to
    /// CommandManager as FormMain joins them, and the sample's session info (stubs/iRacingSdkWrapper/sample) made timed.</summary>
    public sealed class Sim : IDisposable
    {
        /// <summary>
        /// The same delegate is added and removed, joining events to CommandManager as FormMain
        /// does.
        /// </summary>
        static readonly EventHandler<FuelCalcEventArgs> Join = (sender, e) => CommandManager.ProcessFuelCalcEvent(e);
        readonly ManualResetEventSlim _updated = new ManualResetEventSlim();
        /// <summary>
        /// One log per Sim, so a sim never reads the pit commands of another.
        /// </summary>
        readonly string _pitLog = Path.Combine(TestEnvironment.Folder, "pit-" + Guid.NewGuid().ToString("N") + ".log");

        public Sim(string recording)
        {
            string folder = Path.Combine(TestEnvironment.Folder, "sim");
            // The session files are written once a run: the sample's 8-lap race becomes a 700 s
            // timed one.
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
                foreach (var yaml in new[] { "session.yaml", "session-lap1.yaml", "session-lap4.yaml" })
                    File.WriteAllText(Path.Combine(folder, yaml), File.ReadAllText(Sample(yaml))
                        .Replace("SessionLaps: 8", "SessionLaps: unlimited").Replace("SessionTime: unlimited", "SessionTime: 700.0000 sec"));
            }

            // Copied beside the session files because yaml=name in a recording is read relative to
            // the recording.
            File.Copy(TestEnvironment.DataFile(Path.Combine("Commands", recording)), Path.Combine(folder, recording), true);
            English();
            // Metric units, no automatic fuel and spoken pit box messages: the settings the
            // expected texts assume.
            ConfigHelper.ImperialUnits = false;
            ConfigHelper.AutomaticFuel = false;
            ConfigHelper.PitboxMessages = true;
            Environment.SetEnvironmentVariable("IRACING_REPLAY", Path.Combine(folder, recording));
            Environment.SetEnvironmentVariable("IRACING_PITLOG", _pitLog);
            DataUpdater.ForceUpdate();
            // Handlers are joined before Start, so the first events are not missed.
            FuelCalcManager.FuelCalcEvent += Join;
            FuelCalcManager.FuelCalcEvent += Updated;
            FuelCalcManager.Start();
            // Returns once the first DataUpdated came, so the replay is connected and sending
            // data.
            Assert.True(_updated.Wait(10000), "the replay did not start");
        }

        /// <summary>The pit commands that reached the sim.</summary>
        public string[] PitCommands => File.Exists(_pitLog) ? File.ReadAllLines(_pitLog).Select(l => l.Replace("iRacing pit command: ", "")).ToArray() : new string[0];

        /// <summary>Path of a file of the iRacing stand-in's sample (stubs/iRacingSdkWrapper/sample).</summary>
        public static string Sample(string name)
        {
            var root = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(root.FullName, "stubs"))) root = root.Parent;
            return Path.Combine(root.FullName, "stubs", "iRacingSdkWrapper", "sample", name);
        }

        public static void English()
        {
            ConfigHelper.VoiceLanguage = "en-US";
            CommandManager.LoadCommands();
        }

        /// <summary>
        /// Polls every 20 ms and returns false on timeout rather than throwing, so each caller
        /// asserts or ignores it.
        /// </summary>
        public static bool Wait(Func<bool> done, int milliseconds = 15000)
        {
            var clock = Stopwatch.StartNew();
            while (!done())
            {
                if (clock.ElapsedMilliseconds > milliseconds) return false;
                Thread.Sleep(20);
            }

            return true;
        }

        void Updated(object sender, FuelCalcEventArgs e)
        {
            if (e.Event == FuelCalcEventEnum.DataUpdated) _updated.Set();
        }

        public void Dispose()
        {
            // Unjoined first, so events of the ending replay no longer reach CommandManager.
            FuelCalcManager.FuelCalcEvent -= Join;
            FuelCalcManager.FuelCalcEvent -= Updated;
            FuelCalcManager.Stop();
            Wait(() => !FuelCalcManager.iRacingConnected, 5000);
            // Cleared, so a later FuelCalcManager.Start does not find this recording.
            Environment.SetEnvironmentVariable("IRACING_REPLAY", null);
        }
    }

    /// <summary>What a first start finds: settings never set, and what an earlier version left beside the program.</summary>
    public class FirstStartTests
    {
        /// <summary>Fuel margins never set (empty, as a first start leaves them) open in the configuration with their defaults.</summary>
        [Fact]
        public void FuelMarginsNeverSetHaveTheirDefaults()
        {
            var margins = new[] { "nudLapsPercent", "nudTimePercent", "nudPitPercent", "nudLapsLiters", "nudTimeLiters", "nudPitLiters" };
            foreach (var name in new[] { "FuelMarginFinish", "FuelMarginFinishTime", "FuelMarginPitStop" })
            {
                // Empty, as a first start leaves them.
                ConfigHelper.SetValue(name, string.Empty);
                ConfigHelper.SetValue(name + "Liters", string.Empty);
            }

            // Show runs the form's Load, where the values are filled in.
            using (var config = new FormConfig())
            {
                config.Show();
                // Percentages 75, 140, 30, then liters 2, 2, 0.4, in the order of margins; the
                // private controls are read by name, so renaming one breaks this.
                Assert.Equal(new[] { 75m, 140m, 30m, 2m, 2m, 0.4m },
                             margins.Select(n => ((NumericUpDown)config.GetType().GetField(n, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(config)).Value));
            }
        }

        /// <summary>An earlier version's settings file, its app settings refused by the reader, and its Commands.json beside
        /// the program: the program starts (the sample race is spoken) and the commands move to ~/EVBENOR, made for them.</summary>
        [Fact]
        public void StartTakesOverWhatAnEarlierVersionLeft()
        {
            string folder = Path.Combine(TestEnvironment.Folder, "earlier-version"), home = Path.Combine(folder, "home");
            Directory.CreateDirectory(home);
            // The whole build output is copied, so the program runs from its own folder with its
            // own config and Commands.json.
            foreach (var file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            string config = Path.Combine(folder, "BrineRa.exe.config");
            // appSettings accepts no <set> element, so reading the section fails; the program must
            // start anyway.
            File.WriteAllText(config, File.ReadAllText(config).Replace("<configuration>",
                "<configuration>\n  <appSettings>\n    <add key=\"ImperialUnits\" value=\"True\" />\n    <set key=\"AutomaticFuel\" value=\"True\" />\n  </appSettings>"));
            File.WriteAllText(Path.Combine(folder, "Commands.json"), "[]");

            var start = new ProcessStartInfo("mono", "BrineRa.exe background") { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = folder };
            // HOME and the XDG folders point into the test folder, so ~/EVBENOR is made there and
            // the user's own home is left alone.
            start.EnvironmentVariables["HOME"] = home;
            start.EnvironmentVariables["XDG_DATA_HOME"] = Path.Combine(home, ".local", "share");
            start.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(home, ".config");
            foreach (var name in new[] { "SPEECH_INPUT", "DIRECTINPUT_STATE", "AUDIO_OUT" }) start.EnvironmentVariables.Remove(name);
            start.EnvironmentVariables["IRACING_REPLAY"] = Sim.Sample("race.replay");
            bool spoken = false;
            using (var program = Process.Start(start))
            {
                // Joined before BeginOutputReadLine, so no line is missed; |= keeps spoken true
                // once set.
                program.OutputDataReceived += (s, e) => spoken |= e.Data != null && e.Data.StartsWith("Speech: ");
                program.BeginOutputReadLine();
                try
                {
                    Assert.True(Sim.Wait(() => spoken, 30000), "the program did not start");
                }
                finally
                {
                    // The program runs until killed, so it is killed even when the assertion
                    // fails.
                    program.Kill();
                }
            }

            // home started empty, so this file exists only if the program made the folder and
            // moved the commands there.
            Assert.True(File.Exists(Path.Combine(home, "EVBENOR", "Commands.json")));
        }
    }
}
