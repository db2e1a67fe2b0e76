/*
 * Stores device, configuration, fuel-margin, pit-stall countdown and average-lap records in one
 * LiteDB file under the user's documents folder. Each method that reads or writes the file opens
 * its own LiteDatabase in a using block and disposes it before returning, so no connection is held
 * between calls. Most writers look up an existing record by name or by a car/track pair, update it
 * if found and insert a new one otherwise. Fuel-margin and pit-stall settings can be scoped per
 * car, per track or both, with a null Car or Track marking "any". When neither scope is enabled or
 * FuelCalcManager.iRacingConnected is false, these settings use global values kept in ConfigHelper
 * instead.
 */
using System.IO;
using LiteDB;
using BrineRa.Data;
using BrineRa.Helpers;
using BrineRa.Managers;
using BrineRa.Simulator;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace BrineRa.Commands {
    /// <summary>
    /// Static helper with no instance state; the only thing its methods share is the database file
    /// reached through databasePath.
    /// </summary>
    public class LiteDbManager {
        /// <summary>
        /// File name joined onto DOCUMENTS_PATH by databasePath; changing it points every later
        /// call at a different, possibly empty, database.
        /// </summary>
        private static string databaseName = "soderacingfc-database.db";
        /// <summary>
        /// Public and writable, so any assignment redirects all later database calls.
        /// SpecialFolder.Personal resolves to the current user's documents folder.
        /// </summary>
        public static string DOCUMENTS_PATH = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "EVBENOR-Team-Telemetry");
        /// <summary>
        /// Computed on every access, so the folder is recreated if it was deleted while the program
        /// runs.
        /// </summary>
        private static string databasePath {
            get {
                // Creating the folder first matters because LiteDatabase creates a missing file
                // but cannot create the directory that holds it.
                if (!Directory.Exists(DOCUMENTS_PATH)) {
                    Directory.CreateDirectory(DOCUMENTS_PATH);
                }
                return Path.Combine(DOCUMENTS_PATH, databaseName);
            }
        }
        /// <summary>
        /// Value compared against a manufacturer string by IsTeensyDuino.
        /// </summary>
        private static string TEENSYDUINO_MANUFACTURER = "Unknown";
        public static bool IsTeensyDuino(string manufacturer) {
            // The comparison uses the current culture and ignores case, so "unknown" and "UNKNOWN"
            // both match. A null manufacturer returns false and does not throw.
            return TEENSYDUINO_MANUFACTURER.Equals(manufacturer, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Returns how many documents are in "deviceList"; 0 if the collection has never been
        /// written.
        /// </summary>
        public static int CountDevices() {
            using (var db = new LiteDatabase(databasePath)) {
                // The collection name is the storage key. Renaming it here would leave existing
                // device records unread, because the other device methods use the same literal.
                var deviceCollection = db.GetCollection<DeviceInfo>("deviceList");
                return deviceCollection.Count();
            }
        }

        public static Boolean DeviceExists(string name) {
            using (var db = new LiteDatabase(databasePath)) {
                var deviceCollection = db.GetCollection<DeviceInfo>("deviceList");
                Expression<Func<DeviceInfo, bool>> query = (x => x.Name == name);
                // FindOne returns null when no document matches, which is what turns into false
                // below.
                DeviceInfo di = deviceCollection.FindOne(query);
                return di != null;
            }
        }

        public static List<DeviceInfo> GetDevices() {
            using (var db = new LiteDatabase(databasePath)) {
                var deviceCollection = db.GetCollection<DeviceInfo>("deviceList");
                return deviceCollection.FindAll().ToList();
            }
        }

        /// <summary>
        /// Upserts a device by Name. For an existing device, only Button is overwritten; the stored
        /// FriendlyName and isKeyboard keep their first-saved values.
        /// </summary>
        public static void AddDevice(string name, string friendlyName, int button, Boolean isKeyboard) {
            using (var db = new LiteDatabase(databasePath)) {
                var deviceCollection = db.GetCollection<DeviceInfo>("deviceList");
                Expression<Func<DeviceInfo, bool>> query = (x => x.Name == name);
                DeviceInfo di = deviceCollection.FindOne(query);
                // Because a device is inserted only when no record has that name, calls through
                // this method keep names unique.
                if (di == null) {
                    deviceCollection.Insert(new DeviceInfo { Name = name, FriendlyName = friendlyName, Button = button, isKeyboard = isKeyboard });
                } else {
                    di.Button = button;
                    deviceCollection.Update(di);
                }
            }
        }

        /// <summary>
        /// Deletes by document id rather than by name. The int converts to the LiteDB id value, and
        /// nothing happens if the id is absent.
        /// </summary>
        public static void DeleteDevice(int id) {
            using (var db = new LiteDatabase(databasePath)) {
                var deviceCollection = db.GetCollection<DeviceInfo>("deviceList");
                deviceCollection.Delete(id);
            }
        }

        /// <summary>
        /// Deletes every device with this name. If duplicates exist, for example from direct
        /// inserts elsewhere, all of them go.
        /// </summary>
        public static void DeleteDevice(string name) {
            using (var db = new LiteDatabase(databasePath)) {
                var deviceCollection = db.GetCollection<DeviceInfo>("deviceList");
                Expression<Func<DeviceInfo, bool>> query = (x => x.Name == name);
                deviceCollection.DeleteMany(query);
            }
        }

        /// <summary>
        /// Returns all stored configuration entries as name/value pairs; an empty list if none
        /// exist yet.
        /// </summary>
        public static List<ConfigInfo> GetConfig() {
            using (var db = new LiteDatabase(databasePath)) {
                var configCollection = db.GetCollection<ConfigInfo>("configList");
                return configCollection.FindAll().ToList();
            }
        }

        /// <summary>
        /// Upserts one configuration entry by Name and stores the value as its ToString() text. A
        /// null value throws before anything is written.
        /// </summary>
        public static void AddConfig(string name, object value) {
            using (var db = new LiteDatabase(databasePath)) {
                var configCollection = db.GetCollection<ConfigInfo>("configList");
                Expression<Func<ConfigInfo, bool>> query = (x => x.Name == name);
                ConfigInfo ci = configCollection.FindOne(query);
                if (ci == null) {
                    configCollection.Insert(new ConfigInfo { Name = name, Value = value.ToString() });
                } else {
                    ci.Value = value.ToString();
                    configCollection.Update(ci);
                }
            }
        }

        /// <summary>
        /// Seeds defaults. Entries whose Name is already stored are left unchanged, so user-edited
        /// values survive repeated initialisation; only missing names are inserted.
        /// </summary>
        public static void InitializeConfig(List<ConfigInfo> configList) {
            using (var db = new LiteDatabase(databasePath)) {
                var configCollection = db.GetCollection<ConfigInfo>("configList");
                foreach(var ci in configList) {
                    // The lambda captures the loop variable. In C# foreach each iteration gets a
                    // fresh variable, so each query matches its own entry's name.
                    Expression<Func<ConfigInfo, bool>> query = (x => x.Name == ci.Name);
                    ConfigInfo configInfo = configCollection.FindOne(query);
                    if (configInfo == null) {
                        configCollection.Insert(new ConfigInfo { Name = ci.Name, Value = ci.Value.ToString() });
                    }
                }
            }
        }

        #region Fuel Margin

        /// <summary>
        /// Uses the scope flags currently set in ConfigHelper; the overload below takes explicit
        /// flags.
        /// </summary>
        public static FuelMarginData ReadFuelMarginData() {
            return ReadFuelMarginData(ConfigHelper.FuelMarginByCar, ConfigHelper.FuelMarginByTrack);
        }

        /// <summary>
        /// Example: byCar=true, byTrack=false with car "X" looks up Car=="X" and Track==null. If
        /// nothing is found, it builds defaults from ConfigHelper and returns them stamped Car="X",
        /// Track=null. With both flags false, the database is skipped and ConfigHelper values are
        /// returned with null Car and Track.
        /// </summary>
        public static FuelMarginData ReadFuelMarginData(bool byCar, bool byTrack) {
            FuelMarginData fuelMarginData = null;

            string driverCar = EvbenorSessionInfo.Instance.DriverCarScreenNameShort;
            string trackName = EvbenorSessionInfo.Instance.TrackName;

            // The database is consulted only when a scope is on and
            // FuelCalcManager.iRacingConnected is true. Otherwise the car and track names read
            // above may not describe a live session.
            if ((byCar || byTrack) && FuelCalcManager.iRacingConnected) {
                using (var db = new LiteDatabase(databasePath)) {
                    var fuelMarginDataCollection = db.GetCollection<FuelMarginData>("fuelMarginData");

                    if (byCar && byTrack) {
                        fuelMarginData = fuelMarginDataCollection.FindOne(x => x.Car == driverCar && x.Track == trackName);
                    } else if (byCar && !byTrack) {
                        // Track==null marks a car-only record, so it never matches a record saved
                        // for a specific car and track pair.
                        fuelMarginData = fuelMarginDataCollection.FindOne(x => x.Car == driverCar && x.Track == null);
                    } else if (!byCar && byTrack) {
                        fuelMarginData = fuelMarginDataCollection.FindOne(x => x.Car == null && x.Track == trackName);
                    }
                }
            }

            // Reached when no scope is enabled, there is no connection, or there is no stored
            // record for this scope. The global margins from ConfigHelper serve as the starting
            // values.
            if (fuelMarginData == null) {
                fuelMarginData = new FuelMarginData {
                    TimeRaceMargin = ConfigHelper.FuelMarginFinishTime,
                    LapsRaceMargin = ConfigHelper.FuelMarginFinish,
                    PitStopMargin = ConfigHelper.FuelMarginPitStop,
                    TimeRaceMarginLiters = ConfigHelper.FuelMarginFinishTimeLiters,
                    LapsRaceMarginLiters = ConfigHelper.FuelMarginFinishLiters,
                    PitStopMarginLiters = ConfigHelper.FuelMarginPitStopLiters
                };

            }

            // Car and Track are restamped even on a loaded record, so the returned object always
            // reflects the requested scope.
            fuelMarginData.Car = (byCar ? driverCar : null);
            fuelMarginData.Track = (byTrack ? trackName : null);

            return fuelMarginData;
        }

        /// <summary>
        /// Unlike the read overload, scope comes only from ConfigHelper flags, not from the Car or
        /// Track already set on the argument. Reading with different explicit flags and then saving
        /// can therefore write to another scope.
        /// </summary>
        public static void SaveFuelMarginData(FuelMarginData fuelMarginData) {
            bool byCar = ConfigHelper.FuelMarginByCar;
            bool byTrack = ConfigHelper.FuelMarginByTrack;
            string driverCar = EvbenorSessionInfo.Instance.DriverCarScreenNameShort;
            string trackName = EvbenorSessionInfo.Instance.TrackName;

            if ((byCar || byTrack) && FuelCalcManager.iRacingConnected) {
                using (var db = new LiteDatabase(databasePath)) {
                    var fuelMarginDataCollection = db.GetCollection<FuelMarginData>("fuelMarginData");
                    if (byCar && byTrack) {
                        // Record found: the six margin values are copied onto the stored document,
                        // so its id and keys are kept.
                        FuelMarginData fMData = fuelMarginDataCollection.FindOne(x => x.Car == driverCar && x.Track == trackName);
                        if (fMData != null) {
                            fMData.TimeRaceMargin = fuelMarginData.TimeRaceMargin;
                            fMData.LapsRaceMargin = fuelMarginData.LapsRaceMargin;
                            fMData.PitStopMargin = fuelMarginData.PitStopMargin;
                            fMData.TimeRaceMarginLiters = fuelMarginData.TimeRaceMarginLiters;
                            fMData.LapsRaceMarginLiters = fuelMarginData.LapsRaceMarginLiters;
                            fMData.PitStopMarginLiters = fuelMarginData.PitStopMarginLiters;

                            fuelMarginDataCollection.Update(fMData);
                        } else {
                            // No record yet: the caller's object itself is stamped with this
                            // scope's keys and inserted, so it is modified by this call.
                            fuelMarginData.Car = driverCar;
                            fuelMarginData.Track = trackName;
                            fuelMarginDataCollection.Insert(fuelMarginData);
                        }
                    } else if (byCar && !byTrack) {
                        FuelMarginData fMData = fuelMarginDataCollection.FindOne(x => x.Car == driverCar && x.Track == null);
                        if (fMData != null) {
                            fMData.TimeRaceMargin = fuelMarginData.TimeRaceMargin;
                            fMData.LapsRaceMargin = fuelMarginData.LapsRaceMargin;
                            fMData.PitStopMargin = fuelMarginData.PitStopMargin;
                            fMData.TimeRaceMarginLiters = fuelMarginData.TimeRaceMarginLiters;
                            fMData.LapsRaceMarginLiters = fuelMarginData.LapsRaceMarginLiters;
                            fMData.PitStopMarginLiters = fuelMarginData.PitStopMarginLiters;
                            fuelMarginDataCollection.Update(fMData);
                        } else {
                            fuelMarginData.Car = driverCar;
                            // Track is forced to null so a later car-only lookup can find this
                            // record.
                            fuelMarginData.Track = null;
                            fuelMarginDataCollection.Insert(fuelMarginData);
                        }
                    } else if (!byCar && byTrack) {
                        FuelMarginData fMData = fuelMarginDataCollection.FindOne(x => x.Car == null && x.Track == trackName);
                        if (fMData != null) {
                            fMData.TimeRaceMargin = fuelMarginData.TimeRaceMargin;
                            fMData.LapsRaceMargin = fuelMarginData.LapsRaceMargin;
                            fMData.PitStopMargin = fuelMarginData.PitStopMargin;
                            fMData.TimeRaceMarginLiters = fuelMarginData.TimeRaceMarginLiters;
                            fMData.LapsRaceMarginLiters = fuelMarginData.LapsRaceMarginLiters;
                            fMData.PitStopMarginLiters = fuelMarginData.PitStopMarginLiters;

                            fuelMarginDataCollection.Update(fMData);
                        } else {
                            // Car is forced to null to mark a track-only record.
                            fuelMarginData.Car = null;
                            fuelMarginData.Track = trackName;
                            fuelMarginDataCollection.Insert(fuelMarginData);
                        }
                    }
                }
            } else {
                // Unscoped or disconnected: the margins go into the global ConfigHelper settings.
                // The field pairing is the same one ReadFuelMarginData uses for its defaults, so a
                // save followed by a read gives back the same values.
                ConfigHelper.FuelMarginFinish = fuelMarginData.LapsRaceMargin;
                ConfigHelper.FuelMarginFinishTime = fuelMarginData.TimeRaceMargin;
                ConfigHelper.FuelMarginPitStop = fuelMarginData.PitStopMargin;
                ConfigHelper.FuelMarginFinishLiters = fuelMarginData.LapsRaceMarginLiters;
                ConfigHelper.FuelMarginFinishTimeLiters = fuelMarginData.TimeRaceMarginLiters;
                ConfigHelper.FuelMarginPitStopLiters = fuelMarginData.PitStopMarginLiters;
            }
        }

        #endregion Fuel Margin

        #region PitstallCountdown

        /// <summary>
        /// Same scoping scheme as the fuel margins, driven by ConfigHelper.PitStallByCar and
        /// PitStallByTrack.
        /// </summary>
        public static PitStallCountdownData ReadPitStallCountdownData() {
            return ReadPitStallCountdownData(ConfigHelper.PitStallByCar, ConfigHelper.PitStallByTrack);
        }

        /// <summary>
        /// Example: byCar=false, byTrack=true with track "T" looks for Car==null and Track=="T". If
        /// nothing is found, it returns ConfigHelper's countdown settings stamped Car=null,
        /// Track="T".
        /// </summary>
        public static PitStallCountdownData ReadPitStallCountdownData(bool byCar, bool byTrack) {
            PitStallCountdownData pitStallCountdownData = null;

            string driverCar = EvbenorSessionInfo.Instance.DriverCarScreenNameShort;
            string trackName = EvbenorSessionInfo.Instance.TrackName;

            // The database is skipped unless a scope is on and FuelCalcManager.iRacingConnected is
            // true.
            if ((byCar || byTrack) && FuelCalcManager.iRacingConnected) {
                using (var db = new LiteDatabase(databasePath)) {
                    var pitStallCountdownDataCollection = db.GetCollection<PitStallCountdownData>("pitStallCountdownData");

                    if (byCar && byTrack) {
                        pitStallCountdownData = pitStallCountdownDataCollection.FindOne(x => x.Car == driverCar && x.Track == trackName);
                    } else if (byCar && !byTrack) {
                        pitStallCountdownData = pitStallCountdownDataCollection.FindOne(x => x.Car == driverCar && x.Track == null);
                    } else if (!byCar && byTrack) {
                        pitStallCountdownData = pitStallCountdownDataCollection.FindOne(x => x.Car == null && x.Track == trackName);
                    }
                }
            }

            // Defaults come from the global countdown settings when no stored record applies.
            if (pitStallCountdownData == null) {
                pitStallCountdownData = new PitStallCountdownData {
                    LastCountdownSecond = ConfigHelper.PitLastCountdownSecond,
                    SpaceSecondsCountdown = ConfigHelper.PitSpaceSecondsCountDown
                };
            }

            // The scope is stamped on every returned object, whether it was loaded or built from
            // defaults.
            pitStallCountdownData.Car = (byCar ? driverCar : null);
            pitStallCountdownData.Track = (byTrack ? trackName : null);

            return pitStallCountdownData;
        }

        /// <summary>
        /// Scope is taken from the current ConfigHelper flags, not from the argument's Car and
        /// Track.
        /// </summary>
        public static void SavePitStallCountdownData(PitStallCountdownData pitStallCountdownData) {
            bool byCar = ConfigHelper.PitStallByCar;
            bool byTrack = ConfigHelper.PitStallByTrack;
            string driverCar = EvbenorSessionInfo.Instance.DriverCarScreenNameShort;
            string trackName = EvbenorSessionInfo.Instance.TrackName;

            if ((byCar || byTrack) && FuelCalcManager.iRacingConnected) {
                using (var db = new LiteDatabase(databasePath)) {
                    var pitStallCountdownDataCollection = db.GetCollection<PitStallCountdownData>("pitStallCountdownData");
                    if (byCar && byTrack) {
                        PitStallCountdownData psC = pitStallCountdownDataCollection.FindOne(x => x.Car == driverCar && x.Track == trackName);
                        // Existing record: only the two countdown values are overwritten, so its
                        // id and keys stay the same.
                        if (psC != null) {
                            psC.LastCountdownSecond = pitStallCountdownData.LastCountdownSecond;
                            psC.SpaceSecondsCountdown = pitStallCountdownData.SpaceSecondsCountdown;
                            pitStallCountdownDataCollection.Update(psC);
                        } else {
                            // New record: the caller's object receives the scope keys and is the
                            // instance that gets inserted.
                            pitStallCountdownData.Car = driverCar;
                            pitStallCountdownData.Track = trackName;
                            pitStallCountdownDataCollection.Insert(pitStallCountdownData);
                        }
                    } else if (byCar && !byTrack) {
                        PitStallCountdownData psC = pitStallCountdownDataCollection.FindOne(x => x.Car == driverCar && x.Track == null);
                        if (psC != null) {
                            psC.LastCountdownSecond = pitStallCountdownData.LastCountdownSecond;
                            psC.SpaceSecondsCountdown = pitStallCountdownData.SpaceSecondsCountdown;
                            pitStallCountdownDataCollection.Update(psC);
                        } else {
                            pitStallCountdownData.Car = driverCar;
                            pitStallCountdownData.Track = null;
                            pitStallCountdownDataCollection.Insert(pitStallCountdownData);
                        }
                    } else if (!byCar && byTrack) {
                        PitStallCountdownData psC = pitStallCountdownDataCollection.FindOne(x => x.Car == null && x.Track == trackName);
                        if (psC != null) {
                            psC.LastCountdownSecond = pitStallCountdownData.LastCountdownSecond;
                            psC.SpaceSecondsCountdown = pitStallCountdownData.SpaceSecondsCountdown;
                            pitStallCountdownDataCollection.Update(psC);
                        } else {
                            pitStallCountdownData.Car = null;
                            pitStallCountdownData.Track = trackName;
                            pitStallCountdownDataCollection.Insert(pitStallCountdownData);
                        }
                    }
                }
            } else {
                // Unscoped or disconnected: values go into the global ConfigHelper settings, which
                // are the ones the reader falls back on.
                ConfigHelper.PitLastCountdownSecond = pitStallCountdownData.LastCountdownSecond;
                ConfigHelper.PitSpaceSecondsCountDown = pitStallCountdownData.SpaceSecondsCountdown;
            }
        }

        #endregion PitstallCountdown

        /// <summary>
        /// Upserts a batch by Name. New entries are stored as Value.ToString(); existing entries
        /// receive config.Value assigned directly.
        /// </summary>
        public static void SaveConfig(List<ConfigInfo> configList) {
            using (var db = new LiteDatabase(databasePath)) {
                var configCollection = db.GetCollection<ConfigInfo>("configList");
                foreach (ConfigInfo config in configList) {
                    Expression<Func<ConfigInfo, bool>> query = (x => x.Name == config.Name);
                    ConfigInfo stored = configCollection.FindOne(query);
                    if (stored == null) {
                        configCollection.Insert(new ConfigInfo { Name = config.Name, Value = config.Value.ToString() });
                    } else {
                        // The entry is matched by Name, so a list holding the same name twice
                        // updates that one record twice and the last value wins.
                        stored.Value = config.Value;
                        configCollection.Update(stored);
                    }
                }
            }
        }

        /// <summary>
        /// Upserts by the CarName and TrackName pair. A new pair inserts the caller's object
        /// itself; an existing pair has only AverageLapFuel and AverageLapTime replaced.
        /// </summary>
        public static void SaveAverageLapInfo(AverageLapInfo averageLapInfo) {
            using (var db = new LiteDatabase(databasePath)) {
                var averageLapInfoCollection = db.GetCollection<AverageLapInfo>("averageLapInfoCollection");
                // Both names must match exactly; a null CarName or TrackName only matches records
                // stored with null in that field.
                Expression<Func<AverageLapInfo, bool>> query = (x => x.CarName == averageLapInfo.CarName && x.TrackName == averageLapInfo.TrackName);
                AverageLapInfo averageLapInfoSt = averageLapInfoCollection.FindOne(query);
                if (averageLapInfoSt == null) {
                    averageLapInfoCollection.Insert(averageLapInfo);
                } else {
                    averageLapInfoSt.AverageLapFuel = averageLapInfo.AverageLapFuel;
                    averageLapInfoSt.AverageLapTime = averageLapInfo.AverageLapTime;
                    averageLapInfoCollection.Update(averageLapInfoSt);
                }
            }
        }

        /// <summary>
        /// Returns null when no average has been saved for this car and track pair, so callers must
        /// handle that case.
        /// </summary>
        public static AverageLapInfo ReadAverageLapInfo(string carName, string trackName) {
            using (var db = new LiteDatabase(databasePath)) {
                var averageLapInfoCollection = db.GetCollection<AverageLapInfo>("averageLapInfoCollection");
                // Uses the same pair key as SaveAverageLapInfo, so the names must be spelled
                // identically to find a saved record.
                Expression<Func<AverageLapInfo, bool>> query = (x => x.CarName == carName && x.TrackName == trackName);
                return averageLapInfoCollection.FindOne(query);
            }
        }
    }
}
