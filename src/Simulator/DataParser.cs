/*
 * Builds an EvbenorSessionResult from one session's YAML mapping. The session name is matched
 * against a fixed table to get a SessionType, and the length and lap strings are parsed into
 * numbers. The user car index and grid timings are copied from the shared
 * EvbenorSessionInfo.Instance. A Warmup session first overwrites GridTime on that shared instance,
 * so later reads see 60 too.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using iRSDKSharp;
using YamlDotNet.RepresentationModel;

namespace BrineRa.Simulator {
    public class DataParser {
        public static readonly Dictionary<string, SessionType> SessionTypeMap = new Dictionary<string, SessionType> {
            //Practice
            {"Practice", SessionType.Practice},
            {"Open Practice", SessionType.Practice},
            {"Town Hall EvbeNor", SessionType.Practice},

            //Warmup
            {"Warmup", SessionType.Warmup},

            //Qualify
            {"Open Qualify", SessionType.Qualify},
            {"Lone Qualify", SessionType.Qualify},

            //Race
            {"RACE", SessionType.Race}
        };

        /// <summary>
        /// Matching uses the dictionary's default case-sensitive comparer, so "Race" gives
        /// SessionType.None because only "RACE" is listed; null, empty or unlisted names also give
        /// None.
        /// </summary>
        private static SessionType GetSessionType(string sessionName) {
            SessionType s;
            if (!String.IsNullOrEmpty(sessionName) && SessionTypeMap.TryGetValue(sessionName, out s)) {
                return s;
            }
            return SessionType.None;
        }

        /// <summary>
        /// SessionTime must end in a four-character unit such as " sec"; a shorter non-"unlimited"
        /// string makes Substring throw.
        /// </summary>
        public static EvbenorSessionResult CreateEvbenorSessionResult(YamlMappingNode sessionInfo, int sessionNum) {
            string rawLaps = YamlNodeExtensions.GetString(sessionInfo, "SessionLaps");
            string rawTime = YamlNodeExtensions.GetString(sessionInfo, "SessionTime");

            // unless SessionTime is "unlimited", it is parsed
            // e.g. "1200 sec" -> 1200
            double sessionLength = rawTime == "unlimited"
                ? Double.MaxValue
                : float.Parse(rawTime.Substring(0, rawTime.Length-4), CultureInfo.InvariantCulture);

            var sessionType = GetSessionType(YamlNodeExtensions.GetString(sessionInfo, "SessionName"));

            // if the SessionName is "Warmup", we have to set the grid time ourselves
            if (sessionType == SessionType.Warmup) {
                // This is set before the initializer reads GridTime, which is how the result gets
                // 60.
                EvbenorSessionInfo.Instance.GridTime = 60;
            }

            // "unlimited" laps become int.MaxValue; any other SessionLaps value must be a plain
            // integer, or int.Parse throws.
            return new EvbenorSessionResult {
                Number = sessionNum,
                Type = sessionType,
                UserCarIdx = EvbenorSessionInfo.Instance.UserCarIdx,
                Results = new List<DriverResult>(),
                SessionLength = sessionLength,
                LapsTotal = rawLaps == "unlimited" ? int.MaxValue : int.Parse(rawLaps),
                GridTime = EvbenorSessionInfo.Instance.GridTime,
                GridWarningTime = EvbenorSessionInfo.Instance.GridWarningTime,
                GridWarningTimeFuel = EvbenorSessionInfo.Instance.GridWarningTimeFuel
            };
        }
    }
}
