using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using BrineRa.Data;
using BrineRa.Managers;
using BrineRa.Simulator;
using Xunit;

namespace BrineRa.Tests
{
    /// <summary>Replays a recording through FuelCalcManager.Start(), as FormMain does, and keeps what the main window would
    /// show (iRacingPublicData) after each telemetry frame, with the pit commands sent so far.</summary>
    internal sealed class FuelCalcReplay
    {
        /// <summary>
        /// These are the names read from iRacingPublicData after each frame.
        /// </summary>
        private static readonly string[] Shown =
        {
            "SessionType", "SessionTimeEx", "SessionTimeRemainEx", "SoFLabel", "SessionLaps", "AverageFuel", "FuelRemaining",
            "EstimatedLaps", "StintLaps", "PitOnLap", "PitWindowOpenLap", "FuelRequiredAtPitStop", "RemainLaps", "DriverName", "TrackTempCrew"
        };

        /// <summary>
        /// One shared counter names both recordings and pit logs, so every run gets its own files,
        /// and the numbers skip.
        /// </summary>
        private static int runs;

        public List<(double Time, Dictionary<string, string> Shown, string[] PitLog)> Frames = new List<(double, Dictionary<string, string>, string[])>();

        /// <summary>
        /// This is the log as it stood at the last frame. Run always waits for at least one frame.
        /// </summary>
        public string[] PitLog => Frames.Last().PitLog;

        /// <summary>What was shown after the frame at this session time.</summary>
        public Dictionary<string, string> At(double sessionTime) => Frames.Single(f => f.Time == sessionTime).Shown;

        /// <summary>Replays the text of a recording that holds its session info.</summary>
        public static FuelCalcReplay RunText(string text)
        {
            string recording = Path.Combine(TestEnvironment.Folder, $"run{++runs}.replay");
            File.WriteAllText(recording, text);
            return Run(recording);
        }

        public static FuelCalcReplay Run(string recording)
        {
            string pitLog = Path.Combine(TestEnvironment.Folder, $"pit{++runs}.log");
            // The previous values are restored in the finally block.
            string replayBefore = Environment.GetEnvironmentVariable("IRACING_REPLAY");
            string pitLogBefore = Environment.GetEnvironmentVariable("IRACING_PITLOG");
            Environment.SetEnvironmentVariable("IRACING_REPLAY", recording);
            Environment.SetEnvironmentVariable("IRACING_PITLOG", pitLog);
            DataUpdater.ForceUpdate();
            // This keeps a previous run's pit box strategy from carrying over.
            FuelCalcManager.NextPitBoxStrategy = null;

            var replay = new FuelCalcReplay();
            EventHandler<FuelCalcEventArgs> onEvent = (sender, e) =>
            {
                if (e.Event == FuelCalcEventEnum.DataUpdated)
                {
                    // The pit log is read whole each time, so every frame holds all the commands
                    // sent up to it.
                    replay.Frames.Add((EvbenorSessionInfo.Instance.CurrentSession.SessionTime,
                                       Shown.ToDictionary(name => name, name => iRacingPublicData.Instance[name]),
                                       File.Exists(pitLog) ? File.ReadAllLines(pitLog) : new string[0]));
                }
            };

            FuelCalcManager.FuelCalcEvent += onEvent;
            var clock = Stopwatch.StartNew();
            try
            {
                FuelCalcManager.Start();
                // Waiting for a first frame covers the time before the connection is up. The loop
                // ends when the replay ends and the connection drops.
                while (replay.Frames.Count == 0 || FuelCalcManager.iRacingConnected)
                {
                    Assert.True(clock.Elapsed.TotalSeconds < 30, "the replay did not end within 30 s");
                    Thread.Sleep(20);
                }
            }
            finally
            {
                // Waiting for the disconnect, up to 35 s in all, keeps the next run from
                // overlapping this one.
                FuelCalcManager.Stop();
                while (FuelCalcManager.iRacingConnected && clock.Elapsed.TotalSeconds < 35)
                {
                    Thread.Sleep(20);
                }

                // Unsubscribing stops a later run from adding frames to this replay.
                FuelCalcManager.FuelCalcEvent -= onEvent;
                Environment.SetEnvironmentVariable("IRACING_REPLAY", replayBefore);
                Environment.SetEnvironmentVariable("IRACING_PITLOG", pitLogBefore);
            }

            return replay;
        }
    }
}
