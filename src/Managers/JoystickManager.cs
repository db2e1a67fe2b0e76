/*
 * Finds DirectInput devices, keeps a list of attached ones and reports their button changes.
 * GetDevices enumerates every supported device type and builds a JoystickInfo for each device with
 * a non-empty instance Guid and product name. AttachDevice and AttachDevices turn those into
 * acquired JoystickDevice wrappers in _joystickDevices. StartCaptureButton starts a task that
 * polls that list every 100 ms and raises ButtonChangeState for changed devices. AcquireFromAny
 * and AcquireFromOne instead block the caller, pumping window messages, until a new press or
 * AcquireCancel. Dispose stops polling, releases the devices and waits until DirectInput and every
 * device report disposal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using SharpDX.DirectInput;

namespace BrineRa.Managers
{
    /// <summary>
    /// Event data holding an event kind and an optional message text; the second constructor sets
    /// both.
    /// </summary>
    public class FuelCalcEventArgs : EventArgs
    {
        public FuelCalcEventEnum Event { get; set; }
        public string SpeakMessage { get; set; }

        public FuelCalcEventArgs(FuelCalcEventEnum fuelCalcEvent)
        {
            this.Event = fuelCalcEvent;
        }

        public FuelCalcEventArgs(FuelCalcEventEnum fuelCalcEvent, string speakMessage)
        {
            this.Event = fuelCalcEvent;
            this.SpeakMessage = speakMessage;
        }
    }

    /// <summary>
    /// Helps working with controllers via <see cref="https://slimdx.org">DirectInput</see>
    /// </summary>
    /// <remarks>
    /// More info here: <see cref="https://github.com/SlimDX/slimdx-cs-samples/blob/master/Input/Game/GameController.cs"/>
    /// </remarks>
    public class JoystickManager : IDisposable
    {
        /// <summary>
        /// Occurs when [button change state].
        /// </summary>
        public event Action<Object, JoystickInfo> ButtonChangeState;

        /// <summary>
        /// Supported device types
        /// </summary>
        // http://slimdx.org/SlimDX/SlimDX/DeviceType.html
        readonly DeviceType[] _supportedDeviceTypes = new[] {
            DeviceType.Driving, //racing wheel
            DeviceType.Joystick,
            DeviceType.Gamepad, //Controller Xbox 360, PS4
            DeviceType.Keyboard,
            DeviceType.ControlDevice,
            DeviceType.FirstPerson,
            DeviceType.Flight,
            DeviceType.Supplemental,
            DeviceType.Remote,
        };

        /// <summary>
        /// Window handle used for the cooperative level of devices attached through AttachDevice;
        /// the Acquire methods take their own handle instead.
        /// </summary>
        readonly IntPtr _mainHandle = IntPtr.Zero;

        DirectInput _directInput;
        /// <summary>
        /// Set by the Disposed event of _directInput, and Dispose waits on it.
        /// </summary>
        bool _directInputDisposed;
        IList<JoystickDevice> _joystickDevices;
        CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// Holds the continuation task, which completes only after the polling loop has ended and
        /// any exception from it has been observed.
        /// </summary>
        Task _buttonPressesListenerWork;

        #region Generic

        /// <summary>
        /// Initializes a new instance of the <see cref="JoyStickManager"/> class.
        /// </summary>
        public JoystickManager(IntPtr handle)
        {
            this._directInput = new DirectInput();
            this._directInputDisposed = false;
            this._directInput.Disposed += _directInput_Disposed;
            this._mainHandle = handle;
            this._joystickDevices = new List<JoystickDevice>();
        }

        void _directInput_Disposed(object sender, EventArgs e)
        {
            this._directInputDisposed = true;
        }
        #endregion

        #region Listeners
        public void StartCaptureButton()
        {
            // A listener that is already running is cancelled and waited for, so the old loop has
            // ended before the new one starts.
            if (_cancellationTokenSource != null)
            {
                _cancellationTokenSource.Cancel();
                _buttonPressesListenerWork.Wait();
            }

            _cancellationTokenSource = new CancellationTokenSource();
            // The token is also passed to StartNew, so the loop does not start at all if
            // cancellation comes first.
            _buttonPressesListenerWork = Task.Factory.StartNew(() => ListenButtonPressed(_cancellationTokenSource.Token), _cancellationTokenSource.Token)
            .ContinueWith(tsk =>
            {
                // Marking every exception as handled keeps a failure in the loop from surfacing as
                // an unobserved task exception; polling simply stops.
                tsk.Exception?.Flatten().Handle(ex => true);
            });
        }

        /// <summary>
        /// Only requests cancellation, and the loop exits on its next check, within about one 100
        /// ms cycle, without this method waiting for it.
        /// </summary>
        public void StopCaptureButton()
        {
            if (_cancellationTokenSource != null)
            {
                _cancellationTokenSource.Cancel();
            }
        }

        #endregion

        /// <summary>
        /// Determines whether [is device attached] [the specified GUID].
        /// </summary>
        /// <param name="guid">The unique identifier.</param>
        /// <returns>
        ///   <c>true</c> if [is device attached] [the specified GUID]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsDeviceAttached(Guid guid)
        {
            if (_joystickDevices == null)
                return false;

            // Only the manager's own list is consulted, so a Guid that was never attached returns
            // false even when the hardware is present.
            var joystick = _joystickDevices.FirstOrDefault(x => x.JoystickInfo.Guid == guid);
            if (joystick == null)
                return false;

            // For a listed device, DirectInput is then asked whether the hardware is still
            // connected.
            return joystick.IsDeviceAttached();
        }

        /// <summary>
        /// Gets the joystick info.
        /// </summary>
        /// <param name="guid">The unique identifier.</param>
        /// <returns></returns>
        public JoystickInfo GetJoystickInfo(Guid guid)
        {
             var joystick=_joystickDevices.FirstOrDefault(x => x.JoystickInfo.Guid == guid);
            if (joystick == null)
                return null;

            return joystick.JoystickInfo;
        }

        /// <summary>
        /// Attaches the device.
        /// </summary>
        /// <param name="joystickInfo">The unique identifier.</param>
        public bool AttachDevice(JoystickInfo joystickInfo)
        {
            var isAttached = false;
            // A device that is already listed and still connected is skipped and counts as not
            // attached, and one that fails to acquire is not added.
            if (!IsDeviceAttached(joystickInfo.Guid))
            {
                var joystickDevice = new JoystickDevice(joystickInfo);
                if (joystickDevice.Acquire(_mainHandle))
                {
                    this._joystickDevices.Add(joystickDevice);
                    isAttached = true;
                }
            }

            return isAttached;
        }

        /// <summary>
        /// Attaches the devices.
        /// </summary>
        /// <param name="joystickInfos">The joystick infos.</param>
        public int AttachDevices(List<JoystickInfo> joystickInfos)
        {
            if (joystickInfos == null || !joystickInfos.Any())
                return 0;

            var attachedCount = 0;
            foreach (var jsi in joystickInfos)
            {
                // The count includes only devices newly acquired in this call.
                if (this.AttachDevice(jsi))
                    attachedCount++;
            } 

            return attachedCount;
        }

        /// <summary>
        /// Attaches the devices.
        /// </summary>
        /// <param name="guids">The unique ids.</param>
        public int AttachDevices(List<Guid> guids)
        {
            if (guids == null || !guids.Any())
                return 0;

            // Guids missing from enumeration, or whose product name is empty, drop out here
            // without notice.
            var devices = this.GetDevices(guids);
            return AttachDevices(devices);
        }

        /// <summary>
        /// Gets the devices.
        /// </summary>
        /// <returns></returns>
        public List<JoystickInfo> GetDevices(List<Guid> guids)
        {
            var joysticksInfo = new List<JoystickInfo>();

            // The result follows the order of _supportedDeviceTypes, then DirectInput's own order
            // within each type.
            foreach (var deviceType in _supportedDeviceTypes)
            {
                var attachedDevices = _directInput.GetDevices(deviceType, DeviceEnumerationFlags.AllDevices);

                foreach (var attachedDevice in attachedDevices)
                {
                    var guid = attachedDevice.InstanceGuid;

                    //check if guid is empty
                    if (guid == Guid.Empty)
                        continue;

                    //check if guid is other than the ones we want
                    if (!guids.Contains(guid))
                        continue;

                    // A temporary Joystick is created only to read the product name, and this is
                    // done for keyboards too.
                    var joystick = new Joystick(_directInput, guid);
                    var productName = string.Empty;
                    try
                    {
                        productName = joystick.Properties.ProductName;
                    }
                    catch (Exception)
                    {
                        // If the property read throws, the name comes from the device information;
                        // an exception there is not caught and ends the whole enumeration.
                        productName = joystick.Information.ProductName;
                    }

                    // The probe object is disposed on a background thread, so this loop does not
                    // wait for it.
                    this.AsyncDispose(deviceType, joystick);

                    //check if productName is not empty
                    if (string.IsNullOrEmpty(productName))
                        continue;

                    // The type under which the device was enumerated becomes its DeviceType, which
                    // later decides whether JoystickDevice acquires it as a keyboard.
                    var joystickInfo = new JoystickInfo(deviceType, guid, productName);
                    joysticksInfo.Add(joystickInfo);
                }
            }

            return joysticksInfo;
        }

        /// <summary>
        /// Gets the devices.
        /// </summary>
        /// <returns></returns>
        public List<JoystickInfo> GetDevices()
        {
            var joysticksInfo = new List<JoystickInfo>();

            foreach (var deviceType in _supportedDeviceTypes)
            {
                // Same enumeration as the overload above, but without the Guid filter.
                var attachedDevices = _directInput.GetDevices(deviceType, DeviceEnumerationFlags.AllDevices);

                foreach (var attachedDevice in attachedDevices)
                {
                    var guid = attachedDevice.InstanceGuid;

                    //check if guid is empty
                    if (guid == Guid.Empty)
                        continue;

                    var joystick = new Joystick(_directInput, guid);
                    var productName = string.Empty;
                    try
                    {
                        productName = joystick.Properties.ProductName;
                    }
                    catch(Exception){
                        productName = joystick.Information.ProductName;
                    }

                    this.AsyncDispose(deviceType, joystick);

                    //check if productName is not empty
                    if (string.IsNullOrEmpty(productName))
                        continue;

                    var joystickInfo = new JoystickInfo(deviceType, guid, productName);
                    joysticksInfo.Add(joystickInfo);
                }
            }

            return joysticksInfo;
        }

        /// <summary>
        /// Acquires from any device.
        /// </summary>
        /// <param name="handle">The handle.</param>
        /// <returns></returns>
        public JoystickInfo AcquireFromAny(IntPtr handle)
        {
            // Reset here so a cancel from an earlier capture does not stop this one; setting it to
            // true, for example from a handler run by DoEvents, aborts the wait.
            this.AcquireCancel = false;

            JoystickInfo joystickInfo = null;
            var joystickInfos = this.GetDevices();
            if (joystickInfos.Any())
            {
                var joystickDevices = new List<JoystickDevice>();
                foreach (var jsi in joystickInfos)
                {
                    var joystickDevice = new JoystickDevice(jsi);
                    if (joystickDevice.Acquire(handle))
                    {
                        // Buttons held down at this moment are ignored, so the capture waits for a
                        // fresh press.
                        joystickDevice.SetAvoidButtons();
                        joystickDevices.Add(joystickDevice);
                    }
                }

                if (joystickDevices.Any())
                {
                    var buttonPressed = -1;
                    // Polls without sleeping, and exits once a device reports a press or
                    // AcquireCancel becomes true.
                    while(buttonPressed == -1 && this.AcquireCancel == false)
                    {

                    foreach (var joystickDevice in joystickDevices)
                    {
                        // DoEvents keeps the window responsive and lets UI handlers set
                        // AcquireCancel during the wait.
                        Application.DoEvents();
                        joystickDevice.UpdateCurrentState();
                        // -1 means nothing is pressed; otherwise the value is the button index
                        // plus one for controllers, or the key code for keyboards.
                        buttonPressed = joystickDevice.JoystickInfo.GetFirstPressedButton();
                        if (buttonPressed != -1)
                        {
                            joystickInfo = joystickDevice.JoystickInfo;
                                // Leaves the device loop with buttonPressed set, which also ends
                                // the while loop.
                                break;
                            }
                        }
                    }

                    // Every candidate is released, the chosen one included. Only its JoystickInfo
                    // is returned, or null if the wait was cancelled or nothing could be acquired.
                    foreach (var joystickDevice in joystickDevices)
                    {
                        joystickDevice.Unacquire();
                    }
                }
            }

            return joystickInfo;
        }

        /// <summary>
        /// Acquires from one device.
        /// </summary>
        /// <param name="handle">The handle.</param>
        /// <param name="joystickInfo">The joystick information.</param>
        /// <returns></returns>
        public int AcquireFromOne(IntPtr handle, JoystickInfo joystickInfo)
        {
            // Stays -1 if acquisition fails or the capture is cancelled before a press.
            var buttonPressed=-1;

            this.AcquireCancel = false;

            var joystickDevice = new JoystickDevice(joystickInfo);
            if (joystickDevice.Acquire(handle))
            {
                joystickDevice.SetAvoidButtons();

                while (buttonPressed == -1 && this.AcquireCancel == false)
                {
                    Application.DoEvents();
                    joystickDevice.UpdateCurrentState();
                    buttonPressed = joystickDevice.JoystickInfo.GetFirstPressedButton();
                    if (buttonPressed != -1)
                    {
                    joystickInfo = joystickDevice.JoystickInfo;
                        break;
                    }
                }

                joystickDevice.Unacquire();
            }

            // The first new value, which is the button index plus one for controllers or the key
            // code for keyboards.
            return buttonPressed;
        }

        #region Dispose

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Polling is only asked to stop, and the devices are released right after without
            // waiting for the loop to end.
            this.StopCaptureButton();

            foreach (var joystickDevice in this._joystickDevices)
            {
                // Each Unacquire hands the device to a background thread, whose disposal later
                // sets that device's IsDisposed.
                joystickDevice.Unacquire();
            }

            this._directInput.Dispose();
            // Blocks in 100 ms steps, with no time limit, until both the DirectInput Disposed
            // event and the disposal of every device have been seen.
            while (!this.isAllDisposed())
            {
                Thread.Sleep(100);
            }
        }
        private bool isAllDisposed()
        {
            if(this._directInputDisposed)
            {
                // With no attached devices All is true, so only the DirectInput flag matters.
                if(_joystickDevices.All(x=>x.IsDisposed))
                {
                    return true;
                }
            }

            return false;
        }

        #endregion

        /// <summary>
        /// Called when [button change state].
        /// </summary>
        /// <param name="joystickInfo">The joystick information.</param>
        void OnButtonChangeState(JoystickInfo joystickInfo)
        {
            if (this.ButtonChangeState != null)
            {
                // Handlers run on the polling task's thread, once for each device whose state
                // changed in that cycle.
                this.ButtonChangeState(this, joystickInfo);
            }
        }

        /// <summary>
        /// Listens the button pressed.
        /// </summary>
        void ListenButtonPressed(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                Thread.Sleep(100);
                // Each cycle sleeps 100 ms, then refreshes every attached device; HasChange is
                // true when its button set differs from the previous poll.
                foreach (var joystickDevice in _joystickDevices)
                {
                    joystickDevice.UpdateCurrentState();

                    if (joystickDevice.JoystickInfo.HasChange)
                    {
                        OnButtonChangeState(joystickDevice.JoystickInfo);
                    }
                }
            }

            //clear
            _cancellationTokenSource = null;
        }

        /// <summary>
        /// Checked by both blocking capture loops, and setting it to true ends them on their next
        /// pass.
        /// </summary>
        public bool AcquireCancel { get; set; }

        /// <summary>
        /// Async disposing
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
                    // Errors from disposing the probe object are ignored, so enumeration never
                    // sees them.
                    joystick.Dispose();
                }
                catch (Exception)
                {
                }
            });

            thread.Start();
        }
    }
}
