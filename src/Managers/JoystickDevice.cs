/*
 * Wraps one DirectInput device and feeds what it has pressed into its JoystickInfo. The device
 * type in that JoystickInfo decides whether it is read as a keyboard or as a game controller.
 * Acquire must run before UpdateCurrentState or SetAvoidButtons can read any state, because until
 * then both device fields are null. Unacquire releases the device and hands it to a short-lived
 * background thread for disposal. The device object's Disposed event then sets IsDisposed, which
 * the manager polls while shutting down.
 */
using SharpDX.DirectInput;
using System;
using System.Threading;

namespace BrineRa.Managers
{
    public class JoystickDevice
    {
        /// <summary>
        /// Each instance owns its own DirectInput object, used both to create the device and to ask
        /// whether its Guid is still attached.
        /// </summary>
        DirectInput directInput = new DirectInput();
        public readonly JoystickInfo JoystickInfo;

        Joystick joystick;

        Keyboard _keyboard;

        public JoystickDevice(JoystickInfo joystickInfo)
        {
            this.JoystickInfo = joystickInfo;
        }

        /// <summary>
        /// Set to true only by the Disposed events of the wrapped device, and cleared again in
        /// Acquire.
        /// </summary>
        bool isDisposed=false;
        public bool IsDisposed
        {
            get
            {
                return this.isDisposed;
            }
        }

        public bool Acquire(IntPtr handle)
        {
            // The handlers are detached from any previous device first, so its later disposal
            // inside Unacquire does not mark this newly acquired wrapper as disposed.
            isDisposed = false;
            if (joystick != null) joystick.Disposed -= joystick_Disposed;
            if (_keyboard != null) _keyboard.Disposed -= _keyboard_Disposed;

            // Keyboards go through the Keyboard API, and every other device type goes through
            // Joystick.
            if (this.JoystickInfo.DeviceType == SharpDX.DirectInput.DeviceType.Keyboard)
            {
                return AcquireKeyboard(handle);
            }

            return AcquireJoystick(handle);
        }

        private bool AcquireJoystick(IntPtr handle)
        {
            this.Unacquire();

            try
            {
                joystick = new Joystick(directInput, this.JoystickInfo.Guid);

                // Background and NonExclusive let input be read while the window is not in the
                // foreground, without locking other applications out of the device.
                joystick.SetCooperativeLevel(handle, CooperativeLevel.Background | CooperativeLevel.NonExclusive);
                joystick.Properties.BufferSize = 128;
                joystick.Acquire();

                joystick.Disposed+= new EventHandler<EventArgs>(joystick_Disposed);
            }
            catch (Exception)
            {
                // Any failure while creating or acquiring is reported as false, so AttachDevice
                // does not add the device.
                return false;
            }

            return true;
        }

        private void joystick_Disposed(object sender, EventArgs e)
        {
            this.isDisposed = true;
        }

        private bool AcquireKeyboard(IntPtr handle)
        {
            this.Unacquire();
            try
            {
                _keyboard = new Keyboard(directInput);

                // Set BufferSize in order to use buffered data.
                _keyboard.SetCooperativeLevel(handle, CooperativeLevel.Background | CooperativeLevel.NonExclusive);
                _keyboard.Properties.BufferSize = 128;

                // Acquire the keyboard
                _keyboard.Acquire();

                _keyboard.Disposed += _keyboard_Disposed;
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        private void _keyboard_Disposed(object sender, EventArgs e)
        {
            this.isDisposed = true;
        }

        public bool IsDeviceAttached()
        {
            return directInput.IsDeviceAttached(this.JoystickInfo.Guid);
        }

        public bool UpdateCurrentState()
        {
            //check
            if (!IsDeviceAttached())
                return false;

            //do it
            try
            {
                if (joystick != null)
                {
                    // JoystickInfo packs the pressed button indexes, shifted by one, to the front
                    // of its array, so a press on button index 0 is stored as 1.
                    this.JoystickInfo.UpdateButtonState(joystick.GetCurrentState().Buttons);
                }
                if (_keyboard != null)
                {
                    this.JoystickInfo.UpdateKeyState(_keyboard.GetCurrentState().PressedKeys.ToArray());
                }
            }
            catch
            {
            }

            // Errors while reading state are swallowed, so true only means the device is still
            // attached, not that its state was refreshed.
            return true;
        }

        /// <summary>
        /// Records what is held down right now as values to ignore, so a button already pressed
        /// when capture starts does not count as a new press.
        /// </summary>
        public void SetAvoidButtons()
        {
            if (joystick != null)
            {
                this.JoystickInfo.SetPressedButtons(joystick.GetCurrentState().Buttons);
            }
            if (_keyboard != null)
            {
                this.JoystickInfo.SetKeyCodes(_keyboard.GetCurrentState().PressedKeys.ToArray());
            }
        }

        public void Unacquire()
        {
            #region Joystick

            if (joystick != null)
            {
                try
                {
                    joystick.Unacquire();
                    joystick.SetNotification(null);
                    // Disposal runs on another thread, and the field is cleared right away so this
                    // wrapper no longer touches the old device.
                    AsyncDispose(DeviceType.Joystick,joystick);
                    joystick = null;
                }
                catch (Exception)
                {
                }
            }

            #endregion

            #region Keyboard Transformed into joystick

            if (_keyboard != null)
            {
                try
                {
                    _keyboard.Unacquire();
                    _keyboard.SetNotification(null);
                    AsyncDispose(DeviceType.Keyboard, _keyboard);
                    _keyboard = null;
                }
                catch (Exception)
                {
                }
            }

            #endregion
        }

        /// <summary>
        /// Ansync disposing
        /// </summary>
        private void AsyncDispose(DeviceType deviceType, Joystick joystick)
        {
            // http://stackoverflow.com/questions/16527777/thread-is-running-but-does-not-execute?answertab=active#tab-top
            var thread = new Thread(delegate ()
            {
                // As a background thread it does not keep the process alive if disposal stalls.
                Thread.CurrentThread.IsBackground=true;

                try
                {
                    var n = joystick.Information.InstanceName;
                }
                catch (Exception)
                {
                }

                try
                {
                    // Disposing raises the Disposed event that sets isDisposed, unless Acquire has
                    // already detached the handler.
                    joystick.Dispose();
                }
                catch (Exception)
                {
                }
            });

            thread.Start();
        }

        /// <summary>
        /// Same background disposal as the Joystick overload, applied to a keyboard.
        /// </summary>
        private void AsyncDispose(DeviceType deviceType, Keyboard keyboard)
        {
            // http://stackoverflow.com/questions/16527777/thread-is-running-but-does-not-execute?answertab=active#tab-top
            var thread = new Thread(delegate ()
            {
                Thread.CurrentThread.IsBackground = true;

                try
                {
                    var n = keyboard.Information.InstanceName;
                }
                catch (Exception)
                {
                }

                try
                {
                    keyboard.Dispose();
                }
                catch (Exception)
                {
                }
            });

            thread.Start();
        }
    }
}
