namespace BrineRa
{
	partial class FormPitboxStrategy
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormPitboxStrategy));
			this.label1 = new System.Windows.Forms.Label();
			this.textBoxCommand = new System.Windows.Forms.TextBox();
			this.checkBoxClearAll = new System.Windows.Forms.CheckBox();
			this.groupBoxWheels = new System.Windows.Forms.GroupBox();
			this.radioButtonTiresRight = new System.Windows.Forms.RadioButton();
			this.radioButtonTiresLeft = new System.Windows.Forms.RadioButton();
			this.radioButtonTiresAll = new System.Windows.Forms.RadioButton();
			this.radioButtonTiresClear = new System.Windows.Forms.RadioButton();
			this.radioButtonTiresByUser = new System.Windows.Forms.RadioButton();
			this.groupBoxFuel = new System.Windows.Forms.GroupBox();
			this.radioButtonFuelFull = new System.Windows.Forms.RadioButton();
			this.radioButtonFuelAutomatic = new System.Windows.Forms.RadioButton();
			this.radioButtonFuelNotLoad = new System.Windows.Forms.RadioButton();
			this.radioButtonFuelByUser = new System.Windows.Forms.RadioButton();
			this.checkBoxWs = new System.Windows.Forms.CheckBox();
			this.checkBoxFr = new System.Windows.Forms.CheckBox();
			this.buttonOk = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.textBoxConfirmation = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.chkPreserveAfterPitStop = new System.Windows.Forms.CheckBox();
			this.chkPittingInMessage = new System.Windows.Forms.CheckBox();
			this.label3 = new System.Windows.Forms.Label();
			this.btButtonSelection = new System.Windows.Forms.Button();
			this.labelDevice = new System.Windows.Forms.Label();
			this.labelDeviceCompose = new System.Windows.Forms.TextBox();
			this.btClearButton = new System.Windows.Forms.Button();
			this.groupBoxWheels.SuspendLayout();
			this.groupBoxFuel.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// textBoxCommand
			// 
			resources.ApplyResources(this.textBoxCommand, "textBoxCommand");
			this.textBoxCommand.Name = "textBoxCommand";
			// 
			// checkBoxClearAll
			// 
			resources.ApplyResources(this.checkBoxClearAll, "checkBoxClearAll");
			this.checkBoxClearAll.Name = "checkBoxClearAll";
			this.checkBoxClearAll.UseVisualStyleBackColor = true;
			this.checkBoxClearAll.Click += new System.EventHandler(this.checkBoxClearAll_Click);
			// 
			// groupBoxWheels
			// 
			this.groupBoxWheels.Controls.Add(this.radioButtonTiresRight);
			this.groupBoxWheels.Controls.Add(this.radioButtonTiresLeft);
			this.groupBoxWheels.Controls.Add(this.radioButtonTiresAll);
			this.groupBoxWheels.Controls.Add(this.radioButtonTiresClear);
			this.groupBoxWheels.Controls.Add(this.radioButtonTiresByUser);
			resources.ApplyResources(this.groupBoxWheels, "groupBoxWheels");
			this.groupBoxWheels.Name = "groupBoxWheels";
			this.groupBoxWheels.TabStop = false;
			// 
			// radioButtonTiresRight
			// 
			resources.ApplyResources(this.radioButtonTiresRight, "radioButtonTiresRight");
			this.radioButtonTiresRight.Name = "radioButtonTiresRight";
			this.radioButtonTiresRight.UseVisualStyleBackColor = true;
			// 
			// radioButtonTiresLeft
			// 
			resources.ApplyResources(this.radioButtonTiresLeft, "radioButtonTiresLeft");
			this.radioButtonTiresLeft.Name = "radioButtonTiresLeft";
			this.radioButtonTiresLeft.UseVisualStyleBackColor = true;
			// 
			// radioButtonTiresAll
			// 
			resources.ApplyResources(this.radioButtonTiresAll, "radioButtonTiresAll");
			this.radioButtonTiresAll.Name = "radioButtonTiresAll";
			this.radioButtonTiresAll.UseVisualStyleBackColor = true;
			// 
			// radioButtonTiresClear
			// 
			resources.ApplyResources(this.radioButtonTiresClear, "radioButtonTiresClear");
			this.radioButtonTiresClear.Name = "radioButtonTiresClear";
			this.radioButtonTiresClear.UseVisualStyleBackColor = true;
			// 
			// radioButtonTiresByUser
			// 
			resources.ApplyResources(this.radioButtonTiresByUser, "radioButtonTiresByUser");
			this.radioButtonTiresByUser.Checked = true;
			this.radioButtonTiresByUser.Name = "radioButtonTiresByUser";
			this.radioButtonTiresByUser.TabStop = true;
			this.radioButtonTiresByUser.UseVisualStyleBackColor = true;
			// 
			// groupBoxFuel
			// 
			this.groupBoxFuel.Controls.Add(this.radioButtonFuelFull);
			this.groupBoxFuel.Controls.Add(this.radioButtonFuelAutomatic);
			this.groupBoxFuel.Controls.Add(this.radioButtonFuelNotLoad);
			this.groupBoxFuel.Controls.Add(this.radioButtonFuelByUser);
			resources.ApplyResources(this.groupBoxFuel, "groupBoxFuel");
			this.groupBoxFuel.Name = "groupBoxFuel";
			this.groupBoxFuel.TabStop = false;
			// 
			// radioButtonFuelFull
			// 
			resources.ApplyResources(this.radioButtonFuelFull, "radioButtonFuelFull");
			this.radioButtonFuelFull.Name = "radioButtonFuelFull";
			this.radioButtonFuelFull.UseVisualStyleBackColor = true;
			// 
			// radioButtonFuelAutomatic
			// 
			resources.ApplyResources(this.radioButtonFuelAutomatic, "radioButtonFuelAutomatic");
			this.radioButtonFuelAutomatic.Name = "radioButtonFuelAutomatic";
			this.radioButtonFuelAutomatic.UseVisualStyleBackColor = true;
			// 
			// radioButtonFuelNotLoad
			// 
			resources.ApplyResources(this.radioButtonFuelNotLoad, "radioButtonFuelNotLoad");
			this.radioButtonFuelNotLoad.Name = "radioButtonFuelNotLoad";
			this.radioButtonFuelNotLoad.UseVisualStyleBackColor = true;
			// 
			// radioButtonFuelByUser
			// 
			resources.ApplyResources(this.radioButtonFuelByUser, "radioButtonFuelByUser");
			this.radioButtonFuelByUser.Checked = true;
			this.radioButtonFuelByUser.Name = "radioButtonFuelByUser";
			this.radioButtonFuelByUser.TabStop = true;
			this.radioButtonFuelByUser.UseVisualStyleBackColor = true;
			// 
			// checkBoxWs
			// 
			resources.ApplyResources(this.checkBoxWs, "checkBoxWs");
			this.checkBoxWs.Name = "checkBoxWs";
			this.checkBoxWs.ThreeState = true;
			this.checkBoxWs.UseVisualStyleBackColor = true;
			// 
			// checkBoxFr
			// 
			resources.ApplyResources(this.checkBoxFr, "checkBoxFr");
			this.checkBoxFr.Name = "checkBoxFr";
			this.checkBoxFr.ThreeState = true;
			this.checkBoxFr.UseVisualStyleBackColor = true;
			// 
			// buttonOk
			// 
			this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this.buttonOk, "buttonOk");
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.UseVisualStyleBackColor = true;
			this.buttonOk.Click += new System.EventHandler(this.btOk_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.btCancel_Click);
			// 
			// textBoxConfirmation
			// 
			resources.ApplyResources(this.textBoxConfirmation, "textBoxConfirmation");
			this.textBoxConfirmation.Name = "textBoxConfirmation";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// chkPreserveAfterPitStop
			// 
			resources.ApplyResources(this.chkPreserveAfterPitStop, "chkPreserveAfterPitStop");
			this.chkPreserveAfterPitStop.Name = "chkPreserveAfterPitStop";
			this.chkPreserveAfterPitStop.UseVisualStyleBackColor = true;
			// 
			// chkPittingInMessage
			// 
			resources.ApplyResources(this.chkPittingInMessage, "chkPittingInMessage");
			this.chkPittingInMessage.Name = "chkPittingInMessage";
			this.chkPittingInMessage.UseVisualStyleBackColor = true;
			// 
			// label3
			// 
			this.label3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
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
			// FormPitboxStrategy
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			resources.ApplyResources(this, "$this");
			this.ControlBox = false;
			this.Controls.Add(this.btClearButton);
			this.Controls.Add(this.btButtonSelection);
			this.Controls.Add(this.labelDevice);
			this.Controls.Add(this.labelDeviceCompose);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.chkPittingInMessage);
			this.Controls.Add(this.chkPreserveAfterPitStop);
			this.Controls.Add(this.textBoxConfirmation);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOk);
			this.Controls.Add(this.checkBoxFr);
			this.Controls.Add(this.checkBoxWs);
			this.Controls.Add(this.groupBoxFuel);
			this.Controls.Add(this.groupBoxWheels);
			this.Controls.Add(this.checkBoxClearAll);
			this.Controls.Add(this.textBoxCommand);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "FormPitboxStrategy";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.FormPitboxStrategy_Load);
			this.groupBoxWheels.ResumeLayout(false);
			this.groupBoxWheels.PerformLayout();
			this.groupBoxFuel.ResumeLayout(false);
			this.groupBoxFuel.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textBoxCommand;
		private System.Windows.Forms.CheckBox checkBoxClearAll;
		private System.Windows.Forms.GroupBox groupBoxWheels;
		private System.Windows.Forms.GroupBox groupBoxFuel;
		private System.Windows.Forms.CheckBox checkBoxWs;
		private System.Windows.Forms.CheckBox checkBoxFr;
		private System.Windows.Forms.RadioButton radioButtonTiresRight;
		private System.Windows.Forms.RadioButton radioButtonTiresLeft;
		private System.Windows.Forms.RadioButton radioButtonTiresAll;
		private System.Windows.Forms.RadioButton radioButtonTiresClear;
		private System.Windows.Forms.RadioButton radioButtonTiresByUser;
		private System.Windows.Forms.RadioButton radioButtonFuelFull;
		private System.Windows.Forms.RadioButton radioButtonFuelAutomatic;
		private System.Windows.Forms.RadioButton radioButtonFuelNotLoad;
		private System.Windows.Forms.RadioButton radioButtonFuelByUser;
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.TextBox textBoxConfirmation;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.CheckBox chkPreserveAfterPitStop;
		private System.Windows.Forms.CheckBox chkPittingInMessage;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button btButtonSelection;
		private System.Windows.Forms.Label labelDevice;
		private System.Windows.Forms.TextBox labelDeviceCompose;
		private System.Windows.Forms.Button btClearButton;
	}
}
