// Stand-in for iRacingSdkWrapper (the iRacing SDK), not the real library: the bit fields that telemetry
// replayed from a recording carries, with iRacing's values (irsdk_Flags, irsdk_EngineWarnings).
// Only the named bits that BrineRa uses are named; a recording may set any other bit by number.
using System;

namespace iRacingSdkWrapper.Bitfields
{
    [Flags]
    public enum SessionFlags : uint
    {
        Checkered = 0x1,
        White = 0x2,
        Green = 0x4,
        Yellow = 0x8,
        Blue = 0x20,
        YellowWaving = 0x100,
        Caution = 0x4000,
        CautionWaving = 0x8000,
        Black = 0x10000,
        Servicible = 0x40000,
        Repair = 0x100000,
        StartHidden = 0x10000000,
        StartGo = 0x80000000
    }

    [Flags]
    public enum EngineWarnings : uint
    {
        WaterTemperatureWarning = 0x01,
        FuelPressureWarning = 0x02,
        OilPressureWarning = 0x04,
        EngineStalled = 0x08
    }

    public class SessionFlag
    {
        private readonly SessionFlags value;

        internal SessionFlag(SessionFlags value)
        {
            this.value = value;
        }

        /// <summary>True when every bit of <paramref name="flags"/> is set.</summary>
        public bool Contains(SessionFlags flags)
        {
            return (value & flags) == flags;
        }

        public override string ToString()
        {
            return value.ToString();
        }
    }

    public class EngineWarning
    {
        private readonly EngineWarnings value;

        internal EngineWarning(EngineWarnings value)
        {
            this.value = value;
        }

        /// <summary>True when every bit of <paramref name="warnings"/> is set.</summary>
        public bool Contains(EngineWarnings warnings)
        {
            return (value & warnings) == warnings;
        }
    }
}
