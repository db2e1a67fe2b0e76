using BrineRa.Simulator;

namespace BrineRa.Managers
{
    public partial class FuelCalcManager
    {
        /// <summary>
        /// The last lap at whose end the user can still enter the pits: the fuel left, less the pit stop margin,
        /// lasts until then. 0 when there is no user or no fuel average yet.
        /// </summary>
        private static int CalculatePitLateOnLap()
        {
            DriverResult user = EvbenorSessionInfo.Instance.CurrentSession?.User;
            if (user == null || iRacingData.AverageFuelBurnLap <= 0)
            {
                return 0;
            }

            // A liters margin is stored in hundredths, so 250 gives 2.5. Otherwise the margin is a
            // percent of one lap's burn, so 10 with 3.0 per lap gives 0.3.
            float pitStopMargin = iRacingData.FuelMarginByLiters
                ? iRacingData.FuelMarginPitStopLiters / 100f
                : iRacingData.AverageFuelBurnLap * (iRacingData.FuelMarginPitStop / 100f);
            float lapsOfFuel = (iRacingData.FuelRemaining - pitStopMargin) / iRacingData.AverageFuelBurnLap;
            int lateLap = (user.CurrentLapNumber + iRacingData.CurrentDistance + lapsOfFuel).ParseInt() - 1;

            // The result is never earlier than the current lap, even when the fuel left no longer
            // reaches the end of it.
            return lateLap < user.CurrentLapNumber ? user.CurrentLapNumber : lateLap;
        }
    }
}
