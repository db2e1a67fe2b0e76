/*
 * Records one lap's timing, positions, fuel and track-distance data, and classifies it: a lap
 * counts as normal only when completed, off pit road and not under caution.
 */
namespace BrineRa.Simulator
{
    public class Lap
    {
        public int ClassPosition { get; set; }
        public int Number { get; set; }
        public int Position { get; set; }
        public double Time { get; set; }
        public double BeginTime { get; set; }
        public bool WasOnPitRoad { get; set; }
        public bool WasUnderCaution { get; set; }
        public bool CompletedLap { get; set; }
        public float BeginLapDistPct { get; set; }
        public float EndLapDistPct { get; set; }
        public float BeginFuel { get; set; }
        public float FuelConsumption { get; set; }


        public bool IsTimeValid
        {
            get
            {
                // Time validity is just completion; the value of Time is not checked.
                return CompletedLap;
            } 
        }

        public bool IsNormalLap
        {
            get
            {
                if (IsTimeValid)
                    if (!WasOnPitRoad)
                        if (!WasUnderCaution)
                            return true;

                return false;
            }
        }

        public override string ToString()
        {
            // Time is shown with two decimals and fuel with three, so a time of 93.456 prints as
            // 93.46.
            return string.Format("#{0} OnPitRoad={1} Completed={2} Time={3:N2} Fuel={4:N3}", Number, WasOnPitRoad, CompletedLap, Time, FuelConsumption);
        }

    }

}
