/*
 * Wraps the assembly's embedded resources as typed static properties, each fetched on every read
 * through one lazily created ResourceManager. Culture chooses the localized version; left null,
 * the current UI culture is used.
 */
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Resources;

namespace BrineRa.Properties
{
    /// <summary>
    /// Strongly typed access to Properties/Resources.resx.
    /// </summary>
    public static class Resources
    {
        private static ResourceManager resourceMan;

        public static ResourceManager ResourceManager
        {
            get
            {
                // Built on first use from the resource set named BrineRa.Properties.Resources in
                // this assembly, then reused by every property below.
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("BrineRa.Properties.Resources", typeof(Resources).Assembly);
                }

                return resourceMan;
            }
        }

        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// Objects are cast from GetObject; a missing resource gives null rather than an error.
        /// </summary>
        public static Icon favicon => (Icon)ResourceManager.GetObject("favicon", Culture);

        public static Bitmap logo => (Bitmap)ResourceManager.GetObject("logo", Culture);

        /// <summary>
        /// Alarm sound (wav).
        /// </summary>
        public static UnmanagedMemoryStream audio => ResourceManager.GetStream("audio", Culture);

        public static string CommandNull => ResourceManager.GetString("CommandNull", Culture);

        public static string ErrorSelectedCommand => ResourceManager.GetString("ErrorSelectedCommand", Culture);

        public static string ErrorAddKeyAction => ResourceManager.GetString("ErrorAddKeyAction", Culture);

        public static string Yes => ResourceManager.GetString("Yes", Culture);

        public static string Capture => ResourceManager.GetString("Capture", Culture);

        public static string Ok => ResourceManager.GetString("Ok", Culture);
    }
}
