/*
 * Turns a Windows Forms Keys value into a short display label, such as "F5", "Page Up" or "↓",
 * through a single switch. Letter and function keys reuse the enum name, other listed keys get
 * fixed text, and any key not listed gives an empty string.
 */
using System.Windows.Forms;
using Microsoft.Win32.TaskScheduler;

namespace BrineRa.Helpers
{
    public class KeyHelper
    {
        /// <summary>
        /// The whole value is matched, so a key combined with modifier flags such as Shift fits no
        /// case and returns empty text.
        /// </summary>
        public static string FromKey(Keys key)
        {
            switch (key)
            {
                // Range guards are tested in order before the constant cases; Keys.A through
                // Keys.Z are contiguous, so ToString gives the letter itself, e.g. "Q".
                case Keys val when val >= Keys.A && val <= Keys.Z:
                    return key.ToString();

                case Keys val when val >= Keys.D0 && val <= Keys.D9:
                    return (key - Keys.D0).ToString();

                // F1 through F24 are contiguous in Keys, so e.g. F12 gives "F12".
                case Keys val when val >= Keys.F1 && val <= Keys.F24:
                    return key.ToString();

                case Keys.Space:
                    return "Space";

                // Keys.Return and Keys.Enter share one value, so either gets this label.
                case Keys.Return:
                    return "Enter ↵";

                case Keys.Pause:
                    return "Pause";

                case Keys.Capital:
                    return "Caps Lock";

                case Keys.Delete:
                    return "Delete";

                case Keys.Down:
                    return "↓";

                case Keys.End:
                    return "End";

                case Keys.Escape:
                    return "Esc";

                case Keys.Help:
                    return "Help";

                case Keys.Home:
                    return "Home";

                case Keys.Insert:
                    return "Insert";

                case Keys.Left:
                    return "←";

                // Keys.Next has the same value as Keys.PageDown, as Keys.Prior below does with
                // Keys.PageUp.
                case Keys.Next:
                    return "Page Down";

                case Keys.Prior:
                    return "Page Up";

                case Keys.Snapshot:
                    return "Print Screen";

                case Keys.Right:
                    return "→";

                case Keys.Tab:
                    return "Tab ⇥";

                case Keys.Up:
                    return "↑";

                case Keys.ControlKey:
                    return "Ctrl";

                case Keys.Menu:
                    // Keys.Menu is the Alt key's code.
                    return "Alt";

                case Keys.ShiftKey:
                    return "Shift";

                case Keys.NumLock:
                    return "Num Lock";

                case Keys.Scroll:
                    return "Scroll Lock";

                case Keys.Add:
                    return "Num +";

                case Keys.Subtract:
                    return "Num -";

                case Keys.Multiply:
                    return "Num *";

                case Keys.Divide:
                    return "Num /";

                default:
                    return "";
            }
        }
    }
}
