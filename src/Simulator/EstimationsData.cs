/*
 * Plain container for lap and session-time estimates, with LastEstimatedLapsTotal and
 * LastEstimatedLapsRemaining holding earlier counts; nothing here computes them. ToString prints
 * total laps, remaining laps, then average lap time.
 */
namespace BrineRa.Simulator
{
    public class EstimationsData
    {
        public int EstimatedLapsTotal { get; set; }
        public int EstimatedLapsRemaining { get; set; }
        public int LastEstimatedLapsTotal { get; set; }
        public int LastEstimatedLapsRemaining { get; set; }
        public double EstimatedSessionLength { get; set; }
        public double EstimatedSessionTimeRemaining { get; set; }
        public double AverageLapTime { get; set; }
        public bool OneMoreLap { get; set; }

        public override string ToString()
        {
            return "Laps: " + EstimatedLapsTotal + " / " + EstimatedLapsRemaining + " | Avg:" + AverageLapTime;
        }
    }
}
