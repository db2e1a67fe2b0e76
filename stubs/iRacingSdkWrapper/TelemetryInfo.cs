// Stand-in for iRacingSdkWrapper's telemetry (the iRacing SDK), not the real library: the values of one
// frame of a replayed recording (format in SdkWrapper.cs), read as the types BrineRa reads them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using iRacingSdkWrapper.Bitfields;

namespace iRacingSdkWrapper
{
    public class TelemetryValue<T>
    {
        internal TelemetryValue(T value)
        {
            Value = value;
        }

        public T Value { get; }
    }

    public class TelemetryInfo
    {
        private readonly IDictionary<string, string> frame;

        internal TelemetryInfo(IDictionary<string, string> frame)
        {
            this.frame = frame;
        }

        public TelemetryValue<bool[]> CarIdxOnPitRoad => Get<bool[]>();
        public TelemetryValue<int[]> CarIdxClassPosition => Get<int[]>();
        public TelemetryValue<int[]> CarIdxLap => Get<int[]>();
        public TelemetryValue<float[]> CarIdxLapDistPct => Get<float[]>();
        public TelemetryValue<int[]> CarIdxPosition => Get<int[]>();
        public TelemetryValue<TrackSurfaces[]> CarIdxTrackSurface => Get<TrackSurfaces[]>();
        public TelemetryValue<float> EnergyERSBatteryPct => Get<float>();
        public TelemetryValue<EngineWarning> EngineWarnings => Get<EngineWarning>();
        public TelemetryValue<float> FuelLevel => Get<float>();
        public TelemetryValue<bool> IsInGarage => Get<bool>();
        public TelemetryValue<bool> IsOnTrack => Get<bool>();
        public TelemetryValue<bool> IsReplayPlaying => Get<bool>();
        public TelemetryValue<float> LapDistPct => Get<float>();
        public TelemetryValue<float> OilTemp => Get<float>();
        public TelemetryValue<float> PitOptRepairLeft => Get<float>();
        public TelemetryValue<int> PlayerCarMyIncidentCount => Get<int>();
        public TelemetryValue<SessionFlag> SessionFlags => Get<SessionFlag>();
        public TelemetryValue<int> SessionNum => Get<int>();
        public TelemetryValue<SessionStates> SessionState => Get<SessionStates>();
        public TelemetryValue<double> SessionTime => Get<double>();
        public TelemetryValue<double> SessionTimeRemain => Get<double>();
        public TelemetryValue<float> Speed => Get<float>();
        public TelemetryValue<float> TrackTemp => Get<float>();
        public TelemetryValue<float> TrackTempCrew => Get<float>();
        public TelemetryValue<float> WaterTemp => Get<float>();

        /// <summary>
        /// Each property reads its own name from a recorded frame of text rather than from
        /// iRacing's live shared memory as the library does; a name missing from the frame reads as
        /// 0, or NotInWorld for track surfaces, and arrays get at least 64 slots, with unrecorded
        /// slots filled the same way.
        /// </summary>
        private TelemetryValue<T> Get<T>([CallerMemberName] string name = null)
        {
            return new TelemetryValue<T>(TelemetryText.Read<T>(frame, name));
        }
    }

    /// <summary>Turns the recorded text of a telemetry value into the type it is read as.</summary>
    internal static class TelemetryText
    {
        /// <summary>iRacing's CarIdx arrays have a slot for each of 64 cars.</summary>
        private const int CarSlots = 64;

        internal static T Read<T>(IDictionary<string, string> frame, string name)
        {
            frame.TryGetValue(name, out string text);
            return (T)Parse(text, typeof(T));
        }

        /// <summary>The type a TelemetryInfo property reads, or null for other names.</summary>
        internal static Type TypeOf(string name)
        {
            return typeof(TelemetryInfo).GetProperty(name)?.PropertyType.GetGenericArguments()[0];
        }

        /// <summary>The C# type of a recorded variable: TelemetryInfo's, else float (float[] with commas).</summary>
        internal static string CodeTypeOf(string name, string text)
        {
            Type type = TypeOf(name);
            if (type == null)
            {
                return text.Contains(",") ? "float[]" : "float";
            }

            string element = Keyword(type.IsArray ? type.GetElementType() : type);
            return type.IsArray ? element + "[]" : element;
        }

        /// <summary>Parses a value: arrays comma-separated (padded to 64 cars); text null for not recorded.</summary>
        internal static object Parse(string text, Type type)
        {
            if (!type.IsArray)
            {
                return ParseOne(text ?? Unset(type), type);
            }

            Type element = type.GetElementType();
            string[] parts = string.IsNullOrEmpty(text) ? new string[0] : text.Split(',');
            Array array = Array.CreateInstance(element, Math.Max(CarSlots, parts.Length));
            for (int i = 0; i < array.Length; i++)
            {
                array.SetValue(ParseOne(i < parts.Length ? parts[i].Trim() : Unset(element), element), i);
            }

            return array;
        }

        private static string Unset(Type type)
        {
            return type == typeof(TrackSurfaces) ? "NotInWorld" : "0";
        }

        private static object ParseOne(string text, Type type)
        {
            if (type == typeof(bool))
            {
                if (text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }

                if (text == "0" || text.Equals("false", StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }

                throw new FormatException($"'{text}' is not a bool (1/0, true/false)");
            }

            if (type == typeof(SessionFlag))
            {
                return new SessionFlag((SessionFlags)ParseBits(text, typeof(SessionFlags)));
            }

            if (type == typeof(EngineWarning))
            {
                return new EngineWarning((EngineWarnings)ParseBits(text, typeof(EngineWarnings)));
            }

            if (type.IsEnum)
            {
                return Enum.ToObject(type, ParseBits(text, type));
            }

            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        /// <summary>Names or numbers (0x.. for hex) joined with '|'.</summary>
        private static long ParseBits(string text, Type enumType)
        {
            long bits = 0;
            foreach (string part in text.Split('|'))
            {
                string item = part.Trim();
                if (item.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                {
                    bits |= Convert.ToInt64(item.Substring(2), 16);
                }
                else if (long.TryParse(item, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out long number))
                {
                    bits |= number;
                }
                else
                {
                    bits |= Convert.ToInt64(Enum.Parse(enumType, item, true));
                }
            }

            return bits;
        }

        private static string Keyword(Type type)
        {
            return type == typeof(bool) ? "bool"
                 : type == typeof(int) ? "int"
                 : type == typeof(float) ? "float"
                 : type == typeof(double) ? "double"
                 : type.Name;
        }
    }
}
