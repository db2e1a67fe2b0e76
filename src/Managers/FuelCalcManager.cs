/*
 * Runs a fuel calculator on top of the iRacing SDK wrapper. Start creates an SdkWrapper, and its
 * background-thread telemetry callback drives all the work; Stop only sets a flag that the next
 * callback acts on. On each telemetry tick the session YAML is parsed and session info is
 * refreshed. Then either the live-driving update or the replay/grid update turns lap-distance and
 * fuel-level samples into average burn, laps of fuel left, fuel needed and an early and late pit
 * lap. Shared state lives in static fields and the iRacingData instance, and threshold crossings
 * raise FuelCalcEvent notifications or send pit commands. Per-car, per-track averages are read
 * from and saved to LiteDb under a single lock.
 */
using iRacingSdkWrapper;
using iRacingSdkWrapper.Bitfields;
using iRacingSdkWrapper.Broadcast.PitCommandControl;
using BrineRa.Commands;
using BrineRa.Data;
using BrineRa.Helpers;
using BrineRa.Simulator;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

namespace BrineRa.Managers
{
    public partial class FuelCalcManager
    {
        /// <summary>
        /// Guards SetNewSession, SaveAverageData and the initialisation on connect, because the
        /// wrapper raises Connected, Disconnected and TelemetryUpdated on a background thread.
        /// </summary>
        private static readonly object SetNewSessionLock = new object();

        /// <summary>
        /// Given to the wrapper as its telemetry update frequency and to ResetCalcUpdateTime, so
        /// both use the same tick rate.
        /// </summary>
        private const int TELEMETRY_UPDATE_FREQUENCY = 10;
        /// <summary>
        /// Divided by the average lap fraction per reading to size the rolling windows of
        /// DistanceRead and FuelBurn. For example, readings averaging 0.025 of a lap give 5 / 0.025
        /// = 200 entries kept.
        /// </summary>
        private const int MINIMUM_READINGS_TO_CALCULATE_DISTANCE = 5;
        // How many readings of distance we want to use to calculate fuel burn per lap
        private const int READINGS_PER_LAP = 1;

        /// <summary>
        /// Id of the session whose stored averages were last loaded; SetNewSession does not reload
        /// when the current Id matches it and is positive.
        /// </summary>
        private static int lastSessionId;
        /// <summary>
        /// Set once SetNewSession has handled the current session. InitializeiRacingData clears it,
        /// so the next session change after a connect loads again.
        /// </summary>
        private static bool sessionSet;
        /// <summary>
        /// Set once SaveAverageData has stored the averages, or has skipped them for a spectator.
        /// Repeated disconnects or resets then save only once, until InitializeiRacingData clears
        /// it.
        /// </summary>
        private static bool sessionSetEvent;
        /// <summary>
        /// When true, every new lap of an ERS-equipped car appends its battery figures to a text
        /// file in the documents folder.
        /// </summary>
        public static bool SaveERSLog;

        /// <summary>
        /// When true, pit entry requests the calculated required fuel, and the leave-with target
        /// becomes required plus current fuel.
        /// </summary>
        private static bool automaticFuel;
        /// <summary>
        /// True when the car is neither in the garage nor on track; the live update then ends early
        /// for that tick.
        /// </summary>
        private static bool driverMustLeavePits;
        /// <summary>
        /// Set together with fuelAmountOnPitStop when automatic fueling sends AddFuel on pit entry.
        /// The live update sends the same amount once more when the car reaches the stall, then
        /// clears this flag.
        /// </summary>
        private static bool fuelAmountOnPitStopPending;
        private static int fuelAmountOnPitStop;
        /// <summary>
        /// When false, pit entry and pit exit announcements are skipped, but the pit actions
        /// themselves still run.
        /// </summary>
        private static bool pitEntryExitMessages;
        public static SdkWrapper iRacing;
        public static iRacingData iRacingData;
        /// <summary>
        /// Read by the telemetry callback, which performs the shutdown on its own thread on the
        /// next tick.
        /// </summary>
        private static bool stopIRacing;
        /// <summary>
        /// Switches loaded from config that gate the NewLap and lap-time events in
        /// CheckIsDriverOnBestLapTime.
        /// </summary>
        public static bool NewLapEvent;
        public static bool LapTimeEvent;
        /// <summary>
        /// Switches loaded from config that decide whether CheckGridWarnings raises its fuel and
        /// go-in-car warnings.
        /// </summary>
        public static bool GridFuelWarningEnabled;
        public static bool GridGoincarWarningEnabled;
        /// <summary>
        /// Pit-box strategy queued by SetPitBoxStrategy and applied by SetPitBoxCommands. It is
        /// dropped after a pit stop unless PreserveAfterPitStop is set. It is also cleared when the
        /// user changes pit settings by hand during a racing session.
        /// </summary>
        public static PitBoxCommand NextPitBoxStrategy;

        /// <summary>
        /// Backing delegate for FuelCalcEvent. It is changed only through compare-exchange loops
        /// and is read into a local before invoking.
        /// </summary>
        private static EventHandler<FuelCalcEventArgs> _eventHandler;

        public static bool AutomaticFuel
        {
            get => automaticFuel;
            set => automaticFuel = value;
        }

        public static bool PitEntryExitMessages
        {
            get => pitEntryExitMessages;
            set => pitEntryExitMessages = value;
        }

        public static bool StopIRacing
        {
            get => stopIRacing;
            set => stopIRacing = value;
        }

        /// <summary>
        /// Custom accessors make subscribe and unsubscribe lock-free. Each loop reads the current
        /// delegate, builds the combined or reduced one, and retries whenever another thread
        /// replaced the field in between.
        /// </summary>
        public static event EventHandler<FuelCalcEventArgs> FuelCalcEvent
        {
            add
            {
                EventHandler<FuelCalcEventArgs> handler;
                EventHandler<FuelCalcEventArgs> newHandler;
                do
                {
                    handler    = _eventHandler;
                    newHandler = (EventHandler<FuelCalcEventArgs>) Delegate.Combine(handler, value);
                } while (Interlocked.CompareExchange(ref _eventHandler, newHandler, handler) != handler);
            }
            remove
            {
                EventHandler<FuelCalcEventArgs> handler;
                EventHandler<FuelCalcEventArgs> newHandler;
                do
                {
                    handler    = _eventHandler;
                    newHandler = (EventHandler<FuelCalcEventArgs>) Delegate.Remove(handler, value);
                } while (Interlocked.CompareExchange(ref _eventHandler, newHandler, handler) != handler);
            }
        }

        /// <summary>
        /// False both before Start and after StopiRacing has set the wrapper to null.
        /// </summary>
        public static bool iRacingConnected => iRacing != null && iRacing.IsConnected;

        /// <summary>
        /// Called by the wrapper on its background thread at the configured frequency; every
        /// calculation and event in the class starts from here.
        /// </summary>
        private static void HandleTelemetryUpdatedEvent(object sender,
                                                        SdkWrapper.TelemetryUpdatedEventArgs e)
        {
            // Shutdown is deferred to this point so the wrapper is stopped from the telemetry
            // thread on the next tick.
            if (StopIRacing)
            {
                StopiRacing();
                return;
            }

            // While the simulator is not connected, only the public display data is refreshed.
            if (!iRacingConnected)
            {
                UpdateDisplayInformation();
                return;
            }

            iRacingData.CalcUpdateTime();

            // The session YAML is parsed on every tick. When the session info update returns
            // false, the rest of the tick is skipped, including the DataUpdated event.
            YamlDotNet.RepresentationModel.YamlMappingNode model =
                DataUpdater.ParseYaml(iRacing.Sdk);
            if (model != null && iRacing != null)
            {
                if (!EvbenorSessionInfo.Instance.Update(model, e.TelemetryInfo))
                {
                    return;
                }

                DataUpdater.Update(model, e.TelemetryInfo);
                // On a session change, stored averages are loaded and fuel units and labels
                // recomputed. SetNewSession returns at once if it has already handled this
                // session.
                if (DataUpdater.isSessionUpdated)
                {
                    SetNewSession();
                    SetFuelUnits();
                }
            }

            // Live calculation runs only while driving. During a replay or while the session is on
            // the timed grid, the replay path runs instead, estimating from setup fuel rather than
            // live telemetry.
            if (!e.TelemetryInfo.IsReplayPlaying.Value &&
                !EvbenorSessionInfo.Instance.CurrentSession.IsTimeGrid)
            {
                NotReplayModeUpdate(e.TelemetryInfo);
            }
            else
            {
                ReplayModeUpdate(e.TelemetryInfo);
            }

            EvbenorSessionInfo.Instance.CurrentSession.SessionTimeRemaining =
                e.TelemetryInfo.SessionTimeRemain.Value;

            // Grid warnings and the DataUpdated event run on every tick that gets this far,
            // whichever path was taken.
            CheckGridWarnings();

            OnFuelCalcEvent(FuelCalcEventEnum.DataUpdated);
        }

        private static void HandleConnectedEvent(object sender, EventArgs e)
        {
            // The lock keeps reinitialisation from interleaving with a session load or save on
            // another thread.
            lock (SetNewSessionLock)
            {
                InitializeiRacingData();
                EvbenorSessionInfo.Instance.UserCarIdx = iRacing.DriverId;
            }
        }

        public static void Stop()
        {
            StopIRacing = true;
        }

        /// <summary>
        /// Asks the wrapper to stop, then polls every 200 ms while it still reports running, giving
        /// up after about three seconds. The reference is set to null either way.
        /// </summary>
        private static void StopiRacing()
        {
            if (iRacing != null)
            {
                iRacing.Stop();

                Stopwatch stopWatch = new Stopwatch();
                stopWatch.Start();

                while (iRacing.IsRunning)
                {
                    if (stopWatch.Elapsed.Seconds >= 3)
                    {
                        break;
                    }

                    const int sleepTime = 200;
                    Thread.Sleep(sleepTime);
                }

                stopWatch.Stop();
            }

            iRacing = null;
        }

        /// <summary>
        /// Any existing wrapper is stopped first. A fresh one is then created with all three
        /// handlers attached before Start, so no early event goes unhandled.
        /// </summary>
        public static void Start()
        {
            if (iRacing != null)
            {
                StopiRacing();
            }

            StopIRacing = false;
            Thread.Sleep(500);

            iRacing = new SdkWrapper();
            // Events are raised on a background thread, so every handler in this class runs off
            // the UI thread.
            iRacing.EventRaiseType = SdkWrapper.EventRaiseTypes.BackgroundThread;
            iRacing.Connected += HandleConnectedEvent;
            iRacing.Disconnected += HandleDisconnectedEvent;
            iRacing.TelemetryUpdated += HandleTelemetryUpdatedEvent;
            iRacing.TelemetryUpdateFrequency = TELEMETRY_UPDATE_FREQUENCY;
            iRacing.ConnectSleepTime = 2000;

            // Start the wrapper and let it wait (non-blocking)
            iRacing.Start();
            // Commands are loaded after the wrapper starts; the wrapper waits for the simulator in
            // the background, so this call is reached at once.
            CommandManager.LoadCommands();
        }

        /// <summary>
        /// Saves per-car, per-track averages when the simulator disconnects. A second call does
        /// nothing until InitializeiRacingData resets sessionSetEvent on the next connect.
        /// </summary>
        private static void HandleDisconnectedEvent(object sender, EventArgs e)
        {
            SaveAverageData();
        }

        /// <summary>
        /// Discards all collected readings: it disposes the current data, saves averages, then
        /// builds a fresh instance. The save runs before initialisation clears sessionSetEvent, so
        /// a save already made for this session is not repeated.
        /// </summary>
        public static void iRacingDataReset()
        {
            if (iRacingData != null)
            {
                iRacingData.Dispose();
            }

            iRacingData = null;
            SaveAverageData();
            InitializeiRacingData();
        }

        /// <summary>
        /// The data object is created only when missing, so a reconnect keeps earlier readings.
        /// Margins, pit-stall settings and config switches are reloaded on every call, and both
        /// session flags are cleared so the next session change loads and saves again.
        /// </summary>
        private static void InitializeiRacingData()
        {
            if (iRacingData == null)
            {
                // Both reading lists are pre-sized here and later trimmed to ReadingsReqForLaps by
                // the live update.
                iRacingData = new iRacingData {
                    DistanceRead = new List<float>(1000),
                    FuelBurn = new List<float>(1000)
                };
            }

            // Margin values come from the database; only the choice between a fixed amount and a
            // percentage comes from config.
            FuelMarginData fuelMargin = LiteDbManager.ReadFuelMarginData();
            iRacingData.FuelMarginByLiters      = ConfigHelper.FuelMarginByLiters;
            iRacingData.FuelMarginPitStop       = fuelMargin.PitStopMargin;
            iRacingData.FuelMarginFinishLaps    = fuelMargin.LapsRaceMargin;
            iRacingData.FuelMarginFinishTime    = fuelMargin.TimeRaceMargin;
            iRacingData.FuelMarginPitStopLiters = fuelMargin.PitStopMarginLiters;
            iRacingData.FuelMarginFinishLapsLiters =
                fuelMargin.LapsRaceMarginLiters;
            iRacingData.FuelMarginFinishTimeLiters =
                fuelMargin.TimeRaceMarginLiters;
            iRacingData.EstimatedFuelToStartRace = 0;

            // UpdateMetrics stays true until SetFuelUnits runs on the next session change.
            iRacingData.UpdateMetrics = true;
            iRacingData.ResetCalcUpdateTime(TELEMETRY_UPDATE_FREQUENCY);

            iRacingData.IsWhiteFlag    = false;
            iRacingData.IsCheckeredFlag = false;

            NewLapEvent               = ConfigHelper.NewLapEvent;
            LapTimeEvent              = ConfigHelper.LapTimeEvent;
            AutomaticFuel             = ConfigHelper.AutomaticFuel;
            PitEntryExitMessages      = ConfigHelper.PitboxMessages;
            GridFuelWarningEnabled    = ConfigHelper.GridFuelWarning;
            GridGoincarWarningEnabled = ConfigHelper.GridGoInCarWarning;
            sessionSet                = false;
            sessionSetEvent           = false;
            LoadPitStallSettings();
        }

        /// <summary>
        /// Builds three countdown thresholds, in seconds to the pit stall, spaced evenly. For
        /// example, a last second of 1 and spacing of 2 give 1, 3 and 5, so countdown 3 is the one
        /// farthest from the box.
        /// </summary>
        private static void LoadPitStallSettings()
        {
            iRacingData.PitStallEnabled = ConfigHelper.PitStallEnabled;

            PitStallCountdownData countdown = LiteDbManager.ReadPitStallCountdownData();
            float lastCountdownSecond = countdown.LastCountdownSecond;
            float spaceSeconds        = countdown.SpaceSecondsCountdown;

            iRacingData.SecondsToPitStall1 = lastCountdownSecond;
            iRacingData.SecondsToPitStall2 = lastCountdownSecond + spaceSeconds;
            iRacingData.SecondsToPitStall3 = lastCountdownSecond + spaceSeconds * 2;
        }

        /// <summary>
        /// Live calculation for one tick. It returns early unless the cached session matches the
        /// telemetry session number and the car is in the garage or on track.
        /// </summary>
        private static void NotReplayModeUpdate(TelemetryInfo data)
        {
            EvbenorSessionResult session = EvbenorSessionInfo.Instance.CurrentSession;
            if (session == null || session.Number != data.SessionNum.Value) { return; }

            iRacingData.PitOptRepairLeft = data.PitOptRepairLeft.Value;

            DriverResult me = session.User;
            driverMustLeavePits = !data.IsInGarage.Value && !data.IsOnTrack.Value;
            if (me == null || driverMustLeavePits)
            {
                return;
            }

            // FirstTimeInCar fires once, the first time the user result is flagged as going in the
            // car, and is latched on the session info instance.
            if (!EvbenorSessionInfo.Instance.DriverFirstTimeInCar && me.isGoInCar)
            {
                EvbenorSessionInfo.Instance.DriverFirstTimeInCar = true;
                OnFuelCalcEvent(FuelCalcEventEnum.FirstTimeInCar);
            }

            // Engine warnings are checked everywhere except in the pit stall while PitStallTime is
            // 40 or less.
            if (me.TrackSurfaces != TrackSurfaces.InPitStall ||
                (me.TrackSurfaces == TrackSurfaces.InPitStall && me.PitStallTime > 40.0))
            {
                HasEngineWarning(data.EngineWarnings.Value);
            }


            // Leaving the pit stall starts a new stint. The lap-start fuel level and stint lap
            // count are reset, and for an ERS car with no battery laps yet the starting battery
            // percentage is captured.
            if (me.isPitStallOut)
            {
                if (EvbenorSessionInfo.Instance.IsCarWithEnergyERS &&
                    iRacingData.EnergyERSBatteryLaps == 0)
                {
                    iRacingData.EnergyERSBatteryPctStart = data.EnergyERSBatteryPct.Value;
                }

                iRacingData.LastLapFuelRemaining = data.FuelLevel.Value;
                iRacingData.StintLaps            = 0;
            }

            // Second half of automatic fueling: once the car is in the stall, the amount sent on
            // pit entry is sent again, and the flag ensures this happens only once.
            if (EvbenorSessionInfo.Instance.CurrentSession.User.TrackSurfaces == TrackSurfaces.InPitStall &&
                fuelAmountOnPitStopPending && fuelAmountOnPitStop > 0)
            {
                fuelAmountOnPitStopPending = false;

                iRacing.PitCommands.AddFuel(fuelAmountOnPitStop);
            }

            // Lap rollover. Burn for the lap prefers the session's recorded consumption for the
            // previous lap and otherwise falls back to the drop since the last rollover: 42.0 then
            // and 39.5 now give 2.5.
            if (me.isNewLap)
            {
                if (EvbenorSessionInfo.Instance.IsCarWithEnergyERS)
                {
                    iRacingData.UpdateEnergyERSBatteryDataLap();
                    if (SaveERSLog)
                    {
                        string content = $"Lap: {(me.CurrentLapNumber - 1)}{Environment.NewLine}" +
                                         $"Consumed: {iRacingData.EnergyERSBatteryConsumed}%{Environment.NewLine}" +
                                         $"Diff last Lap: {iRacingData.EnergyERSBatteryDiffLastLap}{Environment.NewLine}" +
                                         $"Remaining: {iRacingData.EnergyERSBatteryLeftEnd}%{Environment.NewLine}" +
                                         Environment.NewLine;

                        // Content is appended rather than overwritten, so the file grows across
                        // laps and sessions.
                        File.AppendAllText(
                                Path.Combine(LiteDbManager.DOCUMENTS_PATH,
                                             @"BrineRaERS.txt"),
                                content);
                    }
                }

                if (me.PreviousLap != null && me.PreviousLap.FuelConsumption > 0)
                {
                    iRacingData.LastLapFuelBurn      = me.PreviousLap.FuelConsumption;
                }
                else
                {
                    iRacingData.LastLapFuelBurn      = iRacingData.LastLapFuelRemaining - data.FuelLevel.Value;
                }
                iRacingData.LastLapFuelRemaining = data.FuelLevel.Value;
                iRacingData.StintLaps            += 1;
                iRacingData.CalculatedLaps       += 1;

                // After the checkered flag the remaining-lap display is zeroed, the event fires
                // once, and the rest of this tick is skipped.
                if (EvbenorSessionInfo.Instance.CurrentSession.IsCheckered)
                {
                    iRacingData.RemainingLapVar = 0;
                    if (!iRacingData.IsCheckeredFlag)
                    {
                        iRacingData.IsCheckeredFlag = true;
                        OnFuelCalcEvent(FuelCalcEventEnum.CheckeredFlag);
                    }

                    return;
                }
            }

            iRacingData.WaterTemp = data.WaterTemp.Value;
            iRacingData.OilTemp   = data.OilTemp.Value;
            if (EvbenorSessionInfo.Instance.IsCarWithEnergyERS)
            {
                iRacingData.EnergyERSBatteryPct = data.EnergyERSBatteryPct.Value;
            }

            iRacingData.DriverMeSpeed = data.Speed.Value;

            // RemainingLap is whole laps remaining minus the fraction of the current lap already
            // driven, so 12 laps at 0.3 of the lap gives 11.7. Before lap 1 of a lap-limited race
            // the full lap total is used instead.
            iRacingData.CurrentDistance  = data.LapDistPct.Value;
            iRacingData.RemainingLapInt  = EvbenorSessionInfo.Instance.CurrentSession.UserEstimatedLapsRemaining;
            iRacingData.RemainingLap     = iRacingData.RemainingLapInt - iRacingData.CurrentDistance;

            if (EvbenorSessionInfo.Instance.CurrentSession.SessionLengthDecidedByLaps
             && EvbenorSessionInfo.Instance.CurrentSession.User.CurrentLapNumber == 0)
            {
                iRacingData.RemainingLap = EvbenorSessionInfo.Instance.CurrentSession.UserEstimatedLapsTotal;
            }
            if (iRacingData.RemainingLap < 0)
            {
                iRacingData.RemainingLap = 0;
            }

            // Rounded up to the next tenth for display; the value was clamped at 0 just above, so
            // RoundToNearestTenth never sees a negative here.
            iRacingData.RemainingLapVar = RoundToNearestTenth(iRacingData.RemainingLap);
            iRacingData.FuelRemaining   = data.FuelLevel.Value;
            // Runs the fuel cut-off check with the fuel level just read from telemetry.
            CalcAndSetFuelToLeaveWith();

            // A car reset clears the pit-entry state and skips pit tracking, fuel sampling and pit
            // planning for this tick.
            if (me.isCarReset)
            {
                iRacingData.PitEntry = false;
                iRacingData.PitLaneTimeSeconds = null;
                return;
            }

            CheckPitBoxLimit();

            // Fuel is sampled only on track during a racing session, and no samples are taken
            // under caution, so slow caution running does not enter the burn average.
            if (data.IsOnTrack.Value && EvbenorSessionInfo.Instance.CurrentSession.IsRacing)
            {
                CheckIsDriverOnBestLapTime(me);
                if (!IsCautionFlag(data.SessionFlags.Value))
                {
                    // A LastDistance of 0 means there is no baseline yet: the current position
                    // becomes the baseline and no sample is taken.
                    if (iRacingData.LastDistance == 0)
                    {
                        iRacingData.LastDistance = iRacingData.CurrentDistance;
                        iRacingData.Distance     = -1;
                    }
                    else if (iRacingData.CurrentDistance > iRacingData.LastDistance)
                    {
                        // Forward movement within the lap. A sample is taken only after moving
                        // more than 0.005 of a lap from the baseline, giving fuel per 1% of lap:
                        // 0.8 over 0.02 lap gives 0.8 / 2 = 0.4.
                        iRacingData.Distance = iRacingData.CurrentDistance - iRacingData.LastDistance;
                        if (iRacingData.Distance > 0.005)
                        {
                            iRacingData.DistanceRead.Add(iRacingData.Distance);

                            iRacingData.CurrentFuel  = iRacingData.LastFuelRemaining - iRacingData.FuelRemaining;
                            iRacingData.FuelPer1Pct  = iRacingData.CurrentFuel / (iRacingData.Distance * 100);
                            // A zero or negative burn, such as while refuelling, is not recorded,
                            // but the baseline still moves on.
                            if (iRacingData.FuelPer1Pct > 0)
                            {
                                iRacingData.FuelBurn.Add(iRacingData.FuelPer1Pct);
                            }

                            iRacingData.LastFuelRemaining = iRacingData.FuelRemaining;
                            iRacingData.LastDistance      = iRacingData.CurrentDistance;
                        }
                    }
                    else if (iRacingData.CurrentDistance < iRacingData.LastDistance)
                    {
                        // A lower position than the baseline is taken as crossing the line, and
                        // the distance wraps: going from 0.98 to 0.01 gives 1 − 0.98 + 0.01 =
                        // 0.03.
                        iRacingData.Distance = 1 - iRacingData.LastDistance + iRacingData.CurrentDistance;
                        if (iRacingData.Distance > 0.005)
                        {
                            iRacingData.DistanceRead.Add(iRacingData.Distance);

                            iRacingData.CurrentFuel  = iRacingData.LastFuelRemaining - iRacingData.FuelRemaining;
                            iRacingData.FuelPer1Pct  = iRacingData.CurrentFuel / (iRacingData.Distance * 100);
                            if (iRacingData.FuelPer1Pct > 0)
                            {
                                iRacingData.FuelBurn.Add(iRacingData.FuelPer1Pct);
                            }

                            iRacingData.LastDistance      = iRacingData.CurrentDistance;
                            iRacingData.LastFuelRemaining = iRacingData.FuelRemaining;
                        }
                    }
                }

                // On the final lap, a time-limited race is pinned to one remaining lap, and the
                // white-flag event fires once.
                if (EvbenorSessionInfo.Instance.CurrentSession.IsFinalLap)
                {
                    if (!EvbenorSessionInfo.Instance.CurrentSession.SessionLengthDecidedByLaps)
                    {
                        iRacingData.RemainingLapInt = 1;
                    }

                    if (!iRacingData.IsWhiteFlag)
                    {
                        iRacingData.IsWhiteFlag = true;
                        OnFuelCalcEvent(FuelCalcEventEnum.WhiteFlag);
                    }
                }

                // Averages and pit planning need at least two burn samples.
                if (iRacingData.FuelBurn.Count >= 2)
                {
                    if (iRacingData.FuelBurn[iRacingData.FuelBurn.Count - 1] < 0)
                    {
                        iRacingData.FuelBurn.RemoveAt(iRacingData.FuelBurn.Count - 1);
                    }

                    // With 15 or more samples, the oldest one is dropped when it exceeds twice the
                    // mean; a mean of 0.4 drops an oldest sample of 0.9.
                    if (iRacingData.FuelBurn.Count >= 15 &&
                        iRacingData.FuelBurn[0] > iRacingData.FuelBurn.Sum() / iRacingData.FuelBurn.Count * 2)
                    {
                        iRacingData.FuelBurn.RemoveAt(0);
                    }

                    // The mean lap fraction per reading sets the window size through
                    // ReadingsReqForLaps, which ParseInt converts to an integer.
                    iRacingData.AverageDistanceRead =
                        iRacingData.DistanceRead.Sum() / iRacingData.DistanceRead.Count;
                    iRacingData.ReadingsReqForLaps =
                        ((MINIMUM_READINGS_TO_CALCULATE_DISTANCE / iRacingData.AverageDistanceRead)
                       .ParseInt());
                    // Mean burn per 1% of lap times 100 gives burn per lap: 0.03 per 1% gives 3.0
                    // per lap.
                    iRacingData.AverageFuelBurnRace = iRacingData.FuelBurn.Sum() /
                                                      iRacingData.FuelBurn.Count *
                                                      100;
                    // Once there are more than 150 samples, the raw telemetry average is passed to
                    // the session as a candidate maximum burn. This happens before any override
                    // below.
                    if (iRacingData.FuelBurn.Count > 150)
                    {
                        EvbenorSessionInfo.Instance.CurrentSession.SetMaxFuelBurn(
                                iRacingData.AverageFuelBurnRace);
                    }

                    // A positive average lap fuel from the session replaces the telemetry figure,
                    // and every estimate below uses it.
                    if (EvbenorSessionInfo.Instance.CurrentSession.AverageLapFuel > 0)
                    {
                        iRacingData.AverageFuelBurnRace = EvbenorSessionInfo.Instance.CurrentSession.AverageLapFuel;
                    }

                    iRacingData.AverageFuelBurnLap = iRacingData.AverageFuelBurnRace;

                    // Both lists are cut from the front down to the newest ReadingsReqForLaps
                    // entries, which keeps a rolling window.
                    if (iRacingData.ReadingsReqForLaps < iRacingData.DistanceRead.Count)
                    {
                        iRacingData.DistanceRead.RemoveRange(0,
                            iRacingData.DistanceRead.Count - iRacingData.ReadingsReqForLaps);
                    }

                    if (iRacingData.ReadingsReqForLaps < iRacingData.FuelBurn.Count)
                    {
                        iRacingData.FuelBurn.RemoveRange(0,
                            iRacingData.FuelBurn.Count - iRacingData.ReadingsReqForLaps);
                    }

                    // Laps the fuel on board lasts: 30 at 2.5 per lap gives 12. Pit planning runs
                    // only when this does not cover the remaining distance.
                    iRacingData.EstimatedLaps = iRacingData.FuelRemaining / iRacingData.AverageFuelBurnRace;

                    if (iRacingData.EstimatedLaps <= iRacingData.RemainingLap)
                    {
                        float fuelMargin = GetFuelMargin();
                        // Fuel to add = remaining laps × burn − fuel on board + margin, floored at
                        // 0. For example, 20 × 2.5 − 30 + 1 = 21.
                        iRacingData.FuelRequiredAtPitstop = iRacingData.RemainingLap *
                                                            iRacingData.AverageFuelBurnLap -
                                                            iRacingData.FuelRemaining +
                                                            fuelMargin;

                        if (iRacingData.FuelRequiredAtPitstop < 0)
                        {
                            iRacingData.FuelRequiredAtPitstop = 0;
                        }

                        // StartSavingFuelFlag latches true once the shortfall is within one lap's
                        // burn plus margin; nothing in this class sets it back.
                        if (iRacingData.FuelRequiredAtPitstop <= iRacingData.AverageFuelBurnLap + fuelMargin &&
                            !iRacingData.StartSavingFuelFlag)
                        {
                            iRacingData.StartSavingFuelFlag = true;
                        }

                        // FuelRequiredToFinish keeps the uncapped shortfall. Only
                        // FuelRequiredAtPitstop is limited to the free tank space, which is
                        // capacity minus fuel on board.
                        iRacingData.FuelRequiredToFinish = iRacingData.FuelRequiredAtPitstop;

                        if (iRacingData.FuelRequiredAtPitstop > EvbenorSessionInfo.Instance.DriverFuelTankCapacity)
                        {
                            iRacingData.FuelRequiredAtPitstop =
                                    EvbenorSessionInfo.Instance.DriverFuelTankCapacity - iRacingData.FuelRemaining;
                        }

                        iRacingData.EstimatedLapsVar = iRacingData.EstimatedLaps;

                        // Earliest pit lap is the laps needed to free enough tank space, plus the
                        // current lap plus one: needing 21 with 30 on board in a 40 tank gives (21
                        // + 30 − 40) / 2.5 + 8 + 1 = 13.4 on lap 8, converted with ParseInt. A
                        // negative or past lap snaps to the current lap.
                        iRacingData.PitEarlyOnLap = ((iRacingData.FuelRequiredAtPitstop +
                                                      iRacingData.FuelRemaining -
                                                      EvbenorSessionInfo.Instance.DriverFuelTankCapacity) /
                                                     iRacingData.AverageFuelBurnLap +
                                                     me.CurrentLapNumber +
                                                     1).ParseInt();

                        if (iRacingData.PitEarlyOnLap < 0 || iRacingData.PitEarlyOnLap < me.CurrentLapNumber)
                        {
                            iRacingData.PitEarlyOnLap = me.CurrentLapNumber;
                        }

                        // PitWindowOpen fires once per stint, in a race only. It needs more than
                        // one calculated lap and the car on the road outside the pits;
                        // CheckPitBoxLimit clears the latch on pit exit.
                        if (EvbenorSessionInfo.Instance.CurrentSession.Type == SessionType.Race
                            && iRacingData.PitEarlyOnLap == me.CurrentLapNumber
                            && iRacingData.CalculatedLaps > 1 && !iRacingData.PitWindowOpen
                            && me.isOnRoad && !me.IsInPits)
                        {
                            iRacingData.PitWindowOpen = true;
                            OnFuelCalcEvent(FuelCalcEventEnum.PitWindowOpen);
                        }


                        // The late pit lap comes from CalculatePitLateOnLap when fuel must be
                        // added and is 0 otherwise. A late lap of 0 also zeroes the early lap, and
                        // otherwise the early lap is capped at the late one.
                        if(iRacingData.FuelRequiredAtPitstop > 0)
                        {
                            iRacingData.PitLateOnLap = CalculatePitLateOnLap();
                        }
                        else
                        {
                            iRacingData.PitLateOnLap = 0;
                        }

                        if (iRacingData.PitLateOnLap == 0)
                        {
                            iRacingData.PitEarlyOnLap = 0;
                        }
                        else
                        {
                            if (iRacingData.PitEarlyOnLap > iRacingData.PitLateOnLap)
                            {
                                iRacingData.PitEarlyOnLap = iRacingData.PitLateOnLap;
                            }
                        }

                        // PitOnLap shows the late lap as text, or "---" when the fuel on board
                        // covers the rest of the session.
                        iRacingData.PitOnLap      = iRacingData.PitLateOnLap.ToString();
                    }
                    else
                    {
                        iRacingData.FuelRequiredAtPitstop = 0;
                        iRacingData.FuelRequiredToFinish = 0;

                        iRacingData.PitLateOnLap      = 0;
                        iRacingData.PitEarlyOnLap     = 0;
                        iRacingData.PitOnLap          = "---";
                    }

                    // BOX BOX
                    if (iRacingData.PitLateOnLap > 0
                     && iRacingData.PitLateOnLap == me.CurrentLapNumber && !me.IsInPits
                     && iRacingData.RemainingLap > 1 && iRacingData.StintLaps > 0)
                    {
                        // On the late pit lap, with a stint under way and more than one lap left,
                        // BoxBoxBox fires once past 70% of the lap and BoxThisLap once within the
                        // first 10%. Both latches are reset on pit exit.
                        if (!iRacingData.BoxThisLapEnd && iRacingData.CurrentDistance > 0.7f)
                        {
                            iRacingData.BoxThisLapEnd = true;
                            OnFuelCalcEvent(FuelCalcEventEnum.BoxBoxBox);
                        }

                        if (!iRacingData.BoxThisLapBegin && iRacingData.CurrentDistance < 0.1f)
                        {
                            iRacingData.BoxThisLapBegin = true;
                            OnFuelCalcEvent(FuelCalcEventEnum.BoxThisLap);
                        }
                    }

                    // Lap-count messages are checked only while at least two burn samples exist.
                    CheckForRaceMessages();
                }

                // Flag transitions are checked on every on-track racing tick, including under
                // caution.
                CheckActiveFlags(data.SessionFlags.Value);
            }
            else if (iRacingData.CalculatedLaps > 0 && iRacingData.FuelBurn.Count >= 2)
            {
                // Off track or outside a racing session, with earlier laps and samples, only laps
                // of fuel and the late pit lap are refreshed.
                iRacingData.EstimatedLaps       = iRacingData.FuelRemaining / iRacingData.AverageFuelBurnRace;

                iRacingData.PitLateOnLap = CalculatePitLateOnLap();
            }
        }

        /// <summary>
        /// Estimate for replays and the timed grid, based on setup fuel rather than live fuel
        /// level; spectators get no estimate.
        /// </summary>
        private static void ReplayModeUpdate(TelemetryInfo data)
        {
            if (EvbenorSessionInfo.Instance.DriverIsSpectator)
            {
                return;
            }

            EvbenorSessionResult session = EvbenorSessionInfo.Instance.CurrentSession;
            if (session == null || session.Number != data.SessionNum.Value) 
            { 
                return;
            }

            DriverResult user = EvbenorSessionInfo.Instance.CurrentSession.User;

            // With no average yet, the user's fastest-lap fuel is used as burn per lap.
            if (iRacingData.AverageFuelBurnRace == 0)
            {
                iRacingData.AverageFuelBurnRace = EvbenorSessionInfo.Instance.UserFastestLapFuel;
                iRacingData.AverageFuelBurnLap  = iRacingData.AverageFuelBurnRace;
            }

            iRacingData.RemainingLapInt              = EvbenorSessionInfo.Instance.CurrentSession.UserEstimatedLapsRemaining;
            // CurrentDistance here is the value last set by the live path, since this path does
            // not update it.
            iRacingData.RemainingLap     = iRacingData.RemainingLapInt - iRacingData.CurrentDistance;

            if (EvbenorSessionInfo.Instance.CurrentSession.SessionLengthDecidedByLaps
             && EvbenorSessionInfo.Instance.CurrentSession.User.CurrentLapNumber == 0)
            {
                iRacingData.RemainingLap = EvbenorSessionInfo.Instance.CurrentSession.UserEstimatedLapsTotal;
            }

            if (iRacingData.RemainingLap < 0)
            {
                iRacingData.RemainingLap = 0;
            }

            iRacingData.RemainingLapVar = RoundToNearestTenth(iRacingData.RemainingLap);

            // Fuel is taken from the setup level. With no fuel or no burn figure, the estimate
            // stops before any division.
            iRacingData.FuelRemaining               = EvbenorSessionInfo.Instance.CurrentSession.SetupFuelLevel;

            if (iRacingData.FuelRemaining <= 0 || iRacingData.AverageFuelBurnRace <= 0)
            {
                return;
            }


            iRacingData.EstimatedLaps = iRacingData.FuelRemaining / iRacingData.AverageFuelBurnRace;
            if (iRacingData.EstimatedLaps <= iRacingData.RemainingLap)
            {
                float fuelMargin = GetFuelMargin();
                // Same shortfall formula as the live path, but the cap below is the full tank
                // capacity rather than the free space.
                iRacingData.FuelRequiredAtPitstop = iRacingData.RemainingLap * iRacingData.AverageFuelBurnRace -
                                                    iRacingData.FuelRemaining +
                                                    fuelMargin;
                if(iRacingData.FuelRequiredAtPitstop < 0)
                {
                    iRacingData.FuelRequiredAtPitstop = 0;
                }

                iRacingData.FuelRequiredToFinish = iRacingData.FuelRequiredAtPitstop;

                if (iRacingData.FuelRequiredAtPitstop > EvbenorSessionInfo.Instance.DriverFuelTankCapacity)
                {
                    iRacingData.FuelRequiredAtPitstop = EvbenorSessionInfo.Instance.DriverFuelTankCapacity;
                }

                iRacingData.EstimatedLapsVar = iRacingData.EstimatedLaps;
                // Early pit lap works as in the live path, using the user's current lap number.
                iRacingData.PitEarlyOnLap = ((iRacingData.FuelRequiredAtPitstop +
                                              iRacingData.FuelRemaining -
                                              EvbenorSessionInfo.Instance.DriverFuelTankCapacity) /
                                             iRacingData.AverageFuelBurnLap +
                                             user.CurrentLapNumber + 1)
                        .ParseInt();

                if (iRacingData.PitEarlyOnLap < 0 || iRacingData.PitEarlyOnLap < user.CurrentLapNumber)
                {
                    iRacingData.PitEarlyOnLap = user.CurrentLapNumber;
                }

                if (iRacingData.FuelRequiredAtPitstop > 0)
                {
                    iRacingData.PitLateOnLap = CalculatePitLateOnLap();
                }
                else
                {
                    iRacingData.PitLateOnLap = 0;
                }

                if (iRacingData.PitLateOnLap == 0)
                {
                    iRacingData.PitEarlyOnLap = 0;
                }
                else
                {
                    if (iRacingData.PitEarlyOnLap > iRacingData.PitLateOnLap)
                    {
                        iRacingData.PitEarlyOnLap = iRacingData.PitLateOnLap;
                    }
                }
                iRacingData.PitOnLap = iRacingData.PitLateOnLap.ToString();
            }
        }

        /// <summary>
        /// Both a held caution and a waving caution count as caution.
        /// </summary>
        private static bool IsCautionFlag(SessionFlag flags)
        {
            return flags.Contains(SessionFlags.Caution) || flags.Contains(SessionFlags.CautionWaving);
        }

        /// <summary>
        /// On pit entry after the first lap, sets the fuel level to leave with. Priority runs:
        /// automatic mode (required plus current), then a user amount added to current, then a user
        /// target as is; with none it stays 0. In the stall after pit entry, fueling is cleared
        /// once the level reaches the target.
        /// </summary>
        private static void CalcAndSetFuelToLeaveWith()
        {
            DriverResult user = EvbenorSessionInfo.Instance.CurrentSession.User;
            if (user.isPittingIn && user.CurrentLapNumber >= 1)
            {
                iRacingData.FuelToLeaveWith = 0;

                if (AutomaticFuel)
                {
                    iRacingData.FuelToLeaveWith = iRacingData.FuelRequiredAtPitstop + iRacingData.FuelRemaining;
                }
                else if (iRacingData.UserAmountOfFuel > 0)
                {
                    iRacingData.FuelToLeaveWith = iRacingData.UserAmountOfFuel + iRacingData.FuelRemaining;
                }
                else if (iRacingData.UserFuelToLeaveWith > 0)
                {
                    iRacingData.FuelToLeaveWith = iRacingData.UserFuelToLeaveWith;
                }
            }

            bool isInPitStall = EvbenorSessionInfo.Instance.CurrentSession.User.TrackSurfaces == TrackSurfaces.InPitStall;

            // The first check applies only to cars with a fueling step table, which sets
            // StopLoadFuel, and stops at the target itself. The second applies to any car and
            // waits for one unit above the target: a target of 40 stops at 41.
            if (iRacingData.FuelToLeaveWith > 0 &&
                iRacingData.FuelRemaining >= iRacingData.FuelToLeaveWith &&
                iRacingData.StopLoadFuel && iRacingData.PitEntry && isInPitStall)
            {
                iRacing.PitCommands.ClearFuel();
                iRacingData.LoadFuelStopped = true;
                iRacingData.StopLoadFuel    = false;
                return;
            }

            if (iRacingData.FuelToLeaveWith > 0 &&
                iRacingData.FuelRemaining >= iRacingData.FuelToLeaveWith + 1 &&
                iRacingData.PitEntry && isInPitStall)
            {
                iRacing.PitCommands.ClearFuel();
                iRacingData.LoadFuelStopped = true;
                iRacingData.StopLoadFuel    = false;
            }
        }

        /// <summary>
        /// Each flag's state is stored on every call, and its event fires only on the tick the flag
        /// turns on. A blue flag is announced only after more than one lap has been completed.
        /// </summary>
        private static void CheckActiveFlags(SessionFlag flags)
        {
            bool isBlack                      = iRacingData.FlagBlack;
            iRacingData.FlagBlack = flags.Contains(SessionFlags.Black);
            if (flags.Contains(SessionFlags.Black))
            {
                if (!isBlack)
                {
                    OnFuelCalcEvent(FuelCalcEventEnum.FlagBlack);
                }
            }

            bool isBlue                      = iRacingData.FlagBlue;
            iRacingData.FlagBlue =
                    flags.Contains(SessionFlags.Blue);
            if (flags.Contains(SessionFlags.Blue))
            {
                if (!isBlue && EvbenorSessionInfo.Instance.CurrentSession.LapsCompleted > 1)
                {
                    OnFuelCalcEvent(FuelCalcEventEnum.FlagBlue);
                }
            }

            bool isCaution                  = iRacingData.FlagCaution;
            iRacingData.FlagCaution = flags.Contains(SessionFlags.Caution);
            if (flags.Contains(SessionFlags.Caution))
            {
                if (!isCaution)
                {
                    OnFuelCalcEvent(FuelCalcEventEnum.FlagCaution);
                }
            }

            bool isRepair                    = iRacingData.FlagRepair;
            iRacingData.FlagRepair = flags.Contains(SessionFlags.Repair);
            if (flags.Contains(SessionFlags.Repair))
            {
                if (!isRepair)
                {
                    OnFuelCalcEvent(FuelCalcEventEnum.FlagRepair);
                }
            }

            bool isYellow                    = iRacingData.FlagYellow;
            iRacingData.FlagYellow = flags.Contains(SessionFlags.Yellow);
            if (flags.Contains(SessionFlags.Yellow))
            {
                if (!isYellow)
                {
                    OnFuelCalcEvent(FuelCalcEventEnum.FlagYellow);
                }
            }
        }

        /// <summary>
        /// Uses the same edge detection for four engine warnings. An event fires on each off-to-on
        /// change, the stored state follows every change, and the result is true while any warning
        /// is held.
        /// </summary>
        private static bool HasEngineWarning(EngineWarning engineflags)
        {
            bool val = false;
            if (engineflags.Contains(EngineWarnings.WaterTemperatureWarning))
            {
                val = true;
            }

            if (val != iRacingData.waterTempWarning)
            {
                if (engineflags.Contains(EngineWarnings.WaterTemperatureWarning) &&
                    !iRacingData.waterTempWarning)
                {
                    OnFuelCalcEvent(FuelCalcEventEnum.WaterTemperatureWarning);
                }

                iRacingData.waterTempWarning = engineflags.Contains(EngineWarnings.WaterTemperatureWarning);
            }

            val = false;
            if (engineflags.Contains(EngineWarnings.FuelPressureWarning))
            {
                val = true;
            }

            if (val != iRacingData.fuelPressureWarning)
            {
                if (engineflags.Contains(EngineWarnings.FuelPressureWarning) &&
                    !iRacingData.fuelPressureWarning)
                {
                    OnFuelCalcEvent(FuelCalcEventEnum.FuelPressureWarning);
                }

                iRacingData.fuelPressureWarning = engineflags.Contains(EngineWarnings.FuelPressureWarning);
            }

            val = false;
            if (engineflags.Contains(EngineWarnings.OilPressureWarning))
            {
                val = true;
            }

            if (val != iRacingData.oilPressureWarning)
            {
                if (engineflags.Contains(EngineWarnings.OilPressureWarning) &&
                    !iRacingData.oilPressureWarning)
                {
                    OnFuelCalcEvent(FuelCalcEventEnum.OilPressureWarning);
                }

                iRacingData.oilPressureWarning = engineflags.Contains(EngineWarnings.OilPressureWarning);
            }

            val = false;
            if (engineflags.Contains(EngineWarnings.EngineStalled))
            {
                val = true;
            }

            if (val != iRacingData.engineStalled)
            {
                if (engineflags.Contains(EngineWarnings.EngineStalled) && !iRacingData.engineStalled)
                {
                    OnFuelCalcEvent(FuelCalcEventEnum.EngineStalled);
                }

                iRacingData.engineStalled = engineflags.Contains(EngineWarnings.EngineStalled);
            }

            return iRacingData.waterTempWarning || iRacingData.fuelPressureWarning ||
                   iRacingData.oilPressureWarning || iRacingData.engineStalled;
        }

        /// <summary>
        /// The new-lap and lap-time events are gated by their config switches. Best and last lap
        /// times are formatted in long and short forms before their events fire.
        /// </summary>
        private static void CheckIsDriverOnBestLapTime(DriverResult me)
        {
            if (NewLapEvent && me.isNewLap)
            {
                OnFuelCalcEvent(FuelCalcEventEnum.NewLap);
            }

            if (LapTimeEvent)
            {
                if (me.isLastLapBestTime)
                {
                    iRacingData.LapBestLapTime = me.FastestLapTime;
                    iRacingData.LapBestLapTimeVar = ConversionUtils.GetLapTime(iRacingData.LapBestLapTime, false, false);
                    iRacingData.LapBestLapTimeShortVar = ConversionUtils.GetLapTime(iRacingData.LapBestLapTime, false, true);
                    OnFuelCalcEvent(FuelCalcEventEnum.BestLapTime);
                }

                if (me.isLastLapTimeValid)
                {
                    iRacingData.LapLastLapTimeVar = ConversionUtils.GetLapTime(me.PreviousLap.Time, false, false);
                    iRacingData.LapLastLapTimeShortVar = ConversionUtils.GetLapTime(me.PreviousLap.Time, true, true);
                    OnFuelCalcEvent(FuelCalcEventEnum.LastLapTime);
                }
            }
        }

        /// <summary>
        /// Reads the four tyre pressures the simulator holds for the next pit stop, by telemetry
        /// variable name; does nothing without a wrapper.
        /// </summary>
        private static void GetTirePressures()
        {
            if (iRacing == null)
            {
                return;
            }

            iRacingData.PitSvLFP = iRacing.GetTelemetryValue<float>("dpLFPressureLF").Value;
            iRacingData.PitSvLRP = iRacing.GetTelemetryValue<float>("dpLRPressureLF").Value;

            iRacingData.PitSvRFP = iRacing.GetTelemetryValue<float>("dpRFPressureLF").Value;
            iRacingData.PitSvRRP = iRacing.GetTelemetryValue<float>("dpRRPressureLF").Value;
        }

        /// <summary>
        /// Rounds the fractional part up to the next tenth: 11.72 gives 11 + ceil(7.2) / 10 = 11.8,
        /// and 11.7 stays 11.7.
        /// </summary>
        private static decimal RoundToNearestTenth(float value)
        {
            double base10 = Math.Truncate(value);

            double base01 = Math.Ceiling((value - Math.Truncate(value)) * 10) / 10;

            return Convert.ToDecimal(base10 + base01);
        }

        /// <summary>
        /// Picks the display units and FuelMultiplier, the factor from the simulator's fuel figure
        /// to the shown value: 0.264172 with gallons for imperial, 1 with liters otherwise. Cars
        /// with IsCarFuelInLiters set are shown by weight, using the car's kg per liter, multiplied
        /// by 2.20462 for pounds when imperial.
        /// </summary>
        private static void SetFuelUnits()
        {
            bool imperial = ConfigHelper.ImperialUnits;

            float val = 1;
            bool isFuelWeightInLbs = imperial;
            if (imperial)
            {
                val                        = 0.264172f;
                iRacingData.FuelUnitsVar       = CommandManager.GetConstant(CommandManager.GALLONS);
                iRacingData.FuelUnitsAbbrevVar = "gal";
                iRacingData.TempLabel          = "°F";
            }
            else
            {
                val = 1;
                iRacingData.FuelUnitsVar       = CommandManager.GetConstant(CommandManager.LITERS);
                iRacingData.FuelUnitsAbbrevVar = "L";
                iRacingData.TempLabel          = "°C";
            }

            if (EvbenorSessionInfo.Instance.IsCarFuelInLiters)
            {
                if (isFuelWeightInLbs)
                {
                    iRacingData.FuelUnitsVar = CommandManager.GetConstant(CommandManager.POUNDS);
                    iRacingData.FuelUnitsAbbrevVar = "lb";
                    iRacingData.FuelMultiplier = EvbenorSessionInfo.Instance.DriverCarFuelKgPerLtr * 2.20462f;
                }
                else
                {
                    iRacingData.FuelUnitsVar = CommandManager.GetConstant(CommandManager.KILOGRAMS);
                    iRacingData.FuelUnitsAbbrevVar = "kg";
                    iRacingData.FuelMultiplier = EvbenorSessionInfo.Instance.DriverCarFuelKgPerLtr;
                }
            }
            else
            {
                iRacingData.FuelMultiplier = val;
            }

            // Clearing UpdateMetrics marks the units as set for this session.
            iRacingData.UpdateMetrics = false;
        }

        /// <summary>
        /// Stores a target level to leave the pits with. No pit command is sent here; on pit entry
        /// CheckPitLeaveAutomaticActions adds the difference when the target is above the current
        /// level.
        /// </summary>
        public static bool SetFuelTo(int amount)
        {
            if (iRacing.IsConnected && iRacing.IsRunning)
            {
                if (!EvbenorSessionInfo.Instance.DriverIsSpectator)
                {
                    // The shown amount is divided by FuelMultiplier to get simulator units, then
                    // raised to the car's fueling step.
                    iRacingData.UserFuelToLeaveWith = GetFuelFromCarMetricsByAmount(amount / iRacingData.FuelMultiplier);

                    ClearPitBoxStrategy();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Adds a fixed amount right away. It is converted to simulator units and rounded, capped
        /// at tank capacity, remembered as UserAmountOfFuel for the leave-with target, and sent
        /// stepped for the car: 22 at a multiplier of 1.65 gives 13.
        /// </summary>
        public static bool SetFuel(int amount)
        {
            if (iRacing.IsConnected && iRacing.IsRunning)
            {
                if (!EvbenorSessionInfo.Instance.DriverIsSpectator)
                {
                    amount = (Math.Round(amount / iRacingData.FuelMultiplier)).ParseInt();
                    if (amount > EvbenorSessionInfo.Instance.DriverFuelTankCapacity)
                    {
                        amount = EvbenorSessionInfo.Instance.DriverFuelTankCapacity.Round(true);
                    }

                    iRacingData.UserAmountOfFuel = amount;
                    iRacing.PitCommands.AddFuel(GetFuelFromCarMetricsByAmount(amount));

                    ClearPitBoxStrategy();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Requests all four tyres. During a racing session the queued strategy is also dropped, so
        /// it is not applied on pit entry.
        /// </summary>
        public static bool SetChangeTires()
        {
            if (iRacing.IsConnected && iRacing.IsRunning)
            {
                if (!EvbenorSessionInfo.Instance.DriverIsSpectator)
                {
                    ChangeTires(true);

                    ClearPitBoxStrategy();
                    return true;
                }
            }

            return false;
        }

        public static bool SetClearTires()
        {
            if (iRacing.IsConnected && iRacing.IsRunning)
            {
                if (!EvbenorSessionInfo.Instance.DriverIsSpectator)
                {
                    iRacing.PitCommands.ClearTires();

                    ClearPitBoxStrategy();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Raises all four requested pressures by the same step and requests all four tyres. Unlike
        /// the other setters, this keeps the queued strategy.
        /// </summary>
        public static bool HigherTiresPressure()
        {
            if (iRacing.IsConnected && iRacing.IsRunning)
            {
                if (EvbenorSessionInfo.Instance.DriverIsSpectator)
                {
                    return false;
                }

                ChangeTires(true, 3.4473786f);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Lowers all four requested pressures by the same step and requests all four tyres; it
        /// refuses when there is no current session or user result.
        /// </summary>
        public static bool LowerTiresPressure()
        {
            if (iRacing.IsConnected && iRacing.IsRunning)
            {
                if (EvbenorSessionInfo.Instance.CurrentSession == null ||
                    EvbenorSessionInfo.Instance.CurrentSession.User == null)
                {
                    return false;
                }

                ChangeTires(true, -3.4473786f);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Clears every pit request and then asks only for a fast repair.
        /// </summary>
        public static bool SetOnlyRepair()
        {
            if (iRacing.IsConnected && iRacing.IsRunning)
            {
                if (!EvbenorSessionInfo.Instance.DriverIsSpectator)
                {
                    iRacing.PitCommands.Clear();
                    iRacing.PitCommands.FastRepair();

                    ClearPitBoxStrategy();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Queues a strategy and applies it at once without its confirmation message.
        /// CheckPitLeaveAutomaticActions applies it again, with the message, on pit entry.
        /// </summary>
        public static bool SetPitBoxStrategy(PitBoxCommand pitBoxCommand)
        {
            if (iRacing.IsConnected && iRacing.IsRunning)
            {
                if (!EvbenorSessionInfo.Instance.DriverIsSpectator && pitBoxCommand != null)
                {
                    NextPitBoxStrategy = pitBoxCommand;

                    SetPitBoxCommands(false);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Builds a four-tyre request. With a pressure change, cached pit pressures are read from
        /// telemetry if the left-front value is still 0, shifted by the step, and sent as whole
        /// numbers through ParseInt.
        /// </summary>
        private static void ChangeTires(bool change, float pressureChange = 0)
        {
            TireChange tires     = new TireChange();
            tires.LeftFront.Change = change; //tires for the left side of the car
            tires.LeftRear.Change  = change;
            tires.RightFront.Change = change; //tires for the right side of the car 
            tires.RightRear.Change  = change;

            if (pressureChange != 0)
            {
                if (iRacingData.PitSvLFP == 0) GetTirePressures();
                iRacingData.PitSvLFP += pressureChange;
                iRacingData.PitSvLRP += pressureChange;
                iRacingData.PitSvRFP += pressureChange;
                iRacingData.PitSvRRP += pressureChange;

                tires.LeftFront.Pressure = iRacingData.PitSvLFP.ParseInt();
                tires.LeftRear.Pressure  = iRacingData.PitSvLRP.ParseInt();

                tires.RightFront.Pressure = iRacingData.PitSvRFP.ParseInt();
                tires.RightRear.Pressure  = iRacingData.PitSvRRP.ParseInt();
            }

            iRacing.PitCommands.ChangeTires(tires);
        }

        /// <summary>
        /// Tracks pit lane transitions. On entry it records the session time, runs the pit-entry
        /// actions and arms the fuel cut-off for cars with a step table; on exit it resets per-stop
        /// latches and user fuel choices, refreshes pit pressures and reports time in the lane. In
        /// between it runs the stall countdown.
        /// </summary>
        private static void CheckPitBoxLimit()
        {
            DriverResult user = EvbenorSessionInfo.Instance.CurrentSession.User;
            if (user.isPittingIn)
            {
                iRacingData.PitLaneTimeSeconds = EvbenorSessionInfo.Instance.CurrentSession.SessionTime;
                iRacingData.PitEntry           = true;

                HandlePitBoxEnter();
                iRacingData.StopLoadFuel       = iRacingData.StopLoadFuelForCar;
            }

            if (user.isPittingOut)
            {
                iRacingData.BoxThisLapEnd   = false;
                iRacingData.BoxThisLapBegin = false;

                iRacingData.PitWindowOpen  = false;
                iRacingData.PitEarlyOnLap  = 0;

                iRacingData.PitStallCountdown3 = false;
                iRacingData.PitStallCountdown2 = false;
                iRacingData.PitStallCountdown1 = false;

                GetTirePressures();

                // User fuel choices last for a single stop and are cleared on pit exit.
                iRacingData.UserAmountOfFuel = 0;
                iRacingData.UserFuelToLeaveWith = 0;
                iRacingData.FuelToLeaveWith = 0;

                if (iRacingData.PitEntry)
                {
                    // Lane time is exit time minus the stored entry time: entry at 1200.0 and exit
                    // at 1232.5 give 32.5, which is reported before the field is cleared.
                    iRacingData.PitLaneTimeSeconds = iRacingData.PitLaneTimeSeconds 
                                                        == null ? (double?)null : EvbenorSessionInfo.Instance.CurrentSession.SessionTime - 
                                                                    (double)iRacingData.PitLaneTimeSeconds;
                    HandlePitBoxExit();
                    iRacingData.PitEntry           = false;
                    iRacingData.PitLaneTimeSeconds = null;
                }
            }

            // The countdown runs only after pit entry, on pit road outside the stall, with a known
            // stall position and speed below the pit speed limit plus 10.
            bool pitSpeedPass = iRacingData.PitEntry && 
                                EvbenorSessionInfo.Instance.CurrentSession.User.isOnPitRoad &&
                                EvbenorSessionInfo.Instance.CurrentSession.User.TrackSurfaces != TrackSurfaces.InPitStall &&
                                EvbenorSessionInfo.Instance.DriverPitBoxDistPct > 0 &&
                                iRacingData.DriverMeSpeed < EvbenorSessionInfo.Instance.TrackPitSpeedLimit + 10f;

            if (pitSpeedPass)
            {
                // Distance to the stall in track-length units, wrapping through the start line
                // when the stall lies behind the car. With the stall at 0.05, the car at 0.95 and
                // a track length of 4000, the distance is 400; at speed 20 that is 20 seconds.
                if (EvbenorSessionInfo.Instance.DriverPitBoxDistPct > iRacingData.CurrentDistance)
                {
                    iRacingData.DistToPitBox = (EvbenorSessionInfo.Instance.DriverPitBoxDistPct - iRacingData.CurrentDistance) * (float)EvbenorSessionInfo.Instance.TrackLength;
                }
                else
                {
                    iRacingData.DistToPitBox = (EvbenorSessionInfo.Instance.DriverPitBoxDistPct + (1f - iRacingData.CurrentDistance)) * (float)EvbenorSessionInfo.Instance.TrackLength;
                }

                float secondsToBox = iRacingData.DistToPitBox / iRacingData.DriverMeSpeed;

                // For each threshold the latch is cleared when PitStallCountdownReset returns true
                // for the current seconds and update time. It is set when PitStallCountdown
                // returns true, so each announcement fires once per pass.
                if (iRacingData.SecondsToPitStall3.PitStallCountdownReset(secondsToBox, iRacingData.UpdateTime))
                {
                    iRacingData.PitStallCountdown3 = false;
                }

                if (iRacingData.SecondsToPitStall2.PitStallCountdownReset(secondsToBox, iRacingData.UpdateTime))
                {
                    iRacingData.PitStallCountdown2 = false;
                }

                if (iRacingData.SecondsToPitStall1.PitStallCountdownReset(secondsToBox, iRacingData.UpdateTime))
                {
                    iRacingData.PitStallCountdown1 = false;
                }

                if (iRacingData.SecondsToPitStall3.PitStallCountdown(secondsToBox, iRacingData.UpdateTime)
                    && !iRacingData.PitStallCountdown3)
                {
                    iRacingData.PitStallCountdown3 = true;
                    // The latch is set even when announcements are disabled, so enabling them
                    // mid-pass does not repeat a threshold already passed.
                    if (iRacingData.PitStallEnabled)
                    {
                        OnFuelCalcEvent(FuelCalcEventEnum.PitStallCountdown3);
                    }
                }

                if (iRacingData.SecondsToPitStall2.PitStallCountdown(secondsToBox, iRacingData.UpdateTime)
                    && !iRacingData.PitStallCountdown2)
                {
                    iRacingData.PitStallCountdown2 = true;
                    if (iRacingData.PitStallEnabled)
                    {
                        OnFuelCalcEvent(FuelCalcEventEnum.PitStallCountdown2);
                    }
                }

                if (iRacingData.SecondsToPitStall1.PitStallCountdown(secondsToBox, iRacingData.UpdateTime)
                    && !iRacingData.PitStallCountdown1)
                {
                    iRacingData.PitStallCountdown1 = true;
                    if (iRacingData.PitStallEnabled)
                    {
                        OnFuelCalcEvent(FuelCalcEventEnum.PitStallCountdown1);
                    }
                }
            }
        }

        /// <summary>
        /// Runs once per session change. Spectators, and a repeat of the last positive session Id,
        /// are only marked as done; without a user result it returns unmarked, so a later tick
        /// retries. Otherwise stored averages for this car and track seed the user's fastest-lap
        /// fuel, and the fastest lap time too when none is known.
        /// </summary>
        private static void SetNewSession()
        {
            lock (SetNewSessionLock)
            {
                if (sessionSet)
                {
                    return;
                }

                if (EvbenorSessionInfo.Instance.DriverIsSpectator)
                {
                    sessionSet = true;
                    return;
                }

                if (lastSessionId == EvbenorSessionInfo.Instance.Id && EvbenorSessionInfo.Instance.Id > 0)
                {
                    sessionSet = true;
                    return;
                }

                DriverResult user = EvbenorSessionInfo.Instance.CurrentSession.User;
                if (user == null)
                {
                    return;
                }

                AverageLapInfo averageLapInfo = LiteDbManager.ReadAverageLapInfo(
                        EvbenorSessionInfo.Instance.DriverCarScreenNameShort,
                        EvbenorSessionInfo.Instance.TrackNameUnique);
                if (averageLapInfo != null)
                {
                    user.FastestLapFuel = averageLapInfo.AverageLapFuel;
                    if (user.FastestLapTime <= 0)
                    {
                        user.FastestLapTime = averageLapInfo.AverageLapTime;
                    }
                }

                lastSessionId = EvbenorSessionInfo.Instance.Id;
                sessionSet    = true;
            }
        }

        /// <summary>
        /// Saves the user's average lap fuel and lap time for this car and track at most once until
        /// InitializeiRacingData clears sessionSetEvent; for spectators it only sets the flag.
        /// </summary>
        public static void SaveAverageData()
        {
            // Ensure thread safety
            lock (SetNewSessionLock)
            {
                if (sessionSetEvent)
                {
                    return;
                }

                if (EvbenorSessionInfo.Instance.DriverIsSpectator)
                {
                    sessionSetEvent = true;
                    return;
                }

                LiteDbManager.SaveAverageLapInfo(new AverageLapInfo {
                    TrackName       = EvbenorSessionInfo.Instance.TrackNameUnique,
                    CarName         = EvbenorSessionInfo.Instance.DriverCarScreenNameShort,
                    AverageLapFuel  = EvbenorSessionInfo.Instance.GetUserAverageLapFuelToStore(),
                    AverageLapTime  = EvbenorSessionInfo.Instance.GetUserAverageLapTimeToStore()
                });

                sessionSetEvent = true;
            }
        }


        /// <summary>
        /// Returns the first entry of the car's fueling step table that is at least the requested
        /// amount, or the last entry when none is. With a table of 4, 8, 12, a request of 9.3
        /// returns 12. The table is cached per car name, and cars without one get
        /// amount.Round(false).
        /// </summary>
        private static int GetFuelFromCarMetricsByAmount(float amount)
        {
            if (iRacingData.FuelCarNameMetrics != EvbenorSessionInfo.Instance.DriverCarScreenNameShort)
            {
                iRacingData.FuelCarMetrics     = GetFuelMetricsByCarName();
                // Whether a table exists also decides if fuel loading is cut off at the target
                // while in the stall.
                iRacingData.StopLoadFuelForCar = iRacingData.FuelCarMetrics != null;
                iRacingData.FuelCarNameMetrics = EvbenorSessionInfo.Instance.DriverCarScreenNameShort;
            }

            if (iRacingData.FuelCarMetrics != null)
            {
                for (int i = 0; i < iRacingData.FuelCarMetrics.Count(); i++)
                {
                    if (iRacingData.FuelCarMetrics[i] >= amount)
                    {
                        return iRacingData.FuelCarMetrics[i];
                    }
                }

                return iRacingData.FuelCarMetrics[iRacingData.FuelCarMetrics.Count() - 1];
            }

            return amount.Round(false);
        }

        /// <summary>
        /// Fueling step tables keyed by the car's short screen name. Several names share one table,
        /// and a name not listed gets null.
        /// </summary>
        private static int[] GetFuelMetricsByCarName()
        {
            switch (EvbenorSessionInfo.Instance.DriverCarScreenNameShort)
            {
                case "887bl":
                    return new[] {
                        1, 2, 3, 4, 6, 7, 8, 10, 11, 12, 14, 15, 16, 18, 19, 20, 22, 23, 24, 26,
                        27, 28, 30, 31, 32, 34, 35, 36, 38, 39, 40, 42, 43, 44, 46, 47, 48, 50,
                        51, 52, 54, 55, 56, 58, 59, 60, 62, 63, 64, 66, 67, 68, 70, 71, 72, 74,
                        75, 76, 78, 79, 80, 82, 83, 84, 86, 87, 88, 90, 91, 92, 94, 95, 96, 98,
                        99, 100, 102, 103, 104, 106, 107, 108, 110, 111, 112, 114, 115, 116,
                        118, 119, 120
                    };
                case "891bl":

                    return new[]
                    {
                        1, 2, 3, 4, 8, 12, 16, 19, 23, 27, 31, 35, 38, 42, 46, 50, 53, 57, 61,
                        65, 69, 72, 76
                    };
                case "912bl":
                case "912br":
                case "178blGT3":
                case "178brGT3":
                    return new[]
                    {
                        1, 2, 3, 4, 8, 12, 16, 19, 23, 27, 31, 35, 38, 42, 46, 50, 53, 57, 61,
                        65, 69, 72, 76, 80, 84
                    };

                case "amdf1500_09":
                    return new[] { 4, 8, 12, 16, 20, 24, 28, 33, 37, 41, 45, 49 };

                case "922bl":
                    return new[] { 4, 8, 12, 16, 19, 23, 27, 31, 35, 38, 42, 45, 48 };
                case "908bl":
                    return new[]
                    {
                        4, 8, 12, 16, 20, 23, 27, 31, 35, 39, 42, 46, 50, 54, 58, 61, 65, 69,
                        73, 77, 81
                    };
                case "868bl":
                    return new[]
                    {
                        2, 4, 6, 8, 10, 12, 14, 16, 17, 19, 21, 23, 25, 27, 29, 31, 33, 35, 36,
                        38, 40, 42, 44, 46, 48, 50, 6, 53, 55, 57, 59, 61, 63, 65, 67, 69, 70
                    };
                case "904bl":
                    return new[]
                    {
                        4, 8, 12, 16, 19, 23, 27, 31, 35, 38, 42, 46, 50, 53, 57, 61, 65, 69,
                        72, 76, 80, 84
                    };
                case "1164bl":
                case "1164br":
                    return new[] { 5, 7, 13, 20, 26, 33, 39, 45, 52, 58, 65, 71 };
                case "941bl":
                case "941br":
                    return new[] { 4, 9, 13, 17, 21, 25, 29, 33, 37, 41, 45, 49, 53 };
                case "139bl":
                    return new[] { 7, 8, 15, 23, 30, 38, 45, 53, 60, 68, 75 };
                case "1178ge":
                    return new[]
                    {
                        5, 10, 15, 20, 25, 30, 35, 40, 45, 50, 55, 60, 65, 70, 75, 80, 85, 90
                    };
                case "198bl":
                case "198br":
                    return new[]
                    {
                        5, 10, 15, 20, 25, 30, 35, 40, 45, 50, 55, 60, 65, 70, 75, 80, 85, 90
                    };
                case "190bl":
                    return new[]
                    {
                        2, 3, 5, 8, 10, 13, 15, 18, 20, 23, 25, 28, 30, 33, 35, 38, 40, 43, 45,
                        48, 50
                    };
                case "877bl":
                    return new[]
                    {
                        4, 8, 10, 12, 14, 16, 17, 19, 21, 23, 25, 27, 29, 31, 33, 35, 36, 38,
                        40, 42, 44, 46, 48, 50, 52, 53, 55, 57, 59, 61, 63, 65, 67, 69
                    };
                case "285bl":
                case "285br":
                    return new[] { 4, 8, 12, 16, 20 };
                case "1156bl":
                    return new[]
                    {
                        2, 3, 5, 7, 10, 12, 14, 16, 19, 21, 23, 25, 28, 30, 32, 35, 37, 39, 41,
                        44, 46, 48, 50, 53, 55, 57, 60, 62, 64, 66, 69, 71, 73, 75, 78, 80, 82,
                        85, 87, 89, 91, 94, 96, 98, 100, 103, 105, 107, 110, 112, 114, 116, 119,
                        121, 123, 125, 128, 130, 132, 135, 137, 139, 141, 144, 146, 148, 150,
                        153, 155
                    };
                case "324bl":
                    return new[] { 4, 8, 12, 16, 20 };
                case "1152bl":

                    // This table is generated rather than listed, from 7.5 to 110 in steps of 2.5.
                    return GetIntListWithRangeAndStep(7.5f, 110f, 2.5f);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Builds count + 1 evenly spaced values from min, each passed through Round(false), where
        /// count is (max − min) / step rounded the same way. For 7.5, 110 and 2.5 that is 41, so 42
        /// values are produced.
        /// </summary>
        private static int[] GetIntListWithRangeAndStep(float min, float max, float step)
        {
            List<int> lst = new List<int>();

            for (int i = 0, count = ((max - min) / step).Round(false); i <= count; i++)
            {
                lst.Add((min + step * i).Round(false));
            }

            return lst.ToArray();
        }

        #region Pit Handler Box

        /// <summary>
        /// Pit-entry sequence: pit commands and fueling run first, then the optional entry message.
        /// </summary>
        private static void HandlePitBoxEnter()
        {
            CheckPitLeaveAutomaticActions();
            HandlePitBoxEnterEvents();
        }

        private static void HandlePitBoxEnterEvents()
        {
            if (!PitEntryExitMessages)
            {
                return;
            }
            
            OnFuelCalcEvent(FuelCalcEventEnum.PitEntry);
        }

        /// <summary>
        /// Applies the queued strategy and decides fueling. A strategy that leaves fuel to the user
        /// stops with no target. Automatic mode or an automatic strategy requests the required
        /// fuel, stepped for the car, and re-sends it in the stall. Otherwise, a user target above
        /// the current level adds the difference.
        /// </summary>
        private static void CheckPitLeaveAutomaticActions()
        {
            bool fuelAutomatic = false;
            bool fuelByUser    = false;
            if (SetPitBoxCommands())
            {
                fuelAutomatic = NextPitBoxStrategy.FuelAutomatic;
                fuelByUser    = NextPitBoxStrategy.FuelByUser;

                if (!NextPitBoxStrategy.PreserveAfterPitStop)
                {
                    NextPitBoxStrategy = null;
                }
            }

            // This runs after CalcAndSetFuelToLeaveWith in the same tick, so clearing
            // FuelToLeaveWith here cancels the target that method has just set.
            if (fuelByUser)
            {
                iRacingData.FuelToLeaveWith = 0;
                return;
            }

            if (AutomaticFuel || fuelAutomatic)
            {
                if (iRacingData.FuelRequiredAtPitstop > 0)
                {
                    fuelAmountOnPitStop = GetFuelFromCarMetricsByAmount(iRacingData.FuelRequiredAtPitstop);
                    iRacing.PitCommands.AddFuel(fuelAmountOnPitStop);

                    fuelAmountOnPitStopPending = true;
                }

                return;
            }

            if (iRacingData.UserFuelToLeaveWith > iRacingData.FuelRemaining)
            {
                iRacing.PitCommands.AddFuel(
                        GetFuelFromCarMetricsByAmount(iRacingData.UserFuelToLeaveWith - iRacingData.FuelRemaining));
            }
        }

        /// <summary>
        /// Reports the pit lane time to two decimals, only when messages are on and an entry time
        /// was recorded.
        /// </summary>
        private static void HandlePitBoxExit()
        {
            if (!PitEntryExitMessages)
            {
                return;
            }

            if (iRacingData.PitLaneTimeSeconds != null)
            {
                iRacingData.LastPitLaneTimeSeconds = iRacingData.PitLaneTimeSeconds
                                                        .Value
                                                        .ToString("N2");
                OnFuelCalcEvent(FuelCalcEventEnum.PitExit);
            }
        }
        #endregion

        #region Race Message
        /// <summary>
        /// Lap-count warnings for time-limited races, given only once the StartHidden flag is
        /// present. Each message latches itself and every larger count, so after the 2-lap message
        /// the 5- and 10-lap ones never fire.
        /// </summary>
        private static void CheckForRaceMessages()
        {
            if (EvbenorSessionInfo.Instance.CurrentSession.SessionLengthDecidedByLaps)
            {
                return;
            }

            if (!EvbenorSessionInfo.Instance.CurrentSession.Flags.Contains(SessionFlags.StartHidden))
            {
                return;
            }

            switch (iRacingData.RemainingLapInt)
            {
                case 2:
                    if (iRacingData.RaceMessage2Laps)
                    {
                        return;
                    }

                    iRacingData.RaceMessage2Laps  = true;
                    iRacingData.RaceMessage5Laps  = true;
                    iRacingData.RaceMessage10Laps = true;

                    OnFuelCalcEvent(FuelCalcEventEnum.TwoLapsToEnd);
                    break;
                case 5:
                    if (iRacingData.RaceMessage5Laps)
                    {
                        return;
                    }

                    iRacingData.RaceMessage5Laps  = true;
                    iRacingData.RaceMessage10Laps = true;
                    OnFuelCalcEvent(FuelCalcEventEnum.FiveLapsToEnd);
                    break;
                case 10:
                    if (iRacingData.RaceMessage10Laps)
                    {
                        return;
                    }

                    iRacingData.RaceMessage10Laps = true;
                    OnFuelCalcEvent(FuelCalcEventEnum.TenLapsToEnd);
                    break;
            }
        }
        #endregion

        #region Event Update
        /// <summary>
        /// Refreshes display data before raising. Outside a racing session, only events whose name
        /// contains "Pit" and the checkered flag are delivered.
        /// </summary>
        protected static void OnFuelCalcEvent(FuelCalcEventEnum fuelCalcEvent)
        {
            UpdateDisplayInformation();
            if (!EvbenorSessionInfo.Instance.CurrentSession.IsRacing)
            {
                // Raise event only if is message pit and fuelcalc is not on race. Pit messages only will be raised
                if (fuelCalcEvent.ToString().Contains("Pit") || fuelCalcEvent == FuelCalcEventEnum.CheckeredFlag)
                {
                    // The delegate is copied to a local so a concurrent unsubscribe cannot null it
                    // between the check and the call.
                    EventHandler<FuelCalcEventArgs> p = _eventHandler;
                    p?.Invoke(null, new FuelCalcEventArgs(fuelCalcEvent));
                }
            }
            else
            {
                EventHandler<FuelCalcEventArgs> p = _eventHandler;
                p?.Invoke(null, new FuelCalcEventArgs(fuelCalcEvent));
            }
        }

        /// <summary>
        /// Spoken messages go out only during a racing session and, unlike the other overload, do
        /// not refresh display data.
        /// </summary>
        protected static void OnFuelCalcEvent(string speakMessage)
        {
            if (EvbenorSessionInfo.Instance.CurrentSession.IsRacing)
            {
                _eventHandler?.Invoke(null,
                                      new FuelCalcEventArgs(FuelCalcEventEnum.SpeakMessage, speakMessage));
            }
        }
        #endregion

        #region Public
        /// <summary>
        /// Drops the queued strategy only during a racing session and returns whether it did so.
        /// </summary>
        public static bool ClearPitBoxStrategy()
        {
            if (EvbenorSessionInfo.Instance.CurrentSession?.IsRacing == true)
            {
                NextPitBoxStrategy = null;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sends the queued strategy to the simulator. ClearAll clears every request and stops
        /// there; otherwise fast repair and tear-off are set or cleared explicitly, while each
        /// selected tyre or fuel option sends its own request in order. Returns true whenever a
        /// strategy was queued.
        /// </summary>
        private static bool SetPitBoxCommands(bool messageEnable = true)
        {
            if (NextPitBoxStrategy != null)
            {
                if (NextPitBoxStrategy.PittingInMessage && messageEnable)
                {
                    OnFuelCalcEvent(NextPitBoxStrategy.ConfirmationMessage);
                }

                if (NextPitBoxStrategy.ClearAll)
                {
                    iRacing.PitCommands.Clear();
                    return true;
                }

                if (NextPitBoxStrategy.FR)
                {
                    iRacing.PitCommands.FastRepair();
                }
                else
                {
                    iRacing.PitCommands.ClearFastRepair();
                }

                if (NextPitBoxStrategy.WS)
                {
                    iRacing.PitCommands.Tearoff();
                }
                else
                {
                    iRacing.PitCommands.ClearTearoff();
                }

                if (NextPitBoxStrategy.TyresClear)
                {
                    iRacing.PitCommands.ClearTires();
                }

                if (NextPitBoxStrategy.TyresAll)
                {
                    TireChange tires = new TireChange();
                    tires.LeftFront.Change = true;
                    tires.LeftRear.Change = true;
                    tires.RightFront.Change = true;
                    tires.RightRear.Change = true;

                    iRacing.PitCommands.ChangeTires(tires);
                }

                if (NextPitBoxStrategy.TyresLeft)
                {
                    TireChange tires = new TireChange();
                    tires.LeftFront.Change = true;
                    tires.LeftRear.Change = true;
                    tires.RightFront.Change = false;
                    tires.RightRear.Change = false;

                    iRacing.PitCommands.ChangeTires(tires);
                }

                if (NextPitBoxStrategy.TyresRight)
                {
                    TireChange tires = new TireChange();
                    tires.LeftFront.Change = false;
                    tires.LeftRear.Change = false;
                    tires.RightFront.Change = true;
                    tires.RightRear.Change = true;

                    iRacing.PitCommands.ChangeTires(tires);
                }

                if (NextPitBoxStrategy.FuelNotLoad)
                {
                    iRacing.PitCommands.ClearFuel();
                }

                if (NextPitBoxStrategy.FuelFull)
                {
                    iRacing.PitCommands
                        .AddFuel(EvbenorSessionInfo.Instance.DriverFuelTankCapacity.Round(true));
                }

                return true;
            }

            return false;
        }

        #endregion

        #region FuelCalcEvents
        /// <summary>
        /// Copies the calculator state into the shared public data instance that the display reads.
        /// </summary>
        private static void UpdateDisplayInformation()
        {
            BrineRa.Data.iRacingPublicData.Instance.PopulateFuelCalcData(iRacingData);
        }

        private static float GetFuelMargin()
        {
            return GetFuelMargin(iRacingData.AverageFuelBurnLap);
        }

        /// <summary>
        /// Margin to add to a fuel estimate, using the lap-race or time-race setting. When
        /// FuelMarginByLiters is set it is the stored amount divided by 100, so 150 gives 1.5;
        /// otherwise it is that percentage of the given lap burn, so 10 at 2.5 per lap gives 0.25.
        /// </summary>
        private static float GetFuelMargin(float fuelBurnOrAverageFuelBurnLap)
        {
            if (EvbenorSessionInfo.Instance.CurrentSession.SessionLengthDecidedByLaps)
            {
                if (iRacingData.FuelMarginByLiters)
                {
                    return iRacingData.FuelMarginFinishLapsLiters / 100f;
                }
                else
                {
                    return fuelBurnOrAverageFuelBurnLap * (iRacingData.FuelMarginFinishLaps / 100f);
                }
            }

            if (iRacingData.FuelMarginByLiters)
            {
                return iRacingData.FuelMarginFinishTimeLiters / 100f;
            }

            return fuelBurnOrAverageFuelBurnLap * (iRacingData.FuelMarginFinishTime / 100f);
        }

        /// <summary>
        /// Runs only on the timed grid. Fuel for the whole race is estimated once from total laps,
        /// average lap fuel and margin, capped at tank capacity: 20 × 2.5 + 0.25 = 50.25. Each
        /// warning latches once the session says to raise it, and the fuel warning fires only when
        /// setup fuel is below the estimate.
        /// </summary>
        private static void CheckGridWarnings()
        {
            if (!EvbenorSessionInfo.Instance.CurrentSession.IsTimeGrid)
            {
                return;
            }

            if (iRacingData.EstimatedFuelToStartRace <= 0)
            {
                int userEstimatedLapsTotal = EvbenorSessionInfo.Instance.CurrentSession.UserEstimatedLapsTotal;
                float averageLapFuel = EvbenorSessionInfo.Instance.CurrentSession.AverageLapFuel;
                if (userEstimatedLapsTotal > 0 && averageLapFuel > 0)
                {
                    iRacingData.EstimatedFuelToStartRace =
                            userEstimatedLapsTotal * averageLapFuel +
                            GetFuelMargin(averageLapFuel);

                    if (iRacingData.EstimatedFuelToStartRace >
                        EvbenorSessionInfo.Instance.DriverFuelTankCapacity)
                    {
                        iRacingData.EstimatedFuelToStartRace =
                                EvbenorSessionInfo.Instance.DriverFuelTankCapacity;
                    }
                }
            }

            // Without an average lap fuel, the session is asked to predict one so a later tick can
            // build the estimate.
            if (EvbenorSessionInfo.Instance.CurrentSession.AverageLapFuel == 0)
            {
                EvbenorSessionInfo.Instance.CurrentSession.UpdateAverageLapFuelPrediction();
            }

            if (!iRacingData.CheckedGridFuelWarning && GridFuelWarningEnabled)
            {
                iRacingData.CheckedGridFuelWarning =
                        EvbenorSessionInfo.Instance.CurrentSession.RaiseEventCheckUserFuel;

                if (iRacingData.CheckedGridFuelWarning &&
                    EvbenorSessionInfo.Instance.CurrentSession.SetupFuelLevel <
                    iRacingData.EstimatedFuelToStartRace)
                {
                    OnFuelCalcEvent(FuelCalcEventEnum.GridFuelWarning);
                }
            }

            if (!iRacingData.CheckedGridGoincarWarning && GridGoincarWarningEnabled)
            {
                iRacingData.CheckedGridGoincarWarning =
                        EvbenorSessionInfo.Instance.CurrentSession.RaiseEventUserNeedEnterGrid;
                if (iRacingData.CheckedGridGoincarWarning)
                {
                    OnFuelCalcEvent(FuelCalcEventEnum.GridGoincarWarning);
                }
            }
        }

        /// <summary>
        /// Asks the SDK to write the current session info to the given path; this needs a wrapper
        /// created by Start.
        /// </summary>
        public static bool WriteSessionInfo(string path)
        {
            return iRacing.Sdk.WriteSessionInfo(path);
        }
        #endregion
    }
}
