/*
 * Pulls the session-info YAML and per-tick telemetry from the simulator SDK and folds them into
 * the current session result held by EvbenorSessionInfo.Instance. ParseYaml reparses only when the
 * header's SessionInfoUpdate counter changes, and it sets the static isSessionUpdated flag that
 * ParseSessionData, Update's iRating step and ParseSetup read to skip work while the info is
 * unchanged. Update refreshes the session clock, flags and state, then rebuilds the driver list
 * from DriverInfo. It then walks each driver's telemetry to derive pit and reset events, positions
 * and lap records, and finally reads the fuel level from the car setup. Every member is static, so
 * one cached document, one version counter and one flag are shared by all callers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using YamlDotNet.RepresentationModel;
using iRSDKSharp;
using System.IO;
using iRacingSdkWrapper;
using iRacingSdkWrapper.Bitfields;

namespace BrineRa.Simulator
{
    public class DataUpdater
    {
        private const int MinLapsToStore = 10;
        private const int MinStintLapsOrRacingLaps = 20;

        /// <summary>
        /// True only after a ParseYaml call that saw a new counter and loaded the YAML without an
        /// exception. It is false when the counter was unchanged or the parse failed.
        /// </summary>
        private static bool _isSessionUpdated = false;
        public static bool isSessionUpdated
        {
            get { return _isSessionUpdated; }
            private set { _isSessionUpdated = value; }
        }
        /// <summary>
        /// -1 stands for "nothing parsed". ForceUpdate sets it back so that the next ParseYaml
        /// rereads the info even though the header counter has not moved, unless that counter is
        /// itself -1.
        /// </summary>
        static int _lastSessionInfoVersion = -1;
        public static void ForceUpdate()
        {
            _lastSessionInfoVersion = -1;
        }

        static YamlMappingNode _yamlSession = null;
        /// <summary>
        /// Returns the cached root while the header counter matches the stored one. Otherwise it
        /// reads the raw text, rewrites extra colons, cuts out the CameraInfo block, loads the YAML
        /// and caches the first document's root mapping. The counter is stored before parsing and
        /// reset in the catch block, so a failed read is retried on the next call rather than
        /// skipped.
        /// </summary>
        public static YamlMappingNode ParseYaml(iRacingSDK sdk)
        {
            var currentSessionUpdate = sdk.Header.SessionInfoUpdate;
            //check if session version info is the same
            if (_lastSessionInfoVersion == currentSessionUpdate)
            {
                isSessionUpdated = false;
                return _yamlSession;
            }
            isSessionUpdated = true;
            _lastSessionInfoVersion = currentSessionUpdate;
            try
            {
                string yamlSessionInfo = sdk.GetSessionInfo();

                using (StringReader reader = new StringReader(yamlSessionInfo))
                {
                    StringBuilder sb = new StringBuilder();
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        //Workaround for lines holding more than one colon: every colon after the first becomes a dash
                        if (line.Count(c => c == ':') > 1)
                        {
                            // Worked example: the line "Name: 12:30" becomes "Name: 12-30",
                            // because only the first colon on the line survives.
                            char[] c = line.ToCharArray();
                            bool found = false;
                            for (int x = 0; x < c.Length; x++)
                            {
                                if (c[x] == ':')
                                {
                                    if (!found)
                                    {
                                        found = true;
                                    }
                                    else
                                    {
                                        c[x] = '-';
                                    }
                                }
                            }
                            line = new string(c);
                        }
                        sb.AppendLine(line);
                    }
                    yamlSessionInfo = sb.ToString();
                }
                // The block is removed only when both markers are found, CameraInfo is not at
                // index 0 and DriverInfo comes after it. For example, CameraInfo at index 500 and
                // DriverInfo at index 900 removes 400 characters, so the text now starts
                // DriverInfo where CameraInfo began.
                int cameraInfoStart = yamlSessionInfo.IndexOf("CameraInfo:");
                int driverInfoStart = yamlSessionInfo.IndexOf("DriverInfo:");
                if (cameraInfoStart > 0 && driverInfoStart > cameraInfoStart)
                {                    
                    yamlSessionInfo = yamlSessionInfo.Remove(cameraInfoStart, driverInfoStart - cameraInfoStart);
                }
                using (StringReader reader = new StringReader(yamlSessionInfo))
                {
                    var yaml = new YamlStream();
                    yaml.Load(reader);
                    // An empty stream or a non-mapping root throws here. The catch below then
                    // returns the previously cached node unchanged.
                    _yamlSession = (YamlMappingNode)yaml.Documents[0].RootNode;
                }
                return _yamlSession;
            }
            catch (Exception)
            {
                //not read: keep the last session info and read this version again on the next update
                isSessionUpdated = false;
                _lastSessionInfoVersion = -1;
                return _yamlSession;
            }
        }
        /// <summary>
        /// Runs only on ticks with new session info. Each DriverInfo.Drivers entry is matched to a
        /// result by CarIdx. Pace cars are skipped and spectators are removed from Results. A match
        /// whose UserID is unchanged is left alone, and anything else is filled in or created.
        /// </summary>
        static void ParseSessionData(YamlMappingNode session, EvbenorSessionResult result)
        {
            if (!isSessionUpdated)
                return;
            var d = YamlNodeExtensions.GetSequenceNode(YamlNodeExtensions.GetMappingNode(session, "DriverInfo"), "Drivers");
            var drivers = d.Children.OfType<YamlMappingNode>();
            bool isNew = false;
            foreach (YamlMappingNode p in drivers)
            {
                byte carIdx = YamlNodeExtensions.ParseByte(p, "CarIdx");
                int userId = YamlNodeExtensions.ParseInt(p, "UserID");
                // The user's id is taken from the entry at the user's car index before the
                // pace-car and spectator checks. It is therefore set even when that entry is
                // skipped or removed just below.
                if (result.UserCarIdx == carIdx)
                    EvbenorSessionInfo.Instance.UserId = userId;
                DriverResult driver = result.Results.FirstOrDefault(c => c.CarIdx == carIdx);
                //Skip Pace Car
                if (YamlNodeExtensions.HasNonEmptyValue(p, "CarIsPaceCar"))
                {
                    continue;
                }
                //Spectators are removed from the results
                if (YamlNodeExtensions.HasNonEmptyValue(p, "IsSpectator"))
                {
                    if (driver == null)
                        continue;
                    // User fields are cleared only when both the car index and the stored user id
                    // match this spectator's result.
                    if (driver.CarIdx == result.UserCarIdx && driver.UserID == EvbenorSessionInfo.Instance.UserId)
                    {
                        result.User = null;
                        result.UserCarIdx = -1;
                        EvbenorSessionInfo.Instance.UserId = -1;
                    }
                    result.Results.Remove(driver);
                    continue;
                }
                // Same car and same user means nothing changed here. Position and fastest-lap
                // fields for such drivers are refreshed by ParseDriverTelemetryData from
                // ResultsPositions instead.
                if (driver != null && driver.UserID == userId)
                    continue;
                // A non-null driver reaching this point holds a different UserID on the same car,
                // as in a driver swap. The existing object is reused, so it keeps its place in
                // Results.
                bool isNewDriver = driver == null;
                if (driver == null)
                {
                    driver = new DriverResult();
                }
                driver.CarIdx = carIdx;
                driver.UserID = userId;
                driver.UserName = YamlNodeExtensions.GetString(p, "UserName");
                driver.Number = YamlNodeExtensions.GetString(p, "CarNumber").Replace(EvbenorSessionInfo.Delimiter, string.Empty);
                
                driver.CarClassID = YamlNodeExtensions.ParseInt(p, "CarClassID");
                driver.IRating = YamlNodeExtensions.ParseInt(p, "IRating");
                driver.Position = YamlNodeExtensions.ParseInt(p, "Position");
                driver.ClassPosition = YamlNodeExtensions.ParseInt(p, "ClassPosition") + 1;
                //fastest lap
                driver.FastestLapTime = YamlNodeExtensions.ParseFloat(p, "FastestTime");
                driver.FastestLap = YamlNodeExtensions.ParseInt(p, "FastestLap");
                // Lap history starts empty for every new or rewritten driver, so a driver swap
                // discards the previous driver's laps.
                driver.Laps = new LinkedList<Lap>();
                if (isNewDriver)
                    result.Results.Add(driver);
                if (result.UserCarIdx == driver.CarIdx)
                {
                    result.User = driver;
                    driver.MaxStoredLaps = Math.Max(MinLapsToStore, MinStintLapsOrRacingLaps);
                }
                else
                {
                    driver.MaxStoredLaps = MinLapsToStore;
                }
                // Set for any added or rewritten driver, not only for new cars.
                isNew = true;
            }
            result.NewDrivers = isNew;
            // && binds tighter than ||. SoF and predictions are recomputed when drivers changed,
            // or when the session type is not the default and Sof is still 0.
            if (isNew || result.Type != default(SessionType) && result.Sof == 0)
            {
                result.UpdateSoF();
                result.UpdateDriversIRatingPrediction();
            }
        }
        /// <summary>
        /// Each result driver is paired with the ResultsPositions entry of the same CarIdx, which
        /// may be null; the session-based part of the per-driver update is then skipped. In a race
        /// with no leader yet, the qualifying P1 car becomes the leader.
        /// </summary>
        static void ParseTelemetryData(iRacingSdkWrapper.TelemetryInfo telemetryInfo, YamlMappingNode session, EvbenorSessionResult result)
        {
            // Cleared every tick, so LeaderChanged is true only on the tick in which a change was
            // detected.
            result.LeaderChanged = false;
            if (session != null)
            {
                var positions = YamlNodeExtensions.GetSequenceNode(session, "ResultsPositions").Children.OfType<YamlMappingNode>();
                foreach (DriverResult driver in result.Results)
                {
                    ParseDriverTelemetryData(driver, telemetryInfo, positions.FirstOrDefault(p => YamlNodeExtensions.ParseInt(p, "CarIdx") == driver.CarIdx), result);
                }
            }
            // The qualifying fallback applies only to races where no driver was made leader during
            // this tick's pass.
            if (result.Type != SessionType.Race || result.Leader != null)
                return;
            if (EvbenorSessionInfo.Instance.Qualification == null)
                return;
            var winner = EvbenorSessionInfo.Instance.Qualification.Results.Where(c => c.Position == 1).FirstOrDefault();
            if (winner == null)
                return;
            result.Leader = result.Results.Where(c => c.CarIdx == winner.CarIdx).FirstOrDefault();
        }
        /// <summary>
        /// Here session is a single position entry rather than the whole document. The method
        /// returns the matched car index, or -1 when the index is negative or no result uses it.
        /// </summary>
        static int ParseTelemetryDataForCarIdx(iRacingSdkWrapper.TelemetryInfo telemetryInfo, YamlMappingNode session, EvbenorSessionResult result)
        {
            int carIdx = YamlNodeExtensions.ParseInt(session, "CarIdx");
            if (carIdx >= int.MaxValue || carIdx < 0)
                return -1;
            var driver = result.Results.FirstOrDefault(c => c.CarIdx == carIdx);
            if (driver == null)
                return -1;
            ParseDriverTelemetryData(driver, telemetryInfo, session, result);
            return driver.CarIdx;
        }
        /// <summary>
        /// Derives edge events by comparing the stored surface, pit-road and in-car values with
        /// this tick's telemetry, then updates positions and lap counters. It then maintains the
        /// CurrentLap and PreviousLap records, starting, extending or closing a lap, and ends with
        /// pit-lap timing. The early returns mean later steps run only for cars that reach them.
        /// </summary>
        private static void ParseDriverTelemetryData(DriverResult driver, iRacingSdkWrapper.TelemetryInfo telemetry, YamlMappingNode session, EvbenorSessionResult result)
        {
            {
                // These values are captured before being overwritten, because every edge flag
                // below compares the previous tick with the current one.
                bool wasOnPitRoad = driver.isOnPitRoad;
                bool wasOnCar = driver.IsOnCar;
                TrackSurfaces previousSurface = driver.TrackSurfaces;
                driver.isOnPitRoad = telemetry.CarIdxOnPitRoad.Value[driver.CarIdx];
                driver.TrackSurfaces = telemetry.CarIdxTrackSurface.Value[driver.CarIdx];
                // Speed is a single telemetry value, not indexed by car, so every car's speed >
                // 0.5 check below uses the same number.
                float speed = telemetry.Speed.Value;
                // IsOnCar gets the same value for every driver: true unless a replay is playing.
                driver.IsOnCar = !telemetry.IsReplayPlaying.Value;
                //Track Stall, in pit ready to go, waiting on stall
                driver.isPitStallOut = previousSurface == TrackSurfaces.InPitStall && driver.TrackSurfaces != TrackSurfaces.InPitStall && driver.isOnPitRoad;
                driver.isPitStallOut |= previousSurface == TrackSurfaces.InPitStall && driver.TrackSurfaces == TrackSurfaces.AproachingPits && speed > 0.5f;
                //Pitting Out
                driver.isPittingOut = driver.TrackSurfaces == TrackSurfaces.AproachingPits && wasOnPitRoad && !driver.isOnPitRoad && speed > 0.5f;
                //Pitting In
                driver.isPittingIn = driver.TrackSurfaces == TrackSurfaces.AproachingPits && !wasOnPitRoad && driver.isOnPitRoad && speed > 0.5f;
                // A reset is a jump from on-track or off-track straight into the stall between two
                // ticks.
                driver.isCarReset = driver.TrackSurfaces == TrackSurfaces.InPitStall && (previousSurface == TrackSurfaces.OffTrack || previousSurface == TrackSurfaces.OnTrack);
                driver.isOnRoad = driver.TrackSurfaces == TrackSurfaces.OnTrack || driver.TrackSurfaces == TrackSurfaces.OffTrack;
                // Evaluated as (appears in the world) || (replay just stopped).
                driver.isGoInCar = previousSurface == TrackSurfaces.NotInWorld && driver.TrackSurfaces != TrackSurfaces.NotInWorld || !wasOnCar && driver.IsOnCar;
                // Evaluated as (entered the stall while IsOnCar) || isGoInCar.
                driver.isPitStallIn = previousSurface != TrackSurfaces.InPitStall && driver.TrackSurfaces == TrackSurfaces.InPitStall && driver.IsOnCar || driver.isGoInCar;
                driver.UpdateTimes(telemetry.SessionTime.Value);
                if (!result.State.HasFlag(SessionStates.Racing) || driver.TrackSurfaces == TrackSurfaces.NotInWorld)
                {
                    if (driver.CarIdx == result.UserCarIdx)
                    {
                        
                        if (driver.CurrentLap != null)
                        {
                            driver.CurrentLap.BeginFuel = 0;
                            driver.CurrentLap.FuelConsumption = 0;
                        }
                    }
                }

                // After the checkered flag nothing below runs, so positions and laps freeze at
                // their last values.
                if (result.IsCheckered)
                    return;
                int driverIdx = driver.CarIdx;
                driver.LapDistPct = telemetry.CarIdxLapDistPct.Value[driverIdx];
                driver.IsInPits = telemetry.CarIdxOnPitRoad.Value[driverIdx] || driver.TrackSurfaces == TrackSurfaces.InPitStall;

                bool wasCautionFlagThrown = (result.Flags.Contains(SessionFlags.Caution) || result.Flags.Contains(SessionFlags.CautionWaving));
                bool wasYellowFlagThrown = (result.Flags.Contains(SessionFlags.Yellow) || result.Flags.Contains(SessionFlags.YellowWaving));

                driver.isLastLapBestTime = false;
                driver.isLastLapComplete = false;
                // Telemetry positions are used first and then overwritten by the session entry
                // whenever one exists.
                driver.Position = telemetry.CarIdxPosition.Value[driverIdx];
                driver.ClassPosition = telemetry.CarIdxClassPosition.Value[driverIdx];
                if (session != null)
                {
                    driver.Position = YamlNodeExtensions.ParseInt(session, "Position");
                    driver.ClassPosition = YamlNodeExtensions.ParseInt(session, "ClassPosition") + 1;
                    // Worked example: LapsComplete going from 4 to 5 marks the last lap complete,
                    // but only if at least one lap is stored.
                    int lapsCompleted = driver.LapsComplete;
                    driver.LapsComplete = YamlNodeExtensions.ParseInt(session, "LapsComplete");
                    if (lapsCompleted != driver.LapsComplete)
                    {
                        driver.isLastLapComplete = driver.Laps.Any();
                    }
                    // A change in the fastest-lap number marks the lap just closed as the best
                    // one, again only when laps are stored.
                    int fastestLap = driver.FastestLap;
                    driver.FastestLap = YamlNodeExtensions.ParseInt(session, "FastestLap");
                    if (fastestLap != driver.FastestLap)
                    {
                        driver.isLastLapBestTime = driver.Laps.Any();
                    }
                    driver.FastestLapTime = YamlNodeExtensions.ParseFloat(session, "FastestTime");                                     
                    driver.GapLaps = YamlNodeExtensions.ParseInt(session, "LapsDriven");
                    if (driver.isLastLapBestTime)
                    {                        
                        driver.FastestLapFuel = driver.PreviousLap.FuelConsumption;
                    }
                    if (driver.CarIdx != result.UserCarIdx)
                    {
                        driver.Incidents = YamlNodeExtensions.ParseInt(session, "Incidents");
                    }
                }
                // In a race, the car reported in position 1 becomes leader. LeaderChanged is
                // raised when its index differs from LeaderCarIdx.
                if (driver.Position == 1 && result.Type == SessionType.Race)
                {
                    if (result.LeaderCarIdx != driver.CarIdx)
                    {
                        result.LeaderChanged = result.LeaderCarIdx != driver.CarIdx;
                        result.Leader = driver;
                    }
                }
                if (driver.CarIdx == result.UserCarIdx)
                {
                    driver.Speed = speed;
                    driver.Incidents = telemetry.PlayerCarMyIncidentCount.Value;
                    // Outside races, the user's own car is made the leader.
                    if (result.Type != SessionType.Race)
                    {
                        if (result.LeaderCarIdx != driver.CarIdx)
                        {
                            result.LeaderChanged = result.LeaderCarIdx != driver.CarIdx;
                            result.Leader = driver;
                        }
                    }
                }

                driver.LapsUpdated = false;
                driver.isNewLap = false;
                // A negative lap number from telemetry stops all lap bookkeeping for this car on
                // this tick.
                int newLap = telemetry.CarIdxLap.Value[driverIdx];

                if (newLap < 0)
                    return;
                // Outside races, only the user's laps are recorded.
                if (result.Type != SessionType.Race)
                {
                    if (driver.CarIdx != result.UserCarIdx)
                        return;
                }
                else
                {
                    if (driver.CurrentLap == null)
                    {
                        if (result.State != SessionStates.Racing || driver.LapDistPct > 0.1f)
                            return;
                    }
                    //Just first lap
                    if (driver.Laps.Count() <= 1 && driver.LapDistPct < 0.5f && driver.LapsComplete < 1)
                    {
                        newLap = 1;

                        result.LapsCompleted = 0;
                    }
                }
                if (driver.CurrentLap == null)
                {
                    driver.CurrentLap = new Lap
                    {
                        Number = newLap,
                        BeginTime = telemetry.SessionTime.Value,
                        Position = driver.Position,
                        ClassPosition = driver.ClassPosition,
                        WasOnPitRoad = driver.IsInPits,
                        WasUnderCaution = wasCautionFlagThrown || wasYellowFlagThrown,
                        BeginLapDistPct = telemetry.CarIdxLapDistPct.Value[driverIdx]
                    };
                    if (driver.CarIdx == result.UserCarIdx)
                        driver.CurrentLap.BeginFuel = telemetry.FuelLevel.Value;

                    driver.LapsUpdated = true;
                    // A lap picked up mid-track, for example at 40%, is recorded but not flagged
                    // as a new lap. Only a start below 1% counts.
                    driver.isNewLap = driver.CurrentLap.BeginLapDistPct < 0.01;

                }
                else if (driver.CurrentLap.Number == newLap)
                {
                    // The same lap is still running, so its time, positions, end point and fuel
                    // use are extended.
                    driver.CurrentLap.Time = telemetry.SessionTime.Value - driver.CurrentLap.BeginTime;
                    driver.CurrentLap.Position = driver.Position;
                    driver.CurrentLap.ClassPosition = driver.ClassPosition;
                    driver.CurrentLap.EndLapDistPct = telemetry.CarIdxLapDistPct.Value[driverIdx];
                    // When refuelling raises the level while leaving the stall, the baseline moves
                    // up. For example, a lap begun at 10 that is refuelled to 40 gets BeginFuel
                    // 40, so the fill is not counted as burn.
                    if (driver.isPitStallOut && telemetry.FuelLevel.Value > driver.CurrentLap.BeginFuel)
                    {
                        driver.CurrentLap.BeginFuel = telemetry.FuelLevel.Value;
                    }
                    if (driver.IsInPits)
                    {
                        driver.CurrentLap.WasOnPitRoad = true;
                    }
                    if (wasCautionFlagThrown || wasYellowFlagThrown)
                    {
                        driver.CurrentLap.WasUnderCaution = true;
                    }
                    // Worked example: BeginFuel 40 and a level of 37.5 give 2.5. A negative result
                    // is clamped to 0.
                    driver.CurrentLap.FuelConsumption = driver.CurrentLap.BeginFuel - telemetry.FuelLevel.Value;
                    if (driver.CurrentLap.FuelConsumption < 0)
                       driver.CurrentLap.FuelConsumption = 0;
                }
                else if (newLap > driver.CurrentLap.Number)
                {
                    // The lap number grew, so the finished lap is closed: its burn passes through
                    // GetValidFuelBurn, it becomes PreviousLap and is stored. A jump of more than
                    // one lap, such as 3 to 5, still closes only one record.
                    driver.CurrentLap.FuelConsumption = result.GetValidFuelBurn(driver.CurrentLap.FuelConsumption);
                    driver.PreviousLap = driver.CurrentLap;
                    driver.AddLap(driver.CurrentLap);                    
                    driver.CurrentLap = new Lap
                    {
                        Number = newLap,
                        BeginTime = telemetry.SessionTime.Value,
                        Position = driver.Position,
                        ClassPosition = driver.ClassPosition,
                        WasOnPitRoad = driver.IsInPits,
                        WasUnderCaution = wasCautionFlagThrown || wasYellowFlagThrown,
                        BeginLapDistPct = telemetry.CarIdxLapDistPct.Value[driverIdx]
                    };
                    driver.LapsUpdated = true;
                    driver.isNewLap = true;
                    // For the user, the fuel baseline is set and the average-fuel prediction is
                    // recomputed after the closed lap has been added.
                    if (driver.CarIdx == result.UserCarIdx)
                    {
                        driver.CurrentLap.BeginFuel = telemetry.FuelLevel.Value;
                        result.UpdateAverageLapFuelPrediction();
                    }
                }
                driver.isLastLapTimeValid = false;
                if (session != null && driver.PreviousLap != null && driver.isLastLapComplete)
                {
                    driver.PreviousLap.Time = YamlNodeExtensions.ParseFloat(session, "LastTime");
                    driver.PreviousLap.CompletedLap = true;
                    driver.LapsUpdated = true;
                    driver.isLastLapTimeValid = driver.PreviousLap.IsTimeValid;
                }
                // PitLap 0 means no pit lap is in progress. The accumulation line runs before the
                // start line, so on the first pit tick it is skipped and timing starts at 0.
                if (driver.IsCurrentPitLap && driver.isOnPitRoad && driver.PitLap != 0)
                    driver.PitLaneTime = telemetry.SessionTime.Value - driver.PitLaneEntryTime;
                if (driver.IsCurrentPitLap && driver.PitLap == 0)
                {
                    driver.PitLap = driver.CurrentLap.Number;
                    driver.PitLaneEntryTime = telemetry.SessionTime.Value;
                    driver.PitLaneTime = 0f;
                }
                else if (driver.PitLap != 0 && !driver.IsCurrentPitLap)
                    driver.PitLap = 0;
            }
        }
        /// <summary>
        /// Works only when a current session exists and its Number matches telemetry's SessionNum.
        /// The order matters: session data updates the driver list before telemetry walks it, and
        /// the iRating prediction follows both.
        /// </summary>
        public static void Update(YamlMappingNode sessionInfo, iRacingSdkWrapper.TelemetryInfo telemetryInfo)
        {
            if (EvbenorSessionInfo.Instance.CurrentSession == null)
                return;
            if (EvbenorSessionInfo.Instance.CurrentSession.Number != telemetryInfo.SessionNum.Value)
                return;            
            EvbenorSessionInfo.Instance.CurrentSession.SessionTime = telemetryInfo.SessionTime.Value;
            // The old remaining time is kept before being overwritten, so the previous and current
            // values are both available.
            EvbenorSessionInfo.Instance.CurrentSession.PrevSessionTimeRemaining = EvbenorSessionInfo.Instance.CurrentSession.SessionTimeRemaining;
            EvbenorSessionInfo.Instance.CurrentSession.SessionTimeRemaining = telemetryInfo.SessionTimeRemain.Value;
            EvbenorSessionInfo.Instance.CurrentSession.Flags = telemetryInfo.SessionFlags.Value;
            EvbenorSessionInfo.Instance.CurrentSession.State = telemetryInfo.SessionState.Value;
            //Updates if driver was changed (team race)
            ParseSessionData(sessionInfo, EvbenorSessionInfo.Instance.CurrentSession);
            // Telemetry is matched against CurrentSessionYamlMappingNode, not the sessionInfo
            // argument.
            ParseTelemetryData(telemetryInfo, EvbenorSessionInfo.Instance.CurrentSessionYamlMappingNode, EvbenorSessionInfo.Instance.CurrentSession);
            //Update iRating prediction
            if(isSessionUpdated)
                EvbenorSessionInfo.Instance.CurrentSession.UpdateIRatingPrediction();
            EvbenorSessionInfo.Instance.CurrentSession.UpdateRemainingEstimations();            

            if (EvbenorSessionInfo.Instance.CurrentSession.Type == SessionType.Race)
            {
                // The flag latches: once true it is never recomputed. It is set by a start or
                // green flag, or by more than one completed lap, for example LapsCompleted 2.
                if (!EvbenorSessionInfo.Instance.CurrentSession.RaceStarted)
                    EvbenorSessionInfo.Instance.CurrentSession.RaceStarted = EvbenorSessionInfo.Instance.CurrentSession.Flags.Contains(SessionFlags.StartGo) || EvbenorSessionInfo.Instance.CurrentSession.Flags.Contains(SessionFlags.Green) ||
                        EvbenorSessionInfo.Instance.CurrentSession.LapsCompleted > 1;
            }

            ParseSetup();
        }
        static void RecalculateCurrentLaptimeFromSessionData()
        {
            var raceResults = EvbenorSessionInfo.Instance.Race;
            if (raceResults == null)
                return;
            var leader = EvbenorSessionInfo.Instance.Race.Leader;
            if (leader == null)
            {
                if (EvbenorSessionInfo.Instance.Qualification != null && EvbenorSessionInfo.Instance.Qualification.Results.Any(c => c.Position == 1 && c.FastestLapTime > 0))
                {
                    var winner = EvbenorSessionInfo.Instance.Qualification.Results.FirstOrDefault(c => c.Position == 1 );
                    var resLeader = EvbenorSessionInfo.Instance.Race.Results.FirstOrDefault(c => c.UserID == winner.UserID);
                    if (winner != null && resLeader != null)
                    {
                        EvbenorSessionInfo.Instance.Race.Leader = resLeader;
                        resLeader.FastestLapTime = winner.FastestLapTime;
                    }
                }
            }
        }
        /// <summary>
        /// Runs only on ticks with new session info. It looks for a top-level CarSetup mapping and
        /// rereads the fuel level only when UpdateCount differs from the stored count. A level of 0
        /// falls back to the tank capacity.
        /// </summary>
        static void ParseSetup()
        {
            if (!isSessionUpdated)
                return;
            KeyValuePair<YamlNode, YamlNode> setupUpdate = _yamlSession.FirstOrDefault(c => "CarSetup".Equals(c.Key.ToString()));
            if (setupUpdate.Key == null)
                return;
            YamlMappingNode setupProp = (YamlMappingNode)setupUpdate.Value;
            int lastUpdate = YamlNodeExtensions.ParseInt(setupProp, "UpdateCount");
            if (lastUpdate != EvbenorSessionInfo.Instance.CurrentSession.SetupUpdateCount)
            {
                EvbenorSessionInfo.Instance.CurrentSession.SetupFuelLevel = GetFuelSetupLevelAsLiters(setupProp.Children);
                if (EvbenorSessionInfo.Instance.CurrentSession.SetupFuelLevel == 0)
                {
                    EvbenorSessionInfo.Instance.CurrentSession.SetupFuelLevel = EvbenorSessionInfo.Instance.DriverFuelTankCapacity;
                }
            }
            // The count is stored on every pass, so an unchanged setup is not read twice.
            EvbenorSessionInfo.Instance.CurrentSession.SetupUpdateCount = lastUpdate;
        }
        /// <summary>
        /// Keeps only digits, '.' and ',' from a FuelLevel value at this level; for example, 45.5
        /// followed by a unit suffix becomes "45.5". Otherwise it searches nested mappings
        /// depth-first, and the first non-zero value wins. It returns 0 when nothing is found.
        /// </summary>
        static float GetFuelSetupLevelAsLiters(IDictionary<YamlNode, YamlNode> props)
        {
            var tank = props.FirstOrDefault(c => "FuelLevel".Equals(c.Key.ToString()));
            // A FuelLevel key found at this level is final even if it parses to 0. Nested mappings
            // are then not searched.
            if (tank.Value != null)
            {
                return ConversionUtils.ParseFloat(
                    new string(tank.Value.ToString().Where(c => Char.IsDigit(c) || c == '.' || c == ',').ToArray()), 0);
            }
            foreach (var inner in props.Where(c => c.Value.NodeType == YamlNodeType.Mapping))
            {
                float val = GetFuelSetupLevelAsLiters(((YamlMappingNode)inner.Value).Children);
                if (val != 0)
                    return val;
            }
            return 0;
        }
    }
}
