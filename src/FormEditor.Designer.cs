using System;
using System.Windows.Forms;

namespace BrineRa
{
    public partial class FormEditor
    {
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormEditor));
            this.lv_commands = new System.Windows.Forms.ListView();
            this.button_add = new System.Windows.Forms.Button();
            this.button_edit = new System.Windows.Forms.Button();
            this.button_ok = new System.Windows.Forms.Button();
            this.button_cancel = new System.Windows.Forms.Button();
            this.button_remove = new System.Windows.Forms.Button();
            this.button_addkey = new System.Windows.Forms.Button();
            this.checkbox_newlap_event = new System.Windows.Forms.CheckBox();
            this.checkbox_laptime_event = new System.Windows.Forms.CheckBox();
            this.button_addprocess = new System.Windows.Forms.Button();
            this.button_pitboxstrategy = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lv_commands
            // 
            resources.ApplyResources(this.lv_commands, StringLookup.Get(27850));
            this.lv_commands.Name = StringLookup.Get(27850);
            this.lv_commands.UseCompatibleStateImageBehavior = false;
            this.lv_commands.DrawColumnHeader += new System.Windows.Forms.DrawListViewColumnHeaderEventHandler(lv_commands_DrawColumnHeader);
            this.lv_commands.DrawItem += new System.Windows.Forms.DrawListViewItemEventHandler(lv_commands_DrawItem);
            this.lv_commands.DrawSubItem += new System.Windows.Forms.DrawListViewSubItemEventHandler(lv_commands_DrawSubItem);
            this.lv_commands.DoubleClick += new System.EventHandler(lv_commands_DoubleClick);
            // 
            // button_add
            // 
            resources.ApplyResources(this.button_add, StringLookup.Get(27451));
            this.button_add.Name = StringLookup.Get(27451);
            this.button_add.UseVisualStyleBackColor = true;
            this.button_add.Click += new System.EventHandler(this.button_add_Click);
            // 
            // button_edit
            // 
            resources.ApplyResources(this.button_edit, StringLookup.Get(27445));
            this.button_edit.Name = StringLookup.Get(27445);
            this.button_edit.UseVisualStyleBackColor = true;
            this.button_edit.Click += new System.EventHandler(this.button_edit_Click);
            // 
            // button_ok
            // 
            resources.ApplyResources(this.button_ok, StringLookup.Get(28262));
            this.button_ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button_ok.Name = StringLookup.Get(28262);
            this.button_ok.UseVisualStyleBackColor = true;
            this.button_ok.Click += new System.EventHandler(this.button_ok_Click);
            // 
            // button_cancel
            // 
            resources.ApplyResources(this.button_cancel, StringLookup.Get(28362));
            this.button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_cancel.Name = StringLookup.Get(28362);
            this.button_cancel.UseVisualStyleBackColor = true;
            this.button_cancel.Click += new System.EventHandler(this.button_cancel_Click);
            // 
            // button_remove
            // 
            resources.ApplyResources(this.button_remove, StringLookup.Get(27424));
            this.button_remove.Name = StringLookup.Get(27424);
            this.button_remove.UseVisualStyleBackColor = true;
            this.button_remove.Click += new System.EventHandler(this.ButtonRemove_Click);
            // 
            // button_addkey
            // 
            resources.ApplyResources(this.button_addkey, StringLookup.Get(27421));
            this.button_addkey.Name = StringLookup.Get(27421);
            this.button_addkey.UseVisualStyleBackColor = true;
            this.button_addkey.Click += new System.EventHandler(this.button_addkey_Click);
            // 
            // checkbox_newlap_event
            // 
            resources.ApplyResources(this.checkbox_newlap_event, StringLookup.Get(27402));
            this.checkbox_newlap_event.Name = StringLookup.Get(27402);
            this.checkbox_newlap_event.UseVisualStyleBackColor = true;
            // 
            // checkbox_laptime_event
            // 
            resources.ApplyResources(this.checkbox_laptime_event, StringLookup.Get(27513));
            this.checkbox_laptime_event.Name = StringLookup.Get(27513);
            this.checkbox_laptime_event.UseVisualStyleBackColor = true;
            // 
            // button_addprocess
            // 
            resources.ApplyResources(this.button_addprocess, StringLookup.Get(27497));
            this.button_addprocess.Name = StringLookup.Get(27497);
            this.button_addprocess.UseVisualStyleBackColor = true;
            this.button_addprocess.Click += new System.EventHandler(this.button_addprocess_Click);
            // 
            // button_pitboxstrategy
            // 
            resources.ApplyResources(this.button_pitboxstrategy, StringLookup.Get(27482));
            this.button_pitboxstrategy.Name = StringLookup.Get(27482);
            this.button_pitboxstrategy.UseVisualStyleBackColor = true;
            this.button_pitboxstrategy.Click += new System.EventHandler(this.button_pitboxstrategy_Click);
            // 
            // FormEditor
            // 
            resources.ApplyResources(this, StringLookup.Get(28307));
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.button_pitboxstrategy);
            this.Controls.Add(this.button_addprocess);
            this.Controls.Add(this.checkbox_laptime_event);
            this.Controls.Add(this.checkbox_newlap_event);
            this.Controls.Add(this.button_addkey);
            this.Controls.Add(this.button_remove);
            this.Controls.Add(this.button_cancel);
            this.Controls.Add(this.button_ok);
            this.Controls.Add(this.button_edit);
            this.Controls.Add(this.button_add);
            this.Controls.Add(this.lv_commands);
            this.MinimizeBox = false;
            this.Name = StringLookup.Get(27471);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormEditor_FormClosing);
            this.Load += new System.EventHandler(this.FormEditor_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        System.Windows.Forms.ListView lv_commands;
        System.Windows.Forms.Button button_add;
        System.Windows.Forms.Button button_edit;
        System.Windows.Forms.Button button_ok;
        System.Windows.Forms.Button button_cancel;
        System.Windows.Forms.Button button_remove;
        System.Windows.Forms.Button button_addkey;
        System.Windows.Forms.CheckBox checkbox_newlap_event;
        System.Windows.Forms.CheckBox checkbox_laptime_event;
        System.Windows.Forms.Button button_addprocess;
        System.Windows.Forms.Button button_pitboxstrategy;
    }
}
