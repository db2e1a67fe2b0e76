namespace BrineRa
{
    partial class FormMain
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblTrackTemp = new System.Windows.Forms.Label();
            this.label23 = new System.Windows.Forms.Label();
            this.chk24h = new System.Windows.Forms.CheckBox();
            this.labelInputDevice = new System.Windows.Forms.Label();
            this.volumeMeter1 = new BrineRa.Controls.VolumeMeter();
            this.lblDriver = new System.Windows.Forms.Label();
            this.label22 = new System.Windows.Forms.Label();
            this.labelDeviceName = new System.Windows.Forms.Label();
            this.label20 = new System.Windows.Forms.Label();
            this.chkAlarm = new System.Windows.Forms.CheckBox();
            this.dtpAlarm = new System.Windows.Forms.DateTimePicker();
            this.label14 = new System.Windows.Forms.Label();
            this.lblVoiceRecognition = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.lblLocalHour = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.lblSessionTimeRemain = new System.Windows.Forms.Label();
            this.lblSessionTime = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lblSof = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.lblSession = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this.ddcSessionLaps = new BrineRa.Controls.DigitalDisplayControl();
            this.label8 = new System.Windows.Forms.Label();
            this.panelLoading = new System.Windows.Forms.Panel();
            this.pctbJoystick = new System.Windows.Forms.PictureBox();
            this.label19 = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.pctbIRacing = new System.Windows.Forms.PictureBox();
            this.pctbVoiceRecognition = new System.Windows.Forms.PictureBox();
            this.label16 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.panel4 = new System.Windows.Forms.Panel();
            this.ddcStintLaps = new BrineRa.Controls.DigitalDisplayControl();
            this.label9 = new System.Windows.Forms.Label();
            this.panel5 = new System.Windows.Forms.Panel();
            this.ddcEstimatedLaps = new BrineRa.Controls.DigitalDisplayControl();
            this.label10 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label7 = new System.Windows.Forms.Label();
            this.ddcPitOnLap = new BrineRa.Controls.DigitalDisplayControl();
            this.panel6 = new System.Windows.Forms.Panel();
            this.ddcFuelRemaining = new BrineRa.Controls.DigitalDisplayControl();
            this.label11 = new System.Windows.Forms.Label();
            this.panel7 = new System.Windows.Forms.Panel();
            this.ddcAverageFuelBurn = new BrineRa.Controls.DigitalDisplayControl();
            this.label12 = new System.Windows.Forms.Label();
            this.panel8 = new System.Windows.Forms.Panel();
            this.label13 = new System.Windows.Forms.Label();
            this.ddcFuelRequiredAtPitstopVar = new BrineRa.Controls.DigitalDisplayControl();
            this.buttonConfiguration = new System.Windows.Forms.Button();
            this.buttonExit = new System.Windows.Forms.Button();
            this.panel9 = new System.Windows.Forms.Panel();
            this.label17 = new System.Windows.Forms.Label();
            this.ddcRemainingLaps = new BrineRa.Controls.DigitalDisplayControl();
            this.lblVersion = new System.Windows.Forms.Label();
            this.labelTest = new System.Windows.Forms.Label();
            this.buttonLog = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panel1.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panelLoading.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pctbJoystick)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pctbIRacing)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pctbVoiceRecognition)).BeginInit();
            this.panel4.SuspendLayout();
            this.panel5.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel6.SuspendLayout();
            this.panel7.SuspendLayout();
            this.panel8.SuspendLayout();
            this.panel9.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.lblTrackTemp);
            this.panel1.Controls.Add(this.label23);
            this.panel1.Controls.Add(this.chk24h);
            this.panel1.Controls.Add(this.labelInputDevice);
            this.panel1.Controls.Add(this.volumeMeter1);
            this.panel1.Controls.Add(this.lblDriver);
            this.panel1.Controls.Add(this.label22);
            this.panel1.Controls.Add(this.labelDeviceName);
            this.panel1.Controls.Add(this.label20);
            this.panel1.Controls.Add(this.chkAlarm);
            this.panel1.Controls.Add(this.dtpAlarm);
            this.panel1.Controls.Add(this.label14);
            this.panel1.Controls.Add(this.lblVoiceRecognition);
            this.panel1.Controls.Add(this.label6);
            this.panel1.Controls.Add(this.lblLocalHour);
            this.panel1.Controls.Add(this.label5);
            this.panel1.Controls.Add(this.lblSessionTimeRemain);
            this.panel1.Controls.Add(this.lblSessionTime);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.lblSof);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.lblSession);
            this.panel1.Name = "panel1";
            // 
            // lblTrackTemp
            // 
            resources.ApplyResources(this.lblTrackTemp, "lblTrackTemp");
            this.lblTrackTemp.ForeColor = System.Drawing.Color.GreenYellow;
            this.lblTrackTemp.Name = "lblTrackTemp";
            // 
            // label23
            // 
            resources.ApplyResources(this.label23, "label23");
            this.label23.ForeColor = System.Drawing.Color.LightGray;
            this.label23.Name = "label23";
            // 
            // chk24h
            // 
            resources.ApplyResources(this.chk24h, "chk24h");
            this.chk24h.ForeColor = System.Drawing.Color.GreenYellow;
            this.chk24h.Name = "chk24h";
            this.chk24h.UseVisualStyleBackColor = true;
            this.chk24h.CheckedChanged += new System.EventHandler(this.chk24h_CheckedChanged);
            // 
            // labelInputDevice
            // 
            resources.ApplyResources(this.labelInputDevice, "labelInputDevice");
            this.labelInputDevice.AutoEllipsis = true;
            this.labelInputDevice.BackColor = System.Drawing.Color.Black;
            this.labelInputDevice.ForeColor = System.Drawing.Color.Gray;
            this.labelInputDevice.Name = "labelInputDevice";
            // 
            // volumeMeter1
            // 
            resources.ApplyResources(this.volumeMeter1, "volumeMeter1");
            this.volumeMeter1.Amplitude = 7F;
            this.volumeMeter1.ForeColor = System.Drawing.SystemColors.Info;
            this.volumeMeter1.MaxDb = 18F;
            this.volumeMeter1.MinDb = -60F;
            this.volumeMeter1.Name = "volumeMeter1";
            this.volumeMeter1.Orientation = System.Windows.Forms.Orientation.Vertical;
            this.volumeMeter1.ShowBorder = false;
            // 
            // lblDriver
            // 
            resources.ApplyResources(this.lblDriver, "lblDriver");
            this.lblDriver.BackColor = System.Drawing.Color.Black;
            this.lblDriver.ForeColor = System.Drawing.Color.Gray;
            this.lblDriver.Name = "lblDriver";
            // 
            // label22
            // 
            resources.ApplyResources(this.label22, "label22");
            this.label22.BackColor = System.Drawing.Color.Black;
            this.label22.ForeColor = System.Drawing.Color.LightGray;
            this.label22.Name = "label22";
            // 
            // labelDeviceName
            // 
            resources.ApplyResources(this.labelDeviceName, "labelDeviceName");
            this.labelDeviceName.BackColor = System.Drawing.Color.Black;
            this.labelDeviceName.ForeColor = System.Drawing.Color.Gray;
            this.labelDeviceName.Name = "labelDeviceName";
            // 
            // label20
            // 
            resources.ApplyResources(this.label20, "label20");
            this.label20.BackColor = System.Drawing.Color.Black;
            this.label20.ForeColor = System.Drawing.Color.LightGray;
            this.label20.Name = "label20";
            // 
            // chkAlarm
            // 
            resources.ApplyResources(this.chkAlarm, "chkAlarm");
            this.chkAlarm.Name = "chkAlarm";
            this.chkAlarm.UseVisualStyleBackColor = true;
            this.chkAlarm.CheckedChanged += new System.EventHandler(this.chkAlarm_CheckedChanged);
            // 
            // dtpAlarm
            // 
            resources.ApplyResources(this.dtpAlarm, "dtpAlarm");
            this.dtpAlarm.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpAlarm.Name = "dtpAlarm";
            this.dtpAlarm.ShowUpDown = true;
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.ForeColor = System.Drawing.Color.LightGray;
            this.label14.Name = "label14";
            // 
            // lblVoiceRecognition
            // 
            resources.ApplyResources(this.lblVoiceRecognition, "lblVoiceRecognition");
            this.lblVoiceRecognition.BackColor = System.Drawing.Color.Black;
            this.lblVoiceRecognition.ForeColor = System.Drawing.Color.Gray;
            this.lblVoiceRecognition.Name = "lblVoiceRecognition";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.BackColor = System.Drawing.Color.Black;
            this.label6.ForeColor = System.Drawing.Color.LightGray;
            this.label6.Name = "label6";
            // 
            // lblLocalHour
            // 
            resources.ApplyResources(this.lblLocalHour, "lblLocalHour");
            this.lblLocalHour.ForeColor = System.Drawing.Color.GreenYellow;
            this.lblLocalHour.Name = "lblLocalHour";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.ForeColor = System.Drawing.Color.LightGray;
            this.label5.Name = "label5";
            // 
            // lblSessionTimeRemain
            // 
            resources.ApplyResources(this.lblSessionTimeRemain, "lblSessionTimeRemain");
            this.lblSessionTimeRemain.ForeColor = System.Drawing.Color.GreenYellow;
            this.lblSessionTimeRemain.Name = "lblSessionTimeRemain";
            // 
            // lblSessionTime
            // 
            resources.ApplyResources(this.lblSessionTime, "lblSessionTime");
            this.lblSessionTime.ForeColor = System.Drawing.Color.GreenYellow;
            this.lblSessionTime.Name = "lblSessionTime";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.ForeColor = System.Drawing.Color.LightGray;
            this.label4.Name = "label4";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.ForeColor = System.Drawing.Color.LightGray;
            this.label3.Name = "label3";
            // 
            // lblSof
            // 
            resources.ApplyResources(this.lblSof, "lblSof");
            this.lblSof.ForeColor = System.Drawing.Color.GreenYellow;
            this.lblSof.Name = "lblSof";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = System.Drawing.Color.LightGray;
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.Color.LightGray;
            this.label1.Name = "label1";
            // 
            // lblSession
            // 
            resources.ApplyResources(this.lblSession, "lblSession");
            this.lblSession.ForeColor = System.Drawing.Color.GreenYellow;
            this.lblSession.Name = "lblSession";
            // 
            // panel3
            // 
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel3.Controls.Add(this.ddcSessionLaps);
            this.panel3.Controls.Add(this.label8);
            this.panel3.Name = "panel3";
            // 
            // ddcSessionLaps
            // 
            resources.ApplyResources(this.ddcSessionLaps, "ddcSessionLaps");
            this.ddcSessionLaps.BackColor = System.Drawing.Color.Transparent;
            this.ddcSessionLaps.DigitColor = System.Drawing.Color.GreenYellow;
            this.ddcSessionLaps.Name = "ddcSessionLaps";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.ForeColor = System.Drawing.Color.LightGray;
            this.label8.Name = "label8";
            // 
            // panelLoading
            // 
            resources.ApplyResources(this.panelLoading, "panelLoading");
            this.panelLoading.BackColor = System.Drawing.Color.White;
            this.panelLoading.Controls.Add(this.pctbJoystick);
            this.panelLoading.Controls.Add(this.label19);
            this.panelLoading.Controls.Add(this.label18);
            this.panelLoading.Controls.Add(this.pctbIRacing);
            this.panelLoading.Controls.Add(this.pctbVoiceRecognition);
            this.panelLoading.Controls.Add(this.label16);
            this.panelLoading.Controls.Add(this.label15);
            this.panelLoading.Name = "panelLoading";
            // 
            // pctbJoystick
            // 
            resources.ApplyResources(this.pctbJoystick, "pctbJoystick");
            this.pctbJoystick.Name = "pctbJoystick";
            this.pctbJoystick.TabStop = false;
            // 
            // label19
            // 
            resources.ApplyResources(this.label19, "label19");
            this.label19.Name = "label19";
            // 
            // label18
            // 
            resources.ApplyResources(this.label18, "label18");
            this.label18.Name = "label18";
            // 
            // pctbIRacing
            // 
            resources.ApplyResources(this.pctbIRacing, "pctbIRacing");
            this.pctbIRacing.Name = "pctbIRacing";
            this.pctbIRacing.TabStop = false;
            // 
            // pctbVoiceRecognition
            // 
            resources.ApplyResources(this.pctbVoiceRecognition, "pctbVoiceRecognition");
            this.pctbVoiceRecognition.Name = "pctbVoiceRecognition";
            this.pctbVoiceRecognition.TabStop = false;
            // 
            // label16
            // 
            resources.ApplyResources(this.label16, "label16");
            this.label16.Name = "label16";
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.Name = "label15";
            // 
            // panel4
            // 
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel4.Controls.Add(this.ddcStintLaps);
            this.panel4.Controls.Add(this.label9);
            this.panel4.Name = "panel4";
            // 
            // ddcStintLaps
            // 
            resources.ApplyResources(this.ddcStintLaps, "ddcStintLaps");
            this.ddcStintLaps.BackColor = System.Drawing.Color.Transparent;
            this.ddcStintLaps.DigitColor = System.Drawing.Color.GreenYellow;
            this.ddcStintLaps.Name = "ddcStintLaps";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.ForeColor = System.Drawing.Color.LightGray;
            this.label9.Name = "label9";
            // 
            // panel5
            // 
            resources.ApplyResources(this.panel5, "panel5");
            this.panel5.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel5.Controls.Add(this.ddcEstimatedLaps);
            this.panel5.Controls.Add(this.label10);
            this.panel5.Name = "panel5";
            // 
            // ddcEstimatedLaps
            // 
            resources.ApplyResources(this.ddcEstimatedLaps, "ddcEstimatedLaps");
            this.ddcEstimatedLaps.BackColor = System.Drawing.Color.Transparent;
            this.ddcEstimatedLaps.DigitColor = System.Drawing.Color.GreenYellow;
            this.ddcEstimatedLaps.Name = "ddcEstimatedLaps";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.ForeColor = System.Drawing.Color.LightGray;
            this.label10.Name = "label10";
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel2.Controls.Add(this.label7);
            this.panel2.Controls.Add(this.ddcPitOnLap);
            this.panel2.Name = "panel2";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.ForeColor = System.Drawing.Color.LightGray;
            this.label7.Name = "label7";
            // 
            // ddcPitOnLap
            // 
            resources.ApplyResources(this.ddcPitOnLap, "ddcPitOnLap");
            this.ddcPitOnLap.BackColor = System.Drawing.Color.Transparent;
            this.ddcPitOnLap.DigitColor = System.Drawing.Color.GreenYellow;
            this.ddcPitOnLap.Name = "ddcPitOnLap";
            // 
            // panel6
            // 
            resources.ApplyResources(this.panel6, "panel6");
            this.panel6.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel6.Controls.Add(this.ddcFuelRemaining);
            this.panel6.Controls.Add(this.label11);
            this.panel6.Name = "panel6";
            // 
            // ddcFuelRemaining
            // 
            resources.ApplyResources(this.ddcFuelRemaining, "ddcFuelRemaining");
            this.ddcFuelRemaining.BackColor = System.Drawing.Color.Transparent;
            this.ddcFuelRemaining.DigitColor = System.Drawing.Color.GreenYellow;
            this.ddcFuelRemaining.Name = "ddcFuelRemaining";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.ForeColor = System.Drawing.Color.LightGray;
            this.label11.Name = "label11";
            // 
            // panel7
            // 
            resources.ApplyResources(this.panel7, "panel7");
            this.panel7.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel7.Controls.Add(this.ddcAverageFuelBurn);
            this.panel7.Controls.Add(this.label12);
            this.panel7.Name = "panel7";
            // 
            // ddcAverageFuelBurn
            // 
            resources.ApplyResources(this.ddcAverageFuelBurn, "ddcAverageFuelBurn");
            this.ddcAverageFuelBurn.BackColor = System.Drawing.Color.Transparent;
            this.ddcAverageFuelBurn.DigitColor = System.Drawing.Color.GreenYellow;
            this.ddcAverageFuelBurn.Name = "ddcAverageFuelBurn";
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.ForeColor = System.Drawing.Color.LightGray;
            this.label12.Name = "label12";
            // 
            // panel8
            // 
            resources.ApplyResources(this.panel8, "panel8");
            this.panel8.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel8.Controls.Add(this.label13);
            this.panel8.Controls.Add(this.ddcFuelRequiredAtPitstopVar);
            this.panel8.Name = "panel8";
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.ForeColor = System.Drawing.Color.LightGray;
            this.label13.Name = "label13";
            // 
            // ddcFuelRequiredAtPitstopVar
            // 
            resources.ApplyResources(this.ddcFuelRequiredAtPitstopVar, "ddcFuelRequiredAtPitstopVar");
            this.ddcFuelRequiredAtPitstopVar.BackColor = System.Drawing.Color.Transparent;
            this.ddcFuelRequiredAtPitstopVar.DigitColor = System.Drawing.Color.GreenYellow;
            this.ddcFuelRequiredAtPitstopVar.Name = "ddcFuelRequiredAtPitstopVar";
            // 
            // buttonConfiguration
            // 
            resources.ApplyResources(this.buttonConfiguration, "buttonConfiguration");
            this.buttonConfiguration.Name = "buttonConfiguration";
            this.buttonConfiguration.UseVisualStyleBackColor = true;
            this.buttonConfiguration.Click += new System.EventHandler(this.buttonConfiguration_Click);
            // 
            // buttonExit
            // 
            resources.ApplyResources(this.buttonExit, "buttonExit");
            this.buttonExit.Name = "buttonExit";
            this.buttonExit.UseVisualStyleBackColor = true;
            this.buttonExit.Click += new System.EventHandler(this.buttonExit_Click);
            // 
            // panel9
            // 
            resources.ApplyResources(this.panel9, "panel9");
            this.panel9.BackColor = System.Drawing.Color.Black;
            this.panel9.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel9.Controls.Add(this.label17);
            this.panel9.Controls.Add(this.ddcRemainingLaps);
            this.panel9.Name = "panel9";
            // 
            // label17
            // 
            resources.ApplyResources(this.label17, "label17");
            this.label17.ForeColor = System.Drawing.Color.LightGray;
            this.label17.Name = "label17";
            // 
            // ddcRemainingLaps
            // 
            resources.ApplyResources(this.ddcRemainingLaps, "ddcRemainingLaps");
            this.ddcRemainingLaps.BackColor = System.Drawing.Color.Transparent;
            this.ddcRemainingLaps.DigitColor = System.Drawing.Color.GreenYellow;
            this.ddcRemainingLaps.Name = "ddcRemainingLaps";
            // 
            // lblVersion
            // 
            resources.ApplyResources(this.lblVersion, "lblVersion");
            this.lblVersion.BackColor = System.Drawing.Color.Black;
            this.lblVersion.ForeColor = System.Drawing.Color.LightGray;
            this.lblVersion.Name = "lblVersion";
            // 
            // labelTest
            // 
            resources.ApplyResources(this.labelTest, "labelTest");
            this.labelTest.BackColor = System.Drawing.Color.Black;
            this.labelTest.ForeColor = System.Drawing.Color.LightGray;
            this.labelTest.Name = "labelTest";
            // 
            // buttonLog
            // 
            resources.ApplyResources(this.buttonLog, "buttonLog");
            this.buttonLog.Name = "buttonLog";
            this.buttonLog.UseVisualStyleBackColor = true;
            this.buttonLog.Click += new System.EventHandler(this.buttonLog_Click);
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Image = global::BrineRa.Properties.Resources.logo;
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // FormMain
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.buttonLog);
            this.Controls.Add(this.labelTest);
            this.Controls.Add(this.panelLoading);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.panel9);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.buttonExit);
            this.Controls.Add(this.buttonConfiguration);
            this.Controls.Add(this.panel8);
            this.Controls.Add(this.panel7);
            this.Controls.Add(this.panel6);
            this.Controls.Add(this.panel5);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel4);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "FormMain";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormMain_FormClosing);
            this.Load += new System.EventHandler(this.FormMain_Load);
            this.Shown += new System.EventHandler(this.FormMain_Shown);
            this.Resize += new System.EventHandler(this.FormMain_Resize);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.panelLoading.ResumeLayout(false);
            this.panelLoading.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pctbJoystick)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pctbIRacing)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pctbVoiceRecognition)).EndInit();
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.panel5.ResumeLayout(false);
            this.panel5.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel6.ResumeLayout(false);
            this.panel6.PerformLayout();
            this.panel7.ResumeLayout(false);
            this.panel7.PerformLayout();
            this.panel8.ResumeLayout(false);
            this.panel8.PerformLayout();
            this.panel9.ResumeLayout(false);
            this.panel9.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label lblSessionTimeRemain;
        private System.Windows.Forms.Label lblSessionTime;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label lblSof;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblSession;
        private System.Windows.Forms.Label lblLocalHour;
        private System.Windows.Forms.Panel panel3;
        private BrineRa.Controls.DigitalDisplayControl ddcSessionLaps;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Panel panel4;
        private BrineRa.Controls.DigitalDisplayControl ddcStintLaps;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Panel panel5;
        private BrineRa.Controls.DigitalDisplayControl ddcEstimatedLaps;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Panel panel2;
        private BrineRa.Controls.DigitalDisplayControl ddcPitOnLap;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Panel panel6;
        private BrineRa.Controls.DigitalDisplayControl ddcFuelRemaining;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Panel panel7;
        private BrineRa.Controls.DigitalDisplayControl ddcAverageFuelBurn;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Panel panel8;
        private BrineRa.Controls.DigitalDisplayControl ddcFuelRequiredAtPitstopVar;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Button buttonConfiguration;
        private System.Windows.Forms.Button buttonExit;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label lblVoiceRecognition;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.CheckBox chkAlarm;
        private System.Windows.Forms.DateTimePicker dtpAlarm;
        private System.Windows.Forms.Panel panelLoading;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.PictureBox pctbIRacing;
        private System.Windows.Forms.PictureBox pctbVoiceRecognition;
        private System.Windows.Forms.PictureBox pctbJoystick;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Panel panel9;
        private System.Windows.Forms.Label label17;
        private BrineRa.Controls.DigitalDisplayControl ddcRemainingLaps;
        private System.Windows.Forms.Label labelDeviceName;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Label lblDriver;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.Label lblVersion;
        private BrineRa.Controls.VolumeMeter volumeMeter1;
        private System.Windows.Forms.Label labelInputDevice;
        private System.Windows.Forms.Label labelTest;
        private System.Windows.Forms.CheckBox chk24h;
        private System.Windows.Forms.Button buttonLog;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label lblTrackTemp;
        private System.Windows.Forms.Label label23;
    }
}
