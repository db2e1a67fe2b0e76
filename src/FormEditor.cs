using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BrineRa.Commands;
using BrineRa.Helpers;
using BrineRa.Managers;

namespace BrineRa
{
    public partial class FormEditor : Form
    {
        private IContainer components;

        private Dictionary<string, string> constants = new Dictionary<string, string>();

        public FormEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// LoadCommands must run first: LoadDeviceAssigned reads CommandManager.CommandDataList,
        /// which CommandManager.LoadCommands fills.
        /// </summary>
        private void FormEditor_Load(object sender, EventArgs e)
        {
            LoadCommands();
            LoadDeviceAssigned();

            checkbox_newlap_event.Checked = ConfigHelper.NewLapEvent;
            checkbox_laptime_event.Checked = ConfigHelper.LapTimeEvent;

            // A zero width or height means no window size has been saved yet, so the designer
            // layout is kept.
            if (Properties.Settings.Default.FormEditorSize.Width != 0 && Properties.Settings.Default.FormEditorSize.Height != 0)
            {
                try
                {
                    // A saved Minimized state is turned into Normal so the editor never reopens as
                    // an invisible window. Any failure while restoring is ignored and leaves the
                    // designer layout.
                    WindowState = Properties.Settings.Default.FormEditorState;
                    if (WindowState == FormWindowState.Minimized)
                        WindowState =FormWindowState.Normal;
                    Location = Properties.Settings.Default.FormEditorLocation;
                    Size = Properties.Settings.Default.FormEditorSize;
                }
                catch { }
            }
        }

        private void LoadDeviceAssigned()
        {
            // Cleared first so opening the editor again does not add every entry a second time.
            CommandHelper.ClearDevicesAssigned();

            var deviceList = LiteDbManager.GetDevices();
            // Stored devices are keyed by name plus separator plus button. Commands below are
            // keyed by the device GUID string instead.
            foreach (var device in deviceList)
                CommandHelper.AddDeviceAssigned(device.Name + StringLookup.Get(28650) + device.Button, StringLookup.Get(28117));

            // Only commands bound to a device count; an empty GUID or a button of -1 means no
            // binding.
            var keys = CommandManager.CommandDataList.Where(c => c.DeviceGuid != Guid.Empty && c.DeviceButton != -1);
            foreach (var key in keys)
                CommandHelper.AddDeviceAssigned(key.DeviceGuid.ToString() + StringLookup.Get(28650) + key.DeviceButton, key.Command);
        }

        private void LoadCommands()
        {
            // Column order is fixed: 0 command, 1 device, 2 type, 3 action, 4 message. Every
            // SubItems index in this form depends on it.
            lv_commands.Columns.Add(StringLookup.Get(27709));
            lv_commands.Columns.Add(StringLookup.Get(27701));
            lv_commands.Columns.Add(StringLookup.Get(27683));
            lv_commands.Columns.Add(StringLookup.Get(27672));
            lv_commands.Columns.Add(StringLookup.Get(27679));
            lv_commands.View = View.Details;
            lv_commands.MultiSelect = false;
            lv_commands.FullRowSelect = true;
            lv_commands.GridLines = true;
            // With OwnerDraw on, the three Draw handlers are required. Only the header is painted
            // here; rows use default drawing.
            lv_commands.OwnerDraw = true;
            // Keeps the selected row highlighted while focus is on a button.
            lv_commands.HideSelection = false;

            CommandManager.CheckFixedCommands();
            CommandManager.LoadCommands();

            // Sorting by type keeps each type in one contiguous block, which the insert path of
            // AddCommandRow relies on.
            foreach (CommandData commandData in CommandManager.CommandDataList
                .OrderBy(c => c.Type)
                .ThenBy(c => c.Command))
                AddCommandRow(commandData);

            AutoSizeColumns();
        }

        private void AddCommandRow(CommandData commandData, bool insert = false)
        {
            var listViewItem = new ListViewItem(commandData.Command);
            listViewItem.SubItems.Add(commandData.GetDeviceInfo());
            listViewItem.SubItems.Add(commandData.Type.ToString());
            listViewItem.SubItems.Add(commandData.Action);
            listViewItem.SubItems.Add(commandData.Message);
            listViewItem.Tag = commandData;

            // The new row goes after the last row of the same type, so it lands at the end of its
            // block, not in name order. For example, with types Message, Message, Key, a new
            // Message row is placed at index 2. When no row has that type, it is appended.
            if (insert)
            {
                var indexInsert = -1;
                var type = commandData.Type.ToString();
                for (int i = 0; i < lv_commands.Items.Count; i++)
                {
                    if (lv_commands.Items[i].SubItems[2].Text == type)
                        indexInsert = i;
                }

                if (indexInsert >= 0)
                {
                    // indexInsert is always below Count here, so the row always goes one past the
                    // match; inserting at Count appends.
                    if (indexInsert < lv_commands.Items.Count)
                        indexInsert += 1;

                    lv_commands.Items.Insert(indexInsert, listViewItem);
                }
                else
                    lv_commands.Items.Add(listViewItem);
            }
            else
                lv_commands.Items.Add(listViewItem);
        }

        private void AutoSizeColumns()
        {
            // A width of -2 sizes each column to fit both its header and its contents.
            foreach (ColumnHeader column in lv_commands.Columns)
                column.Width = -2;
        }

        private void lv_commands_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
        {
            e.Graphics.FillRectangle(Brushes.Gainsboro, e.Bounds);
            e.DrawText();
        }

        private void lv_commands_DrawItem(object sender, DrawListViewItemEventArgs e)
        {
            e.DrawDefault = true;
        }

        private void lv_commands_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
            e.DrawDefault = true;
        }

        private void button_edit_Click(object sender, EventArgs e)
        {
            EditListView();
        }

        private void EditListView()
        {
            var listViewSelect = Extensions.GetSelectedItem(lv_commands);

            // Dispatch uses the type text in column 2, compared with the enum name. A type with no
            // case does nothing.
            switch (listViewSelect)
            {
                case null:
                    MessageBox.Show(StringLookup.Get(27671));
                    break;
                case var x when x.SubItems[2].Text == CommandTypeEnum.Message.ToString():
                    EditMessage(listViewSelect);
                    break;
                case var x when x.SubItems[2].Text == CommandTypeEnum.Constant.ToString():
                    EditConstant(listViewSelect);
                    break;
                case var x when x.SubItems[2].Text == CommandTypeEnum.Event.ToString():
                    EditEvent(listViewSelect);
                    break;
                case var x when x.SubItems[2].Text == CommandTypeEnum.PitBox.ToString():
                    EditPitBox(listViewSelect);
                    break;
                case var x when x.SubItems[2].Text == CommandTypeEnum.Key.ToString():
                    EditKey(listViewSelect);
                    break;
                case var x when x.SubItems[2].Text == CommandTypeEnum.Action.ToString():
                    EditAction(listViewSelect);
                    break;
                case var x when x.SubItems[2].Text == CommandTypeEnum.Process.ToString():
                    EditProcess(listViewSelect);
                    break;
            }
        }

        /// <summary>
        /// A null selection adds a new message; otherwise the selected row is edited.
        /// </summary>
        private void EditMessage(ListViewItem selected)
        {
            using (var f = new FormEditMessage())
            {
                if (selected != null)
                    f.CommandData = (selected.Tag as CommandData);
                switch (f.ShowDialog())
                {
                    case DialogResult.OK:
                        if (selected != null)
                        {
                            // The row's own index is excluded so it can keep its current name.
                            if (CheckForDuplicateCommands(f.CommandData.Command, selected.Index))
                            {
                                selected.Text = f.CommandData.Command;
                                selected.SubItems[1].Text = f.CommandData.GetDeviceInfo();
                                selected.SubItems[4].Text = f.CommandData.Message;
                                selected.Tag = f.CommandData;
                            }
                            else
                            {
                                // On a rejected duplicate, the row's shown command and message are
                                // copied back into the dialog's data, and the row stays as it was.
                                f.CommandData.Command = selected.Text;
                                f.CommandData.Message = selected.SubItems[4].Text;
                            }
                        }
                        else if (CheckForDuplicateCommands(f.CommandData.Command))
                            AddCommandRow(f.CommandData, true);

                        AutoSizeColumns();
                        break;
                }
            }
        }

        /// <summary>
        /// Only the value in the message column changes; the constant's label stays fixed. Callers
        /// pass a non-null row.
        /// </summary>
        private void EditConstant(ListViewItem selected)
        {
            using (var f = new FormEditConstant())
            {
                f.ConstantLabel = selected.Text;
                f.ConstantValue = selected.SubItems[4].Text;

                if (f.ShowDialog() == DialogResult.OK)
                {
                    selected.SubItems[4].Text = f.ConstantValue;
                    (selected.Tag as CommandData).Message = f.ConstantValue;
                    AutoSizeColumns();
                }
            }
        }

        private void EditEvent(ListViewItem selected)
        {
            using (var f = new FormEditEvent())
            {
                f.EventLabel = selected.Text;
                f.EventMessage = selected.SubItems[4].Text;

                if (f.ShowDialog() == DialogResult.OK)
                {
                    selected.SubItems[4].Text = f.EventMessage;
                    (selected.Tag as CommandData).Message = f.EventMessage;
                    AutoSizeColumns();
                }
            }
        }

        private void EditPitBox(ListViewItem selected)
        {
            // Rows whose action column holds this lookup text open the strategy dialog; other pit
            // box rows open the plain pit box editor. Both paths write back only Command and
            // Message.
            if (selected.SubItems[3].Text == StringLookup.Get(27761))
            {
                using (var f = new FormPitboxStrategy())
                {
                    f.CommandData = (CommandData)selected.Tag;
                    switch (f.ShowDialog())
                    {
                        case DialogResult.OK:
                            selected.Text = f.CommandData.Command;
                            selected.SubItems[1].Text = f.CommandData.GetDeviceInfo();
                            selected.SubItems[4].Text = f.CommandData.Message;
                            ((CommandData)selected.Tag).Message = f.CommandData.Message;
                            ((CommandData)selected.Tag).Command = f.CommandData.Command;
                            AutoSizeColumns();
                            break;
                    }
                }
            }
            else
            {
                using (var f = new FormEditPitBox())
                {
                    f.CommandData = (CommandData)selected.Tag;
                    if (f.ShowDialog() == DialogResult.OK)
                    {
                        selected.Text = f.CommandData.Command;
                        selected.SubItems[1].Text = f.CommandData.GetDeviceInfo();
                        selected.SubItems[4].Text = f.CommandData.Message;
                        ((CommandData)selected.Tag).Message = f.CommandData.Message;
                        ((CommandData)selected.Tag).Command = f.CommandData.Command;
                        AutoSizeColumns();
                    }
                }
            }

        }

        private void EditAction(ListViewItem selected)
        {
            using (var f = new FormEditAction())
            {
                f.CommandData = (CommandData)selected.Tag;
                switch (f.ShowDialog())
                {
                    case DialogResult.OK:
                        selected.Text = f.CommandData.Command;
                        selected.SubItems[1].Text = f.CommandData.GetDeviceInfo();
                        selected.SubItems[4].Text = f.CommandData.Message;
                        ((CommandData)selected.Tag).Message = f.CommandData.Message;
                        ((CommandData)selected.Tag).Command = f.CommandData.Command;
                        AutoSizeColumns();
                        break;
                }
            }
        }

        /// <summary>
        /// Null adds a new process after a duplicate check. Editing writes back Command, Action and
        /// Message without a check.
        /// </summary>
        private void EditProcess(ListViewItem selected)
        {
            using (var f = new FormEditProcess())
            {
                if (selected != null)
                    f.CommandData = (CommandData)selected.Tag;
                switch (f.ShowDialog())
                {
                    case DialogResult.OK:
                        if (selected != null)
                        {
                            selected.Text = f.CommandData.Command;
                            selected.SubItems[1].Text = f.CommandData.GetDeviceInfo();
                            selected.SubItems[3].Text = f.CommandData.Action;
                            selected.SubItems[4].Text = f.CommandData.Message;
                            ((CommandData)selected.Tag).Message = f.CommandData.Message;
                            ((CommandData)selected.Tag).Action = f.CommandData.Action;
                            ((CommandData)selected.Tag).Command = f.CommandData.Command;
                        }
                        else if (CheckForDuplicateCommands(f.CommandData.Command))
                            AddCommandRow(f.CommandData, true);

                        AutoSizeColumns();
                        break;
                }
            }
        }

        private void EditKey(ListViewItem selected)
        {
            using (var f = new FormEditKey())
            {
                if (selected != null)
                    f.CommandData = (CommandData)selected.Tag;
                switch (f.ShowDialog())
                {
                    case DialogResult.OK:
                        if (selected != null)
                        {
                            // Same duplicate rule as EditMessage, but Action is also updated or
                            // copied back.
                            if (CheckForDuplicateCommands(f.CommandData.Command, selected.Index))
                            {
                                selected.Text = f.CommandData.Command;
                                selected.SubItems[1].Text = f.CommandData.GetDeviceInfo();
                                selected.SubItems[3].Text = f.CommandData.Action;
                                selected.SubItems[4].Text = f.CommandData.Message;
                                ((CommandData)selected.Tag).Command = f.CommandData.Command;
                                ((CommandData)selected.Tag).Action = f.CommandData.Action;
                                ((CommandData)selected.Tag).Message = f.CommandData.Message;
                            }
                            else
                            {
                                f.CommandData.Command = selected.Text;
                                f.CommandData.Action = selected.SubItems[3].Text;
                                f.CommandData.Message = selected.SubItems[4].Text;
                            }
                        }
                        else if (CheckForDuplicateCommands(f.CommandData.Command))
                            AddCommandRow(f.CommandData, true);

                        AutoSizeColumns();
                        break;
                }
            }
        }

        private void button_add_Click(object sender, EventArgs e)
        {
            EditMessage(null);
        }

        private void button_ok_Click(object sender, EventArgs e)
        {
            // Rows are saved in their on-screen order, taking each row's Tag.
            var list = new List<CommandData>();
            for (int i = 0; i < lv_commands.Items.Count; i++)
                list.Add(lv_commands.Items[i].Tag as CommandData);

            // WriteCommandData is skipped when no rows remain. The two event flags are saved
            // either way.
            if (list.Count > 0)
                CommandManager.WriteCommandData(list);

            ConfigHelper.NewLapEvent = checkbox_newlap_event.Checked;
            ConfigHelper.LapTimeEvent = checkbox_laptime_event.Checked;
            Close();
        }

        private void button_cancel_Click(object sender, EventArgs e)
        {
            // Nothing is written; edits and removals made in this session are not passed to
            // WriteCommandData.
            Close();
        }

        private void ButtonRemove_Click(object sender, EventArgs e)
        {
            var selected = Extensions.GetSelectedItem(lv_commands);

            switch (selected)
            {
                case null:
                    MessageBox.Show(StringLookup.Get(27789));
                    break;
                // && binds tighter than ||, so a PitBox row can be removed only when its action
                // column matches the lookup text. Message, Key and Process rows can always be
                // removed.
                case var x when x.SubItems[2].Text == CommandTypeEnum.Message.ToString()
                                || x.SubItems[2].Text == CommandTypeEnum.Key.ToString()
                                || x.SubItems[2].Text == CommandTypeEnum.PitBox.ToString() && x.SubItems[3].Text == StringLookup.Get(27761)
                                || x.SubItems[2].Text == CommandTypeEnum.Process.ToString():
                    if (MessageBox.Show(StringLookup.Get(27745) + Environment.NewLine + Environment.NewLine + ((CommandData)selected.Tag).ToString(), Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        // The row is only removed from the list; it disappears from storage when
                        // OK writes the remaining rows.
                        lv_commands.Items.Remove(selected);
                        AutoSizeColumns();
                    }
                    break;
                default:
                    MessageBox.Show(StringLookup.Get(27733));
                    break;
            }
        }

        private void button_addkey_Click(object sender, EventArgs e)
        {
            EditKey(null);
        }

        private void lv_commands_DoubleClick(object sender, EventArgs e)
        {
            EditListView();
        }

        /// <summary>
        /// The comparison ignores case with invariant culture. The default index -1 matches no row,
        /// so every row is checked. When a duplicate is found, a message is shown before false is
        /// returned.
        /// </summary>
        private bool CheckForDuplicateCommands(string command, int index = -1)
        {
            for (int i = 0; i < lv_commands.Items.Count; i++)
            {
                if (i != index)
                {
                    if (lv_commands.Items[i].Text.Equals(command, StringComparison.InvariantCultureIgnoreCase))
                    {
                        MessageBox.Show(StringLookup.Get(27881) + command + StringLookup.Get(27848));
                        return false;
                    }
                }
            }

            return true;
        }

        private void button_addprocess_Click(object sender, EventArgs e)
        {
            EditProcess(null);
        }

        private void FormEditor_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // When the window is maximized or minimized, RestoreBounds holds its normal
                // geometry. Saving that geometry lets Load restore a usable size and position.
                Properties.Settings.Default.FormEditorState = WindowState;
                if (WindowState == FormWindowState.Normal)
                {
                    Properties.Settings.Default.FormEditorLocation = Location;
                    Properties.Settings.Default.FormEditorSize = Size;
                }
                else
                {
                    Properties.Settings.Default.FormEditorLocation = RestoreBounds.Location;
                    Properties.Settings.Default.FormEditorSize = RestoreBounds.Size;
                }

                // Errors while saving are ignored so they never block the form from closing.
                Properties.Settings.Default.Save();
            }
            catch { }
        }

        /// <summary>
        /// Always adds a new strategy command; nothing in the list is replaced.
        /// </summary>
        private void button_pitboxstrategy_Click(object sender, EventArgs e)
        {
            using (var f = new FormPitboxStrategy())
            {
                if (f.ShowDialog() == DialogResult.OK)
                {
                    if (CheckForDuplicateCommands(f.CommandData.Command))
                        AddCommandRow(f.CommandData, true);

                    AutoSizeColumns();
                }
            }
        }
    }
}
