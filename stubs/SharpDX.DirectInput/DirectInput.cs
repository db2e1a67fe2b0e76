// Stand-in for SharpDX.DirectInput (joysticks, wheels and the keyboard); not the real library.
// Devices and what is pressed on them come from the text file named by DIRECTINPUT_STATE, read again at every
// GetDevices, IsDeviceAttached, new device and GetCurrentState. No variable or no file: no devices.
// One device a line:  <type> <instance guid> <name> [| <pressed>...]
//   type     a DeviceType name, any case: Keyboard, Joystick, Gamepad, Driving, Flight, FirstPerson,
//            ControlDevice, Supplemental or Remote
//   name     the rest up to "|": the device's InstanceName and ProductName
//   pressed  keyboard: Key names or DirectInput key numbers (LeftControl F1 57); other devices: button numbers
//            from 1, as the program shows them (button n is JoystickState.Buttons[n - 1])
// Blank lines and lines starting with # are skipped. Keyboard(DirectInput) is the first keyboard listed when it is
// made (or the system keyboard, 6f1d2b61-d5a0-11cf-bfc7-444553540000, when none is). Example:
//   keyboard 6f1d2b61-d5a0-11cf-bfc7-444553540000 Keyboard | LeftControl F1
//   driving  0f5c8a10-1d5e-11ee-8001-444553540000 Stand-in Wheel | 3 7
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace SharpDX.DirectInput
{
    public enum DeviceType
    {
        Keyboard = 19,
        Joystick = 20,
        Gamepad = 21,
        Driving = 22,
        Flight = 23,
        FirstPerson = 24,
        ControlDevice = 25,
        Remote = 27,
        Supplemental = 28,
    }

    [Flags]
    public enum CooperativeLevel
    {
        NonExclusive = 2,
        Background = 8,
    }

    public enum DeviceEnumerationFlags
    {
        AllDevices = 0,
    }

    public class DirectInput : IDisposable
    {
        public event EventHandler<EventArgs> Disposed;

        public IList<DeviceInstance> GetDevices(DeviceType deviceType, DeviceEnumerationFlags flags)
        {
            return DeviceInstance.ReadAll().Where(d => d.Type == deviceType).ToList();
        }

        public bool IsDeviceAttached(Guid deviceGuid)
        {
            return DeviceInstance.ReadAll().Any(d => d.InstanceGuid == deviceGuid);
        }

        public void Dispose()
        {
            Disposed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class DeviceInstance
    {
        internal DeviceType Type;
        internal string[] Pressed = new string[0];

        public Guid InstanceGuid { get; internal set; }

        public string InstanceName { get; internal set; }

        public string ProductName { get; internal set; }

        // The devices that the state file lists now.
        internal static List<DeviceInstance> ReadAll()
        {
            var devices = new List<DeviceInstance>();
            var path = Environment.GetEnvironmentVariable("DIRECTINPUT_STATE");
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return devices;

            foreach (var line in File.ReadAllLines(path))
            {
                var parts = line.Split(new[] { '|' }, 2);
                var words = parts[0].Trim().Split(new[] { ' ', '\t' }, 3, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length < 3 || words[0].StartsWith("#")
                    || !Enum.TryParse(words[0], true, out DeviceType type) || !Guid.TryParse(words[1], out var guid))
                    continue;

                devices.Add(new DeviceInstance
                {
                    Type = type,
                    InstanceGuid = guid,
                    InstanceName = words[2].Trim(),
                    ProductName = words[2].Trim(),
                    Pressed = parts.Length > 1 ? parts[1].Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries) : new string[0],
                });
            }

            return devices;
        }
    }

    public class DeviceProperties
    {
        internal DeviceProperties(string productName)
        {
            ProductName = productName;
        }

        public int BufferSize { get; set; }

        public string ProductName { get; }
    }

    public abstract class Device : IDisposable
    {
        internal Device(DeviceInstance information)
        {
            Information = information;
            Properties = new DeviceProperties(information.ProductName);
        }

        public event EventHandler<EventArgs> Disposed;

        public DeviceInstance Information { get; }

        public DeviceProperties Properties { get; }

        public void SetCooperativeLevel(IntPtr hwnd, CooperativeLevel level)
        {
        }

        public void SetNotification(WaitHandle eventHandle)
        {
        }

        public void Acquire()
        {
        }

        public void Unacquire()
        {
        }

        public void Dispose()
        {
            Disposed?.Invoke(this, EventArgs.Empty);
        }

        // What the state file says is pressed on this device now; nothing once it is no longer listed.
        internal string[] Pressed()
        {
            return DeviceInstance.ReadAll().FirstOrDefault(d => d.InstanceGuid == Information.InstanceGuid)?.Pressed ?? new string[0];
        }
    }

    public class Joystick : Device
    {
        public Joystick(DirectInput directInput, Guid deviceGuid)
            : base(DeviceInstance.ReadAll().FirstOrDefault(d => d.InstanceGuid == deviceGuid)
                ?? throw new ArgumentException("No device " + deviceGuid + " is attached.", nameof(deviceGuid)))
        {
        }

        public JoystickState GetCurrentState()
        {
            var state = new JoystickState();
            foreach (var button in Pressed())
            {
                if (int.TryParse(button, out var n) && n >= 1 && n <= state.Buttons.Length)
                    state.Buttons[n - 1] = true;
            }

            return state;
        }
    }

    public class Keyboard : Device
    {
        public Keyboard(DirectInput directInput)
            : base(DeviceInstance.ReadAll().FirstOrDefault(d => d.Type == DeviceType.Keyboard)
                ?? new DeviceInstance { Type = DeviceType.Keyboard, InstanceGuid = new Guid("6f1d2b61-d5a0-11cf-bfc7-444553540000"), InstanceName = "Keyboard", ProductName = "Keyboard" })
        {
        }

        public KeyboardState GetCurrentState()
        {
            var state = new KeyboardState();
            foreach (var name in Pressed())
            {
                if (Enum.TryParse(name, true, out Key key))
                    state.PressedKeys.Add(key);
            }

            return state;
        }
    }

    public class JoystickState
    {
        public bool[] Buttons { get; } = new bool[128];
    }

    public class KeyboardState
    {
        public List<Key> PressedKeys { get; } = new List<Key>();
    }
}
