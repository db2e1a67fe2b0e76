// Stand-in for iRacingSdkWrapper's SdkWrapper (the iRacing simulator and its SDK), not the real library.
// Instead of reading iRacing's shared memory it replays a recorded session: the file named by the
// environment variable IRACING_REPLAY. Without the variable or the file it never connects, as when
// iRacing is not running (IsRunning is true after Start(); it looks again every ConnectSleepTime ms).
// Otherwise Start() connects (Connected; DriverId is DriverInfo's DriverCarIdx in the session-info YAML),
// raises TelemetryUpdated TelemetryUpdateFrequency times a second with the next recorded frame, on a
// background thread, and Disconnected after the last frame. Stop() ends it, with no further events.
//
// Recording format: text, one telemetry frame a line; each line lists only what changes.
//   # comment                  '#' starts a comment anywhere; blank lines are skipped
//   SessionTime=12.5 FuelLevel=40.2 SessionFlags=StartHidden|Servicible CarIdxLap=-1,3,3,2
//                              one frame: Name=value sets a variable, the others keep their value
//                              (never set: 0, false, NotInWorld)
//   FuelLevel+=-0.0625         Name+=delta adds to the value (arrays element by element); a name ending in
//                              LapDistPct wraps below 1, as the car crosses the line
//   repeat 39 SessionTime+=2.28 LapDistPct+=0.025
//                              39 frames, the changes applied again for each (no changes: a pause)
//   set WaterTemp=62 OilTemp=64  changes that make no frame of their own (they go into the next frame)
//   yaml=session-lap4.yaml     from the next frame on the session info is this file (relative to the
//                              recording): Header.SessionInfoUpdate goes up, GetSessionInfo() returns it
//   ---                        the same, inline: a YAML document from '---' to a line '...'
//   ...
// Names: TelemetryInfo's properties, and any name read with GetTelemetryValue<T>(name) (e.g. dpLFPressureLF).
// Values: numbers with a '.'; bools 1/0 or true/false; enums and bit fields by name or number (0x.. hex),
// bits joined with '|'; CarIdx arrays comma-separated by CarIdx, padded to iRacing's 64 cars.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using iRacingSdkWrapper.Broadcast.PitCommandControl;
using iRSDKSharp;

namespace iRacingSdkWrapper
{
    public class SdkWrapper
    {
        private static readonly Dictionary<string, string> NoFrame = new Dictionary<string, string>();

        private readonly object gate = new object();
        private CancellationTokenSource stopping;
        private volatile bool isRunning;
        private volatile bool isConnected;
        private volatile Dictionary<string, string> frame = NoFrame;
        private string lastHandlerError;

        public enum EventRaiseTypes
        {
            BackgroundThread
        }

        public class TelemetryUpdatedEventArgs : EventArgs
        {
            internal TelemetryUpdatedEventArgs(TelemetryInfo telemetryInfo)
            {
                TelemetryInfo = telemetryInfo;
            }

            public TelemetryInfo TelemetryInfo { get; }
        }

        public event EventHandler Connected;
        public event EventHandler Disconnected;
        public event EventHandler<TelemetryUpdatedEventArgs> TelemetryUpdated;

        public iRacingSDK Sdk { get; } = new iRacingSDK();
        public PitCommands PitCommands { get; } = new PitCommands();
        /// <summary>
        /// iRacingSdkWrapper also offers CurrentThread; this stub has only BackgroundThread and
        /// never reads the property, so events always come on the replay thread.
        /// </summary>
        public EventRaiseTypes EventRaiseType { get; set; } = EventRaiseTypes.BackgroundThread;

        /// <summary>Frames (TelemetryUpdated events) a second.</summary>
        public double TelemetryUpdateFrequency { get; set; } = 60;

        /// <summary>Milliseconds between looks for the recording while not connected.</summary>
        public int ConnectSleepTime { get; set; } = 1000;

        public bool IsRunning => isRunning;
        public bool IsConnected => isConnected;
        public int DriverId { get; private set; } = -1;

        public TelemetryValue<T> GetTelemetryValue<T>(string name)
        {
            return new TelemetryValue<T>(TelemetryText.Read<T>(isConnected ? frame : NoFrame, name));
        }

        public void Start()
        {
            lock (gate)
            {
                if (isRunning)
                {
                    return;
                }

                stopping = new CancellationTokenSource();
                CancellationToken token = stopping.Token;
                isRunning = true;
                new Thread(() => Run(token)) { IsBackground = true, Name = "iRacing replay" }.Start();
            }
        }

        public void Stop()
        {
            lock (gate)
            {
                stopping?.Cancel();
                isRunning = false;
                isConnected = false;
            }
        }

        private void Run(CancellationToken token)
        {
            Recording recording = WaitForRecording(token);
            if (recording == null)
            {
                return;
            }

            List<Frame> frames = recording.Frames;
            DriverId = recording.DriverCarIdx;
            Sdk.SetVariables(recording.VariableTypes);
            if (frames.Count > 0 && frames[0].SessionInfo != null)
            {
                Sdk.SetSessionInfo(frames[0].SessionInfo);
            }

            isConnected = true;
            Raise(Connected, EventArgs.Empty, token);

            var clock = Stopwatch.StartNew();
            double due = 0;
            for (int i = 0; i <= frames.Count; i++)
            {
                int wait = (int)Math.Max(0, due - clock.ElapsedMilliseconds);
                if (token.WaitHandle.WaitOne(wait))
                {
                    return;
                }

                due += 1000 / Math.Max(TelemetryUpdateFrequency, 0.1);
                if (i == frames.Count)
                {
                    break;
                }

                if (i > 0 && frames[i].SessionInfo != null)
                {
                    Sdk.SetSessionInfo(frames[i].SessionInfo);
                }

                frame = frames[i].Values;
                Raise(TelemetryUpdated, new TelemetryUpdatedEventArgs(new TelemetryInfo(frames[i].Values)), token);
            }

            isConnected = false;
            Raise(Disconnected, EventArgs.Empty, token);
        }

        /// <summary>The recording once it is there; null when stopped first or when it cannot be read.</summary>
        private Recording WaitForRecording(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                string path = Environment.GetEnvironmentVariable("IRACING_REPLAY");
                if (!string.IsNullOrEmpty(path) && File.Exists(path))
                {
                    try
                    {
                        return Recording.Load(path);
                    }
                    catch (Exception e)
                    {
                        Console.Error.WriteLine($"iRacing replay: {e.Message}");
                        return null;
                    }
                }

                token.WaitHandle.WaitOne(Math.Max(ConnectSleepTime, 1));
            }

            return null;
        }

        /// <summary>Raises an event unless stopped; a handler's exception is written to standard error (once
        /// while it repeats) and the replay goes on.</summary>
        private void Raise<T>(EventHandler<T> handler, T args, CancellationToken token)
        {
            if (handler == null || token.IsCancellationRequested)
            {
                return;
            }

            try
            {
                handler(this, args);
            }
            catch (Exception e)
            {
                string error = e.ToString();
                if (error != lastHandlerError)
                {
                    Console.Error.WriteLine($"iRacing replay: an event handler failed: {error}");
                }

                lastHandlerError = error;
            }
        }

        private void Raise(EventHandler handler, EventArgs args, CancellationToken token)
        {
            Raise(handler == null ? null : new EventHandler<EventArgs>(handler), args, token);
        }
    }
}
