/*
 * Holds one command with its action and message, plus the device button bound to it, and formats
 * both for display. A binding counts as set only when DeviceGuid is not empty and DeviceButton is
 * not -1. The parameterless constructor starts from that unset state, and both other constructors
 * chain to it.
 */
using System;
using SharpDX.DirectInput;

namespace BrineRa.Commands
{
    /// <summary>A command as Commands.json holds it: what is said (or the event/constant name), what it does, and the device button bound to it.</summary>
    public class CommandData
    {
        public CommandData()
        {
            DeviceGuid = Guid.Empty;
            DeviceButton = -1;
        }

        public CommandData(string command, CommandTypeEnum type, string message) : this(command, type, string.Empty, message)
        {
        }

        public CommandData(string command, CommandTypeEnum type, string action, string message) : this()
        {
            Command = command;
            Type = type;
            Action = action;
            Message = message;
        }

        public string Command { get; set; }

        public CommandTypeEnum Type { get; set; }

        public string Action { get; set; }

        public string Message { get; set; }

        public Guid DeviceGuid { get; set; }

        public string DeviceName { get; set; }

        public bool DeviceIsKeyboard { get; set; }

        public int DeviceButton { get; set; }

        public string GetDeviceInfo()
        {
            // If either half is unset there is no binding, so an empty string is shown rather than
            // a half-made label.
            if (DeviceGuid == Guid.Empty || DeviceButton == -1)
            {
                return string.Empty;
            }

            // Keyboard buttons are DirectInput key numbers cast to Key for their name; other
            // devices show the raw number, e.g. a device named Wheel with button 3 gives "Wheel:
            // Button 3".
            return DeviceName + ": " + (DeviceIsKeyboard ? "Key " + (Key)DeviceButton : "Button " + DeviceButton);
        }

        public override string ToString()
        {
            return Command + " (" + Type + (string.IsNullOrEmpty(Action) ? "" : ", " + Action) + "): " + Message;
        }
    }
}
