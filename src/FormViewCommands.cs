using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BrineRa.Commands;
using BrineRa.Managers;

namespace BrineRa
{
    #region Namespaces

    #endregion

    #region Using StaticClasses

    #endregion

    #region Using Delegates

    #endregion
    public partial class FormViewCommands : Form
    {
        #region Constructors
        public FormViewCommands()
        {
            this.InitializeComponent();
            this.InitListView();
        }
        #endregion

        #region Methods

        private void CloseButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void InitListView()
        {
            this.ListView.Items.Clear();
            this.ListView.View = View.Details;
            this.ListView.Columns.Add(Language.ColumnCommand());
            this.ListView.Columns.Add(Language.ColumnType());
            this.ListView.Columns.Add(Language.ColumnMessage());
            // OwnerDraw stops the control from painting anything itself. Only the header is custom
            // drawn, and the item handlers set DrawDefault so the rows still appear.
            this.ListView.OwnerDraw = true;
            
            // Groups commands by type, then by command text within each type.
            var commandDatas = CommandManager.CommandDataList.OrderBy(c => c.Type).ThenBy(c => c.Command);
            foreach (var commandData in commandDatas)
            {
                var lvi = new ListViewItem(commandData.Command);
                lvi.SubItems.Add(commandData.Type.ToString());
                // Key commands show their Action in the message column; every other type shows its
                // Message.
                lvi.SubItems.Add(commandData.Type == CommandTypeEnum.Key ? commandData.Action : commandData.Message);
                this.ListView.Items.Add(lvi);
            }
            AutoResizeColumns(this.ListView);
        }

        void AutoResizeColumns(ListView listView)
        {
            foreach (ColumnHeader header in listView.Columns)
                header.Width = -2;
        }

        private void ListView_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
        {
            e.Graphics.FillRectangle(Brushes.Gainsboro, e.Bounds);
            e.DrawText();
        }

        private void ListView_DrawItem(object sender, DrawListViewItemEventArgs e)
        {
            e.DrawDefault = true;
        }

        private void ListView_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
            e.DrawDefault = true;
        } 
        #endregion
    }
}
