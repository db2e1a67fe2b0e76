// Stand-in for iRacingSdkWrapper's pit commands (iRacing's pit service broadcasts), not the real library:
// there is no simulator to receive them, so each command is written as one line to standard output
// ("iRacing pit command: AddFuel 20"), and appended to the file named by IRACING_PITLOG when that is set.
using System;
using System.Collections.Generic;
using System.IO;

namespace iRacingSdkWrapper.Broadcast.PitCommandControl
{
    public class PitCommands
    {
        private static readonly object Gate = new object();

        public void AddFuel(int amount) => Send($"AddFuel {amount}");
        public void ClearFuel() => Send("ClearFuel");
        public void ClearTires() => Send("ClearTires");
        public void Clear() => Send("Clear");
        public void FastRepair() => Send("FastRepair");
        public void ClearFastRepair() => Send("ClearFastRepair");
        public void Tearoff() => Send("Tearoff");
        public void ClearTearoff() => Send("ClearTearoff");

        /// <summary>Writes the tyres to change, each with its pressure when one is set: "ChangeTires LF:155 RF".</summary>
        public void ChangeTires(TireChange change)
        {
            var tires = new List<string>();
            Add(tires, "LF", change.LeftFront);
            Add(tires, "LR", change.LeftRear);
            Add(tires, "RF", change.RightFront);
            Add(tires, "RR", change.RightRear);
            Send("ChangeTires " + (tires.Count == 0 ? "none" : string.Join(" ", tires)));
        }

        private static void Add(List<string> tires, string name, Tire tire)
        {
            if (tire.Change)
            {
                tires.Add(tire.Pressure == 0 ? name : $"{name}:{tire.Pressure}");
            }
        }

        private static void Send(string command)
        {
            string line = "iRacing pit command: " + command;
            lock (Gate)
            {
                Console.WriteLine(line);
                string log = Environment.GetEnvironmentVariable("IRACING_PITLOG");
                if (!string.IsNullOrEmpty(log))
                {
                    File.AppendAllText(log, line + Environment.NewLine);
                }
            }
        }
    }

    public class TireChange
    {
        public Tire LeftFront { get; } = new Tire();
        public Tire LeftRear { get; } = new Tire();
        public Tire RightFront { get; } = new Tire();
        public Tire RightRear { get; } = new Tire();
    }

    public class Tire
    {
        public bool Change { get; set; }
        public int Pressure { get; set; }
    }
}
