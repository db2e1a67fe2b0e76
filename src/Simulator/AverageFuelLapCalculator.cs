/*
 * Estimates fuel per lap by ranking the user's laps in a priority queue and averaging the first
 * entries dequeued. Update clears and refills the queue from the current session, qualification
 * and the user's fastest-lap fuel. Each lap is tagged with a weight whose value is its priority,
 * and lower values come out first. Calculate drains the entries it takes, so each Calculate needs
 * a fresh Update before it. The static weight table is built once from the order list.
 */
using System.Collections.Generic;
using System.Linq;

using Priority_Queue;

namespace BrineRa.Simulator
{
  public class AverageFuelLapCalculator
  {
    public const int LAPS_TO_QUEUE = 20;
    private const int DROP_LAPS = 5;
    /// <summary>
    /// Priority order of the weights: earlier entries get lower values and are dequeued first.
    /// </summary>
    private static List<Weights> WeightOrder;
    private static Dictionary<Weights, double> WeightsValues;

    private readonly SimplePriorityQueue<LapContainer, double> _Queue;
    private readonly int _TrackId;
    private readonly double _TrackLength;

    public SimplePriorityQueue<LapContainer, double> Queue
    {
      get => _Queue;
    }

    public int TrackId
    {
      get => _TrackId;
    }

    public double TrackLength
    {
      get => _TrackLength;
    }

    static AverageFuelLapCalculator()
    {
      InitializeWeightOrder();
      InitializeWeightsValues();
    }

    public AverageFuelLapCalculator(int trackId, double trackLength)
    {
      _Queue = new SimplePriorityQueue<LapContainer, double>();
      _TrackId = trackId;
      _TrackLength = trackLength;
    }

    public double Calculate()
    {
      var laps = new List<LapContainer>();
      // Entries come out lowest value first; once five are held, the next one dequeued is dropped
      // and the loop ends, and any others stay queued.
      while (Queue.TryDequeue(out var lap))
      {
        if (laps.Count >= DROP_LAPS)
        {
          break;
        }
        laps.Add(lap);
      }
      // An empty queue yields 0.0.
      if (laps.Count > 0)
      {
        return laps.Average(c => c.LapFuel);
      }
      return 0.0;
    }

    private void AddLap(Lap lap, Weights weights)
    {
      var fuelConsumption = lap.FuelConsumption;
      // Zero, negative or NaN consumption is skipped, because each fails the > 0 test.
      if (!(fuelConsumption > 0f))
      {
        return;
      }
      var weightsValue = WeightsValues[weights];
      Queue.Enqueue(new LapContainer(lap.FuelConsumption, weights, weightsValue), weightsValue);
    }

    private void AddLap(double fuel, Weights weights)
    {
      var weightsValue = WeightsValues[weights];
      Queue.Enqueue(new LapContainer(fuel, weights, weightsValue), weightsValue);
    }

    private bool IsQueueFull()
    {
      // Full means more than 20 entries, so the fills stop at 21.
      return Queue.Count > LAPS_TO_QUEUE;
    }

    private static void InitializeWeightOrder()
    {
      WeightOrder = new List<Weights>
      {
        Weights.FastestLap,
        Weights.NormalLap,
        Weights.QualLap,
        Weights.OpeningLap,
        Weights.PittedLap,
        Weights.CautionLap
      };
    }

    private static void InitializeWeightsValues()
    {
      WeightsValues = new Dictionary<Weights, double>();
      var count = WeightOrder.Count;
      for (var i = 0; i < count; i++)
      {
        // The value is i/count: with six weights FastestLap gets 0, NormalLap 1/6 and QualLap 2/6,
        // up to CautionLap at 5/6.
        WeightsValues.Add(
          WeightOrder[i],
          1.0 - (count - i) / (double)count
        );
      }
    }

    public void Update(float maxFuelBurn)
    {
      var sessionResult = EvbenorSessionInfo.Instance.CurrentSession;
      // The queue is cleared first, so a missing session or user leaves it empty and Calculate
      // returns 0.
      _Queue.Clear();
      if (sessionResult == null)
      {
        return;
      }
      DriverResult userDriverResult = null;
      if (EvbenorSessionInfo.Instance.CurrentSession != null)
      {
        userDriverResult = EvbenorSessionInfo.Instance.CurrentSession.User;
      }
      if (userDriverResult == null)
      {
        return;
      }
      // The normal lap that burned the most fuel is added here as NormalLap, and the loop below
      // sees it again, so it can enter the queue twice.
      var bestLap = userDriverResult.Laps.Where(c => c.IsNormalLap && c.FuelConsumption > 0f).OrderByDescending(c => c.FuelConsumption).FirstOrDefault();
      if (bestLap != null)
      {
        AddLap(bestLap, Weights.NormalLap);
      }
      // Laps with fuel use are taken newest first; caution outranks pit road, which outranks lap
      // number, so only an otherwise clean lap 1 counts as an opening lap.
      var fuelLaps = userDriverResult.Laps.Where(c => c.FuelConsumption > 0f).OrderByDescending(c => c.Number).ToArray();
      if (fuelLaps != null && fuelLaps.Length != 0)
      {
        foreach (var lap in fuelLaps)
        {
          Weights weight;
          if (lap.WasUnderCaution)
          {
            weight = Weights.CautionLap;
          }
          else if (lap.WasOnPitRoad)
          {
            weight = Weights.PittedLap;
          }
          else if (lap.Number > 1)
          {
            weight = Weights.NormalLap;
          }
          else
          {
            weight = Weights.OpeningLap;
          }
          AddLap(lap, weight);
          if (IsQueueFull())
          {
            // Returning here skips the qualification lap and the fastest-lap fill.
            return;
          }
        }
      }
      if (EvbenorSessionInfo.Instance.Qualification != null)
      {
        var driverFastestLap = EvbenorSessionInfo.Instance.Qualification.GetDriverFastestLap(EvbenorSessionInfo.Instance.Qualification.UserCarIdx);
        if (driverFastestLap != null)
        {
          AddLap(driverFastestLap, Weights.QualLap);
        }
      }
      var userFastestLapFuel = EvbenorSessionInfo.Instance.UserFastestLapFuel;
      // Pads the queue with one shared NormalLap container of the user's fastest-lap fuel until it
      // holds 21 entries.
      if (userFastestLapFuel > 0f && !IsQueueFull())
      {
        var weightsValue = WeightsValues[Weights.NormalLap];
        var container = new LapContainer(userFastestLapFuel, Weights.NormalLap, weightsValue);
        while (!IsQueueFull())
        {
          Queue.Enqueue(container, weightsValue);
        }
      }
    }

    public class LapContainer
    {
      private readonly double _LapFuel;
      private readonly Weights _Weight;
      private readonly double _WeightValue;

      public double LapFuel
      {
        get => _LapFuel;
      }

      public Weights Weight
      {
        get => _Weight;
      }

      public double WeightValue
      {
        get => _WeightValue;
      }

      public LapContainer(double lapFuel, Weights weight, double value)
      {
        // Fuel passes through ObjectUtil.Ceiling with 1 before it is stored, so LapFuel may differ
        // from the raw input.
        _LapFuel = ObjectUtil.Ceiling(lapFuel, 1);
        _Weight = weight;
        _WeightValue = value;
      }
    }

    public enum Weights
    {
      FastestLap,
      NormalLap,
      QualLap,
      OpeningLap,
      PittedLap,
      CautionLap
    }
  }
}
