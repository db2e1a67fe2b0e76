using System.Collections.Generic;
using System.Diagnostics;

namespace BrineRa.Managers
{
    /// <summary>FuelCalcManager's running state; public fields, as the testing window lists them.</summary>
    public class iRacingData
    {
        private readonly Stopwatch _updateWatch = new Stopwatch();
        /// <summary>
        /// Battery level when the current lap began; set at every lap change.
        /// </summary>
        private float _ersLapStartPct;

        // Fuel readings
        public List<float> DistanceRead;
        public List<float> FuelBurn;
        public float AverageDistanceRead;
        public int ReadingsReqForLaps;
        public float CurrentDistance;
        public float LastDistance;
        public float Distance;
        public float CurrentFuel;
        public float FuelPer1Pct;
        public float FuelRemaining;
        public float LastFuelRemaining;
        public float LastLapFuelRemaining;
        public float LastLapFuelBurn;
        public float AverageFuelBurnLap;
        public float AverageFuelBurnRace;
        public float FuelMultiplier = 1;

        // Fuel margins
        public bool FuelMarginByLiters;
        public ushort FuelMarginPitStop;
        public ushort FuelMarginFinishLaps;
        public ushort FuelMarginFinishTime;
        public ushort FuelMarginPitStopLiters;
        public ushort FuelMarginFinishLapsLiters;
        public ushort FuelMarginFinishTimeLiters;

        // Laps and estimations
        public int CalculatedLaps;
        public int StintLaps;
        public int RemainingLapInt;
        public float RemainingLap;
        public decimal RemainingLapVar;
        public float EstimatedLaps;
        public float EstimatedLapsVar;
        public float EstimatedFuelToStartRace;
        public float FuelRequiredAtPitstop;
        public float FuelRequiredToFinish;
        public int PitEarlyOnLap;
        public int PitLateOnLap;
        public string PitOnLap;
        public bool PitWindowOpen;
        public bool StartSavingFuelFlag;
        public bool BoxThisLapBegin;
        public bool BoxThisLapEnd;
        public bool RaceMessage10Laps;
        public bool RaceMessage5Laps;
        public bool RaceMessage2Laps;
        public bool IsWhiteFlag;
        public bool IsCheckeredFlag;

        // Pit stop
        public bool PitEntry;
        public double? PitLaneTimeSeconds;
        public string LastPitLaneTimeSeconds;
        public float FuelToLeaveWith;
        public int UserAmountOfFuel;
        public int UserFuelToLeaveWith;
        public bool StopLoadFuel;
        public bool StopLoadFuelForCar;
        public bool LoadFuelStopped;
        public string FuelCarNameMetrics;
        public int[] FuelCarMetrics;
        public float PitOptRepairLeft;
        public float PitSvLFP;
        public float PitSvLRP;
        public float PitSvRFP;
        public float PitSvRRP;

        // Pit stall countdown
        public bool PitStallEnabled;
        public float SecondsToPitStall1;
        public float SecondsToPitStall2;
        public float SecondsToPitStall3;
        public bool PitStallCountdown1;
        public bool PitStallCountdown2;
        public bool PitStallCountdown3;
        public float DistToPitBox;
        public float DriverMeSpeed;
        public float UpdateTime;

        // Flags, warnings and grid
        public bool FlagBlack;
        public bool FlagBlue;
        public bool FlagCaution;
        public bool FlagRepair;
        public bool FlagYellow;
        public bool waterTempWarning;
        public bool fuelPressureWarning;
        public bool oilPressureWarning;
        public bool engineStalled;
        public bool CheckedGridFuelWarning;
        public bool CheckedGridGoincarWarning;
        public float WaterTemp;
        public float OilTemp;

        // Units and lap times
        public bool UpdateMetrics;
        public string FuelUnitsVar;
        public string FuelUnitsAbbrevVar;
        public string TempLabel;
        public double LapBestLapTime;
        public string LapBestLapTimeVar;
        public string LapBestLapTimeShortVar;
        public string LapLastLapTimeVar;
        public string LapLastLapTimeShortVar;

        // ERS battery, in percent
        public float EnergyERSBatteryPct;
        public float EnergyERSBatteryPctStart;
        public int EnergyERSBatteryLaps;
        public int EnergyERSBatteryConsumed;
        public int EnergyERSBatteryDiffLastLap;
        public int EnergyERSBatteryLeftEnd;

        /// <summary>UpdateTime becomes the seconds since the last telemetry update.</summary>
        public void CalcUpdateTime()
        {
            // The first call after ResetCalcUpdateTime or Dispose only starts the watch, so
            // UpdateTime keeps its earlier value.
            if (_updateWatch.IsRunning)
            {
                UpdateTime = (float)_updateWatch.Elapsed.TotalSeconds;
            }

            _updateWatch.Restart();
        }

        /// <summary>Starts measuring again from the expected updates per second.</summary>
        public void ResetCalcUpdateTime(int updatesPerSecond)
        {
            // Expected interval: 60 updates a second give about 0.0167 s. A value of 0 gives
            // infinity, because float division does not throw.
            UpdateTime = 1f / updatesPerSecond;
            _updateWatch.Reset();
        }

        /// <summary>At a new lap: battery used on the lap just ended, its change from the lap before, and what is left.</summary>
        public void UpdateEnergyERSBatteryDataLap()
        {
            // The first lap is measured from EnergyERSBatteryPctStart, later laps from the level
            // at the previous lap change.
            float lapStart = EnergyERSBatteryLaps == 0 ? EnergyERSBatteryPctStart : _ersLapStartPct;
            // Scaled by 100 and rounded: 0.80 at lap start and 0.65 now give 15.
            int consumed = (int)System.Math.Round((lapStart - EnergyERSBatteryPct) * 100);

            // The first lap has no earlier lap to compare with, so it gives 0. After that, 15 then
            // 18 gives 3.
            EnergyERSBatteryDiffLastLap = EnergyERSBatteryLaps == 0 ? 0 : consumed - EnergyERSBatteryConsumed;
            EnergyERSBatteryConsumed = consumed;
            // 0.65 gives 65.
            EnergyERSBatteryLeftEnd = (int)System.Math.Round(EnergyERSBatteryPct * 100);
            EnergyERSBatteryLaps++;
            _ersLapStartPct = EnergyERSBatteryPct;
        }

        /// <summary>
        /// The class is not IDisposable. This stops the watch and empties the lists but keeps them
        /// and every other field.
        /// </summary>
        public void Dispose()
        {
            _updateWatch.Stop();
            DistanceRead?.Clear();
            FuelBurn?.Clear();
        }
    }
}
