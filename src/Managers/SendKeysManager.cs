using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BrineRa.Managers
{
    /// <summary>
    /// Presses in the active window a key combination as FormEditKey records it:
    /// an optional modifier and one or more key codes joined by "+", e.g. "D1", "Ctrl+F2", "Shift+A".
    /// </summary>
    public static class SendKeysManager
    {
        /// <summary>
        /// Keys with no letter, digit or F-key form, in SendKeys syntax; Space goes out as a plain
        /// space. A key that is neither here nor in those ranges makes the whole combination fail.
        /// </summary>
        private static readonly Dictionary<Keys, string> _namedKeys = new Dictionary<Keys, string>
        {
            { Keys.Space, " " },
            { Keys.Enter, "{ENTER}" },
            { Keys.Tab, "{TAB}" },
            { Keys.Escape, "{ESC}" },
            { Keys.Back, "{BACKSPACE}" },
            { Keys.Pause, "{BREAK}" },
            { Keys.CapsLock, "{CAPSLOCK}" },
            { Keys.NumLock, "{NUMLOCK}" },
            { Keys.Scroll, "{SCROLLLOCK}" },
            { Keys.PrintScreen, "{PRTSC}" },
            { Keys.Insert, "{INSERT}" },
            { Keys.Delete, "{DELETE}" },
            { Keys.Home, "{HOME}" },
            { Keys.End, "{END}" },
            { Keys.PageUp, "{PGUP}" },
            { Keys.PageDown, "{PGDN}" },
            { Keys.Up, "{UP}" },
            { Keys.Down, "{DOWN}" },
            { Keys.Left, "{LEFT}" },
            { Keys.Right, "{RIGHT}" },
            { Keys.Help, "{HELP}" },
            { Keys.Add, "{ADD}" },
            { Keys.Subtract, "{SUBTRACT}" },
            { Keys.Multiply, "{MULTIPLY}" },
            { Keys.Divide, "{DIVIDE}" },
        };

        /// <summary>
        /// Presses the keys; returns true when they were pressed and showMessage asks for the confirmation.
        /// </summary>
        public static bool SendKey(string keys, bool showMessage)
        {
            var sendKeys = ToSendKeys(keys);
            if (sendKeys == null)
                return false;

            // A failed send returns false, the same as a send that needs no confirmation.
            try
            {
                SendKeys.SendWait(sendKeys);
            }
            catch (Exception)
            {
                return false;
            }

            return showMessage;
        }

        /// <summary>
        /// "Ctrl+F2" -> "^{F2}", "D1" -> "1", "Shift+A+B" -> "+(ab)"; null when a part is not known.
        /// </summary>
        private static string ToSendKeys(string keys)
        {
            if (string.IsNullOrEmpty(keys))
                return null;

            var modifiers = string.Empty;
            var pressed = new List<string>();
            // Splitting on "+" means the plus key itself cannot be named; an empty part, as in
            // "Ctrl++", fails TryParse and gives null.
            foreach (var part in keys.Split('+'))
            {
                Keys key;
                // Letters go lowercase, since an uppercase letter makes SendKeys add Shift; digits
                // use D1 - D0 = 1, so "D1" sends "1"; F-keys reuse the enum name, "{F2}".
                if (part == "Ctrl")
                    modifiers += "^";
                else if (part == "Alt")
                    modifiers += "%";
                else if (part == "Shift")
                    modifiers += "+";
                else if (!Enum.TryParse(part, out key))
                    return null;
                else if (key >= Keys.A && key <= Keys.Z)
                    pressed.Add(part.ToLowerInvariant());
                else if (key >= Keys.D0 && key <= Keys.D9)
                    pressed.Add((key - Keys.D0).ToString());
                else if (key >= Keys.F1 && key <= Keys.F16)
                    pressed.Add("{" + key + "}");
                else if (_namedKeys.ContainsKey(key))
                    pressed.Add(_namedKeys[key]);
                else
                    return null;
            }

            // Modifiers with no key are rejected.
            if (pressed.Count == 0)
                return null;

            var text = string.Concat(pressed);
            // With more than one key the modifiers are held over a group, so "Ctrl+A+B" gives
            // "^(ab)"; without the parentheses only the first key would get them.
            return pressed.Count > 1 && modifiers.Length > 0 ? modifiers + "(" + text + ")" : modifiers + text;
        }
    }
}
