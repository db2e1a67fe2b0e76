using System;
using System.Globalization;

namespace BrineRa
{
    public static class ConversionUtils
    {
        private static long _lastMinute = -1;
        private static string _lastMinuteText;

        public static int ParseInt(this double value)
        {
            return (int)value;
        }

        public static int ParseInt(this float value)
        {
            return (int)value;
        }

        /// <summary>Rounds to the nearest integer, or up when <paramref name="up"/> is set.</summary>
        public static int Round(this float value, bool up)
        {
            return Round((double)value, up);
        }

        public static int Round(double value, bool up)
        {
            return (int)(up ? Math.Ceiling(value) : Math.Round(value, MidpointRounding.AwayFromZero));
        }

        /// <summary>Reads the number at the start of a value such as "5.51 km" or "80.00 kph".</summary>
        public static float ParseFloat(string value, float defaultValue)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return defaultValue;
            }

            string number = value.Trim().Split(' ')[0].Replace(',', '.');
            return float.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out float result) ? result : defaultValue;
        }

        public static string FloatToString(float value, int decimals)
        {
            return value.ToString("F" + decimals, CultureInfo.InvariantCulture);
        }

        /// <summary>A lap time as m:ss.fff, or only its seconds; tenths rounds it to one tenth.</summary>
        public static string GetLapTime(double seconds, bool secondsOnly, bool tenths)
        {
            string secondsFormat = tenths ? "00.0" : "00.000";
            seconds = Math.Round(seconds, tenths ? 1 : 3);
            int minutes = (int)(seconds / 60);
            double rest = seconds - minutes * 60;
            if (secondsOnly)
            {
                return rest.ToString(secondsFormat.Substring(1), CultureInfo.InvariantCulture);
            }

            return minutes + ":" + rest.ToString(secondsFormat, CultureInfo.InvariantCulture);
        }

        /// <summary>A duration as h:mm:ss.</summary>
        public static string GetTimeLong(double seconds)
        {
            if (double.IsNaN(seconds) || seconds < 0)
            {
                return "--:--:--";
            }

            long whole = (long)seconds;
            long minute = whole / 60;
            if (minute != _lastMinute)
            {
                _lastMinute = minute;
                _lastMinuteText = (minute / 60) + ":" + (minute % 60).ToString("00");
            }

            return _lastMinuteText + ":" + (whole % 60).ToString("00");
        }

        /// <summary>A duration written with a numeric pattern such as "00:00:00.0" (hours, minutes, seconds).</summary>
        public static string GetTime(double seconds, string format)
        {
            if (double.IsNaN(seconds) || seconds < 0)
            {
                seconds = 0;
            }

            int hours = (int)(seconds / 3600);
            int minutes = (int)(seconds % 3600 / 60);
            double rest = Math.Floor(seconds % 60 * 10) / 10;
            return (hours * 10000 + minutes * 100 + rest).ToString(format, CultureInfo.InvariantCulture);
        }

        public static void ResetLastMinute()
        {
            _lastMinute = -1;
            _lastMinuteText = null;
        }
    }
}
