using System;
using System.Windows.Forms;
using BrineRa.Helpers;
using BrineRa.SingleInstanceHelper;

namespace BrineRa
{
    static class Program
    {
        /// <summary>
        /// Starts the tray program; a second start only brings the first one to front.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Only the first process gets the single-instance lock; a later start signals it to
            // show its window and exits.
            if (!SingleInstance.Start())
            {
                SingleInstance.ShowFirstInstance();
                return;
            }

            if (ApplicationRunningHelper.AlreadyRunning()) return;

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            var context = new TrayApplicationContext();
            // Later starts call back into this process, which brings the tray window to the front.
            SingleInstance.Watch(() => context.MainWindow.ShowWindow());
            Application.Run(context);
            // Runs after the message loop ends, so the lock is held for the whole life of the tray
            // app.
            SingleInstance.Stop();
        }
    }
}
