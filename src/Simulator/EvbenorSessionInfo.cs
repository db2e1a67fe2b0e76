/*
 * Keeps one shared snapshot of the simulator session, built from a YAML session-info tree and live
 * telemetry and reached through the lazily created Instance. Update is the entry point. It copies
 * live temperatures and session state, then DecodeSessionInfo clears everything when the session
 * changes and refreshes weekend and driver fields. When DataUpdater reports a session change,
 * Update walks the Sessions sequence and adds an EvbenorSessionResult for each session number not
 * yet known. Derived properties and the lookup methods then choose fastest lap times and fuel,
 * mostly preferring qualifying or a completed race.
 */
using BrineRa.Simulator;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace BrineRa.Simulator
{
    public class EvbenorSessionInfo
    {
        public static string Delimiter = "#";
        /// <summary>
        /// Holds the Sessions entry whose SessionNum matches the telemetry session number. It keeps
        /// its previous value when no entry matches.
        /// </summary>
        public YamlDotNet.RepresentationModel.YamlMappingNode CurrentSessionYamlMappingNode;

        /// <summary>
        /// The session time seen on the previous decode. If SessionID is 0 and the time goes
        /// backwards, that is treated as a new session.
        /// </summary>
        private double _oldSessionTime;

        //Session
        public int Id { get; set; }
        public int TrackId { get; set; }
        /// <summary>
        /// Stored as the parsed TrackLength value times 1000, so a parsed 5.8 becomes 5800.
        /// </summary>
        public double TrackLength { get; set; }
        public int UserCarIdx { get; set; }
        /// <summary>
        /// A value of -1 means unset. Any other value makes UpdateDriver replace UserCarIdx with
        /// it, so data is read for that car instead of the real driver's.
        /// </summary>
        public int TestUserCarIdx { get; set; }
        public int UserId { get; set; }
        public string TrackName { get; set; }
        public string TrackNameUnique { get; set; }
        public int NumCarClasses { get; set; }
        public int IncidentLimit { get; set; }
        public float TrackPitSpeedLimit { get; set; }

        public string DriverCarScreenName { get; set; }
        public string DriverCarScreenNameShort { get; set; }
        public float DriverCarEstLapTime { get; set; }
        /// <summary>
        /// Read from DriverCarMaxFuelPct and used as a fraction that scales the raw tank size
        /// below.
        /// </summary>
        public float DriverCarClassMaxFuel { get; set; }
        /// <summary>
        /// Derived as DriverCarFuelMaxLtr times DriverCarClassMaxFuel; for example, 100 times 0.5
        /// gives 50.
        /// </summary>
        public float DriverFuelTankCapacity { get; set; }
        /// <summary>
        /// A positive value is what DecodeSessionInfo takes as proof that driver data was decoded.
        /// A value of 0 or less makes it re-read the data and ask for a forced update.
        /// </summary>
        public float DriverPitBoxDistPct { get; set; }
        public float DriverCarFuelKgPerLtr { get; set; }
        public bool DriverFirstTimeInCar { get; set; }
        public float TrackSurfaceTemp { get; set; }
        public float WeatherTemp { get; set; }
        public float TrackAirTemp { get; set; }
        public float TrackTemp { get; set; }
        public float TrackTempCrew { get; set; }

        /// <summary>
        /// True only when the weekend is flagged official and the declared weather is not wet.
        /// </summary>
        public bool Official { get; set; }
        public bool TeamRacing { get; set; }

        public int GridTime = 120; //AVG entrance & ready time
        public int GridWarningTime = 20; //Critical time
        public int GridWarningTimeFuel = 40;

        /// <summary>
        /// Compares against exact screen names, case-sensitive, so a name differing in any
        /// character gives false.
        /// </summary>
        public bool IsCarWithEnergyERS
        {
            get { return DriverCarScreenName.Equals("McLaren P1 GTR") || DriverCarScreenName.Equals("McLaren 720S GT3") || DriverCarScreenName.Equals("McLaren 570S GT4"); }
        }

        /// <summary>
        /// Uses == on exact screen names, so a null name or any other spelling gives false.
        /// </summary>
        public bool IsCarFuelInLiters
        {
            get { return DriverCarScreenName == "Ligier JS P320" || DriverCarScreenName == "Porsche 911 GT3 Cup (992)" || DriverCarScreenName == "Porsche 718 Cayman GT4 MR" || DriverCarScreenName == "Mercedes-AMG GT3 2020"; }
        }

        /// <summary>
        /// Private, so instances come only from Instance. Id starts at -1 so that the first decoded
        /// SessionID always differs and triggers a reset.
        /// </summary>
        EvbenorSessionInfo()
        {
            this.Id = -1;
            this.TestUserCarIdx = -1;

            Sessions = new List<EvbenorSessionResult>();
        }

        /// <summary>
        /// Replaced by Update when the telemetry session number changes, and set to null by Clear.
        /// </summary>
        public EvbenorSessionResult CurrentSession { get; set; }
        public List<EvbenorSessionResult> Sessions { get; set; }

        /// <summary>
        /// The first Race session in list order, or null when none has been added yet.
        /// </summary>
        public EvbenorSessionResult Race
        {
            get { return Sessions.FirstOrDefault(c => (c.Type == SessionType.Race)); }
        }
        public EvbenorSessionResult Qualification
        {
            get { return Sessions.FirstOrDefault(c => (c.Type == SessionType.Qualify)); }
        }

        /// <summary>
        /// True when there is no current session or when it has no result for the user's car.
        /// </summary>
        public bool DriverIsSpectator
        {
            get { return CurrentSession == null || this.CurrentSession.User == null; }
        }

        /// <summary>
        /// Shows "-" instead of a rating when no session is current.
        /// </summary>
        public string Sof
        {
            get { return CurrentSession != null ? CurrentSession.Sof.ToString() : "-"; }
        }

        public string ClassSoF
        {
            get { return CurrentSession != null ? CurrentSession.ClassSof.ToString() : "-"; }
        }

        /// <summary>
        /// The largest AverageLapFuel across all sessions. DefaultIfEmpty makes an empty list give
        /// 0 instead of throwing.
        /// </summary>
        public float UserMaxFuelLap
        {
            get { return Sessions.Select(a => a.AverageLapFuel).DefaultIfEmpty().Max(); }
        }

        /// <summary>
        /// Qualifying fuel wins if it is positive. Otherwise the largest per-session value is used,
        /// which is 0 for an empty list.
        /// </summary>
        public float UserFastestLapFuel
        {
            get
            {
                var qualifyFuel = GetUserFastestLapFuel(SessionType.Qualify);

                if (qualifyFuel > 0) return qualifyFuel;

                return Sessions.Select(a => a.UserFastestLapFuel).DefaultIfEmpty().Max();
            }
        }

        /// <summary>
        /// Qualifying time wins if it is positive. Otherwise zeros are filtered out so sessions
        /// without laps can't win the minimum; practice 92.4 and race 91.8 give 91.8, and no
        /// positive time gives 0.
        /// </summary>
        public double UserFastestLaptime
        {
            get
            {
                var qualifyTime = GetUserFastestLapTime(SessionType.Qualify);

                if (qualifyTime > 0) return qualifyTime;

                var results = Sessions.Where(c => c.UserFastestLapTime > 0);
                if (results.Count() > 0)
                    return results.Min(c => c.UserFastestLapTime);
                return 0.0d;
            }
        }

        /// <summary>
        /// The race average is used only when the user finished the race. Otherwise this falls back
        /// to UserFastestLapFuel.
        /// </summary>
        public float GetUserAverageLapFuelToStore()
        {
            var race = Sessions.FirstOrDefault(c => c.Type == SessionType.Race);
            if (race != null && race.UserCompleteRace)
                return race.AverageLapFuel;

            return UserFastestLapFuel;
        }

        /// <summary>
        /// Same choice as the fuel version: a finished race's average lap time, else
        /// UserFastestLaptime.
        /// </summary>
        public double GetUserAverageLapTimeToStore()
        {
            var race = Sessions.FirstOrDefault(c => c.Type == SessionType.Race);
            if (race != null && race.UserCompleteRace)
                return race.AverageLaptime;

            return UserFastestLaptime;
        }

        /// <summary>
        /// Returns true only once a positive pit box position is known. Update stops early on false
        /// and does not touch the session list.
        /// </summary>
        private bool DecodeSessionInfo(YamlDotNet.RepresentationModel.YamlMappingNode root, double sessionTime)
        {
            var weekendInfo = root.GetMappingNode("WeekendInfo");
            var sessionId = weekendInfo.ParseInt("SessionID");

            // A new ID, or ID 0 with time rewinding, means a new session. Fuel data is reset and
            // Clear runs before Id is assigned, so the new ID survives the reset.
            if ((sessionId != this.Id) || (sessionId == 0 && sessionTime < _oldSessionTime))
            {
                BrineRa.Managers.FuelCalcManager.iRacingDataReset();
                Clear();
                Id = sessionId;
                ConversionUtils.ResetLastMinute();
            }

            // Weekend and driver fields are re-read on a session update, and on every call until
            // the pit box position has been found.
            if (DataUpdater.isSessionUpdated || DriverPitBoxDistPct <= 0)
            {
                UpdateSummary(weekendInfo, sessionTime);
                UpdateDriver(root.GetMappingNode("DriverInfo"));
            }

            // Stored after the rewind check so the next call compares against this time.
            _oldSessionTime = sessionTime;

            // While the pit box position or estimated lap time is still missing, a forced update
            // is requested so decoding is tried again.
            if (DriverPitBoxDistPct <= 0 || DriverCarEstLapTime <= 0)
            {
                DataUpdater.ForceUpdate();
            }

            return DriverPitBoxDistPct > 0;
        }

        private float ParseFloat(string value) //Parse 00.00 Pct
        {
            return float.Parse(value.Substring(0, value.IndexOf(' ')), System.Globalization.CultureInfo.InvariantCulture);
        }

        private void UpdateSummary(YamlDotNet.RepresentationModel.YamlMappingNode weekendInfo, double sessionTime)
        {
            TrackId = weekendInfo.ParseInt("TrackID");

            TrackName = weekendInfo.GetString("TrackDisplayName");
            TrackNameUnique = weekendInfo.GetString("TrackDisplayShortName");
            // TrackLength is scaled by 1000, so a parsed 5.8 becomes 5800.
            TrackLength = ConversionUtils.ParseFloat(weekendInfo.GetString("TrackLength"), 0.0f) * 1000;
            NumCarClasses = weekendInfo.ParseInt("NumCarClasses");
            TrackPitSpeedLimit = ConversionUtils.ParseFloat(weekendInfo.GetString("TrackPitSpeedLimit"), 0.0f);
            TrackSurfaceTemp = ConversionUtils.ParseFloat(weekendInfo.GetString("TrackSurfaceTemp"), 0.0f);
            TeamRacing = weekendInfo.ParseInt("TeamRacing") == 1;
            TrackAirTemp = ConversionUtils.ParseFloat(weekendInfo.GetString("TrackAirTemp"), 0.0f);

            var isOfficial = weekendInfo.ParseInt("Official") == 1;
            // Temperature, wet flag and incident limit are all read from the WeatherDeclaredWet
            // node.
            var weatherDeclaredWet = weekendInfo.GetMappingNode("WeatherDeclaredWet");
            WeatherTemp = ConversionUtils.ParseFloat(weatherDeclaredWet.GetString("Temp"), 0.0f);

            var isWetTrack = (weatherDeclaredWet.ParseInt("isWet") == 1);
            Official = isOfficial && !isWetTrack;

            // The text "n/a" or any non-integer value gives an IncidentLimit of 0.
            var str = weatherDeclaredWet.GetString("IncidentLimit");
            if ("n/a".Equals(str))
            {
                IncidentLimit = 0;
                return;
            }
            else
            {
                var n = 0;
                if (!int.TryParse(str, out n))
                    n = 0;

                IncidentLimit = n;
            }
        }

        /// <summary>
        /// Fills the user's car index, pit and fuel data, and the car names from the DriverInfo
        /// node.
        /// </summary>
        private void UpdateDriver(YamlDotNet.RepresentationModel.YamlMappingNode driver)
        {
            UserCarIdx = driver.ParseInt("DriverCarIdx");

            if (this.TestUserCarIdx != -1)
            {
                UserCarIdx = this.TestUserCarIdx;
            }

            DriverPitBoxDistPct = driver.ParseFloat("DriverPitTrkPct");
            DriverCarEstLapTime = driver.ParseFloat("DriverCarEstLapTime");

            DriverCarClassMaxFuel = driver.ParseFloat("DriverCarMaxFuelPct");
            // Scales the raw maximum litres by the allowed fuel fraction read just above.
            DriverFuelTankCapacity = driver.ParseFloat("DriverCarFuelMaxLtr") * DriverCarClassMaxFuel;
            DriverCarFuelKgPerLtr = driver.ParseFloat("DriverCarFuelKgPerLtr");

            //Driver Car
            var carList = driver.GetSequenceNode("Drivers");
            
            // Takes the first Drivers entry whose CarIdx matches. If none matches, the screen
            // names keep their previous values.
            foreach (var item in carList.Children.OfType<YamlDotNet.RepresentationModel.YamlMappingNode>())
            {
                if (item.ParseInt("CarIdx") == UserCarIdx)
                {
                    DriverCarScreenName = item.GetString("CarScreenName");
                    DriverCarScreenNameShort = item.GetString("CarScreenNameShort");
                    break;
                }
            }

        }

        /// <summary>
        /// Returns false when decoding can't yet find the pit box position. Otherwise returns true
        /// after any session list work.
        /// </summary>
        public bool Update(YamlDotNet.RepresentationModel.YamlMappingNode root, iRacingSdkWrapper.TelemetryInfo telemetryInfo)
        {
            TrackTemp = telemetryInfo.TrackTemp.Value;
            TrackTempCrew = telemetryInfo.TrackTempCrew.Value;

            // State and flags are copied only while the stored current session is still the one
            // telemetry reports.
            if (CurrentSession != null)
            {
                if (CurrentSession.Number == telemetryInfo.SessionNum.Value)
                {
                    CurrentSession.State = telemetryInfo.SessionState.Value;
                    CurrentSession.Flags = telemetryInfo.SessionFlags.Value;
                }
            }

            if (!DecodeSessionInfo(root, telemetryInfo.SessionTime.Value))
                return false;

            if (DataUpdater.isSessionUpdated)
            {
                // The session list is walked only when DataUpdater flags new session info, not on
                // every telemetry tick.
                var sessions = root.GetMappingNode("SessionInfo").GetSequenceNode("Sessions");

                EvbenorSessionResult sessionResult = null;

                foreach (var item in sessions.Children.OfType<YamlDotNet.RepresentationModel.YamlMappingNode>())
                {
                    var number = item.ParseInt("SessionNum");
                    if (telemetryInfo.SessionNum.Value == number)
                        this.CurrentSessionYamlMappingNode = item;

                    // Negative numbers and int.MaxValue are skipped, so those entries never become
                    // results.
                    if (number < int.MaxValue && number >= 0)
                    {
                        // Sessions already in the list are reused, so only unseen session numbers
                        // are built.
                        sessionResult = this.Sessions.FirstOrDefault(c => (c.Number == number));

                        if (sessionResult == null)
                        {
                            sessionResult = DataParser.CreateEvbenorSessionResult(item, number);

                            // Sessions other than the live one get a full driver list first.
                            // ResultsPositions then overwrites position, class position shifted up
                            // by one (0 becomes 1) and fastest time.
                            if (sessionResult.Number != telemetryInfo.SessionNum.Value)
                            {
                                UpdateResults(root, sessionResult);

                                foreach (var driver in item.GetSequenceNode("ResultsPositions").Children.OfType<YamlDotNet.RepresentationModel.YamlMappingNode>())
                                {
                                    var CarIdx = driver.ParseInt("CarIdx");
                                    var driverResult = sessionResult.Results.FirstOrDefault(c => c.CarIdx == CarIdx);
                                    if (driverResult != null)
                                    {
                                        driverResult.Position = driver.ParseInt("Position");
                                        driverResult.ClassPosition = driver.ParseInt("ClassPosition") + 1;
                                        driverResult.FastestLapTime = driver.ParseFloat("FastestTime");
                                    }
                                }

                                //Clear Qualify without laps
                                if (sessionResult.Type == SessionType.Qualify)
                                    if (!sessionResult.Results.Any(c => (c.FastestLapTime > 0)))
                                        sessionResult = null;
                            }
                            else
                            {
                                //Update Summary and Driver
                                UpdateSummary(root.GetMappingNode("WeekendInfo"), telemetryInfo.SessionTime.Value);
                                UpdateDriver(root.GetMappingNode("DriverInfo"));
                            }
                            
                            if (sessionResult != null)
                            {
                                // Set for race or qualifying sessions when the weekend is official
                                // and not team racing.
                                sessionResult.CalculateIRating = (sessionResult.Type == SessionType.Race || sessionResult.Type == SessionType.Qualify) && Instance.Official && !Instance.TeamRacing;
                                this.Sessions.Add(sessionResult);
                            }
                        }

                        // Lap counts are kept only for the live session; negative completed counts
                        // are clamped to 0.
                        if (sessionResult != null && sessionResult.Number == telemetryInfo.SessionNum.Value)
                        {
                            if (sessionResult.User != null)
                            {
                                sessionResult.LapsCompleted = sessionResult.User.LapsComplete;
                                if (sessionResult.LapsCompleted < 0) sessionResult.LapsCompleted = 0;

                                // The user's gap in laps is also subtracted; 30 total, 12
                                // completed and a gap of 1 give 17 remaining.
                                sessionResult.LapsRemaining = sessionResult.LapsTotal - sessionResult.LapsCompleted - sessionResult.User.GapLaps;
                            }
                            else
                            {
                                // With no user result, the session's own LapsComplete value is
                                // used without a gap.
                                sessionResult.LapsCompleted = item.ParseInt("LapsComplete");
                                if (sessionResult.LapsCompleted < 0) sessionResult.LapsCompleted = 0;
                                sessionResult.LapsRemaining = sessionResult.LapsTotal - sessionResult.LapsCompleted;
                            }

                            // On the first session or a session change, fuel data is reset before
                            // CurrentSession points at the new result.
                            if (this.CurrentSession == null || (this.CurrentSession != null && this.CurrentSession.Number != telemetryInfo.SessionNum.Value))
                            {
                                BrineRa.Managers.FuelCalcManager.iRacingDataReset();
                                this.CurrentSession = sessionResult;
                            }
                        }

                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Adds one DriverResult per entry in DriverInfo.Drivers and marks the entry whose car
        /// matches the session's UserCarIdx as User.
        /// </summary>
        private void UpdateResults(YamlDotNet.RepresentationModel.YamlMappingNode root, EvbenorSessionResult session)
        {
            foreach (var item in root.GetMappingNode("DriverInfo").GetSequenceNode("Drivers").Children.OfType<YamlDotNet.RepresentationModel.YamlMappingNode>())
            {
                var carIdx = item.ParseByte("CarIdx");
                var userId = item.ParseInt("UserID");

                // Any non-empty IsSpectator or CarIsPaceCar value excludes the entry.
                if (item.HasNonEmptyValue("IsSpectator") || item.HasNonEmptyValue("CarIsPaceCar")) continue;

                var driver = new DriverResult();
                driver.CarIdx = carIdx;

                driver.UserID = userId;
                driver.UserName = item.GetString("UserName");
                // The "#" character is stripped from the car number.
                driver.Number = item.GetString("CarNumber").Replace("#", string.Empty);
                driver.CarClassID = item.ParseInt("CarClassID");
                driver.IRating = item.ParseInt("IRating");

                driver.Position = item.ParseInt("Position");
                // The stored class position is shifted up by one, so 0 becomes 1.
                driver.ClassPosition = item.ParseInt("ClassPosition") + 1;
                driver.FastestLapTime = item.ParseFloat("FastestTime");
                driver.FastestLap = item.ParseInt("FastestLap");

                // Each result starts with an empty lap list.
                driver.Laps = new LinkedList<Lap>();
                session.Results.Add(driver);

                if (session.UserCarIdx == driver.CarIdx)
                {
                    session.User = driver;
                }
            }
        }
        /// <summary>
        /// Property values are reset through ObjectUtil. The current session is then dropped and
        /// the existing list is emptied in place.
        /// </summary>
        private void Clear()
        {
            ObjectUtil.ResetProperties(this);

            this.CurrentSession = null;

            Sessions.Clear();
        }
        /// <summary>
        /// Looks at the first session of the given type only, and returns 0 when there is none.
        /// </summary>
        public double GetUserFastestLapTime(SessionType sessionType)
        {
            var session = Sessions.FirstOrDefault(c => c.Type == sessionType);

            if (session != null)
            {
                return session.UserFastestLapTime;
            }

            return 0.0d;
        }

        public float GetUserFastestLapFuel(SessionType sessionType)
        {
            var session = Sessions.FirstOrDefault(c => c.Type == sessionType);

            if (session != null)
            {
                return session.UserFastestLapFuel;
            }

            return 0.0f;
        }

        /// <summary>
        /// Checks race, qualifying, warmup, then practice, and returns the first positive value, or
        /// 0.
        /// </summary>
        public float GetUserFastestLapFuel()
        {
            var fastestLapRace = GetUserFastestLapFuel(SessionType.Race);
            if (fastestLapRace > 0)
                return fastestLapRace;

            var fastestLapQualify = GetUserFastestLapFuel(SessionType.Qualify);
            if (fastestLapQualify > 0)
                return fastestLapQualify;

            var fastestLapWarmup = GetUserFastestLapFuel(SessionType.Warmup);
            if (fastestLapWarmup > 0)
                return fastestLapWarmup;

            var fastestLapPractice = GetUserFastestLapFuel(SessionType.Practice);
            if (fastestLapPractice > 0)
                return fastestLapPractice;

            return 0.0f;
        }

        /// <summary>
        /// Returns the fastest time of the first result with this car index in the first session of
        /// the type. Returns 0 when the session or the car is absent.
        /// </summary>
        public double GetDriverFastestLapTime(SessionType sessionType, int carIdx)
        {
            var session = Sessions.FirstOrDefault(c => c.Type == sessionType);

            if (session != null)
            {
                return session.Results.Where(c => c.CarIdx == carIdx).Select(c => c.FastestLapTime).DefaultIfEmpty(0.0d).FirstOrDefault();
            }

            return 0.0d;
        }

        /// <summary>
        /// The user's car goes through UserFastestLaptime. Other cars try qualifying, race and
        /// warmup for a positive time, then return the practice value even if it is 0.
        /// </summary>
        public double GetDriverFastestLapTime(int carIdx)
        {
            if (carIdx == this.UserCarIdx)
                return UserFastestLaptime;

            var fastest = GetDriverFastestLapTime(SessionType.Qualify, carIdx);

            if (fastest > 0)
                return fastest;

            fastest = GetDriverFastestLapTime(SessionType.Race, carIdx);
            if (fastest > 0)
                return fastest;

            fastest = GetDriverFastestLapTime(SessionType.Warmup, carIdx);
            if (fastest > 0)
                return fastest;

            return GetDriverFastestLapTime(SessionType.Practice, carIdx);
        }

        /// <summary>
        /// Builds readable diagnostic lines for the current session and fuel figures. When no
        /// session is current, it gives a single line saying so.
        /// </summary>
        public List<string> GetLog()
        {
            var log = new List<string>();

            if (this.CurrentSession != null)
            {
                log.Add("Type: " + CurrentSession.Type);
                log.Add("Session flags: " + CurrentSession.Flags);

                log.Add("Session state: " + CurrentSession.State);
                log.Add("Session Remaining: " + CurrentSession.SessionTimeRemaining);

                log.Add("FuelCalculator UserMaxLapFuel: " + GetUserFastestLapFuel());
                log.Add("FuelCalculator EstimatedLapsRemainig: " + CurrentSession.UserEstimatedLapsRemaining);
                log.Add("FuelCalculator AverageLapTime: " + CurrentSession.AverageLaptime);

                log.Add("FuelCalculator DriverEstLapTime: " + DriverCarEstLapTime);
                log.Add("FuelCalculator UserFastestLapFuel: " + UserFastestLapFuel);

                log.Add("FuelCalculator UserMaxLapFuel: " + GetUserAverageLapFuelToStore());

                log.Add("FuelCalculator UserFastestLaptime " + UserFastestLaptime.ToString());
                log.Add("FuelCalculator UserAvgLaptime: " + GetUserAverageLapTimeToStore());
                log.Add("FuelCalculator UserCompleteRace " + CurrentSession.UserCompleteRace.ToString());
                log.Add("FuelCalculator RaceStarted " + CurrentSession.RaceStarted.ToString());
                log.Add("FuelCalculator UserFastestLaptime " + UserFastestLaptime.ToString());
            }
            else
            {
                log.Add("CurrentSession is NULL");
            }

            return log;
        }

        /// <summary>
        /// Held only while Instance creates the shared object.
        /// </summary>
        public static readonly Object _lock = new Object();

        public static EvbenorSessionInfo _instance = null;
        /// <summary>
        /// Checks for an existing instance both before and after taking the lock, so only one
        /// instance is built. The new instance is cleared before the lock is released.
        /// </summary>
        public static EvbenorSessionInfo Instance
        {
            get
            {
                if (_instance == null)
                {
                    // Lock is used for any other operations of instance.
                    System.Threading.Monitor.Enter(_lock);

                    // create the instance, unless another thread did while this one waited for the lock
                    if (_instance == null)
                    {
                        System.Threading.Interlocked.Exchange(ref _instance, new EvbenorSessionInfo());

                        // reset the new instance
                        _instance.Clear();
                    }

                    // release lock
                    System.Threading.Monitor.Exit(_lock);
                }

                return _instance;
            }

        }
    }
}
