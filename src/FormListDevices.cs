/*
 * Lists the devices stored through LiteDbManager in a borderless window and lets the user delete
 * one after confirmation. Load calls GetDevices, which sets up the list, adds the columns and
 * fills one row per device sorted by Name. Each row's Tag keeps the device Id, which the delete
 * handler casts to int and passes to LiteDbManager.DeleteDevice before removing the row.
 */
namespace BrineRa
{

    using System;
    using System.Linq;
    using System.ComponentModel;
    using System.Drawing;
    using System.Resources;
    using System.Windows.Forms;
    using BrineRa.Commands;

    /// <summary>
    /// List Devices form
    /// </summary>
    public class FormListDevices : Form
    {
        private IContainer components;
        private ListView lvwDevices;
        private Button btnDelete;
        private Button btnCancel;

        public FormListDevices()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Called from Load; it clears the items, configures the view for single full-row selection
        /// and adds the two columns.
        /// </summary>
        private void GetDevices()
        {
            lvwDevices.Items.Clear();
            lvwDevices.View = View.Details;
            lvwDevices.MultiSelect = false;
            lvwDevices.FullRowSelect = true;

            lvwDevices.Columns.Add("Name");
            lvwDevices.Columns.Add("Acitve");
            
            foreach (DeviceInfo device in LiteDbManager.GetDevices().OrderBy(x => x.Name))
            {
                var item = new ListViewItem(device.FriendlyName);
                // For keyboards, Button holds a DirectInput Key value shown by its enum name;
                // other devices show the raw number.
                item.SubItems.Add(device.isKeyboard ? ((SharpDX.DirectInput.Key)device.Button).ToString() : device.Button.ToString());
                item.Tag = device.Id;
                lvwDevices.Items.Add(item);
            }

            AdjustColumnWidths(lvwDevices);
        }

        /// <summary>
        /// A width of -2 sizes each column to fit both its header and its contents; widths are
        /// rerun after rows change.
        /// </summary>
        private void AdjustColumnWidths(ListView listView)
        {
            foreach (ColumnHeader ch in listView.Columns)
            {
                ch.Width = -2;
            }
        }

        /// <summary>
        /// Fills the Header rectangle with color
        /// </summary>
        private void lvwDevices_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
        {
            // These draw handlers apply only when the ListView is owner-drawn; headers get a gray
            // fill then default text, while items and subitems draw normally.
            e.Graphics.FillRectangle(Brushes.Gainsboro, e.Bounds);
            e.DrawText();
            return;
        }

        private void lvwDevices_DrawItem(object sender, DrawListViewItemEventArgs e)
        {
            e.DrawDefault = true;
        }

        private void lvwDevices_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
            e.DrawDefault = true;
        }

        /// <summary>
        /// Deletes the selected device
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            // The loop runs at most once because of the break, so it acts as a check that a row is
            // selected.
            ListViewItem item = lvwDevices.GetSelectedItem();
            while (item != null)
            {
                if (MessageBox.Show("Are you sure you want to delete the device: " + item.Text + "?", "Delete", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    // Deletes from the store first, then removes the row and refits the columns;
                    // answering No changes nothing.
                    LiteDbManager.DeleteDevice((int)item.Tag);
                    lvwDevices.Items.Remove(item);
                    AdjustColumnWidths(lvwDevices);
                }
                break;
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            base.Close();
        }

        private void FormListDevices_Load(object sender, EventArgs e)
        {
            this.GetDevices();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormListDevices));
            this.lvwDevices = new ListView();
            this.btnDelete = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // lvwDevices
            // 
            resources.ApplyResources(this.lvwDevices, "lvwDevices");
            this.lvwDevices.Name = "lvwDevices";
            this.lvwDevices.UseCompatibleStateImageBehavior = false;
            this.lvwDevices.DrawColumnHeader += new DrawListViewColumnHeaderEventHandler(this.lvwDevices_DrawColumnHeader);
            this.lvwDevices.DrawItem += new DrawListViewItemEventHandler(this.lvwDevices_DrawItem);
            this.lvwDevices.DrawSubItem += new DrawListViewSubItemEventHandler(this.lvwDevices_DrawSubItem);
            // 
            // btnDelete
            // 
            resources.ApplyResources(this.btnDelete, "btnDelete");
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new EventHandler(this.btnDelete_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // FormListDevices
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = SystemColors.AppWorkspace;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.lvwDevices);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "FormListDevices";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new EventHandler(this.FormListDevices_Load);
            this.ResumeLayout(false);
        }
    }
}
