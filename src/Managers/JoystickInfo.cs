using System;
using System.Collections.Generic;
using System.Linq;
using SharpDX.DirectInput;

namespace BrineRa.Managers
{
    /// <summary>
    /// State of one device. Pressed buttons (key codes for keyboards) are stored as 1-based numbers
    /// packed from the start of 128-slot arrays, with 0 marking an empty slot.
    /// </summary>
    public class JoystickInfo
    {
        /// <summary>
        /// Last buttons until now
        /// </summary>
        int[] _buttons = new int[128];

        /// <summary>
        /// Current buttons
        /// </summary>
        int[] buttonsCurrent = new int[128];

        public Guid Guid { get; set; }
        public DeviceType DeviceType { get; set; }
        public string DeviceName { get; set; }

        /// <summary>
        /// Buttons held when SetKeyCodes or SetPressedButtons last ran. They stay filtered out of
        /// every update until the next such call, even if released and pressed again.
        /// </summary>
        int[] avoidButtons = new int[128];
        public bool HasChange { get; internal set; }

        /// <summary>
        /// For the keyboard
        /// </summary>
        /// <param name="pressedKeys"></param>
        internal void SetKeyCodes(Key[] pressedKeys)
        {
            //clear
            Array.Clear(avoidButtons, 0, avoidButtons.Length);

            // More than 128 pressed keys would make this copy throw.
            Array.Copy(pressedKeys.Select(x => (int)x).ToArray(), avoidButtons, pressedKeys.Length);

            this.HasAnyButtonPressed = avoidButtons.Any(x => x > 0);
        }

        internal void SetPressedButtons(bool[] stateValues)
        {
            Array.Clear(avoidButtons, 0, avoidButtons.Length);

            int pressedCount = 0;
            for (var i = 0; i < stateValues.Length; i++)
            {
                if (stateValues[i])
                {
                    // Stored as i + 1 so button 0 is not taken for an empty slot; buttons 0 and 3
                    // held give [1, 4, 0, ...].
                    avoidButtons[pressedCount] = i + 1;
                    pressedCount++;
                }
            }

            this.HasAnyButtonPressed = avoidButtons.Any(x => x > 0);
        }

        bool HasAnyButtonPressed = false;

        void AvoidButton()
        {
            if (this.HasAnyButtonPressed)
            {
                for (var x = 0; x < this.buttonsCurrent.Length; x++)
                {
                    // Filtered entries become 0 in place, so the array is no longer packed; [1, 4]
                    // with 1 avoided gives [0, 4].
                    if (this.avoidButtons.Contains(this.buttonsCurrent[x]))
                        this.buttonsCurrent[x] = 0;
                }
            }
        }

        /// <summary>
        /// For the keyboard
        /// </summary>
        /// <param name="pressedKeys"></param>
        internal void UpdateKeyState(Key[] pressedKeys)
        {
            // The previous frame is kept before overwriting so pressed, released and changed can
            // be judged between two updates.
            Array.Copy(this.buttonsCurrent, this._buttons, 128);

            //clear
            Array.Clear(this.buttonsCurrent, 0, this.buttonsCurrent.Length);

            Array.Copy(pressedKeys.Select(x => (int)x).ToArray(), this.buttonsCurrent, pressedKeys.Length);

            //avoid must be considerate
            this.AvoidButton();

            // Compares slot by slot after filtering, so the same buttons in a different order also
            // count as a change.
            HasChange = this.buttonsCurrent.SequenceEqual(this._buttons) == false;
        }

        internal void UpdateButtonState(bool[] stateValues)
        {
            Array.Copy(this.buttonsCurrent, this._buttons, this.buttonsCurrent.Length);

            //clear
            Array.Clear(this.buttonsCurrent, 0, this.buttonsCurrent.Length);

            //take them to the left
            int pressedCount = 0;
            for (var i = 0; i < stateValues.Length; i++)
            {
                if (stateValues[i])
                {
                    this.buttonsCurrent[pressedCount] = i + 1;
                    pressedCount++;
                }
            }

            //avoid must be considerate
            this.AvoidButton();

            HasChange = this.buttonsCurrent.SequenceEqual(this._buttons) == false;
        }

        /// <summary>
        /// Determines whether [is button pressed] [the specified button].
        /// </summary>
        /// <param name="button">The button.</param>
        /// <returns>
        ///   <c>true</c> if [is button pressed] [the specified button]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsButtonPressed(int button)
        {
            //button must be here
            if (!buttonsCurrent.Any(c => c == button))
                return false;

            //and not in the buttons until now
            return !_buttons.Any(x => x == (button));
        }

        /// <summary>
        /// Determines whether [is button released] [the specified button].
        /// </summary>
        /// <param name="button">The button.</param>
        /// <returns>
        ///   <c>true</c> if [is button released] [the specified button]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsButtonReleased(int button)
        {
            //button must NOT be here
            if (this.buttonsCurrent.Any(c => c == button))
                return false;

            //but must be in buttons
            return this._buttons.Any(x => x == (button));
        }

        /// <summary>
        /// Gets the first pressed button
        /// </summary>
        /// <returns></returns>
        public int GetFirstPressedButton()
        {
            // Returns -1 when nothing is pressed after filtering.
            return buttonsCurrent
                .Where(x => x > 0)
                .DefaultIfEmpty(-1)
                .FirstOrDefault();
        }

        public override string ToString()
        {
            return this.DeviceName;
        }

        internal IEnumerable<int> ChangedButtons
        {
            get
            {
                // Lists only buttons new in this update, each once; released buttons are not
                // listed.
                return this.buttonsCurrent.Except(this._buttons);
            }
        }

        public JoystickInfo(DeviceType deviceType, Guid guid, string deviceName)
        {
            this.DeviceType = deviceType;
            this.Guid = guid;
            this.DeviceName = deviceName;
        }
    }
}
