/*
 * Plain record pairing a track and car with two countdown values; no logic of its own.
 */
namespace BrineRa.Data
{
    public class PitStallCountdownData
    {
        public int Id { get; set; }
        public string Track { get; set; }
        public string Car { get; set; }
        public float LastCountdownSecond { get; set; }
        public float SpaceSecondsCountdown { get; set; }
    }
}
