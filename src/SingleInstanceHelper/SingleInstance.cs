using System;
using System.IO;
using System.Windows.Forms;

namespace BrineRa.SingleInstanceHelper
{
    /// <summary>
    /// One instance per user: the first start holds a lock file in the user's
    /// local application data folder; a second start leaves a "show" file there,
    /// which the first one sees and then brings its window to front.
    /// Works under Mono, where window messages cannot reach another process.
    /// </summary>
    public static class SingleInstance
    {
        /// <summary>
        /// Message that asks the main window to show itself (WM_APP + 1).
        /// </summary>
        public const int WM_SHOWFIRSTINSTANCE = 0x8001;

        private static readonly string Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BrineRa");
        private static readonly string LockFile = Path.Combine(Folder, "instance.lock");
        private static readonly string ShowFile = Path.Combine(Folder, "instance.show");

        private static FileStream _lock;
        private static Timer _timer;

        /// <summary>
        /// True when no other instance runs; this one then keeps the lock until it ends.
        /// </summary>
        public static bool Start()
        {
            Directory.CreateDirectory(Folder);
            // Sharing lets a second instance open the file and fail at Lock inside the try. An
            // exclusive open would throw outside it.
            var stream = new FileStream(LockFile, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
            try
            {
                // Locks one byte. The OS drops the lock when the stream closes or the process
                // ends.
                stream.Lock(0, 1);
            }
            catch (IOException)
            {
                stream.Dispose();
                return false;
            }

            // Kept in a static field until Stop, because closing the stream would release the
            // lock.
            _lock = stream;
            // Clears a show request left from before, so the new window is not shown on the first
            // tick.
            File.Delete(ShowFile);
            return true;
        }

        /// <summary>
        /// Asks the first instance to show its window.
        /// </summary>
        public static void ShowFirstInstance()
        {
            File.WriteAllText(ShowFile, string.Empty);
        }

        /// <summary>
        /// Calls show (on the UI thread) whenever a second instance asks.
        /// </summary>
        public static void Watch(Action show)
        {
            // A Windows Forms timer ticks on the thread that runs the message loop, so show runs
            // there. A request can wait up to 500 ms.
            _timer = new Timer { Interval = 500 };
            _timer.Tick += (sender, e) =>
            {
                if (!File.Exists(ShowFile)) return;
                // Deleting before calling show makes each request show the window once.
                File.Delete(ShowFile);
                show();
            };
            _timer.Start();
        }

        public static void Stop()
        {
            _timer?.Dispose();
            _lock?.Dispose();
        }
    }
}
