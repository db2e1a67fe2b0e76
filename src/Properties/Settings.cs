/*
 * Persists window positions, the editor's size and its window state per user through the .NET
 * application settings system, reached through one shared Default instance. Values are read and
 * written by name through the base indexer and stay in memory until Save is called.
 */
using System.Configuration;
using System.Drawing;
using System.Windows.Forms;

namespace BrineRa.Properties
{
    /// <summary>
    /// User settings: window places and sizes (saved in the user's user.config).
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized makes the instance lock around setting reads and writes, since the whole
        /// program shares this one instance.
        /// </summary>
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default => defaultInstance;

        [UserScopedSetting]
        [DefaultSettingValue("0, 0")]
        public Point FormMainLocation
        {
            get { return (Point)this["FormMainLocation"]; }
            set { this["FormMainLocation"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0, 0")]
        public Point FormEditorLocation
        {
            get { return (Point)this["FormEditorLocation"]; }
            set { this["FormEditorLocation"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0, 0")]
        public Size FormEditorSize
        {
            get { return (Size)this["FormEditorSize"]; }
            set { this["FormEditorSize"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Normal")]
        public FormWindowState FormEditorState
        {
            get { return (FormWindowState)this["FormEditorState"]; }
            set { this["FormEditorState"] = value; }
        }
    }
}
