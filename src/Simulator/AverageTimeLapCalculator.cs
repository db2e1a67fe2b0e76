/*
 * Estimates a typical lap time for one car, or for the session leader when no car index is given,
 * by queuing weighted laps and averaging the first few dequeued. Update clears the queue, then
 * adds race laps from the car and its class rivals in position order. It then adds qualifying
 * fastest laps, and finally copies of the car's fastest lap until the queue is full. Weight values
 * act as priorities and the lowest come out first, so the chosen car's own race laps dominate.
 * Calculate drains the queue and records the averaged entries in CalculationLaps.
 */
using System.Collections.Generic;
using System.Linq;

using Priority_Queue;

namespace BrineRa.Simulator
{
  public class AverageTimeLapCalculator
  {
    public const int LAPS_TO_QUEUE = 10;
    private const int DROP_LAPS = 5;
    private static List<Weights> WeightOrder;
    private static Dictionary<Weights, double> WeightsValues;

    private readonly SimplePriorityQueue<LapContainer, double> _Queue;
    private readonly int _TrackId;
    private readonly double _TrackLength;
    private readonly SessionType _SessionType;

    public SimplePriorityQueue<LapContainer, double> Queue => _Queue;

    public int TrackId => _TrackId;

    public double TrackLength => _TrackLength;

    public SessionType SessionType => _SessionType;

    /// <summary>
    /// Holds the entries averaged by the last Calculate call; it is cleared when Calculate starts.
    /// </summary>
    public List<LapContainer> CalculationLaps = new List<LapContainer>();

    static AverageTimeLapCalculator()
    {
      InitializeWeightOrder();
      InitializeWeightsValues();
    }

    public AverageTimeLapCalculator(int trackId, double trackLength)
    {
      _Queue = new SimplePriorityQueue<LapContainer, double>();
      _TrackId = trackId;
      _TrackLength = trackLength;
    }

    public double Calculate()
    {
      var laps = new List<LapContainer>();
      CalculationLaps.Clear();
      // Takes up to five of the lowest-valued entries; the sixth dequeued is dropped and the loop
      // stops.
      while (Queue.TryDequeue(out var lap))
      {
        if (laps.Count >= DROP_LAPS)
        {
          break;
        }
        laps.Add(lap);
        CalculationLaps.Add(lap);
      }
      if (laps.Count > 0)
      {
        return laps.Average(c => c.Laptime);
      }
      return 0.0;
    }

    private void AddLap(Lap lap, Weights weights)
    {
      var time = lap.Time;
      // Times of 1.0 or less, or NaN, count as invalid and are not queued.
      var minimalValidTime = 1.0;
      if (!(time > minimalValidTime))
      {
        return;
      }
      var weightsValue = WeightsValues[weights];
      Queue.Enqueue(new LapContainer(lap.Time, weights, weightsValue), weightsValue);
    }

    private void AddLap(double time, Weights weights)
    {
      var weightsValue = WeightsValues[weights];
      Queue.Enqueue(new LapContainer(time, weights, weightsValue), weightsValue);
    }

    private bool IsQueueFull()
    {
      // Full at more than 10 entries, that is 11.
      return Queue.Count > LAPS_TO_QUEUE;
    }

    private static void InitializeWeightOrder()
    {
      WeightOrder = new List<Weights>
      {
        Weights.LeaderRaceLapsExceptOpeningLap,
        Weights.LeaderQualLap,
        Weights.NonLeaderQualLap,
        Weights.NonLeaderRaceLapsExceptOpeningLap,
        Weights.LeaderOpeningLap,
        Weights.NonLeaderOpeningLap,
        Weights.LeaderPittedLap,
        Weights.NonLeaderPittedLap,
        Weights.CautionLap
      };
    }

    private static void InitializeWeightsValues()
    {
      WeightsValues = new Dictionary<Weights, double>();
      var count = WeightOrder.Count;
      for (var i = 0; i < count; i++)
      {
        // The value is i/count over nine weights: LeaderRaceLapsExceptOpeningLap 0, LeaderQualLap
        // 1/9, NonLeaderQualLap 2/9, up to CautionLap 8/9. The enum's own declaration order plays
        // no part.
        WeightsValues.Add(
          WeightOrder[i],
          1.0 - (count - i) / (double)count
        );
      }
    }

    public void Update(int carIdx = -1)
    {
      _Queue.Clear();
      // A carIdx of -1 selects the current session's leader; any other value looks up that car,
      // and a missing session or car ends Update with an empty queue.
      var driverResult = !(carIdx == -1) ? EvbenorSessionInfo.Instance.CurrentSession?.Results.FirstOrDefault(c => c.CarIdx == carIdx) : EvbenorSessionInfo.Instance.CurrentSession?.Leader;
      if (driverResult == null)
      {
        return;
      }
      Weights weights;
      var race = EvbenorSessionInfo.Instance.Race;
      var qualification = EvbenorSessionInfo.Instance.Qualification;
      List<DriverResult> driverResults;
      Lap[] validLaps;
      bool isUser;
      Lap lap;
      if (driverResult != null && race != null)
      {
        // Race laps are used only if the chosen driver has at least one valid timed lap in the
        // current session.
        if (driverResult.Laps.Any(c => c.IsTimeValid))
        {
          driverResults = new List<DriverResult>();
          // A given car goes first and the query then excludes it. With -1 no car is excluded, so
          // every positioned car of the class is listed by position.
          if (carIdx != -1)
          {
            driverResults.Add(driverResult);
          }
          driverResults.AddRange(
            from c in race.Results
            where c.CarClassID == driverResult.CarClassID &&
              c.CarIdx != carIdx &&
              c.Position > 0
            orderby c.Position
            select c);
          foreach (var result in driverResults)
          {
            validLaps = (from c in result.Laps
                     where c.Time > 1.0 && c.IsTimeValid
                     orderby c.Number descending
                     select c).ToArray();
            if (validLaps != null && validLaps.Length != 0)
            {
              isUser = false;
              // The "Leader" weights go to the chosen car, or with -1 to the car in position 1.
              if (carIdx != -1)
              {
                isUser = result.CarIdx == carIdx;
              }
              else
              {
                isUser = result.Position == 1;
              }
              for (var index = 0; index < validLaps.Length; ++index)
              {
                lap = validLaps[index];
                if (lap.WasUnderCaution)
                {
                  weights = Weights.CautionLap;
                }
                else if (lap.WasOnPitRoad)
                {
                  weights = isUser ? Weights.LeaderPittedLap : Weights.NonLeaderPittedLap;
                }
                else if (lap.Number > 1)
                {
                  weights = isUser ? Weights.LeaderRaceLapsExceptOpeningLap : Weights.NonLeaderRaceLapsExceptOpeningLap;
                }
                else
                {
                  weights = isUser ? Weights.LeaderOpeningLap : Weights.NonLeaderOpeningLap;
                }
                AddLap(lap, weights);
                // Returns as soon as the queue exceeds 10 entries, which skips qualification and
                // the fastest-lap fill.
                if (!IsQueueFull())
                  continue;
                return;
              }
            }
            if (IsQueueFull())
              return;
          }
        }
      }
      // The Any check ensures the FirstOrDefault below finds this car's qualification result.
      if (qualification != null && qualification.Results.Count > 0 && qualification.Results.Any(c => c.CarIdx == driverResult.CarIdx && c.FastestLapTime > 1.0))
      {
        var driverResultList = new List<DriverResult>();
        if (carIdx != -1)
        {
          driverResultList.Add(qualification.Results.FirstOrDefault(c => c.CarIdx == driverResult.CarIdx));
        }
        driverResultList.AddRange(
          from c in qualification.Results
          where c.CarClassID == driverResult.CarClassID &&
            c.CarIdx != carIdx &&
            c.Position > 0
          orderby c.Position
          select c);
        // Qualifying laps are added without a fullness check, and only times above 1.0 are used.
        foreach (var result in driverResultList)
        {
          if (!(result.FastestLapTime <= 1.0))
          {
            AddLap(result.FastestLapTime, result.CarIdx == driverResult.CarIdx ? Weights.LeaderQualLap : Weights.NonLeaderQualLap);
          }
        }
      }
      if (!IsQueueFull())
      {
        AddFastestLaps(driverResult.CarIdx, LAPS_TO_QUEUE);
      }
    }

    private void AddFastestLaps(int carIdx, int count)
    {
      var driverFastestLapTime = EvbenorSessionInfo.Instance.GetDriverFastestLapTime(carIdx);
      // A fastest time that is not above zero, or an already full queue, adds nothing.
      if (!(driverFastestLapTime > 0.0) || IsQueueFull())
      {
        return;
      }
      // Copies use the NonLeaderQualLap value, so they come out after the car's race laps and the
      // leader qualifying lap, and share a priority with the other qualifying laps of the class.
      var weightsValue = WeightsValues[Weights.NonLeaderQualLap];
      var container = new LapContainer(driverFastestLapTime, Weights.NonLeaderQualLap, weightsValue);
      // At most count copies are added, even if the queue is not yet full.
      while (!IsQueueFull() && count > 0)
      {
        count--;
        Queue.Enqueue(container, weightsValue);
      }
    }

    public class LapContainer
    {
      private readonly double _Laptime;
      private readonly Weights _Weight;
      private readonly double _WeightValue;

      public double Laptime
      {
        get => _Laptime;
      }

      public Weights Weight
      {
        get => _Weight;
      }

      public double WeightValue
      {
        get => _WeightValue;
      }

      public LapContainer(double laptime, Weights weight, double value)
      {
        // Unlike the fuel container, the time is stored unrounded.
        _Laptime = laptime;
        _Weight = weight;
        _WeightValue = value;
      }

      public override string ToString()
      {
        return $"{Laptime} ({Weight}:{WeightValue})";
      }
    }

    public enum Weights
    {
      LeaderRaceLapsExceptOpeningLap,
      NonLeaderRaceLapsExceptOpeningLap,
      LeaderQualLap,
      NonLeaderQualLap,
      LeaderOpeningLap,
      NonLeaderOpeningLap,
      LeaderPittedLap,
      NonLeaderPittedLap,
      CautionLap
    }
  }
}
