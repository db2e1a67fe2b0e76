using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BrineRa.Commands;
using BrineRa.Helpers;
using BrineRa.Managers;
using Xunit;

namespace BrineRa.Tests
{
    /// <summary>The commands editor, the commands view, the audio devices and the registration through the dialogs' own code, as FormConfig opens them: buttons are clicked, the
    /// modal dialogs they open are filled in by a timer of the test's thread, which also closes the message boxes.</summary>
    public class DialogTests
    {
        /// <summary>The editor adds a command only under a new name (whatever its case) and refuses an empty one,
        /// keeping the dialog open (a pit box command's too); a refused rename leaves the command as it was; a key command
        /// gets the keys pressed, with all their modifiers.</summary>
        [Theory]
        [InlineData("button_add", null, "gap", 0)]
        [InlineData("button_add", null, "TIME", 1)]
        [InlineData("button_add", null, "", 1)]
        [InlineData("button_edit", "average", "finish", 1)]
        [InlineData("button_addkey", null, "black box", 0)]
        [InlineData("button_addkey", null, "pit limiter", 0, Keys.Control | Keys.Alt | Keys.F3, "Alt+Ctrl+F3")]
        [InlineData("button_edit", "only repair", "", 1)]
        public void EditorKeepsCommandNamesFilledAndUnique(string button, string selected, string name, int refusals, Keys keys = Keys.Control | Keys.F3, string keysShown = "Ctrl+F3")
        {
            // Disposing the editor at the end of each case means every case starts from a freshly
            // built command list.
            using (var editor = new FormEditor())
            {
                editor.Show();
                var list = Find<ListView>(editor, "lv_commands");
                // The names are sorted so that the final comparison ignores the order of the list.
                var before = Names(list);
                // A rename works on the selected row, so it has to be selected before button_edit
                // is clicked.
                if (selected != null) list.Items.Cast<ListViewItem>().Single(i => i.Text == selected).Selected = true;
                bool stayedOpen = false;

                // This is typed as Form because the clicked button can open any of three editors,
                // and the handler tells them apart.
                int boxes = Drive<Form>(() => Find<Button>(editor, button).PerformClick(), (dialog, shown) =>
                {
                    // Any other form, such as the editor itself, is left alone.
                    if (!(dialog is FormEditMessage || dialog is FormEditKey || dialog is FormEditPitBox)) return;
                    // A call with shown > 0 means a message box came and went while this dialog
                    // stayed visible. It is cancelled so that the modal call, and the test, can
                    // return.
                    if (shown > 0) { stayedOpen = true; Find<Button>(dialog, "btnCancel").PerformClick(); return; }
                    // The pit box dialog calls its name field txtCommand, and the others call it
                    // tbBinding.
                    Find<TextBox>(dialog, dialog is FormEditPitBox ? "txtCommand" : "tbBinding").Text = name;
                    // OnKeyDown is protected, so it is reached through reflection. The Keys value
                    // carries its modifiers, so one call delivers a whole combination.
                    if (dialog is FormEditKey)
                        typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Find<TextBox>(dialog, "tbActions"), new object[] { new KeyEventArgs(keys) });
                    // The pit box dialog confirms with btnOK, and the others with btnSave.
                    Find<Button>(dialog, dialog is FormEditPitBox ? "btnOK" : "btnSave").PerformClick();
                });

                // Each refusal shows exactly one message box.
                Assert.Equal(refusals, boxes);
                // A refused duplicate still closes the dialog after its message. Only an empty
                // name keeps it open.
                Assert.Equal(name == "", stayedOpen);
                // An accepted add puts exactly one name into the list, and a refusal leaves the
                // list as it was.
                Assert.Equal(refusals == 0 ? before.Concat(new[] { name }).OrderBy(n => n) : before, Names(list));
                // Column 3 holds the keys as shown, with Alt listed before Ctrl whatever order
                // they were pressed in.
                if (button == "button_addkey")
                    Assert.Equal(keysShown, list.Items.Cast<ListViewItem>().Single(i => i.Text == name).SubItems[3].Text);
            }
        }

        /// <summary>A device button bound to a new message is refused, by that message's name, for the next one.</summary>
        [Fact]
        public void ButtonOfANewMessageIsRefusedForTheNext()
        {
            // The previous value is kept so the finally block can restore it.
            string state = Path.Combine(TestEnvironment.Folder, "editor-directinput.txt"), was = Environment.GetEnvironmentVariable("DIRECTINPUT_STATE");
            Environment.SetEnvironmentVariable("DIRECTINPUT_STATE", state);
            Action<string> hold = pressed => // the file replaced whole: the stand-in reads it at any time
            {
                // The file is written beside the target first, so that a reader only ever sees a
                // complete file.
                File.WriteAllText(state + ".new", "driving 0f5c8a10-1d5e-11ee-8001-444553540000 Stand-in Wheel | " + pressed + "\n");
                // File.Replace needs an existing destination, so the first write is moved into
                // place instead.
                if (File.Exists(state)) File.Replace(state + ".new", state, null);
                else File.Move(state + ".new", state);
            };
            try
            {
                using (var editor = new FormEditor())
                {
                    editor.Show();
                    foreach (var name in new[] { "gap", "lap" })
                    {
                        // Nothing is held when the dialog opens, so the later "9" reads as a new
                        // press.
                        hold("");
                        int boxes = Drive<FormEditMessage>(() => Find<Button>(editor, "button_add").PerformClick(), (dialog, shown) =>
                        {
                            if (shown > 0) return;
                            Find<TextBox>(dialog, "tbBinding").Text = name;
                            // The press has to come from another thread, because btnSave is
                            // clicked right after btDevice on this thread.
                            new System.Threading.Thread(() => { System.Threading.Thread.Sleep(2000); hold("9"); }).Start(); // once the capture has noted what is held
                            Find<Button>(dialog, "btDevice").PerformClick();
                            Find<Button>(dialog, "btnSave").PerformClick();
                        });

                        var row = Find<ListView>(editor, "lv_commands").Items.Cast<ListViewItem>().Single(i => i.Text == name);
                        // The second message gets one refusal, because button 9 is already bound
                        // to "gap".
                        Assert.Equal(name == "gap" ? 0 : 1, boxes);
                        // The refused button leaves the binding column of "lap" empty.
                        Assert.Equal(name == "gap" ? "Stand-in Wheel: Button 9" : "", row.SubItems[1].Text);
                    }
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("DIRECTINPUT_STATE", was);
            }
        }

        /// <summary>The view lists the commands in use, a key command with its keys, the others with their message.</summary>
        [Fact]
        public void ViewShowsKeysForKeyCommandsAndMessagesForTheOthers()
        {
            // Loading the commands makes the defaults, such as "time", appear in the view.
            CommandManager.LoadCommands();
            var key = new CommandData("black box", CommandTypeEnum.Key, "Ctrl+F3", "Yes");
            // The command goes into the shared list, and the finally block removes it so other
            // tests never see it.
            CommandManager.CommandDataList.Add(key);
            try
            {
                using (var view = new FormViewCommands())
                {
                    // Each row is joined with '|' so that it can be checked as one string.
                    var rows = Find<ListView>(view, "ListView").Items.Cast<ListViewItem>().Select(i => string.Join("|", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text))).ToList();
                    Assert.Contains("black box|Key|Ctrl+F3", rows);
                    Assert.Contains("time|Message|It's $LocalTime$", rows);
                }
            }
            finally
            {
                CommandManager.CommandDataList.Remove(key);
            }
        }

        /// <summary>The dialog shows the choices FormConfig gives it and OK hands back those made: no device (the
        /// default one) or the chosen one, the voice and the rate.</summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AudioDialogShowsAndHandsBackTheChoices(bool specific)
        {
            // This needs at least one output device and three installed voices, otherwise First or
            // ElementAt throws.
            string device = AudioEngine.DirectSoundOutDevices.First().Id;
            string voice = AudioEngine.VoiceInfos.ElementAt(2).Name;
            using (var dialog = new FormWaveOutDevices { SelectedDeviceGuid = specific ? device : "", VoiceNameSelected = voice, RateSelected = 3, VolumeSelected = 80, MinDb = -30 })
            {
                VoiceRecognitionManager.Language = ConfigHelper.VoiceLanguage;
                VoiceRecognitionManager.InitializeSpeechRecognitionEngine();
                dialog.Show();
                Assert.Equal(specific, Find<RadioButton>(dialog, "rbnSpecific").Checked);
                Assert.Equal(voice, Find<ComboBox>(dialog, "cmbVoices").SelectedItem.ToString());
                // The device choice is flipped, so OK has to hand back the opposite of what came
                // in.
                Find<RadioButton>(dialog, specific ? "rbnNone" : "rbnSpecific").Checked = true;
                Find<TrackBar>(dialog, "trkRate").Value = -2;

                Find<Button>(dialog, "btnOk").PerformClick();

                // "No device" is handed back as an empty string, not null.
                Assert.Equal(specific ? "" : device, dialog.SelectedDeviceGuid);
                Assert.Equal(voice, dialog.VoiceNameSelected);
                Assert.Equal(-2, dialog.RateSelected);
                dialog.Close();
            }
        }

        /// <summary>The licence check stays in force: an empty or non-numeric ID and any key (old or new scheme) are
        /// refused with a message, the dialog stays open and nothing is registered.</summary>
        [Theory]
        [InlineData("", "")]
        [InlineData("abc", "AAAAA-BBBBB")]
        [InlineData("207726", "AAAAA-BBBBB")]
        [InlineData("412345", "AAAAA-BBBBB")]
        public void RegistrationRefusesAnyKey(string id, string key)
        {
            using (var register = new FormRegister())
            {
                register.Show();
                Find<TextBox>(register, "textBoxIrID").Text = id;
                Find<TextBox>(register, "textBoxRegisterKey").Text = key;

                // There is no act here: the timer only closes the message box.
                int boxes = Drive<FormRegister>(() => Find<Button>(register, "buttonOK").PerformClick(), null);

                Assert.Equal(1, boxes);
                Assert.True(register.Visible);
                // The ID staying at 0 shows that nothing was saved.
                Assert.Equal(0, ConfigHelper.IRacingID);
                Assert.False(RegisterHelper.CheckRegister());
            }
        }

        /// <summary>
        /// Single throws on a missing or duplicated name, so a renamed control fails the test.
        /// </summary>
        internal static T Find<T>(Control root, string name) where T : Control => (T)root.Controls.Find(name, true).Single();

        /// <summary>
        /// The names come from each item's CommandData in Tag, not from the item text.
        /// </summary>
        private static List<string> Names(ListView list) => list.Items.Cast<ListViewItem>().Select(i => ((CommandData)i.Tag).Command).OrderBy(n => n).ToList();

        /// <summary>Runs start while a timer closes each message box and hands each dialog of type T to act, again after
        /// each message box (with the number shown so far); returns how many message boxes were shown.</summary>
        internal static int Drive<T>(Action start, Action<T, int> act) where T : Form
        {
            // A set counts each box once, even if it is still visible on later ticks.
            var boxes = new HashSet<Form>();
            // The key pairs a dialog with the box count, so act runs once per dialog for each
            // message box shown so far.
            var acted = new HashSet<Tuple<Form, int>>();
            // This Forms timer ticks on the test's thread and keeps ticking inside the modal loops
            // that start() enters.
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    // The snapshot is needed because closing forms changes OpenForms while it is
                    // being walked.
                    foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToArray())
                    {
                        // Setting DialogResult ends the box's modal loop.
                        if (form.GetType().Name == "MessageBoxForm") { if (boxes.Add(form)) form.DialogResult = DialogResult.OK; }
                        else if (form is T dialog && act != null && acted.Add(Tuple.Create(form, boxes.Count)))
                        {
                            int shown = boxes.Count;
                            // BeginInvoke lets the tick return before act's clicks open nested
                            // modal loops. The value of shown is fixed when the call is queued.
                            form.BeginInvoke((Action)(() => act(dialog, shown)));
                        }
                    }
                };
                // The timer is started before start(), because start() blocks in a modal dialog
                // until every dialog is closed.
                timer.Start();
                start();
            }

            return boxes.Count;
        }
    }
}
