/*
 * Lists the input devices a JoystickManager reports, then opens a FormCapture dialog on the chosen
 * device to read one button and exposes the result through properties with private setters. The
 * manager is built from this form's window handle in the constructor and disposed when the form
 * closes. The caller reads DeviceName, DeviceFriendlyName, IsKeyBoard, Button and UpdateDevice
 * after the dialog closes; after Cancel they keep their defaults (null, false, 0), and when no
 * button is captured only UpdateDevice is set.
 */
using iRacingSdkWrapper.Bitfields;
using BrineRa.Managers;
using SharpDX.DirectInput;

namespace BrineRa
{
    public class FormSelectDevice : System.Windows.Forms.Form
    {
        /// <summary>
        /// Created in the constructor and disposed in FormSelectDevice_FormClosing, which also sets
        /// it to null so a later close does not dispose it twice.
        /// </summary>
        private JoystickManager joystickmgr;
        string deviceName;
        string deviceFriendlyName;
        bool isKeyBoard;
        int button;
        bool updateDevice;

        /// <summary>
        /// デバイス名(GUID)
        /// </summary>
        public string DeviceName {
            get {
                return deviceName;
            }
            private set {
                deviceName = value;
            }
        }
        /// <summary>
        /// デバイス名
        /// </summary>
        public string DeviceFriendlyName {
            get {
                return deviceFriendlyName;
            }
            private set {
                deviceFriendlyName = value;
            }
        }
        /// <summary>
        /// キーボード入力ならTrue
        /// </summary>
        public bool IsKeyBoard
        {
            get
            {
                return isKeyBoard;
            }
            private set
            {
                isKeyBoard = value;
            }
        }

        /// <summary>
        /// ボタン番号
        /// </summary>
        public int Button
        {
            get
            {
                return button;
            }
            private set
            {
                button = value;
            }
        }

        /// <summary>
        /// チェックBOXを外したら新規のみの反映
        /// </summary>
        public bool UpdateDevice
        {
            get
            {
                return updateDevice;
            }
            private set
            {
                updateDevice = value;
            }
        }
        public FormSelectDevice()
        {
            InitializeComponent();
            // Reading this.Handle here, after InitializeComponent, makes the window handle exist
            // before the manager is built from it.
            this.joystickmgr = new JoystickManager(this.Handle);
        }

        /// <summary>
        /// フォームにデバイスを反映
        /// </summary>
        private void UpdateDeviceInList(bool conectOnly = false)
        {
            // Items are appended, not replaced, so the list must be cleared first to avoid
            // duplicates, as buttonUpdate_Click does; the load handler relies on the list starting
            // empty.
            foreach (var item in this.joystickmgr.GetDevices())
            {
                listBox1.Items.Add(item);
            }
        }

        /// <summary>
        /// ロード
        /// </summary>
        private void FormSelectDevice_Load(object sender, System.EventArgs e)
        {
            UpdateDeviceInList();
        }

        /// <summary>
        /// 更新
        /// </summary>
        private void buttonUpdate_Click(object sender, System.EventArgs e)
        {
            // The wait cursor covers clearing the list and running a fresh device query.
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            listBox1.Items.Clear();
            UpdateDeviceInList(true);
            this.Cursor = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// ボタンクリック時の処理
        /// </summary>
        private void SelectedButton(JoystickInfo joystickInfo)
        {

            // The capture dialog is modal; setting Opacity to 0 makes this form invisible while it
            // is open without closing it.
            using (var capture = new FormCapture())
            {
                this.Opacity = 0;
                capture.JoystickInfo = joystickInfo;
                capture.ShowDialog();
                // The selection is taken only if, after the dialog closes, it holds a device and a
                // button other than -1; buttonNone passes null, so the dialog starts with no
                // device.
                if (capture.JoystickInfo != null
                    && capture.Button != -1)
                {
                    // DeviceName holds the device Guid as text while DeviceFriendlyName keeps the
                    // readable name; IsKeyBoard is true only for DeviceType.Keyboard.
                    this.DeviceName = capture.JoystickInfo.Guid.ToString();
                    this.DeviceFriendlyName = capture.JoystickInfo.DeviceName;
                    this.IsKeyBoard = capture.JoystickInfo.DeviceType == DeviceType.Keyboard;
                    this.Button = capture.Button;
                }

            }
            // The checkbox starts checked, and its state is copied on every call, even when no
            // button was captured.
            this.UpdateDevice = this.checkBox1.Checked;

            Close();
        }

        private void buttonOK_Click(object sender, System.EventArgs e)
        {
            // Nothing happens if no row is selected; the cast relies on every list item being a
            // JoystickInfo from GetDevices.
            if (this.listBox1.SelectedItem != null)
            {
                var joystickInfo = (JoystickInfo)this.listBox1.SelectedItem;
                this.SelectedButton(joystickInfo);
            }
        }

        private void buttonNone_Click(object sender, System.EventArgs e)
        {
            SelectedButton(null);
        }

        private void buttonCancel_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Runs on every way out, Cancel or after SelectedButton, so the device manager is released
        /// whichever button ends the dialog.
        /// </summary>
        private void FormSelectDevice_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            if (this.joystickmgr != null)
            {
                this.joystickmgr.Dispose();
            }
            this.joystickmgr = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSelectDevice));
            listBox1 = new System.Windows.Forms.ListBox();
            buttonNone = new System.Windows.Forms.Button();
            buttonOK = new System.Windows.Forms.Button();
            buttonUpdate = new System.Windows.Forms.Button();
            label1 = new System.Windows.Forms.Label();
            buttonCancel = new System.Windows.Forms.Button();
            checkBox1 = new System.Windows.Forms.CheckBox();
            SuspendLayout();
            // 
            // listBox1
            // 
            listBox1.FormattingEnabled = true;
            resources.ApplyResources(listBox1, "listBox1");
            listBox1.Name = "listBox1";
            // 
            // buttonNone
            // 
            resources.ApplyResources(buttonNone, "buttonNone");
            buttonNone.Name = "buttonNone";
            buttonNone.UseVisualStyleBackColor = true;
            buttonNone.Click += new System.EventHandler(buttonNone_Click);
            // 
            // buttonOK
            // 
            resources.ApplyResources(buttonOK, "buttonOK");
            buttonOK.Name = "buttonOK";
            buttonOK.UseVisualStyleBackColor = true;
            buttonOK.Click += new System.EventHandler(buttonOK_Click);
            // 
            // buttonUpdate
            // 
            resources.ApplyResources(buttonUpdate, "buttonUpdate");
            buttonUpdate.Name = "buttonUpdate";
            buttonUpdate.UseVisualStyleBackColor = true;
            buttonUpdate.Click += new System.EventHandler(buttonUpdate_Click);
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // buttonCancel
            // 
            resources.ApplyResources(buttonCancel, "buttonCancel");
            buttonCancel.Name = "buttonCancel";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click += new System.EventHandler(buttonCancel_Click);
            // 
            // checkBox1
            // 
            resources.ApplyResources(checkBox1, "checkBox1");
            checkBox1.Checked = true;
            checkBox1.CheckState = System.Windows.Forms.CheckState.Checked;
            checkBox1.Name = "checkBox1";
            checkBox1.UseVisualStyleBackColor = true;
            // 
            // FormSelectDevice
            // 
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            BackColor = System.Drawing.SystemColors.ButtonShadow;
            resources.ApplyResources(this, "$this");
            Controls.Add(this.checkBox1);
            Controls.Add(buttonCancel);
            Controls.Add(label1);
            Controls.Add(buttonUpdate);
            Controls.Add(buttonOK);
            Controls.Add(buttonNone);
            Controls.Add(listBox1);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            Name = "FormSelectDevice";
            ShowInTaskbar = false;
            FormClosing += new System.Windows.Forms.FormClosingEventHandler(FormSelectDevice_FormClosing);
            Load += new System.EventHandler(FormSelectDevice_Load);
            ResumeLayout(false);
            PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ListBox listBox1;
        private System.Windows.Forms.Button buttonNone;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonUpdate;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.CheckBox checkBox1;
    }
}
