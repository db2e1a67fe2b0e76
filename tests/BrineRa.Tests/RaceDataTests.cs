using System;
using System.Collections.Generic;
using BrineRa.Helpers;
using BrineRa.Managers;
using BrineRa.Simulator;
using Xunit;

namespace BrineRa.Tests
{
    /// <summary>Race data from the sim's telemetry, automatic fuel, and the stored average lap.</summary>
    public class RaceDataTests
    {
        [Fact]
        public void RaceShowsFuelAndLapsFuelsAtThePitsAndKeepsTheLapForTheNextRace()
        {
            ConfigHelper.ImperialUnits = false;
            ConfigHelper.AutomaticFuel = true;
            ConfigHelper.FuelMarginByLiters = false;
            // 50 % of a 2 L lap is the 1 L added to FuelRequiredAtPitStop below.
            ConfigHelper.FuelMarginFinish = 50;      // a lap-limited race ends with half a lap of fuel to spare
            ConfigHelper.FuelMarginFinishTime = 100;
            // 25 % of a 2 L lap is the 0.5 L in the PitOnLap sum below.
            ConfigHelper.FuelMarginPitStop = 25;     // and reaches the pits with a quarter lap to spare

            var race = FuelCalcReplay.Run(TestEnvironment.DataFile("RaceData/race.replay"));

            // Lap 3 at 0.71 (3:30 into the race): 7 L less 2 laps of 2 L less 5 steps of 0.28 L leaves 1.6 L.
            var lap3 = race.At(210);
            Assert.Equal("Race", lap3["SessionType"]);
            Assert.Equal("00:03:30.0", lap3["SessionTimeEx"]);
            Assert.Equal("00:26:30.0", lap3["SessionTimeRemainEx"]);
            Assert.Equal("2080", lap3["SoFLabel"]);           // iRatings 2400 and 1800
            Assert.Equal("3", lap3["SessionLaps"]);
            Assert.Equal("3", lap3["StintLaps"]);
            Assert.Equal("2.0", lap3["AverageFuel"]);         // each step and each lap (1.96 L, rounded up to 0.1) burn 2 L a lap
            Assert.Equal("1.6", lap3["FuelRemaining"]);
            Assert.Equal("0.8", lap3["EstimatedLaps"]);       // 1.6 / 2
            Assert.Equal("2.3", lap3["RemainLaps"]);          // 5 laps - 2 done - 0.71
            Assert.Equal("4.0", lap3["FuelRequiredAtPitStop"]); // 2.29 * 2 - 1.6 + 1 (50 % of a lap) = 3.98
            Assert.Equal("3", lap3["PitOnLap"]);              // 3 + 0.71 + (1.6 - 0.5) / 2 = 4.26: the end of lap 3
            Assert.Equal("Ana Test", lap3["DriverName"]);
            Assert.Equal("30", lap3["TrackTempCrew"]);

            // At pit entry 4 L (3.98 rounded) are asked for, again in the stall, and fuelling is stopped once the fuel
            // passes 1.32 + 3.98 = 5.3 L by the 1 L kept for cars whose fuel steps are not known: at 7.2 L, not 6.2 L.
            Assert.Equal(new[] { "iRacing pit command: AddFuel 4", "iRacing pit command: AddFuel 4", "iRacing pit command: ClearFuel" }, race.PitLog);
            // The third log entry, ClearFuel, marks the frame where fuelling stopped.
            Assert.Equal("7.2", race.Frames.Find(f => f.PitLog.Length == 3).Shown["FuelRemaining"]);

            // On disconnect the fastest lap (lap 2: 80 s, 1.96 L) is stored for Test Car at Test Ring; on the grid of the
            // next race there with 10 L it gives the average fuel, 10 / 1.96 = 5.1 laps of fuel, and 600 s / 80 s = 8 laps
            // left (the car's own estimate of 60 s would give 10).
            var grid = FuelCalcReplay.Run(TestEnvironment.DataFile("RaceData/grid.replay"));

            // At takes session seconds: 210 above is 3:30.
            var shown = grid.At(8);
            Assert.Equal("1.96", shown["AverageFuel"]);
            Assert.Equal("10.0", shown["FuelRemaining"]);
            Assert.Equal("5.1", shown["EstimatedLaps"]);
            Assert.Equal("8.0", shown["RemainLaps"]);
        }

        // The session marks the frames where the leader changes: Cy Lead leading at 30 s, and you at 35 s, though Cy comes
        // after you in the results.
        [Fact]
        public void LeaderChangeIsKeptWhateverCarComesAfter()
        {
            // Filled from the event handler, one session time per leader change.
            var changes = new List<double>();
            EventHandler<FuelCalcEventArgs> onEvent = (sender, e) =>
            {
                if (e.Event == FuelCalcEventEnum.DataUpdated && EvbenorSessionInfo.Instance.CurrentSession.LeaderChanged)
                {
                    changes.Add(EvbenorSessionInfo.Instance.CurrentSession.SessionTime);
                }
            };

            // The event is static, so the handler is removed in finally to keep later replays out
            // of this list.
            FuelCalcManager.FuelCalcEvent += onEvent;
            try
            {
                FuelCalcReplay.Run(TestEnvironment.DataFile("RaceData/leader.replay"));
            }
            finally
            {
                FuelCalcManager.FuelCalcEvent -= onEvent;
            }

            // Exactly two changes, the second to you even though Cy comes after you in the
            // results.
            Assert.Equal(new[] { 30.0, 35.0 }, changes);
        }
    }
}
