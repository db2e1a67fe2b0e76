/*
 * Runs the app from the notification area: it builds the tray icon and its Open/Exit menu, creates
 * and shows the main form, and ties the form's lifetime to the process. Open, Exit and
 * double-click all route to the main form. Closing the form saves fuel averages in FormClosing,
 * then FormClosed hides the icon and ends the process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32.TaskScheduler;
using BrineRa;
using BrineRa.Properties;
using BrineRa.Managers;

class TrayApplicationContext : ApplicationContext
{
    private NotifyIcon trayIcon;
    private ContextMenuStrip contextMenu;
    private System.Windows.Forms.ToolStripMenuItem menuItemExit;
    private System.Windows.Forms.ToolStripMenuItem menuItemOpen;
    private FormMain mainForm;
    public FormMain MainWindow => mainForm;

    public TrayApplicationContext()
    {
        // This handler is subscribed before the tray is built, so the icon is hidden on a normal
        // application exit.
        Application.ApplicationExit += new EventHandler(this.OnApplicationExit);
        InitializeTray();
        trayIcon.Visible = true;
    }

    void OnApplicationExit(object sender, EventArgs e)
    {
        trayIcon.Visible = false;
    }

    private void InitializeTray()
    {
        trayIcon = new NotifyIcon()
        {
            Text = "EvbeNorR",
            Icon = BrineRa.Properties.Resources.favicon
        };
        trayIcon.DoubleClick += trayIcon_DoubleClick;
        this.contextMenu = new ContextMenuStrip();
        this.menuItemOpen = new System.Windows.Forms.ToolStripMenuItem();
        this.menuItemExit = new System.Windows.Forms.ToolStripMenuItem();
        this.contextMenu.SuspendLayout();
        this.contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.menuItemOpen,
        this.menuItemExit});
        this.contextMenu.Name = "ctmn";
        this.contextMenu.Size = new System.Drawing.Size(153, 70);
        // tsmiOpenGUI
        this.menuItemOpen.Name = "tsmiOpenGUI";
        this.menuItemOpen.Size = new System.Drawing.Size(152, 22);
        this.menuItemOpen.Text = Language.Abrir();
        this.menuItemOpen.Click += new System.EventHandler(this.OpenWindow);
        // tsmiExit
        this.menuItemExit.Name = "tsmiExit";
        this.menuItemExit.Size = new System.Drawing.Size(152, 22);
        this.menuItemExit.Text = Language.Exit();
        this.menuItemExit.Click += new System.EventHandler(this.Exit);
        this.contextMenu.ResumeLayout(false);
        this.trayIcon.ContextMenuStrip = contextMenu;
        mainForm = new FormMain();
        mainForm.FormClosed += form_FormClosed;
        mainForm.FormClosing += form_FormClosing;

        // A "background" argument, matched case-insensitively, sets NotVisible only around the
        // first Show. The flag is cleared right after, so later ShowWindow calls see false.
        if (Environment.GetCommandLineArgs().Any(s => s.Equals("background", StringComparison.InvariantCultureIgnoreCase)))
        {
            mainForm.NotVisible = true;
        }
        mainForm.Show();
        mainForm.NotVisible = false;
    }

    void form_FormClosing(object sender, FormClosingEventArgs e)
    {
        // FormClosing fires before FormClosed, so the averages are saved before Environment.Exit
        // ends the process.
        FuelCalcManager.SaveAverageData();
    }

    void Unknown_Event_FormClosing(object sender, EventArgs e)
    {
    }

    void form_FormClosed(object sender, FormClosedEventArgs e)
    {
        // Environment.Exit ends the process directly, so the icon is hidden here rather than left
        // to OnApplicationExit.
        trayIcon.Visible = false;
        trayIcon.Icon = null;
        Environment.Exit(0);
    }

    void Exit(object sender, EventArgs e)
    {
        // Closing the form triggers the closing handlers, which save the data and then exit the
        // process.
        mainForm.Close();
    }

    void OpenWindow(object sender, EventArgs e)
    {
        mainForm.ShowWindow();
    }

    void trayIcon_DoubleClick(object sender, EventArgs e)
    {
        mainForm.ShowWindow();
    }

}
