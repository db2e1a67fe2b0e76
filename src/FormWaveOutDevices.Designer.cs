namespace BrineRa
{
    partial class FormWaveOutDevices
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormWaveOutDevices));
            this.grpOutput = new System.Windows.Forms.GroupBox();
            this.cmbRecognitionLanguages = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.lblSpeechRate = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.trkRate = new System.Windows.Forms.TrackBar();
            this.label6 = new System.Windows.Forms.Label();
            this.cmbVoices = new System.Windows.Forms.ComboBox();
            this.lblVolume = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.trkVolume = new System.Windows.Forms.TrackBar();
            this.cmbDevices = new System.Windows.Forms.ComboBox();
            this.rbnSpecific = new System.Windows.Forms.RadioButton();
            this.rbnNone = new System.Windows.Forms.RadioButton();
            this.btnTestSound = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.grpVoiceRecognition = new System.Windows.Forms.GroupBox();
            this.label8 = new System.Windows.Forms.Label();
            this.lblMindb = new System.Windows.Forms.Label();
            this.volumeMeter1 = new BrineRa.Controls.VolumeMeter();
            this.cmbVoicesInputDevices = new System.Windows.Forms.ComboBox();
            this.trkMindB = new System.Windows.Forms.TrackBar();
            this.grpOutput.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trkRate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trkVolume)).BeginInit();
            this.grpVoiceRecognition.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trkMindB)).BeginInit();
            this.SuspendLayout();
            // 
            // grpOutput
            // 
            this.grpOutput.Controls.Add(this.cmbRecognitionLanguages);
            this.grpOutput.Controls.Add(this.label1);
            this.grpOutput.Controls.Add(this.lblSpeechRate);
            this.grpOutput.Controls.Add(this.label2);
            this.grpOutput.Controls.Add(this.label3);
            this.grpOutput.Controls.Add(this.label4);
            this.grpOutput.Controls.Add(this.label5);
            this.grpOutput.Controls.Add(this.trkRate);
            this.grpOutput.Controls.Add(this.label6);
            this.grpOutput.Controls.Add(this.cmbVoices);
            this.grpOutput.Controls.Add(this.lblVolume);
            this.grpOutput.Controls.Add(this.label7);
            this.grpOutput.Controls.Add(this.trkVolume);
            this.grpOutput.Controls.Add(this.cmbDevices);
            this.grpOutput.Controls.Add(this.rbnSpecific);
            this.grpOutput.Controls.Add(this.rbnNone);
            resources.ApplyResources(this.grpOutput, "grpOutput");
            this.grpOutput.Name = "grpOutput";
            this.grpOutput.TabStop = false;
            // 
            // cmbRecognitionLanguages
            // 
            this.cmbRecognitionLanguages.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbRecognitionLanguages.FormattingEnabled = true;
            resources.ApplyResources(this.cmbRecognitionLanguages, "cmbRecognitionLanguages");
            this.cmbRecognitionLanguages.Name = "cmbRecognitionLanguages";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // lblSpeechRate
            // 
            resources.ApplyResources(this.lblSpeechRate, "lblSpeechRate");
            this.lblSpeechRate.Name = "lblSpeechRate";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // trkRate
            // 
            resources.ApplyResources(this.trkRate, "trkRate");
            this.trkRate.Minimum = -10;
            this.trkRate.Name = "trkRate";
            this.trkRate.Scroll += new System.EventHandler(this.trkRate_Scroll);
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // cmbVoices
            // 
            this.cmbVoices.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbVoices.FormattingEnabled = true;
            resources.ApplyResources(this.cmbVoices, "cmbVoices");
            this.cmbVoices.Name = "cmbVoices";
            // 
            // lblVolume
            // 
            resources.ApplyResources(this.lblVolume, "lblVolume");
            this.lblVolume.Name = "lblVolume";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // trkVolume
            // 
            resources.ApplyResources(this.trkVolume, "trkVolume");
            this.trkVolume.Maximum = 100;
            this.trkVolume.Name = "trkVolume";
            this.trkVolume.Scroll += new System.EventHandler(this.trkVolume_Scroll);
            // 
            // cmbDevices
            // 
            this.cmbDevices.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDevices.FormattingEnabled = true;
            resources.ApplyResources(this.cmbDevices, "cmbDevices");
            this.cmbDevices.Name = "cmbDevices";
            this.cmbDevices.SelectedIndexChanged += new System.EventHandler(this.cmbDevices_SelectedIndexChanged);
            // 
            // rbnSpecific
            // 
            resources.ApplyResources(this.rbnSpecific, "rbnSpecific");
            this.rbnSpecific.Name = "rbnSpecific";
            this.rbnSpecific.UseVisualStyleBackColor = true;
            this.rbnSpecific.CheckedChanged += new System.EventHandler(this.rbnSpecific_CheckedChanged);
            // 
            // rbnNone
            // 
            resources.ApplyResources(this.rbnNone, "rbnNone");
            this.rbnNone.Checked = true;
            this.rbnNone.Name = "rbnNone";
            this.rbnNone.TabStop = true;
            this.rbnNone.UseVisualStyleBackColor = true;
            this.rbnNone.CheckedChanged += new System.EventHandler(this.rbnNone_CheckedChanged);
            // 
            // btnTestSound
            // 
            resources.ApplyResources(this.btnTestSound, "btnTestSound");
            this.btnTestSound.Name = "btnTestSound";
            this.btnTestSound.UseVisualStyleBackColor = true;
            this.btnTestSound.Click += new System.EventHandler(this.btnTestSound_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // grpVoiceRecognition
            // 
            this.grpVoiceRecognition.Controls.Add(this.label8);
            this.grpVoiceRecognition.Controls.Add(this.lblMindb);
            this.grpVoiceRecognition.Controls.Add(this.volumeMeter1);
            this.grpVoiceRecognition.Controls.Add(this.cmbVoicesInputDevices);
            this.grpVoiceRecognition.Controls.Add(this.trkMindB);
            resources.ApplyResources(this.grpVoiceRecognition, "grpVoiceRecognition");
            this.grpVoiceRecognition.Name = "grpVoiceRecognition";
            this.grpVoiceRecognition.TabStop = false;
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // lblMindb
            // 
            resources.ApplyResources(this.lblMindb, "lblMindb");
            this.lblMindb.Name = "lblMindb";
            // 
            // volumeMeter1
            // 
            this.volumeMeter1.Amplitude = 1F;
            this.volumeMeter1.BackColor = System.Drawing.SystemColors.Control;
            this.volumeMeter1.ForeColor = System.Drawing.Color.Blue;
            resources.ApplyResources(this.volumeMeter1, "volumeMeter1");
            this.volumeMeter1.MaxDb = 0F;
            this.volumeMeter1.MinDb = -100F;
            this.volumeMeter1.Name = "volumeMeter1";
            this.volumeMeter1.ShowBorder = false;
            // 
            // cmbVoicesInputDevices
            // 
            this.cmbVoicesInputDevices.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbVoicesInputDevices.FormattingEnabled = true;
            resources.ApplyResources(this.cmbVoicesInputDevices, "cmbVoicesInputDevices");
            this.cmbVoicesInputDevices.Name = "cmbVoicesInputDevices";
            this.cmbVoicesInputDevices.SelectedIndexChanged += new System.EventHandler(this.cmbVoicesInputDevices_SelectedIndexChanged);
            // 
            // trkMindB
            // 
            resources.ApplyResources(this.trkMindB, "trkMindB");
            this.trkMindB.Minimum = -10;
            this.trkMindB.Name = "trkMindB";
            this.trkMindB.TickStyle = System.Windows.Forms.TickStyle.Both;
            this.trkMindB.Scroll += new System.EventHandler(this.trkThresholdMindb_Scroll);
            // 
            // FormWaveOutDevices
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.grpVoiceRecognition);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.grpOutput);
            this.Controls.Add(this.btnTestSound);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "FormWaveOutDevices";
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormWaveOutDevices_FormClosing);
            this.Load += new System.EventHandler(this.FormWaveOutDevices_Load);
            this.grpOutput.ResumeLayout(false);
            this.grpOutput.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trkRate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trkVolume)).EndInit();
            this.grpVoiceRecognition.ResumeLayout(false);
            this.grpVoiceRecognition.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trkMindB)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.GroupBox grpOutput;
        private System.Windows.Forms.ComboBox cmbDevices;
        private System.Windows.Forms.RadioButton rbnSpecific;
        private System.Windows.Forms.RadioButton rbnNone;
        private System.Windows.Forms.Label lblVolume;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TrackBar trkVolume;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnTestSound;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TrackBar trkRate;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox cmbVoices;
        private System.Windows.Forms.Label lblSpeechRate;
        private System.Windows.Forms.ComboBox cmbRecognitionLanguages;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox grpVoiceRecognition;
        private System.Windows.Forms.ComboBox cmbVoicesInputDevices;
        private System.Windows.Forms.Label lblMindb;
        private BrineRa.Controls.VolumeMeter volumeMeter1;
        private System.Windows.Forms.TrackBar trkMindB;
        private System.Windows.Forms.Label label8;
    }
}
