/*
 * Lists thirty-nine race and car-state events, from fuel-calculation stop and start through pit,
 * lap, flag, warning and countdown signals, numbered from zero in declaration order.
 */
using iRSDKSharp;



namespace BrineRa.Managers
{
    public enum FuelCalcEventEnum
    {

        StopFuelCalc,
        StartFuelCalc,
        PitEntry,
        PitExit,
        TenLapsToEnd,
        FiveLapsToEnd,
        TwoLapsToEnd,
        BoxThisLap,
        BoxBoxBox,
        WhiteFlag,
        CheckeredFlag,
        PitWindowOpen,
        WaterTemperatureWarning,
        WaterTemperatureOk,
        FuelPressureWarning,
        FuelPressureOk,
        OilPressureWarning,
        OilPressureOk,
        EngineStalled,
        PitSpeedLimiter,
        RevLimiterActive,
        NewLap,
        LastLapTime,
        BestLapTime,
        /// <summary>
        /// The countdown runs five down to one, so its values rise from 24 to 28 as the count
        /// falls; inserting members above shifts these numbers.
        /// </summary>
        PitStallCountdown5,
        PitStallCountdown4,
        PitStallCountdown3,
        PitStallCountdown2,
        PitStallCountdown1,
        DataUpdated,
        SpeakMessage,
        FirstTimeInCar,
        FlagBlack,
        FlagBlue,
        FlagCaution,
        FlagRepair,
        FlagYellow,
        GridGoincarWarning,
        GridFuelWarning
    }



}
