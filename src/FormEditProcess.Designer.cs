namespace BrineRa
{
	partial class FormEditProcess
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

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormEditProcess));
			this.btCancel = new System.Windows.Forms.Button();
			this.btOk = new System.Windows.Forms.Button();
			this.txtMessage = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.txtCommand = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.btFile = new System.Windows.Forms.Button();
			this.cbAction = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.btButtonSelection = new System.Windows.Forms.Button();
			this.labelDevice = new System.Windows.Forms.Label();
			this.labelDeviceCompose = new System.Windows.Forms.TextBox();
			this.btClearButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// btCancel
			// 
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.btCancel, "btCancel");
			this.btCancel.Name = "btCancel";
			this.btCancel.UseVisualStyleBackColor = true;
			this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
			// 
			// btOk
			// 
			resources.ApplyResources(this.btOk, "btOk");
			this.btOk.Name = "btOk";
			this.btOk.UseVisualStyleBackColor = true;
			this.btOk.Click += new System.EventHandler(this.btOk_Click);
			// 
			// txtMessage
			// 
			resources.ApplyResources(this.txtMessage, "txtMessage");
			this.txtMessage.Name = "txtMessage";
			this.txtMessage.ReadOnly = true;
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// txtCommand
			// 
			resources.ApplyResources(this.txtCommand, "txtCommand");
			this.txtCommand.Name = "txtCommand";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// btFile
			// 
			resources.ApplyResources(this.btFile, "btFile");
			this.btFile.Name = "btFile";
			this.btFile.UseVisualStyleBackColor = true;
			this.btFile.Click += new System.EventHandler(this.btFile_Click);
			// 
			// cbAction
			// 
			this.cbAction.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbAction.FormattingEnabled = true;
			resources.ApplyResources(this.cbAction, "cbAction");
			this.cbAction.Name = "cbAction";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// btButtonSelection
			// 
			resources.ApplyResources(this.btButtonSelection, "btButtonSelection");
			this.btButtonSelection.Name = "btButtonSelection";
			this.btButtonSelection.TabStop = false;
			this.btButtonSelection.UseVisualStyleBackColor = true;
			this.btButtonSelection.Click += new System.EventHandler(this.btButtonSelection_Click);
			// 
			// labelDevice
			// 
			resources.ApplyResources(this.labelDevice, "labelDevice");
			this.labelDevice.Name = "labelDevice";
			// 
			// labelDeviceCompose
			// 
			resources.ApplyResources(this.labelDeviceCompose, "labelDeviceCompose");
			this.labelDeviceCompose.Name = "labelDeviceCompose";
			this.labelDeviceCompose.ReadOnly = true;
			this.labelDeviceCompose.TabStop = false;
			// 
			// btClearButton
			// 
			resources.ApplyResources(this.btClearButton, "btClearButton");
			this.btClearButton.Name = "btClearButton";
			this.btClearButton.TabStop = false;
			this.btClearButton.UseVisualStyleBackColor = true;
			this.btClearButton.Click += new System.EventHandler(this.btClearButton_Click);
			// 
			// FormEditProcess
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			resources.ApplyResources(this, "$this");
			this.ControlBox = false;
			this.Controls.Add(this.btClearButton);
			this.Controls.Add(this.btButtonSelection);
			this.Controls.Add(this.labelDevice);
			this.Controls.Add(this.labelDeviceCompose);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.cbAction);
			this.Controls.Add(this.btFile);
			this.Controls.Add(this.btCancel);
			this.Controls.Add(this.btOk);
			this.Controls.Add(this.txtMessage);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.txtCommand);
			this.Controls.Add(this.label2);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "FormEditProcess";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.FormEditProcess_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.Button btOk;
		private System.Windows.Forms.TextBox txtMessage;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox txtCommand;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button btFile;
		private System.Windows.Forms.ComboBox cbAction;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button btButtonSelection;
		private System.Windows.Forms.Label labelDevice;
		private System.Windows.Forms.TextBox labelDeviceCompose;
		private System.Windows.Forms.Button btClearButton;
	}
}
