/*
 * Plain data holder with an Id, Track and Car text, and six unsigned 16-bit margins: time-race,
 * lap-race and pit-stop values, each with a Liters counterpart.
 */
namespace BrineRa.Data {

    public class FuelMarginData
    {
        public int Id { get; set; }
        public string Track { get; set; }
        public string Car { get; set; }
        public ushort TimeRaceMargin { get; set; }
        public ushort LapsRaceMargin { get; set; }
        public ushort PitStopMargin { get; set; }
        public ushort TimeRaceMarginLiters { get; set; }
        public ushort LapsRaceMarginLiters { get; set; }
        public ushort PitStopMarginLiters { get; set; }
    }
}
