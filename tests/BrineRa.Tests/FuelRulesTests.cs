using System;
using System.IO;
using BrineRa.Helpers;
using Xunit;

namespace BrineRa.Tests
{
    /// <summary>The rules under the race data and automatic fuel, on a short stint (Data/RaceData/stint.replay): at 0.43 of
    /// lap 1 (52.5 s) the car has 6.16 L and burns 2 L a lap; at 0.57 it enters the pits with 5.88 L.</summary>
    public class FuelRulesTests
    {
        /// <summary>
        /// Each run gets a new SessionID above the recording's 3000, so every replay is a new
        /// session.
        /// </summary>
        private static int session = 3000;

        private static FuelCalcReplay Stint(bool timed, bool byLitres, bool imperial = false, bool automaticFuel = false,
                                            string car = null, string carShort = null, Func<string, string> edit = null)
        {
            // All settings are set on every run because the configuration is shared between tests.
            ConfigHelper.ImperialUnits = imperial;
            ConfigHelper.AutomaticFuel = automaticFuel;
            ConfigHelper.FuelMarginByLiters = byLitres;
            ConfigHelper.FuelMarginFinish = 50;            // 1.0 L with 2 L a lap
            ConfigHelper.FuelMarginFinishTime = 100;       // 2.0 L
            ConfigHelper.FuelMarginPitStop = 25;           // 0.5 L
            ConfigHelper.FuelMarginFinishLiters = 150;     // litres in hundredths: 1.5 L
            ConfigHelper.FuelMarginFinishTimeLiters = 300; // 3.0 L
            ConfigHelper.FuelMarginPitStopLiters = 150;    // 1.5 L

            string text = File.ReadAllText(TestEnvironment.DataFile("RaceData/stint.replay"))
                .Replace("SessionID: 3000", "SessionID: " + ++session);
            if (timed)
            {
                // The race is timed: laps are unlimited and 600 s are given.
                text = text.Replace("SessionLaps: 4", "SessionLaps: unlimited").Replace("SessionTime: unlimited", "SessionTime: 600.0000 sec");
            }

            // The car names change only when a test passes them, so the defaults keep the
            // recording's names.
            text = text.Replace("CarScreenName: Rule Car GT", "CarScreenName: " + (car ?? "Rule Car GT"))
                       .Replace("CarScreenNameShort: Rule Car", "CarScreenNameShort: " + (carShort ?? "Rule Car"));
            return FuelCalcReplay.RunText(edit == null ? text : edit(text));
        }

        // Lap-limited (4 laps): 4 - 0.43 = 3.57 laps left. Timed (600 s, 567.5 s left, 22.5 s into the lap, 60 s laps):
        // ceil(590 / 60) = 10 laps, 9.57 left. Fuel required = laps left * 2 - 6.16 + the finish margin of that race;
        // pit on lap = 1.43 + (6.16 - pit margin) / 2, less 1 lap; the pit window opens once the fuel required fits
        // the tank: (required + 6.16 - 20) / 2 + 2, never before this lap nor after the pit lap.
        [Theory]
        [InlineData(false, false, "3.6", "2.0", "3", "1")]   // 0.98 + 1.0; 4.26 -> 3; window -3.9, so this lap
        [InlineData(false, true, "3.6", "2.5", "2", "1")]    // 0.98 + 1.5; 3.76 -> 2
        [InlineData(true, false, "9.6", "15.0", "3", "2")]   // 12.98 + 2.0; window 2.57 -> 2
        [InlineData(true, true, "9.6", "16.0", "2", "2")]    // 12.98 + 3.0; window 3.07 -> 3, after the pit lap 2
        public void MarginsAndRaceLengthSetFuelRequiredAndPitLaps(bool timed, bool byLitres, string remainingLaps,
                                                                  string fuelRequired, string pitOnLap, string pitWindowLap)
        {
            // 52.5 s is 0.43 of lap 1.
            var shown = Stint(timed, byLitres).At(52.5);

            // The 6.16 L on board is shown rounded to one place, as 6.2.
            Assert.Equal("6.2", shown["FuelRemaining"]);
            Assert.Equal("2.0", shown["AverageFuel"]);
            Assert.Equal(remainingLaps, shown["RemainLaps"]);
            Assert.Equal(fuelRequired, shown["FuelRequiredAtPitStop"]);
            Assert.Equal(pitOnLap, shown["PitOnLap"]);
            Assert.Equal(pitWindowLap, shown["PitWindowOpenLap"]);
        }

        // At pit entry 1.98 L are required, so fuelling should end at 5.88 + 1.98 = 7.86 L; the stand-in adds 1 L a frame
        // from 5.78 L. Without known steps AddFuel asks for 2 L and ClearFuel waits for 1 L more (8.86 L: at 9.78 L);
        // with the car's steps (1164bl: 5, 7, 13 ...) it asks for the next step up and stops at the target (at 8.78 L).
        [Theory]
        [InlineData("Rule Car", "AddFuel 2", "9.8")]
        [InlineData("1164bl", "AddFuel 5", "8.8")]
        public void AutomaticFuelUsesTheCarsFuelSteps(string car, string addFuel, string fuelWhenStopped)
        {
            // Only the short name changes, and it is what picks the fuel steps.
            var stint = Stint(timed: false, byLitres: false, automaticFuel: true, carShort: car);

            // The first pit command sent is the fuel request.
            Assert.Equal("iRacing pit command: " + addFuel, stint.PitLog[0]);
            // Find returns the first frame whose log holds ClearFuel, which is the fuel when
            // fuelling stopped.
            Assert.Equal(fuelWhenStopped, stint.Frames.Find(f => string.Join(" ", f.PitLog).Contains("ClearFuel")).Shown["FuelRemaining"]);
        }

        // 7.0 L on the grid (from the setup) and 6.16 L at 52.5 s, in gallons, kg (0.72 kg/L) and lb.
        [Theory]
        [InlineData(true, "Rule Car GT", "1.8", "1.6")]
        [InlineData(false, "Mercedes-AMG GT3 2020", "5.0", "4.4")]
        [InlineData(true, "Mercedes-AMG GT3 2020", "11.1", "9.8")]
        public void FuelIsShownInTheChosenUnits(bool imperial, string car, string onGrid, string racing)
        {
            var stint = Stint(timed: false, byLitres: false, imperial: imperial, car: car);

            // The frame at 2 s is on the grid.
            Assert.Equal(onGrid, stint.At(2)["FuelRemaining"]);
            Assert.Equal(racing, stint.At(52.5)["FuelRemaining"]);
        }

        // A caution with only its Caution bit set (not waving) from 0.29 to 0.36, at 0.07 L over 0.07 lap: no fuel reading
        // is taken under it, so 0.29 to the pit entry at 0.57 (0.56 L) is one reading of 2 L a lap; read apart, the
        // caution's 1 L a lap and the 2.33 after it would bring the average down to 1.78.
        [Fact]
        public void NoFuelReadingIsTakenUnderCaution()
        {
            var stint = Stint(timed: false, byLitres: false, edit: text => text.Replace(
                "repeat 3 SessionTime+=7.5 SessionTimeRemain+=-7.5 FuelLevel+=-0.28 LapDistPct+=0.14 CarIdxLapDistPct+=0,0.14",
                "repeat 2 SessionTime+=7.5 SessionTimeRemain+=-7.5 FuelLevel+=-0.28 LapDistPct+=0.14 CarIdxLapDistPct+=0,0.14\n" +
                "SessionTime+=7.5 SessionTimeRemain+=-7.5 FuelLevel+=-0.07 LapDistPct+=0.07 CarIdxLapDistPct+=0,0.07 SessionFlags=Caution\n" +
                "set SessionFlags=Green FuelLevel+=-0.21 LapDistPct+=0.07 CarIdxLapDistPct+=0,0.07"));

            // 60 s is the pit entry, at 0.57.
            Assert.Equal("2.0", stint.At(60)["AverageFuel"]);
        }

        // Session info that lists CameraInfo after DriverInfo, not before, is read all the same.
        [Fact]
        public void SessionInfoWithCameraInfoAfterDriverInfoIsRead()
        {
            // CameraInfo is placed just before CarSetup, which is after DriverInfo.
            var stint = Stint(timed: false, byLitres: false,
                              edit: text => text.Replace("CarSetup:", "CameraInfo:\n Groups:\n - GroupNum: 1\n   GroupName: Nose\nCarSetup:"));

            Assert.Equal("6.2", stint.At(52.5)["FuelRemaining"]);
        }
    }
}
