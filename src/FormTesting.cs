/*
 * A debug window that, once a second while the sim connection is up, dumps the public members of
 * live telemetry and session objects into two list boxes, each chosen by a combo box, and appends
 * lap-total estimates for a chosen car. The constructor fills the combo boxes with one shared
 * option list and starts the timer. Each tick routes through UpdateLogForComboSelection to the
 * GetLog helpers, which clear their target list box and refill it. The Set button stores a car
 * index that the tick reads and also writes into the shared session singleton. The other buttons
 * pause the timer, toggle ERS logging, and write session info or generated telemetry code to
 * files.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using BrineRa.Simulator;
using BrineRa.Managers;
using static BrineRa.Simulator.AverageTimeLapCalculator;
using System.IO;
using System.Reflection;

namespace BrineRa
{
    public partial class FormTesting : Form
    {
        private IContainer components;
        private ListBox listBoxSessionInfo;
        private ListBox listBoxiRacing;
        private Button buttonPause;
        private TextBox textBoxFilter;
        private ComboBox comboBoxSettings;
        private ComboBox comboBoxSessionInfo;
        private ListBox listBoxExtraInfo;
        private TextBox textBoxDriverCarIdx;
        private ListBox listBoxProjections;
        private Button buttonSetCarIdx;
        private ComboBox comboBoxEstimations;
        private Button buttonWriteFile;
        private Button buttonSaveERSLog;
        private Button buttonWriteiRacingYAMLClass;

        /// <summary>
        /// With only System.Windows.Forms imported, this is the WinForms timer, so Tick runs on the
        /// UI thread and may touch the controls directly.
        /// </summary>
        private Timer timerTesting = new Timer();

        /// <summary>
        /// Starts at 0, so a first estimate of 0 laps is never appended to the projections list.
        /// </summary>
        private int lastLapEstimate;

        public FormTesting()
        {
            InitializeComponent();
            timerTesting.Interval = 1000;
            timerTesting.Tick += TimerEstimations_Tick;
            timerTesting.Start();

            AddComboOptions(comboBoxSettings);
            AddComboOptions(comboBoxSessionInfo);
            AddComboOptions(comboBoxEstimations);

            // Runs only once, at construction; if no session exists yet, the list stays empty for
            // the life of the form.
            UpdateIRacingPropertyLog();
            buttonSaveERSLog.Text = StringManager.SAVE_ERS + FuelCalcManager.SaveERSLog;
        }

        /// <summary>
        /// The added strings must match the case labels in UpdateLogForComboSelection exactly,
        /// since the switch compares display text. Setting SelectedIndex to 0 keeps SelectedItem
        /// non-null, so the ToString call in the switch cannot fail on an empty selection.
        /// </summary>
        private void AddComboOptions(ComboBox comboBox)
        {
            comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox.Items.Add(StringManager.RUNTIME);
            comboBox.Items.Add(StringManager.SESSIONINFO);
            comboBox.Items.Add(StringManager.SESSION);

            comboBox.Items.Add(StringManager.USER);
            comboBox.Items.Add(StringManager.USERLAPS);
            comboBox.Items.Add(StringManager.USERCURRENT);
            comboBox.Items.Add(StringManager.USERCALCULATION);
            comboBox.Items.Add(StringManager.LEADER);
            comboBox.Items.Add(StringManager.LEADERLAPS);
            comboBox.Items.Add(StringManager.LEADERCURRENT);
            comboBox.Items.Add(StringManager.LEADERCALCULATION);

            comboBox.Items.Add(StringManager.SELECTEDDRIVER);

            comboBox.SelectedIndex = 0;
        }

        /// <summary>
        /// When disconnected, the tick returns early and every list keeps its last contents.
        /// </summary>
        private void TimerEstimations_Tick(object sender, EventArgs e)
        {
            if(!FuelCalcManager.iRacingConnected)
            {
                return;
            }

            UpdateLogForComboSelection(comboBoxSettings, listBoxSessionInfo);
            UpdateLogForComboSelection(comboBoxSessionInfo, listBoxiRacing);

            // -1 means no valid car index has been set.
            if (selectedDriverCarIdx != -1 && EvbenorSessionInfo.Instance.CurrentSession != null)
            {
                EstimationsData selectedDriverEstimation = EvbenorSessionInfo.Instance.CurrentSession.GetEstimationsForDriver(selectedDriverCarIdx);

                // A line is added only when the estimate changes. For estimates 30, 30, 31 on
                // three ticks, lines are added for 30 and 31 only.
                if(selectedDriverEstimation.EstimatedLapsTotal == lastLapEstimate)
                {
                    return;
                }

                lastLapEstimate = selectedDriverEstimation.EstimatedLapsTotal;

                // If User is null, the null-conditional yields null, which concatenates as an
                // empty string, so the line starts with " : ".
                listBoxProjections.Items.Add((EvbenorSessionInfo.Instance.CurrentSession.User?.CurrentLap) +" : " + selectedDriverEstimation.ToString());
            }
        }
        /// <summary>
        /// The list is cleared before the null check, so a null lap list leaves it empty rather
        /// than stale.
        /// </summary>
        public void GetLogForCalculationLaps(List<LapContainer> laps, ListBox listBox)
        {
            lock (this)
            {
                listBox.Items.Clear();
                if (laps == null) return;

                foreach (LapContainer lap in laps)
                {
                    listBox.Items.Add(lap);
                }
            }
        }

        /// <summary>
        /// Expects a non-null log, since foreach over null throws.
        /// </summary>
        public void GetLogForSessionInfoLog(List<string> log, ListBox listBox)
        {
            lock(this)
            {
                listBox.Items.Clear();

                foreach (string line in log)
                {
                    listBox.Items.Add(line);
                }
            }
        }

        /// <summary>
        /// A null driver returns before any clearing, so the list keeps whatever it showed before.
        /// Otherwise the list always ends up cleared and refilled with one item per lap, or left
        /// empty when there are no laps.
        /// </summary>
        public void GetLogForDriverLaps(DriverResult driver, ListBox listBox)
        {
            if(driver == null)
            {
                return;
            }

            string lastCarIdx = "";
            if(listBox.Tag != null)
            {
                lastCarIdx = listBox.Tag.ToString();
            }

            string currentCarIdx = driver.CarIdx.ToString();

            if(lastCarIdx != currentCarIdx)
            {
                listBox.Items.Clear();
            }

            if(driver == null || driver.Laps.Count() == 0)
            {
                listBox.Items.Clear();
                return;
            }

            listBox.Items.Clear();

            foreach(Lap lap in driver.Laps)
            {
                listBox.Items.Add(lap);
            }
        }

        /// <summary>
        /// Clears first, so a missing driver or current lap shows an empty list; otherwise it shows
        /// a property dump of the current lap.
        /// </summary>
        public void GetLogForDriverCurrentLap(DriverResult driver, ListBox listBox)
        {
            listBox.Items.Clear();

            if(driver == null || driver.CurrentLap == null)
            {
                listBox.Items.Clear();
                return;
            }

            GetLogFor(driver.CurrentLap, listBox);
        }

        /// <summary>
        /// The list is cleared, then gets a timestamp header line. It then gets one "Name: Value"
        /// line per public field (useFields) or public instance property, sorted by name. The
        /// filter is an ordinal, case-sensitive substring match on the name: "Fuel" keeps
        /// "FuelLevel" but drops "fuelUse".
        /// </summary>
        public void GetLogFor(object target, ListBox listBox, bool useFields = false)
        {
            listBox.Items.Clear();
            if (target == null)
            {
                return;
            }

            listBox.Items.Add("[[[ SET: " + DateTime.Now.ToLongTimeString());
            IEnumerable<NamedValue<string, object>> fields = null;
            if (useFields)
            {
                // The query is lazy, so values are read when the foreach runs, after the filter
                // has been chained on. GetFields() with no flags returns public static as well as
                // instance fields.
                fields = target.GetType().GetFields().OrderBy(f => f.Name).Select(f => new NamedValue<string, object>(f.Name, f.GetValue(target)));

                if (!string.IsNullOrEmpty(textBoxFilter.Text))
                {
                    fields = fields.Where(f => f.Name.Contains(textBoxFilter.Text));
                }

                foreach (NamedValue<string, object> item in fields)
                {
                    listBox.Items.Add(item.Name + ": " + item.Value);
                }
                return;
            }
            // Getters run during enumeration, so any exception thrown by a property getter
            // propagates out of this method.
            IEnumerable<NamedValue<string, object>> properties = from p in target.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public)
                                                            orderby p.Name
                                                            select new NamedValue<string, object>(p.Name, p.GetValue(target, null));

            if (!string.IsNullOrEmpty(textBoxFilter.Text))
            {
                properties = properties.Where((c) => c.Name.Contains(textBoxFilter.Text));
            }

            foreach (NamedValue<string, object> property in properties)
            {
                listBox.Items.Add(property.Name + ": " + property.Value);
            }
        }

        /// <summary>
        /// Text that matches no case leaves the list untouched. A null CurrentSession flows through
        /// the null-conditionals as null, which the helpers render as an empty list.
        /// </summary>
        private void UpdateLogForComboSelection(ComboBox comboBox, ListBox listBox)
        {
            switch (comboBox.SelectedItem.ToString())
            {
                case StringManager.RUNTIME:
                    // Runtime telemetry is dumped by fields rather than properties, via the true
                    // flag.
                    GetLogFor(FuelCalcManager.iRacingData, listBox, true);
                    break;

                case StringManager.SESSIONINFO:
                    GetLogFor(EvbenorSessionInfo.Instance, listBox);
                    break;

                case StringManager.SESSION:
                    GetLogFor(EvbenorSessionInfo.Instance.CurrentSession, listBox);
                    break;

                case StringManager.USER:
                    GetLogFor(EvbenorSessionInfo.Instance.CurrentSession?.User, listBox);
                    break;

                case StringManager.USERLAPS:
                    GetLogForDriverLaps(EvbenorSessionInfo.Instance.CurrentSession?.User, listBox);
                    break;

                case StringManager.USERCURRENT:
                    GetLogForDriverCurrentLap(EvbenorSessionInfo.Instance.CurrentSession?.User, listBox);
                    break;

                case StringManager.USERCALCULATION:
                    GetLogForCalculationLaps(EvbenorSessionInfo.Instance.CurrentSession?.UserCalculationLaps, listBox);
                    break;

                case StringManager.LEADER:
                    GetLogFor(EvbenorSessionInfo.Instance.CurrentSession?.Leader, listBox);
                    break;

                case StringManager.LEADERLAPS:
                    GetLogForDriverLaps(EvbenorSessionInfo.Instance.CurrentSession?.Leader, listBox);
                    break;

                case StringManager.LEADERCURRENT:
                    GetLogForDriverCurrentLap(EvbenorSessionInfo.Instance.CurrentSession?.Leader, listBox);
                    break;

                case StringManager.LEADERCALCULATION:
                    GetLogForCalculationLaps(EvbenorSessionInfo.Instance.CurrentSession?.LeaderCalculationLaps, listBox);
                    break;

                case StringManager.SELECTEDDRIVER:
                    // This option shows the session info singleton's text log, one line per entry,
                    // not data for the car set with the Set button.
                    GetLogForSessionInfoLog(EvbenorSessionInfo.Instance.GetLog(), listBox);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Stopping here prevents further ticks from touching controls after the form has started
        /// closing.
        /// </summary>
        private void FormTesting_FormClosing(object sender, FormClosingEventArgs e)
        {
            timerTesting.Stop();
        }

        /// <summary>
        /// Toggling Enabled pauses or resumes the ticks; the lists keep their last contents while
        /// paused.
        /// </summary>
        private void buttonPause_Click(object sender, EventArgs e)
        {
            timerTesting.Enabled = !timerTesting.Enabled;
        }

        private void UpdateIRacingPropertyLog()
        {
            listBoxExtraInfo.Items.Clear();

            if(EvbenorSessionInfo.Instance.CurrentSession == null)
            {
                return;
            }

            // Drivers are listed sorted by UserName.
            foreach(DriverResult driver in EvbenorSessionInfo.Instance.CurrentSession.Results.OrderBy(c => c.UserName))
            {
                listBoxExtraInfo.Items.Add(driver.ToString());
            }
        }

        /// <summary>
        /// On a successful parse, the index is written to the form, the singleton's two index
        /// properties and the current session. User is then looked up by CarIdx and becomes null if
        /// no result matches. A failed parse only resets the form's index to -1, which stops
        /// projections but leaves the singleton values unchanged.
        /// </summary>
        private void SetDriverCarIdx(object sender, EventArgs e)
        {
            int driverCarIdx;
            if(int.TryParse(textBoxDriverCarIdx.Text, out driverCarIdx))
            {
                selectedDriverCarIdx = driverCarIdx;
                EvbenorSessionInfo.Instance.UserCarIdx = driverCarIdx;
                EvbenorSessionInfo.Instance.TestUserCarIdx = driverCarIdx;

                if(EvbenorSessionInfo.Instance.CurrentSession != null)
                {
                    EvbenorSessionInfo.Instance.CurrentSession.UserCarIdx = driverCarIdx;
                }

                if(EvbenorSessionInfo.Instance.CurrentSession != null)
                {
                    EvbenorSessionInfo.Instance.CurrentSession.User = EvbenorSessionInfo.Instance.CurrentSession.Results.FirstOrDefault(c => c.CarIdx == selectedDriverCarIdx);
                }
            }
            else
            {
                selectedDriverCarIdx = -1;
            }
        }

        /// <summary>
        /// -1 is the sentinel for no car selected, checked by the tick before requesting estimates.
        /// </summary>
        int selectedDriverCarIdx = -1;

        private void comboBoxSettings_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        private void listBoxiRacing_SelectedIndexChanged(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// The relative file name, built from the singleton Id and the session type, resolves
        /// against the current working directory. The button text reports the bool returned by
        /// WriteSessionInfo.
        /// </summary>
        private void buttonWriteFile_Click(object sender, EventArgs e)
        {
            if (EvbenorSessionInfo.Instance.CurrentSession == null)
            {
                return;
            }

            if(FuelCalcManager.WriteSessionInfo("Output" + EvbenorSessionInfo.Instance.Id +"-"+ EvbenorSessionInfo.Instance.CurrentSession.Type + ".txt"))
            {
                buttonWriteFile.Text = "Save OK";
            }
            else
            {
                buttonWriteFile.Text = "Save FAIL";
            }
        }
        /// <summary>
        /// The label is the prefix followed by bool.ToString, so it ends in "True" or "False".
        /// </summary>
        private void buttonSaveERSLog_Click(object sender, EventArgs e)
        {
            FuelCalcManager.SaveERSLog = !FuelCalcManager.SaveERSLog;
            buttonSaveERSLog.Text = StringManager.SAVE_ERS + FuelCalcManager.SaveERSLog;
        }

        /// <summary>
        /// Overwrites the file in the working directory. If the write throws, the exception
        /// propagates and the message box is never shown.
        /// </summary>
        private void buttonWriteiRacingYAMLClass_Click(object sender, EventArgs e)
        {
            File.WriteAllText("iRacingtelemetry.cs", FuelCalcManager.iRacing.Sdk.GetTelemetryInfoClassCode());
            MessageBox.Show("Save OK");
        }

        /// <summary>
        /// Disposes the designer container when disposing from code, then lets the base Form
        /// release its handle and child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates, positions and sizes the controls and wires their Click, SelectedIndexChanged
        /// and FormClosing handlers. It must run before the constructor touches any control;
        /// AddComboOptions later sets the same DropDownList style again.
        /// </summary>
        private void InitializeComponent()
        {
            listBoxSessionInfo = new System.Windows.Forms.ListBox();
            listBoxiRacing = new System.Windows.Forms.ListBox();
            buttonPause = new System.Windows.Forms.Button();
            textBoxFilter = new System.Windows.Forms.TextBox();
            comboBoxSettings = new System.Windows.Forms.ComboBox();
            comboBoxSessionInfo = new System.Windows.Forms.ComboBox();
            listBoxProjections = new System.Windows.Forms.ListBox();
            textBoxDriverCarIdx = new System.Windows.Forms.TextBox();
            listBoxExtraInfo = new System.Windows.Forms.ListBox();
            buttonSetCarIdx = new System.Windows.Forms.Button();
            comboBoxEstimations = new System.Windows.Forms.ComboBox();
            buttonWriteFile = new System.Windows.Forms.Button();
            buttonSaveERSLog = new System.Windows.Forms.Button();
            buttonWriteiRacingYAMLClass = new System.Windows.Forms.Button();
            SuspendLayout();
            // 
            // listBoxSessionInfo
            // 
            listBoxSessionInfo.FormattingEnabled = true;
            listBoxSessionInfo.HorizontalScrollbar = true;
            listBoxSessionInfo.ItemHeight = 16;
            listBoxSessionInfo.Location = new System.Drawing.Point(22, 69);
            listBoxSessionInfo.Name = "listBoxSessionInfo";
            listBoxSessionInfo.Size = new System.Drawing.Size(451, 900);
            listBoxSessionInfo.TabIndex = 0;
            // 
            // listBoxiRacing
            // 
            listBoxiRacing.FormattingEnabled = true;
            listBoxiRacing.ItemHeight = 16;
            listBoxiRacing.Location = new System.Drawing.Point(479, 69);
            listBoxiRacing.Name = "listBoxiRacing";
            listBoxiRacing.Size = new System.Drawing.Size(386, 900);
            listBoxiRacing.TabIndex = 1;
            listBoxiRacing.SelectedIndexChanged += new System.EventHandler(listBoxiRacing_SelectedIndexChanged);
            // 
            // buttonPause
            // 
            buttonPause.Location = new System.Drawing.Point(585, 8);
            buttonPause.Name = "buttonPause";
            buttonPause.Size = new System.Drawing.Size(75, 23);
            buttonPause.TabIndex = 2;
            buttonPause.Text = "Pause";
            buttonPause.UseVisualStyleBackColor = true;
            buttonPause.Click += new System.EventHandler(buttonPause_Click);
            // 
            // textBoxFilter
            // 
            textBoxFilter.Location = new System.Drawing.Point(479, 8);
            textBoxFilter.Name = "textBoxFilter";
            textBoxFilter.Size = new System.Drawing.Size(100, 22);
            textBoxFilter.TabIndex = 3;
            // 
            // comboBoxSettings
            // 
            comboBoxSettings.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            comboBoxSettings.FormattingEnabled = true;
            comboBoxSettings.Location = new System.Drawing.Point(22, 38);
            comboBoxSettings.Name = "comboBoxSettings";
            comboBoxSettings.Size = new System.Drawing.Size(386, 24);
            comboBoxSettings.TabIndex = 4;
            comboBoxSettings.SelectedIndexChanged += new System.EventHandler(comboBoxSettings_SelectedIndexChanged);
            // 
            // comboBoxSessionInfo
            // 
            comboBoxSessionInfo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            comboBoxSessionInfo.FormattingEnabled = true;
            comboBoxSessionInfo.Location = new System.Drawing.Point(479, 39);
            comboBoxSessionInfo.Name = "comboBoxSessionInfo";
            comboBoxSessionInfo.Size = new System.Drawing.Size(386, 24);
            comboBoxSessionInfo.TabIndex = 5;
            // 
            // listBoxProjections
            // 
            listBoxProjections.FormattingEnabled = true;
            listBoxProjections.ItemHeight = 16;
            listBoxProjections.Location = new System.Drawing.Point(871, 101);
            listBoxProjections.Name = "listBoxProjections";
            listBoxProjections.Size = new System.Drawing.Size(492, 372);
            listBoxProjections.TabIndex = 6;
            // 
            // textBoxDriverCarIdx
            // 
            textBoxDriverCarIdx.Location = new System.Drawing.Point(871, 39);
            textBoxDriverCarIdx.Name = "textBoxDriverCarIdx";
            textBoxDriverCarIdx.Size = new System.Drawing.Size(100, 22);
            textBoxDriverCarIdx.TabIndex = 7;
            // 
            // listBoxExtraInfo
            // 
            listBoxExtraInfo.FormattingEnabled = true;
            listBoxExtraInfo.ItemHeight = 16;
            listBoxExtraInfo.Location = new System.Drawing.Point(871, 479);
            listBoxExtraInfo.Name = "listBoxExtraInfo";
            listBoxExtraInfo.Size = new System.Drawing.Size(359, 372);
            listBoxExtraInfo.TabIndex = 8;
            // 
            // buttonSetCarIdx
            // 
            buttonSetCarIdx.Location = new System.Drawing.Point(977, 40);
            buttonSetCarIdx.Name = "buttonSetCarIdx";
            buttonSetCarIdx.Size = new System.Drawing.Size(75, 23);
            buttonSetCarIdx.TabIndex = 9;
            buttonSetCarIdx.Text = "Set";
            buttonSetCarIdx.UseVisualStyleBackColor = true;
            buttonSetCarIdx.Click += new System.EventHandler(SetDriverCarIdx);
            // 
            // comboBoxEstimations
            // 
            comboBoxEstimations.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            comboBoxEstimations.FormattingEnabled = true;
            comboBoxEstimations.Location = new System.Drawing.Point(871, 71);
            comboBoxEstimations.Name = "comboBoxEstimations";
            comboBoxEstimations.Size = new System.Drawing.Size(386, 24);
            comboBoxEstimations.TabIndex = 10;
            // 
            // buttonWriteFile
            // 
            buttonWriteFile.Location = new System.Drawing.Point(22, 7);
            buttonWriteFile.Name = "buttonWriteFile";
            buttonWriteFile.Size = new System.Drawing.Size(144, 23);
            buttonWriteFile.TabIndex = 11;
            buttonWriteFile.Text = "Save Session Info";
            buttonWriteFile.UseVisualStyleBackColor = true;
            buttonWriteFile.Click += new System.EventHandler(buttonWriteFile_Click);
            // 
            // buttonSaveERSLog
            // 
            buttonSaveERSLog.Location = new System.Drawing.Point(182, 7);
            buttonSaveERSLog.Name = "buttonSaveERSLog";
            buttonSaveERSLog.Size = new System.Drawing.Size(144, 23);
            buttonSaveERSLog.TabIndex = 12;
            buttonSaveERSLog.Text = "Save ERS";
            buttonSaveERSLog.UseVisualStyleBackColor = true;
            buttonSaveERSLog.Click += new System.EventHandler(buttonSaveERSLog_Click);
            // 
            // buttonWriteiRacingYAMLClass
            // 
            buttonWriteiRacingYAMLClass.Location = new System.Drawing.Point(332, 7);
            buttonWriteiRacingYAMLClass.Name = "buttonWriteiRacingYAMLClass";
            buttonWriteiRacingYAMLClass.Size = new System.Drawing.Size(123, 23);
            buttonWriteiRacingYAMLClass.TabIndex = 13;
            buttonWriteiRacingYAMLClass.Text = "Save YAML";
            buttonWriteiRacingYAMLClass.UseVisualStyleBackColor = true;
            buttonWriteiRacingYAMLClass.Click += new System.EventHandler(buttonWriteiRacingYAMLClass_Click);
            // 
            // FormTesting
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(1375, 979);
            Controls.Add(buttonWriteiRacingYAMLClass);
            Controls.Add(buttonSaveERSLog);
            Controls.Add(buttonWriteFile);
            Controls.Add(comboBoxEstimations);
            Controls.Add(buttonSetCarIdx);
            Controls.Add(listBoxExtraInfo);
            Controls.Add(textBoxDriverCarIdx);
            Controls.Add(listBoxProjections);
            Controls.Add(comboBoxSessionInfo);
            Controls.Add(comboBoxSettings);
            Controls.Add(textBoxFilter);
            Controls.Add(buttonPause);
            Controls.Add(listBoxiRacing);
            Controls.Add(listBoxSessionInfo);
            Name = "FormTesting";
            Text = "FormTesting";
            FormClosing += new System.Windows.Forms.FormClosingEventHandler(FormTesting_FormClosing);
            ResumeLayout(false);
            PerformLayout();

        }
    }
}
