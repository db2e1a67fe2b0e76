/*
 * Holds one simulator session's state and turns raw timing, lap and flag data into race
 * projections: total and remaining laps, session length, lap time and fuel averages, strength of
 * field and predicted rating change. UpdateRemainingEstimations is the main entry point. It gets
 * average lap times, projects the leader's race, then derives the user's race from that
 * projection, so the overall figures must be computed before the user ones. Lap-time, fuel and
 * rating calculators are created lazily. The lap-time and fuel calculators are rebuilt when the
 * session's track id changes. Session-wide data such as the track, estimated lap time and
 * qualifying session are read from the EvbenorSessionInfo singleton.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrineRa.Helpers;
using iRacingSdkWrapper;
using Bitfields = iRacingSdkWrapper.Bitfields;

namespace BrineRa.Simulator
{
    /// <summary>
    /// Projections for the leader are the "overall" figures. The User* figures are the same
    /// projections for the car at UserCarIdx. The Last* figures keep the previous projection so it
    /// can be reused once the session has no time left.
    /// </summary>
    public class EvbenorSessionResult
    {
        public float SetupFuelLevel;
        public int SetupUpdateCount = -1;

        /// <summary>
        /// LapTracker is static, shared state, so creating a result restarts its counter for the
        /// new session.
        /// </summary>
        public EvbenorSessionResult() {
            LapTracker.Reset();
        }

        public int UserCarIdx { get; set; }
        public int LeaderCarIdx => Leader == null ? -1 : Leader.CarIdx;
        public bool LeaderChanged { get; set; }
        public int Number { get; set; }
        public SessionType Type { get; set; }
        public SessionStates State { get; set; }
        public Bitfields.SessionFlag Flags { get; set; }
        public List<DriverResult> Results { get; set; }
        public DriverResult Leader { get; set; }
        public DriverResult User { get; set; }
        public int LapsCompleted { get; set; }
        public int LapsRemaining { get; set; }
        public int LapsTotal { get; set; }
        public double SessionLength { get; set; }
        public double SessionTime { get; set; }
        public double SessionTimeRemaining { get; set; }
        public double PrevSessionTimeRemaining { get; set; }
        /// <summary>
        /// True when the remaining time has not grown since the previous sample. Equal values also
        /// count as decreasing.
        /// </summary>
        public bool SessionTimeRemainingDec => SessionTimeRemaining <= PrevSessionTimeRemaining;
        public bool SessionLengthDecidedByLaps { get; set; }
        public bool HasEstimatedLapsTotal { get; set; }
        public double AverageLaptime { get; internal set; }
        public float AverageLapFuel { get; internal set; }

        /// <summary>
        /// Returns the user's fastest-lap fuel when there is a user and the value is positive, and
        /// 0 otherwise. The loop body runs at most once.
        /// </summary>
        public float UserFastestLapFuel {
            get {
                var driver = User;
                while (driver != null) {
                    if (User.FastestLapFuel > 0) return User.FastestLapFuel;
                    break;
                }
                return 0;
            }
        }

        /// <summary>
        /// Same pattern as UserFastestLapFuel: the user's fastest lap time if positive, else 0.
        /// </summary>
        public double UserFastestLapTime {
            get {
                var driver = User;
                while (driver != null) {
                    if (User.FastestLapTime > 0) return User.FastestLapTime;
                    break;
                }
                return 0;
            }
        }

        public int EstimatedLapsTotal { get; set; }
        public int EstimatedLapsRemaining { get; set; }
        public int LastEstimatedLapsTotal { get; set; }
        public int LastEstimatedLapsRemaining { get; set; }
        public double EstimatedSessionLength { get; set; }
        public double EstimatedSessionTimeRemaining { get; set; }
        public double LastEstimatedSessionLength { get; set; }
        public int UserEstimatedLapsTotal { get; set; }
        public int UserEstimatedLapsRemaining { get; set; }
        public int LastUserEstimatedLapsTotal { get; set; }
        public int LastUserEstimatedLapsRemaining { get; set; }
        public double UserEstimatedSessionLength { get; set; }
        public double UserEstimatedSessionTimeRemaining { get; set; }
        public bool UserHasEstimatedLapsTotal { get; set; }
        public bool UserOneMoreLap { get; set; }
        public bool UserOneMoreLapAux { get; set; }
        public int UserOneMoreLapLast { get; set; }
        public double UserAverageLaptime { get; set; }

        public int Sof { get; private set; }
        public int ClassSof { get; private set; }
        public double LeaderCurrentLapTime => GetLapTime(Leader);
        public double UserCurrentLapTime => GetLapTime(User);
        public bool UserCompleteRace { get; private set; }
        public bool CalculateIRating { get; set; }
        public int UserIRatingChange { get; set; }

        /// <summary>
        /// Adds the last computed change to the user's current rating. It is only as fresh as the
        /// last UpdateIRatingPrediction call.
        /// </summary>
        public int UserIRatingPrediction {
            get {
                if (User == null) return 0;
                return User.IRating + UserIRatingChange;
            }
        }

        public int UserIRatingLowerPosition { get; set; }
        /// <summary>
        /// The session counts as finished either by the cool-down state or by the checkered flag
        /// bit, whichever shows first.
        /// </summary>
        public bool IsCheckered => this.State == SessionStates.CoolDown || this.Flags.Contains(Bitfields.SessionFlags.Checkered);
        public bool NewDrivers { get; set; }
        public bool IsFinalLap { get; set; }
        /// <summary>
        /// True in the Racing state and also in any state where the session is not yet checkered.
        /// </summary>
        public bool IsRacing => this.State == SessionStates.Racing || !IsCheckered;
        public bool RaceStarted { get; set; }
        public bool IsTimeGrid => this.Type == SessionType.Race && this.State == SessionStates.GetInCar;
        /// <summary>
        /// The user still has to grid while a race is in GetInCar and the session flags lack the
        /// Servicible bit.
        /// </summary>
        public bool UserNeedEnterGrid => this.IsTimeGrid && !this.Flags.Contains(Bitfields.SessionFlags.Servicible);

        private AverageTimeLapCalculator _averageTimeLapCalculator;
        private AverageFuelLapCalculator _averageFuelLapCalculator;

        public List<AverageTimeLapCalculator.LapContainer> UserCalculationLaps = new List<AverageTimeLapCalculator.LapContainer>();
        public List<AverageTimeLapCalculator.LapContainer> LeaderCalculationLaps = new List<AverageTimeLapCalculator.LapContainer>();
        private iRatingCalculator _iRatingCalculator;
        /// <summary>
        /// Second-based thresholds used by the two grid warning properties below.
        /// </summary>
        public int GridTime;

        public int GridWarningTime;
        public int GridWarningTimeFuel;
        /// <summary>
        /// While more than 240 s remain, the time to gridding is taken from GridTime instead. For
        /// example, GridTime 300 and SessionTime 100 give 300 + 1 − 100 = 201 s, which is then
        /// compared with GridWarningTime.
        /// </summary>
        public bool RaiseEventUserNeedEnterGrid {
            get {
                if (this.SessionTime < 1) return false;
                if (!this.UserNeedEnterGrid) return false;
                var inGrid = this.SessionTimeRemaining;
                if (inGrid > 240) {
                    inGrid = GridTime + 1 - this.SessionTime;
                }
                return (inGrid < GridWarningTime);
            }
        }
        /// <summary>
        /// Unlike the grid warning, this returns true whenever gridding is not pending, as long as
        /// a fuel average exists. Otherwise it uses the same 240 s switch to GridTime, checked
        /// against GridWarningTimeFuel.
        /// </summary>
        public bool RaiseEventCheckUserFuel {
            get {
                if (SessionTime < 1) return false;
                if (AverageLapFuel <= 0) return false;
                if (!UserNeedEnterGrid) return true;
                var inGrid = SessionTimeRemaining;
                if (inGrid > 240)
                {
                    inGrid = GridTime + 1 - SessionTime;
                }
                return (inGrid < GridWarningTimeFuel);
            }
        }

        /// <summary>
        /// Largest fuel burn seen so far; it only ever grows. It feeds both the validity filter and
        /// the fuel calculator.
        /// </summary>
        private float _maxFuelBurn = 0;
        public void SetMaxFuelBurn(float fuelBurn) {
            if (fuelBurn > this._maxFuelBurn) this._maxFuelBurn = fuelBurn;
        }

        /// <summary>
        /// Rejects samples outside the exclusive window (10 %, 180 %) of the maximum burn by
        /// returning 0. For example, with a maximum of 3.0 only values between 0.3 and 5.4 pass.
        /// Until a maximum is recorded, every value is returned unchanged.
        /// </summary>
        public float GetValidFuelBurn(float fuelBurn) {
            if (this._maxFuelBurn == 0) return fuelBurn;
            var minValidFuelBurn = this._maxFuelBurn * 0.1f;
            var maxValidFuelBurn = this._maxFuelBurn * 1.8f;
            if (fuelBurn > minValidFuelBurn && fuelBurn < maxValidFuelBurn) return fuelBurn;
            return 0;
        }

        /// <summary>
        /// Feeds the whole result list and the user's car index to the rating calculator. This must
        /// run before Calculate so the calculator knows the field.
        /// </summary>
        public void UpdateDriversIRatingPrediction() {
            if (!this.CalculateIRating) return;
            if (this.User == null) return;
            if (this._iRatingCalculator == null) this._iRatingCalculator = new iRatingCalculator();
            this._iRatingCalculator.Update(Results, UserCarIdx);
        }

        public void UpdateIRatingPrediction() {
            if (!this.CalculateIRating) return;
            if (this.User == null) return;
            // Because CalculateIRating and User were checked above, this call is what creates the
            // calculator on first use.
            if (this._iRatingCalculator == null) {
                UpdateDriversIRatingPrediction();
            }
            UserIRatingChange = this._iRatingCalculator.Calculate(User.ClassPosition);
            UserIRatingLowerPosition = this._iRatingCalculator.LowerPosition;
            // With class position 0, the prediction comes from the qualifying session's result
            // instead, and that result is refreshed first.
            if (User.ClassPosition == 0 && Type == SessionType.Race && EvbenorSessionInfo.Instance.Qualification != null) {
                EvbenorSessionInfo.Instance.Qualification.UpdateIRatingPrediction();
                UserIRatingChange = EvbenorSessionInfo.Instance.Qualification.UserIRatingChange;
                UserIRatingLowerPosition = EvbenorSessionInfo.Instance.Qualification.UserIRatingLowerPosition;
            }
        }

        /// <summary>
        /// Before the race proper (GetInCar or parade laps), the session-wide user fastest-lap fuel
        /// stands in for an average.
        /// </summary>
        public void UpdateAverageLapFuelPrediction() {
            if (this.Type == SessionType.Race) {
                switch (State) {
                    case SessionStates.GetInCar:
                    case SessionStates.ParadeLaps:
                        AverageLapFuel = EvbenorSessionInfo.Instance.UserFastestLapFuel;
                        return;
                }
            }
            if (this._averageFuelLapCalculator == null || this._averageFuelLapCalculator.TrackId != EvbenorSessionInfo.Instance.TrackId)
                this._averageFuelLapCalculator = new AverageFuelLapCalculator(EvbenorSessionInfo.Instance.TrackId, EvbenorSessionInfo.Instance.TrackLength);
            // Any exception from the fuel calculator resets the average to 0. That zero also turns
            // off RaiseEventCheckUserFuel.
            try {
                this._averageFuelLapCalculator.Update(this._maxFuelBurn);
                AverageLapFuel = (float) this._averageFuelLapCalculator.Calculate();
            } catch (Exception) {
                AverageLapFuel = 0;
            }
        }

        public void UpdateRemainingEstimations() {
            // Estimates start as the raw session values and are overwritten below, so a caller
            // always sees fresh numbers after each call.
            IsFinalLap = false;
            this.EstimatedSessionLength = SessionLength;
            this.EstimatedSessionTimeRemaining = SessionTimeRemaining;
            this.EstimatedLapsTotal = LapsTotal;
            this.EstimatedLapsRemaining = LapsRemaining;
            // Once checkered, all lap projections are zeroed. UserCompleteRace can latch true here
            // when the user's completed laps match the projected total while still moving faster
            // than 0.5. It is never cleared afterwards.
            if (IsCheckered) {
                if (User != null && !UserCompleteRace)
                    UserCompleteRace = User.LapsComplete == this.UserEstimatedLapsTotal && User.Speed > 0.5;
                this.EstimatedLapsTotal = 0;
                this.EstimatedLapsRemaining = 0;
                this.UserEstimatedLapsTotal = 0;
                this.UserEstimatedLapsRemaining = 0;
                return;
            }
            // Averages are recalculated only when some car starts a new lap or the grid counter
            // advances. Otherwise cached averages are reused.
            var isGridCounterAdvanced = LapTracker.TryAdvanceCounter(IsTimeGrid, SessionTime);
            var calculate = Results.Any(d => d.isNewLap) || isGridCounterAdvanced;
            var averageLapTime = GetAverageLapTime(calculate);
            // No usable lap limit (below 1 or int.MaxValue) means a purely timed session.
            if (this.LapsTotal < 1 || this.LapsTotal == int.MaxValue) {
                this.SessionLengthDecidedByLaps = false;
                this.EstimateRemainingTimeBased(averageLapTime);
            } else if (SessionLength <= TimeSpan.FromHours(100).TotalSeconds) {
                this.EstimateRemainingTimeBased(averageLapTime);
                if (this.EstimatedLapsTotal >= this.LapsTotal) {
                    this.SessionLengthDecidedByLaps = true;
                    this.EstimatedLapsTotal = LapsTotal;
                    this.EstimatedLapsRemaining = LapsRemaining;
                    this.EstimatedSessionAndTimeRemaining(averageLapTime);
                } else {
                    this.SessionLengthDecidedByLaps = false;
                }
            } else {
                // A session length above 100 hours is treated as having no real time limit, so the
                // lap limit alone decides.
                this.SessionLengthDecidedByLaps = true;
                this.EstimatedSessionAndTimeRemaining(averageLapTime);
            }
            // The user's figures are derived after the overall ones because they read
            // EstimatedLapsTotal and EstimatedSessionLength.
            if (User != null)
            {
                var averageLapTimeUser = GetAverageLapTime(calculate, UserCarIdx);
                if (SessionLengthDecidedByLaps) {
                    this.UserEstimatedLapsTotal = this.EstimatedLapsTotal;
                    if (Type == SessionType.Race) {
                        // In a lap-decided race the user's remaining laps are the total minus laps
                        // done and the laps they trail by. For example, 30 − 12 − 1 = 17.
                        this.UserEstimatedLapsRemaining = this.UserEstimatedLapsTotal - User.PreviousLapComplete - User.GapLaps;
                    }
                } else {
                    this.UserEstimateRemainingTimeBased(averageLapTimeUser);
                }
                this.UserEstimateSessionAndTimeRemaining(averageLapTimeUser);
            }
            IsFinalLap = Flags.Contains(Bitfields.SessionFlags.White);
        }

        /// <summary>
        /// Projects the leader: laps that fit into the remaining time plus the leader's lap in
        /// progress. For example, 600 s left, 30 s into the lap and a 90 s average give ceil(630 /
        /// 90) = 7 laps remaining. With 10 laps done, the total is 17.
        /// </summary>
        private void EstimateRemainingTimeBased(double averageLapTime) {
            if (averageLapTime <= 1 || this.Leader == null) {
                this.HasEstimatedLapsTotal = false;
                return;
            }
            this.HasEstimatedLapsTotal = true;
            var laps = this.LapsCompleted;
            // The leader's own completed-lap count is preferred over the session counter when it
            // is positive.
            if (this.Leader != null && this.Leader.PreviousLapComplete > 0) {
                laps = this.Leader.PreviousLapComplete;
            }
            if (laps < 0) laps = 0;
            // Outside races, every projected lap counts as remaining.
            if (Type != SessionType.Race) {
                laps = 0;
            }
            bool isFinished = (this.State == SessionStates.CoolDown || this.State == SessionStates.Checkered);
            // Before racing starts, the full session length is used because the remaining-time
            // counter is not yet running down.
            var sessionLength = this.State == SessionStates.Racing ? this.SessionTimeRemaining : this.SessionLength;
            if (sessionLength > 0 && !isFinished) {
                this.EstimatedLapsRemaining = (int) Math.Ceiling((sessionLength + LeaderCurrentLapTime) / averageLapTime);
                this.EstimatedLapsTotal = this.EstimatedLapsRemaining + laps;
            } else {
                EstimatedLapsTotal = LastEstimatedLapsTotal;
                EstimatedLapsRemaining = EstimatedLapsTotal - laps;
            }
            if (this.EstimatedLapsRemaining < 0) this.EstimatedLapsRemaining = 0;
            LastEstimatedLapsTotal = EstimatedLapsTotal;
            LastEstimatedLapsRemaining = EstimatedLapsRemaining;
            this.EstimatedSessionAndTimeRemaining(averageLapTime);
        }

        /// <summary>
        /// Turns projected laps into time. With 7 laps of 90 s and 30 s already driven, 630 − 30 =
        /// 600 s remain, floored at 0.
        /// </summary>
        private void EstimatedSessionAndTimeRemaining(double averageLapTime) {
            var timeRemaining = (EstimatedLapsRemaining * averageLapTime);
            // With one lap or fewer left, the last session length is kept instead of being
            // recomputed from a near-zero projection.
            if (EstimatedLapsRemaining > 1) {
                EstimatedSessionLength = this.SessionLength - this.SessionTimeRemaining + timeRemaining - LeaderCurrentLapTime;
                // Once the clock has run out, elapsed time is no longer added and the session
                // length is just the projected remaining time.
                if (this.SessionTimeRemaining < 0) {
                    EstimatedSessionLength = timeRemaining;
                }
                LastEstimatedSessionLength = EstimatedSessionLength;
            } else {
                EstimatedSessionLength = LastEstimatedSessionLength;
            }
            EstimatedSessionTimeRemaining = timeRemaining - LeaderCurrentLapTime;
            if (EstimatedSessionTimeRemaining < 0) EstimatedSessionTimeRemaining = 0;
        }

        /// <summary>
        /// Projects the user's race the same way as the leader's, using the user's own average and
        /// lap in progress. The leader and non-race sessions simply copy the overall figures.
        /// </summary>
        private void UserEstimateRemainingTimeBased(double averageLapTime)
        {
            if (this.User == null) return;
            if (averageLapTime <= 1) {
                this.UserHasEstimatedLapsTotal = false;
                return;
            }
            this.UserHasEstimatedLapsTotal |= true;
            if (User.CarIdx == LeaderCarIdx || Type != SessionType.Race) {
                this.UserEstimatedLapsTotal = this.EstimatedLapsTotal;
                this.UserEstimatedLapsRemaining = this.EstimatedLapsRemaining;
                return;
            }
            var laps = User.PreviousLapComplete;
            bool isFinished = State == SessionStates.CoolDown || State == SessionStates.Checkered;
            // Uses RaceStarted here, where the leader's projection uses the Racing state, to pick
            // remaining time over full length.
            var sessionLength = RaceStarted ? this.SessionTimeRemaining : this.SessionLength;

            if (sessionLength > 0 && !isFinished) {
                this.UserEstimatedLapsRemaining = (int) Math.Ceiling((sessionLength + UserCurrentLapTime) / averageLapTime);
                this.UserEstimatedLapsTotal = this.UserEstimatedLapsRemaining + laps;
                // Compares the user's projection with the leader's while the race is running. A
                // user projected for fewer laps that also end earlier than the leader's session
                // will get one extra lap.
                if (RaceStarted && AverageLaptime > 1 && this.EstimatedLapsRemaining > 1 && sessionLength > -1) {
                    this.UserEstimateSessionAndTimeRemaining(averageLapTime);
                    var oneMoreLap = false;
                    if (this.UserEstimatedLapsTotal < EstimatedLapsTotal &&
                        this.UserEstimatedSessionLength < EstimatedSessionLength) {
                        oneMoreLap = true;
                    }
                    CheckUserOneMoreLap(oneMoreLap);
                    UserOneMoreLapAux = oneMoreLap;
                }
                // Because UserOneMoreLap is latched, the extra lap stays added until
                // CheckUserOneMoreLap clears it.
                if (UserOneMoreLap) {
                    this.UserEstimatedLapsRemaining++;
                    this.UserEstimatedLapsTotal = this.UserEstimatedLapsRemaining + laps;
                }
            } else {
                UserEstimatedLapsTotal = LastUserEstimatedLapsTotal;
                UserEstimatedLapsRemaining = UserEstimatedLapsTotal - laps;
            }
            // The Last values are stored before the clamps below, so they keep the unclamped
            // remaining count.
            LastUserEstimatedLapsTotal = UserEstimatedLapsTotal;
            LastUserEstimatedLapsRemaining = UserEstimatedLapsRemaining;
            if (this.UserEstimatedLapsRemaining < 0) this.UserEstimatedLapsRemaining = 0;
            // The user's remaining laps are capped at the overall total lap count.
            if (this.UserEstimatedLapsRemaining > this.EstimatedLapsTotal) this.UserEstimatedLapsRemaining = this.EstimatedLapsTotal;
            this.UserEstimateSessionAndTimeRemaining(averageLapTime);
        }

        /// <summary>
        /// Latches the one-extra-lap state together with the lap number where it was set. It clears
        /// once the user is more than one lap past that number, or once the user's projected total
        /// exceeds the leader's. Otherwise the previous state is kept.
        /// </summary>
        private void CheckUserOneMoreLap(bool oneMoreLap)
        {
            if (oneMoreLap) {
                this.UserOneMoreLap = true;
                UserOneMoreLapLast = User.CurrentLapNumber;
                return;
            }
            var newLap = User.CurrentLapNumber > UserOneMoreLapLast + 1;
            if (newLap || this.UserEstimatedLapsTotal > this.EstimatedLapsTotal) {
                this.UserOneMoreLap = false;
                UserOneMoreLapLast = 0;
            }
        }

        private void UserEstimateSessionAndTimeRemaining(double averageLapTime)
        {
            // Skips the update when no laps remain, so the last session length and remaining time
            // stay as they were.
            if (UserEstimatedLapsRemaining == 0) return;
            var timeRemaining = (UserEstimatedLapsRemaining * averageLapTime);
            if (UserEstimatedLapsRemaining > 1) {
                this.UserEstimatedSessionLength = this.SessionLength - this.SessionTimeRemaining + timeRemaining - UserCurrentLapTime;
                if (this.SessionTimeRemaining < 0) {
                    this.UserEstimatedSessionLength = timeRemaining;
                }
            }
            this.UserEstimatedSessionTimeRemaining = timeRemaining - UserCurrentLapTime;
            if (this.UserEstimatedSessionTimeRemaining < 0) this.UserEstimatedSessionTimeRemaining = 0;
        }

        /// <summary>
        /// A carIdx of −1 asks for the overall average and anything else for that car's. Both share
        /// one calculator, so the call for the user must come after the overall call in the same
        /// update. Non-race sessions skip the calculator and use the user's fastest lap, or the
        /// estimated lap time when no fastest lap exists.
        /// </summary>
        private double GetAverageLapTime(bool calculate, int carIdx = (-1)) {
            if (this.Type != SessionType.Race) {
                AverageLaptime = EvbenorSessionInfo.Instance.UserFastestLaptime;
                if (this.AverageLaptime <= 0)
                    this.AverageLaptime = EvbenorSessionInfo.Instance.DriverCarEstLapTime;
                this.UserAverageLaptime = this.AverageLaptime;
                return this.AverageLaptime;
            }
            if (this._averageTimeLapCalculator == null || this._averageTimeLapCalculator.TrackId != EvbenorSessionInfo.Instance.TrackId)
                this._averageTimeLapCalculator = new AverageTimeLapCalculator(EvbenorSessionInfo.Instance.TrackId, EvbenorSessionInfo.Instance.TrackLength);
            if (calculate)
                this._averageTimeLapCalculator.Update(carIdx);
            if (carIdx == -1) {
                // The stored average is recalculated only when there is a new lap or it is still
                // 0. Averages under 1 s fall back to the estimated lap time.
                this.AverageLaptime = this.AverageLaptime == 0 || calculate ? this._averageTimeLapCalculator.Calculate() : this.AverageLaptime;
                if (this.AverageLaptime < 1)
                    this.AverageLaptime = EvbenorSessionInfo.Instance.DriverCarEstLapTime;
                if (calculate)
                    UpdateCalculationLaps(LeaderCalculationLaps);
                return this.AverageLaptime;
            }
            // The leader's average was already computed by the overall call, so it is copied
            // rather than recalculated.
            if (carIdx == LeaderCarIdx) {
                this.UserAverageLaptime = this.AverageLaptime;
            } else {
                this.UserAverageLaptime = this.UserAverageLaptime == 0 || calculate ? this._averageTimeLapCalculator.Calculate() : this.UserAverageLaptime;
                if (calculate)
                    UpdateCalculationLaps(UserCalculationLaps);
            }
            if (this.UserAverageLaptime < 1)
                this.UserAverageLaptime = EvbenorSessionInfo.Instance.DriverCarEstLapTime;
            return this.UserAverageLaptime;
        }

        /// <summary>
        /// Replaces the list's contents with the calculator's current laps. The containers are the
        /// same instances, not copies.
        /// </summary>
        private void UpdateCalculationLaps(List<AverageTimeLapCalculator.LapContainer> list)
        {
            list.Clear();
            foreach (var container in this._averageTimeLapCalculator.CalculationLaps) {
                list.Add(container);
            }
        }

        /// <summary>
        /// Combines ratings through an exponential average: sum e^(−r/s) with s = 1600 / ln 2 ≈
        /// 2308, then s·ln(count / sum). For example, two drivers both rated 2000 give s·ln(2 /
        /// (2·e^(−2000/s))) ≈ 2000 before flooring.
        /// </summary>
        public void UpdateSoF() {
            var results = Results;
            if (results == null || results.Count == 0) {
                this.Sof = 0;
                return;
            }
            var s = 1600 / Math.Log(2);
            var sum = 0.0;
            foreach (var driver in Results) {
                sum += Math.Exp(-driver.IRating / s);
            }
            // The count comes from the singleton's current session while the sum comes from this
            // result's list. The two only agree when this result is the current session.
            this.Sof = (int) Math.Floor(s * Math.Log(EvbenorSessionInfo.Instance.CurrentSession.Results.Count / sum));
            if (this.User == null) {
                this.ClassSof = 0;
                return;
            }
            sum = 0.0;
            // Class strength uses only drivers in the user's car class. It is 0 without a user.
            foreach (var driver in Results.Where(c => c.CarClassID == User.CarClassID)) {
                sum += Math.Exp(-driver.IRating / s);
                
            }
            var count = EvbenorSessionInfo.Instance.CurrentSession.Results.Where(c => c.CarClassID == User.CarClassID).Count();
            this.ClassSof = (int) Math.Floor(s * Math.Log(count / sum));

        }

        /// <summary>
        /// Returns null when the car is not in the results or has no lap whose number matches its
        /// fastest lap.
        /// </summary>
        public Lap GetDriverFastestLap(int carIdx) {
            var driver = Results.FirstOrDefault(c => c.CarIdx == carIdx);
            if (driver == null) return null;
            return driver.Laps.FirstOrDefault(c => c.Number == driver.FastestLap);
        }

        /// <summary>
        /// Switching to another car changes User and UserCarIdx on this instance for later calls
        /// too. User can become null when carIdx is not in the results. The call then runs a full
        /// estimation update.
        /// </summary>
        public EstimationsData GetEstimationsForDriver(int carIdx) {
            var data = new EstimationsData();
            if (User == null || User.CarIdx != carIdx) {
                this.UserCarIdx = carIdx;
                this.User = Results.FirstOrDefault(c => c.CarIdx == carIdx);
            }
            this.UpdateRemainingEstimations();
            // The leader and non-race sessions get the overall projection. Other drivers in a race
            // get their own figures, including the one-extra-lap flag.
            if (carIdx == LeaderCarIdx || Type != SessionType.Race) {
                data.EstimatedLapsTotal = this.EstimatedLapsTotal;
                data.EstimatedLapsRemaining = this.EstimatedLapsRemaining;
                data.EstimatedSessionLength = this.EstimatedSessionLength;
                data.EstimatedSessionTimeRemaining = this.EstimatedSessionTimeRemaining;
                data.AverageLapTime = AverageLaptime;
                return data;
            }
            data.EstimatedLapsTotal = this.UserEstimatedLapsTotal;
            data.EstimatedLapsRemaining = this.UserEstimatedLapsRemaining;
            data.EstimatedSessionLength = this.UserEstimatedSessionLength;
            data.EstimatedSessionTimeRemaining = this.UserEstimatedSessionTimeRemaining;
            data.OneMoreLap = UserOneMoreLap;
            data.AverageLapTime = UserAverageLaptime;
            return data;
        }

        /// <summary>
        /// A car in its pit stall or not on track counts as 0 s into its lap, which removes it from
        /// the lap-in-progress terms of the projections.
        /// </summary>
        private double GetLapTime(DriverResult driver) {
            if (driver?.CurrentLap == null) return 0;
            if (driver.TrackSurfaces == TrackSurfaces.InPitStall || driver.TrackSurfaces == TrackSurfaces.NotInWorld)
                return 0;
            return driver.CurrentLap.Time;
        }
    }
}
