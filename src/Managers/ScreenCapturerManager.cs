/*
 * Captures the whole virtual desktop, across all monitors, into one PNG in a Screenshots folder
 * under the program's documents path. Any failure is only traced and never thrown to the caller.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using BrineRa.Commands;

namespace BrineRa.Managers
{
    public static class ScreenCapturerManager
    {
        /// <summary>
        /// Saves a capture of the screen as Screenshots\iRacing_yyyyMMdd_HHmmss.png in the program's documents folder.
        /// </summary>
        public static void iRacingCaptureAndSave()
        {
            try
            {
                // VirtualScreen can start at negative coordinates when a monitor sits left of or
                // above the main one, so its Location is used as the copy source.
                var bounds = SystemInformation.VirtualScreen;
                var folder = Path.Combine(LiteDbManager.DOCUMENTS_PATH, "Screenshots");
                Directory.CreateDirectory(folder);

                using (var bitmap = new Bitmap(bounds.Width, bounds.Height))
                {
                    using (var graphics = Graphics.FromImage(bitmap))
                        graphics.CopyFromScreen(bounds.Location, Point.Empty, bounds.Size);

                    bitmap.Save(Path.Combine(folder, "iRacing_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".png"), ImageFormat.Png);
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError("ScreenCapturerManager: " + ex.Message);
            }
        }
    }
}
