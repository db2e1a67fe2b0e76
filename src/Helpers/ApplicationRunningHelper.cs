/*
 * Detects whether another process with the same name as the current one is running and, if it
 * finds one, tries to bring that process's main window to the front.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace BrineRa.Helpers
{
    public static class ApplicationRunningHelper
    {
        [DllImport("user32", EntryPoint = "SetForegroundWindow")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32", EntryPoint = "ShowWindowAsync")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, Int32 nCmdShow);

        [DllImport("user32", EntryPoint = "IsIconic")]
        private static extern bool IsIconic(IntPtr hWnd);

        public static bool AlreadyRunning()
        {
            Process currentProcess = Process.GetCurrentProcess();
            Process[] processByName = Process.GetProcessesByName(currentProcess.ProcessName);
            // More than one match means at least one other instance exists, so the method reports
            // true even without focusing a window.
            if (processByName.Length > 1)
            {
                for (int i = 0; i < processByName.Length; i++)
                {
                    // The caller's own entry is skipped by Id, and the first other match found is
                    // focused and ends the search.
                    if (processByName[i].Id != currentProcess.Id)
                    {
                        IntPtr hWnd = processByName[i].MainWindowHandle;
                        if (IsIconic(hWnd))
                        {
                            ShowWindowAsync(hWnd, 9);
                        }

                        SetForegroundWindow(hWnd);

                        return true;
                    }
                }

                return true;
            }

            return false;
        }
    }
}
