/*
 * Holds one car's session state: identity, rating, track and pit flags, and a bounded history of
 * Lap objects. AddLap keeps at most MaxStoredLaps entries in Laps by dropping the oldest, and
 * MaxLapFuel reads the completed ones. UpdateTimes must be called with the session time on each
 * update so the private stall entry time and PitStallTime follow the pit flags.
 */
using BrineRa;
using System.Collections.Generic;
using System.Linq;

namespace BrineRa.Simulator
{
    public class DriverResult
    {
        public int UserID { get; set; }
        public int CarIdx { get; set; }
        public string UserName { get; set; }
        public string Number { get; set; }
        public int CarClassID { get; set; }
        public int IRating { get; set; }
        public bool isCarReset { get; set; }
        public bool isOnRoad { get; set; }
        public bool IsOnCar { get; set; }
        public bool isNewLap { get; set; }
        public bool isLastLapTimeValid { get; set; }
        public bool isLastLapBestTime { get; set; }
        public bool isLastLapComplete { get; set; }
        public bool isPitStallOut { get; set; }
        public bool isPitStallIn { get; set; }
        public bool isPittingIn { get; set; }
        public bool isPittingOut { get; set; }
        public bool isOnPitRoad { get; set; }
        public bool isGoInCar { get; set; }
        public iRacingSdkWrapper.TrackSurfaces TrackSurfaces { get; set; }
        public float LapDistPct { get; set; }
        public int Position { get; set; }
        public int ClassPosition { get; set; }
        public int LapsComplete { get; set; }
        public float Speed { get; set; }

        public int PreviousLapComplete
        {
            get
            {
                // Falls back to LapsComplete when no previous lap has been recorded.
                return PreviousLap == null ? LapsComplete : PreviousLap.Number;
            }
        }

        public int FastestLap { get; set; }
        public double FastestLapTime { get; set; }
        public float FastestLapFuel { get; set; }
        public int Incidents { get; set; }

        public int MaxStoredLaps { get; set; }
        public LinkedList<Lap> Laps { get; set; }
        public bool IsSpectator { get; set; }
        public bool IsInPits { get; set; }
        public int GapLaps { get; set; }
        public bool LapsUpdated { get; set; }
        public int CurrentLapNumber
        {
            get
            {
                return CurrentLap == null ? 0 : CurrentLap.Number;
            }
        }

        public Lap CurrentLap { get; set; }
        public Lap PreviousLap { get; set; }
        public int PitLap { get; set; }
        public double PitLaneEntryTime { get; set; }
        public double PitLaneTime { get; set; }
        public double PitStallTime { get; set; }

        private double pit_stall_in_time;

        public double CurrentPitBoxTime
        {
            get
            {
                // Pit-lane time is reported only while the current lap is the one recorded as
                // PitLap; otherwise 0.
                if (CurrentLap != null && CurrentLap.Number == PitLap)
                    return PitLaneTime;
                return 0;
            }
        }

        public bool IsCurrentPitLap
        {
            get
            {
                return CurrentLap != null && CurrentLap.WasOnPitRoad;
            } 
        }

        public override string ToString()
        {
            return "Driver " + CarIdx + " - " + UserName + " (" + IRating.ToString() + ")";
        }

        public void AddLap(Lap lap)
        {
            // Laps must be assigned before the first call, since the constructor leaves it null.
            // With the default limit of 20, adding a 21st lap drops the oldest one.
            if (Laps.Count >= MaxStoredLaps)
                Laps.RemoveFirst();

            Laps.AddLast(lap);
        }

        public float MaxLapFuel
        {
            get
            {
                // DefaultIfEmpty yields 0 when no lap is completed, so Max does not throw on an
                // empty sequence.
                return Laps.Where(c => c.CompletedLap).Select(c => c.FuelConsumption).DefaultIfEmpty().Max();
            }
        }

        public void UpdateTimes(double sessionTime)
        {
            // A stall-in flag restarts the timer at the current session time.
            if (isPitStallIn)
            {
                pit_stall_in_time = sessionTime;
                PitStallTime = 0;
            }

            // The timer runs only while the driver is in the car and on pit road after a stall-in;
            // any other state clears both values. Example: stall-in at 100.0 and session time
            // 112.5 give 12.5.
            if (IsOnCar && isOnPitRoad && pit_stall_in_time > 0)
            {
                PitStallTime = sessionTime - pit_stall_in_time;
            }
            else
            {
                PitStallTime = 0;
                pit_stall_in_time = 0;
            }
        }

		public DriverResult ()
		{
			// Only the lap limit is set here; Laps, CurrentLap and PreviousLap start null.
			MaxStoredLaps = 20;
		}
    }
}
