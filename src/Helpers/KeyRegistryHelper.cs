using System;
using System.Windows.Forms;
using Microsoft.Win32.TaskScheduler;

namespace BrineRa.Helpers
{
    /// <summary>
    /// Keeps a Windows Task Scheduler task that starts this executable with the "background"
    /// argument when a user logs on.
    /// </summary>
    public class KeyRegistryHelper
    {
        static string _taskName = "EVBENOR Fuel Calculator";

        /// <summary>
        /// false deletes the task; true creates it, or re-enables it if it already exists. Errors
        /// are shown in a message box, not thrown.
        /// </summary>
        public static void SetTask(bool enabled)
        {
            try
            {
                using (TaskService ts = new TaskService())
                {
                    if (!enabled)
                    {
                        // false here means no error when the task does not exist.
                        ts.RootFolder.DeleteTask(_taskName, false);
                    }
                    else
                    {
                        Task t = ts.GetTask(_taskName);

                        if (t == null)
                        {
                            // Create a new task definition and assign properties
                            TaskDefinition td = ts.NewTask();
                            td.RegistrationInfo.Description = "Start EVBENOR Fuel Calculator";

                            // Create a trigger that fires the task when the user logs on
                            td.Triggers.Add(new LogonTrigger());

                            // Create an action that launches this application whenever the trigger fires
                            td.Actions.Add(Application.ExecutablePath, "background", null);

                            // Set the task to run with highest privileges
                            td.Principal.RunLevel = TaskRunLevel.Highest;

                            // Register the task in the root folder
                            ts.RootFolder.RegisterTaskDefinition(_taskName, td);
                        }
                        else
                        {
                            t.Enabled = true;
                        }
                    }
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Error in EVBENOR Fuel Calculator.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Returns false when there is no task. Unlike SetTask, exceptions from the task service
        /// reach the caller.
        /// </summary>
        public static bool IsTaskEnabled()
        {
            using (TaskService ts = new TaskService())
            {
                Task t = ts.GetTask(_taskName);

                if (t != null)
                {
                    return t.Enabled;
                }

                return false;
            }
        }
    }
}
