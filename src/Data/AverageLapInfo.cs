/*
 * Holds a car-and-track pair's average fuel and time per lap; no logic of its own.
 */
namespace BrineRa.Data
{
    public class AverageLapInfo
    {
        public int Id { get; set; }
        public string CarName { get; set; }
        public string TrackName { get; set; }
        public float AverageLapFuel { get; set; }
        public double AverageLapTime { get; set; }
    }
}
