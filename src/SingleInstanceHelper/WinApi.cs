using System;
using System.Windows.Forms;

namespace BrineRa.SingleInstanceHelper
{
    public static class WinApi
    {
        /// <summary>
        /// Shows the window in its normal state and brings it to front (no user32 needed).
        /// </summary>
        public static void ShowToFront(IntPtr window)
        {
            // Control.FromHandle finds only this process's controls. Any other handle is ignored.
            if (!(Control.FromHandle(window) is Form form)) return;

            // Restores a minimized form first, so Activate does not act on a minimized window.
            if (form.WindowState == FormWindowState.Minimized)
            {
                form.WindowState = FormWindowState.Normal;
            }

            form.Show();
            form.Activate();
            form.BringToFront();
        }
    }
}
