/*
 * Keeps the program's settings as a static list of name/value string pairs that every property
 * reads and writes by key. On first use the static constructor takes values from an existing exe
 * configuration file's appSettings and tries to remove that file. It then fills listed keys that
 * are still missing with defaults, hands the list to LiteDbManager and reloads it from there.
 * Typed properties turn the stored strings into bools, numbers or text through the Read helpers,
 * each falling back to a value when parsing fails, and setters write strings back through
 * SetValue. Changes stay in memory until SaveConfig or SaveConfigMainWindow passes entries to
 * LiteDbManager.
 */
using BrineRa.Commands;
using BrineRa.Helpers;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace BrineRa.Helpers
{
    public class ConfigHelper
    {
        #region KeyVariables

        /// <summary>
        /// Each ...Str field is the Name under which one setting is stored; lookups use ordinal,
        /// case-sensitive string equality, so renaming one leaves values already saved under the
        /// old name unread and a fresh default is seeded instead.
        /// </summary>
        private static string DeviceSkipOnesStr = @"DeviceSkipOnes";
        private static string ImperialUnitsStr = @"ImperialUnits";
        private static string AlarmTimeStr = @"AlarmTime";
        private static string AlarmEnabledStr = @"AlarmEnabled";
        private static string AutomaticFuelStr = @"AutomaticFuel";
        private static string PitboxMessagesStr = @"PitboxMessages";
        private static string RegisterCodeStr = "RegisterCode";
        private static string IRacingIDStr = "IRacingID";
        private static string NewLapEventStr = @"NewLapEvent";
        private static string LapTimeEventStr = @"LapTimeEvent";
        private static string FuelMarginPitStopStr = @"FuelMarginPitStop";
        private static string FuelMarginFinishStr = @"FuelMarginFinish";
        private static string FuelMarginFinishTimeStr = @"FuelMarginFinishTime";
        private static string MainWindowLocationStr = @"MainWindowLocation";
        private static string FuelMarginPitStopLitersStr = @"FuelMarginPitStopLiters";
        private static string FuelMarginFinishLitersStr = @"FuelMarginFinishLiters";
        private static string FuelMarginFinishTimeLitersStr = @"FuelMarginFinishTimeLiters";
        private static string FuelMarginByLitersStr = @"FuelMarginByLiters";
        private static string WaveOutDeviceStr = @"WaveOutDevice";
        private static string WaveOutVolumeStr = @"WaveOutVolume";
        private static string WaveInDeviceStr = @"WaveInDevice";
        private static string WaveInVolumeStr = @"WaveInVolume";
        private static string WaveInMinDbStr = @"WaveInMinDb";
        private static string VoiceNameStr = @"VoiceName";
        private static string VoiceRateStr = @"VoiceRate";
        private static string VoiceLanguageStr = @"VoiceLanguage";
        private static string WriteRaceLogStr = @"WriteRaceLog";
        private static string PitLastCountdownSecondStr = @"PitLastCountdownSecond";
        private static string PitSpaceSecondsCountDownStr = @"PitSpaceSecondsCountDown";
        private static string Calc63CarsStr = @"Calc63Cars";
        private static string VrToggleButtonStr = @"VrToggleButton";
        private static string FuelMarginByCarStr = @"FuelMarginByCar";
        private static string FuelMarginByTrackStr = @"FuelMarginByTrack";
        private static string PitStallByCarStr = @"PitStallByCar";
        private static string PitStallByTrackStr = @"PitStallByTrack";
        private static string PttInvertedStr = @"PttInverted";
        private static string PitStallEnabledStr = @"PitStallEnabled";
        private static string TimeFormat24hStr = @"TimeFormat24h";
        private static string GridGoInCarWarningStr = @"GridGoInCarWarning";
        private static string GridFuelWarningStr = @"GridFuelWarning";

        #endregion

        public static string FEED_URL = @"http://updates.example/api/iracing/fuelCalc_3.xml";

        /// <summary>
        /// Null until the static constructor creates it, either in the app-settings branch or in
        /// the first SetNoOverride call; at the end of construction it is replaced by the list
        /// LiteDbManager.GetConfig returns.
        /// </summary>
        private static List<ConfigInfo> _configs;
        /// <summary>
        /// Opened for the running executable's own configuration file and read only during static
        /// construction, to take over appSettings values.
        /// </summary>
        private static System.Configuration.Configuration _configuration;

        /// <summary>
        /// SetLastError lets a caller read the Win32 error code through Marshal.GetLastWin32Error
        /// after a false return.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "MoveFileEx", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool MoveFileEx(string existingFileName, string newFileName, OptionFlags flags);

        /// <summary>
        /// Runs once, before the first static member access; an exception escaping here surfaces as
        /// TypeInitializationException and leaves the class unusable for the rest of the process.
        /// </summary>
        static ConfigHelper()
        {
            _configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);

            // HasFile is true only when the configuration file exists on disk; then its
            // appSettings values take precedence over the built-in defaults for the 15 keys listed
            // below.
            if (_configuration.HasFile)
            {
                _configs = new List<ConfigInfo>();

                // Defaults are turned into text first, so false becomes "False"; the alarm default
                // is the clock time when the class loads, e.g. "14:05".
                _configs.Add(BuildFromAppSettings(AlarmTimeStr, DateTime.Now.ToString("HH:mm")));
 
                _configs.Add(BuildFromAppSettings(AlarmEnabledStr, false));
                _configs.Add(BuildFromAppSettings(ImperialUnitsStr, false));
                _configs.Add(BuildFromAppSettings(AutomaticFuelStr, false));
                _configs.Add(BuildFromAppSettings(PitboxMessagesStr, true));
                _configs.Add(BuildFromAppSettings(RegisterCodeStr, string.Empty));
                _configs.Add(BuildFromAppSettings(IRacingIDStr, "0"));
                _configs.Add(BuildFromAppSettings(VrToggleButtonStr, false));
                _configs.Add(BuildFromAppSettings(NewLapEventStr, false));
                _configs.Add(BuildFromAppSettings(LapTimeEventStr, false));
                _configs.Add(BuildFromAppSettings(FuelMarginFinishStr, string.Empty));
                _configs.Add(BuildFromAppSettings(FuelMarginFinishTimeStr, string.Empty));
                _configs.Add(BuildFromAppSettings(FuelMarginPitStopStr, string.Empty));
                _configs.Add(BuildFromAppSettings(WriteRaceLogStr, false));
                _configs.Add(BuildFromAppSettings(PttInvertedStr, false));
                
                // The old settings file is removed once its values have been taken over
                try
                {
                    // With a null target MoveFileEx asks Windows to remove the file, here with the
                    // DelayUntilReboot flag; when it returns false the file is deleted at once,
                    // and any exception is swallowed so a locked or protected file does not stop
                    // startup.
                    if (!MoveFileEx(_configuration.FilePath, null, OptionFlags.DelayUntilReboot))
                    {
                        File.Delete(_configuration.FilePath);
                    }
                }
                catch (Exception)
                {
                }
            }

            // SetNoOverride adds only keys not already present, so values just taken from
            // appSettings keep precedence; when no configuration file existed, the first call
            // creates _configs and every entry is a default.
            SetNoOverride(AlarmTimeStr, DateTime.Now.ToString("HH:mm"));
            SetNoOverride(AlarmEnabledStr, false);
            SetNoOverride(ImperialUnitsStr, false);
            SetNoOverride(AutomaticFuelStr, false);
            SetNoOverride(PitboxMessagesStr, true);
            SetNoOverride(RegisterCodeStr, string.Empty);
            SetNoOverride(IRacingIDStr, "0");
            SetNoOverride(VrToggleButtonStr, false);
            SetNoOverride(NewLapEventStr, false);
            SetNoOverride(LapTimeEventStr, false);
            SetNoOverride(FuelMarginFinishStr, string.Empty);
            SetNoOverride(FuelMarginFinishTimeStr, string.Empty);
            SetNoOverride(FuelMarginPitStopStr, string.Empty);
            SetNoOverride(FuelMarginFinishLitersStr, string.Empty);
            SetNoOverride(FuelMarginFinishTimeLitersStr, string.Empty);
            SetNoOverride(FuelMarginPitStopLitersStr, string.Empty);
            SetNoOverride(FuelMarginByLitersStr, false);
            SetNoOverride(WriteRaceLogStr, false);
            SetNoOverride(PttInvertedStr, false);
            SetNoOverride(MainWindowLocationStr, string.Empty);
            SetNoOverride(WaveOutDeviceStr, string.Empty);
            SetNoOverride(WaveOutVolumeStr, "70");
            SetNoOverride(WaveInDeviceStr, string.Empty);
            SetNoOverride(WaveInVolumeStr, "1");
            SetNoOverride(WaveInMinDbStr, "-80");
            SetNoOverride(MainWindowLocationStr, string.Empty);
            SetNoOverride(WaveOutDeviceStr, string.Empty);
            SetNoOverride(WaveOutVolumeStr, "70");
            SetNoOverride(VoiceNameStr, string.Empty);
            SetNoOverride(VoiceRateStr, "1");
            SetNoOverride(VoiceLanguageStr, string.Empty);
            SetNoOverride(Calc63CarsStr, true);
            // Float and bool defaults are stored through ToString in the current culture, e.g. 4f
            // becomes "4" and true becomes "True"; ReadValueFloat and Boolean.TryParse read them
            // back.
            SetNoOverride(PitLastCountdownSecondStr, 4f);
            SetNoOverride(PitSpaceSecondsCountDownStr, 1f);
            SetNoOverride(FuelMarginByCarStr, false);
            SetNoOverride(FuelMarginByTrackStr, false);
            SetNoOverride(PitStallByCarStr, false);
            SetNoOverride(PitStallByTrackStr, false);
            SetNoOverride(PitStallEnabledStr, true);
            SetNoOverride(TimeFormat24hStr, true);
            SetNoOverride(GridGoInCarWarningStr, true);
            SetNoOverride(GridFuelWarningStr, true);

            // The default-filled list goes to LiteDbManager first, and _configs is then replaced
            // by whatever GetConfig returns, so every later read sees that returned list rather
            // than the list built above.
            LiteDbManager.InitializeConfig(_configs);

            _configs = LiteDbManager.GetConfig();
        }

        /// <summary>
        /// All state is static; an instance carries nothing, and the static constructor still runs
        /// on first use.
        /// </summary>
        public ConfigHelper()
        {
        }

        public static void SaveConfig()
        {
            // Passes the whole in-memory list, including entries SetValue appended for keys with
            // no seeded default.
            LiteDbManager.SaveConfig(_configs);
        }

        public static void SaveConfigMainWindow()
        {
            // Passes only the alarm time, alarm enabled, window location and 24-hour format
            // entries, as a new list built with Where; other pending changes in _configs are left
            // out of this call.
            LiteDbManager.SaveConfig(_configs.Where(c => 
            c.Name == ConfigHelper.AlarmTimeStr
            || c.Name == ConfigHelper.AlarmEnabledStr
            || c.Name == ConfigHelper.MainWindowLocationStr
            || c.Name == ConfigHelper.TimeFormat24hStr).ToList());
        }

        public static string RegisterCode
        {
            get { return ReadValue(RegisterCodeStr); }
            set { SetValue(RegisterCodeStr, value); }
        }

        public static int IRacingID
        {
            // Seeded as "0"; text that does not parse as an int also reads as 0 through
            // ReadValueInt.
            get { return ReadValueInt(IRacingIDStr); }
            set { SetValue(IRacingIDStr, value.ToString()); }
        }

        public static bool VrToggleButton
        {
            // Bool settings store "True" or "False"; ReadValueBoolean gives false for anything
            // Boolean.TryParse rejects, so a missing or empty entry reads as false even where the
            // seeded default is true.
            get { return ReadValueBoolean(VrToggleButtonStr); }
            set { SetValue(VrToggleButtonStr, value.ToString()); }
        }

        public static bool DeviceSkipOnes
        {
            // DeviceSkipOnes has no seeded default, so it reads false until its setter adds an
            // entry through SetValue.
            get { return ReadValueBoolean(DeviceSkipOnesStr); }
            set { SetValue(DeviceSkipOnesStr, value.ToString()); }
        }

        public static bool ImperialUnits
        {
            get { return ReadValueBoolean(ImperialUnitsStr); }
            set { SetValue(ImperialUnitsStr, value.ToString()); }
        }

        public static string AlarmTime
        {
            // Returned as stored text, seeded in "HH:mm" form; the setter stores any string
            // without checking its format.
            get { return ReadValue(AlarmTimeStr); }
            set { SetValue(AlarmTimeStr, value); }
        }

        public static bool AlarmEnabled
        {
            get { return ReadValueBoolean(AlarmEnabledStr); }
            set { SetValue(AlarmEnabledStr, value.ToString()); }
        }

        public static bool AutomaticFuel
        {
            get { return ReadValueBoolean(AutomaticFuelStr); }
            set { SetValue(AutomaticFuelStr, value.ToString()); }
        }

        public static bool PitboxMessages
        {
            get { return ReadValueBoolean(PitboxMessagesStr); }
            set { SetValue(PitboxMessagesStr, value.ToString()); }
        }

        public static bool NewLapEvent
        {
            get { return ReadValueBoolean(NewLapEventStr); }
            set { SetValue(NewLapEventStr, value.ToString()); }
        }

        public static bool LapTimeEvent
        {
            get { return ReadValueBoolean(LapTimeEventStr); }
            set { SetValue(LapTimeEventStr, value.ToString()); }
        }

        public static bool WriteRaceLog
        {
            get { return ReadValueBoolean(WriteRaceLogStr); }
            set { SetValue(WriteRaceLogStr, value.ToString()); }
        }
        
        public static bool Calc63Cars
        {
            get { return ReadValueBoolean(Calc63CarsStr); }
            set { SetValue(Calc63CarsStr, value.ToString()); }
        }

        public static bool PttInverted
        {
            get { return ReadValueBoolean(PttInvertedStr); }
            set { SetValue(PttInvertedStr, value.ToString()); }
        }

        public static UInt16 FuelMarginPitStop
        {
            // Reads 30 when the entry is empty, not a UInt16 or above 100; e.g. "45" gives 45,
            // while "120" and the seeded empty entry both give 30.
            get { return ReadPercentage(FuelMarginPitStopStr, 30, 100); }
            set { SetValue(FuelMarginPitStopStr, value.ToString()); }
        }

        public static UInt16 FuelMarginFinish
        {
            // Same rule with fallback 75 and cap 300: "300" is kept, "301" reads as 75.
            get { return ReadPercentage(FuelMarginFinishStr, 75, 300); }
            set { SetValue(FuelMarginFinishStr, value.ToString()); }
        }

        public static UInt16 FuelMarginFinishTime
        {
            // Fallback 140 and cap 400, so "400" is kept and "401" reads as 140.
            get { return ReadPercentage(FuelMarginFinishTimeStr, 140, 400); }
            set { SetValue(FuelMarginFinishTimeStr, value.ToString()); }
        }

        public static UInt16 FuelMarginPitStopLiters
        {
            // The ...Liters margins use higher caps; here "400" is kept and "401" falls back to
            // 40.
            get { return ReadPercentage(FuelMarginPitStopLitersStr, 40, 400); }
            set { SetValue(FuelMarginPitStopLitersStr, value.ToString()); }
        }

        public static UInt16 FuelMarginFinishLiters
        {
            // Fallback 200 and cap 1500; the setter never checks the cap, so a stored 2000 is kept
            // as text but reads as 200.
            get { return ReadPercentage(FuelMarginFinishLitersStr, 200, 1500); }
            set { SetValue(FuelMarginFinishLitersStr, value.ToString()); }
        }

        public static UInt16 FuelMarginFinishTimeLiters
        {
            get { return ReadPercentage(FuelMarginFinishTimeLitersStr, 200, 1500); }
            set { SetValue(FuelMarginFinishTimeLitersStr, value.ToString()); }
        }

        public static bool FuelMarginByLiters
        {
            get { return ReadValueBoolean(FuelMarginByLitersStr); }
            set { SetValue(FuelMarginByLitersStr, value.ToString()); }
        }

        public static string MainWindowLocation
        {
            get { return ReadValue(MainWindowLocationStr); }
            set { SetValue(MainWindowLocationStr, value); }
        }

        public static string WaveOutDevice
        {
            get { return ReadValue(WaveOutDeviceStr); }
            set { SetValue(WaveOutDeviceStr, value); }
        }

        public static Int32 WaveOutVolume
        {
            // Seeded as "70", but unparsable text reads as 0, not 70, because ReadValueInt takes
            // no fallback.
            get { return ReadValueInt(WaveOutVolumeStr); }
            set { SetValue(WaveOutVolumeStr, value.ToString()); }
        }

        public static string WaveInDevice
        {
            get { return ReadValue(WaveInDeviceStr); }
            set { SetValue(WaveInDeviceStr, value); }
        }

        public static double WaveInVolume
        {
            // Seeded as "1" and falls back to 1 when the text does not parse as a double in the
            // current culture.
            get { return ReadValueDouble(WaveInVolumeStr, 1); }
            set { SetValue(WaveInVolumeStr, value.ToString()); }
        }

        public static double WaveInMinDb
        {
            // Falls back to -80, the same value as the seeded "-80".
            get { return ReadValueDouble(WaveInMinDbStr, -80d); }
            set { SetValue(WaveInMinDbStr, value.ToString()); }
        }

        public static string VoiceName
        {
            get { return ReadValue(VoiceNameStr); }
            set { SetValue(VoiceNameStr, value); }
        }

        public static Int32 VoiceRate
        {
            // Seeded as "1"; unparsable text reads as 0 through ReadValueInt.
            get { return ReadValueInt(VoiceRateStr); }
            set { SetValue(VoiceRateStr, value.ToString()); }
        }

        public static string VoiceLanguage
        {
            get { return ReadValue(VoiceLanguageStr); }
            set { SetValue(VoiceLanguageStr, value); }
        }

        public static float PitLastCountdownSecond
        {
            // The 4.5 fallback applies only to unparsable text; the seeded value is 4, so a
            // freshly filled list reads 4.
            get { return ReadValueFloat(PitLastCountdownSecondStr, 4.5f); }
            set { SetValue(PitLastCountdownSecondStr, value.ToString()); }
        }

        public static float PitSpaceSecondsCountDown
        {
            get { return ReadValueFloat(PitSpaceSecondsCountDownStr, 1f); }
            set { SetValue(PitSpaceSecondsCountDownStr, value.ToString()); }
        }

        public static bool FuelMarginByCar
        {
            get { return ReadValueBoolean(FuelMarginByCarStr); }
            set { SetValue(FuelMarginByCarStr, value.ToString()); }
        }

        public static bool FuelMarginByTrack
        {
            get { return ReadValueBoolean(FuelMarginByTrackStr); }
            set { SetValue(FuelMarginByTrackStr, value.ToString()); }
        }

        public static bool PitStallByCar
        {
            get { return ReadValueBoolean(PitStallByCarStr); }
            set { SetValue(PitStallByCarStr, value.ToString()); }
        }

        public static bool PitStallByTrack
        {
            get { return ReadValueBoolean(PitStallByTrackStr); }
            set { SetValue(PitStallByTrackStr, value.ToString()); }
        }

        public static bool PitStallEnabled
        {
            get { return ReadValueBoolean(PitStallEnabledStr); }
            set { SetValue(PitStallEnabledStr, value.ToString()); }
        }

        public static bool TimeFormat24h
        {
            get { return ReadValueBoolean(TimeFormat24hStr); }
            set { SetValue(TimeFormat24hStr, value.ToString()); }
        }

        public static bool GridGoInCarWarning
        {
            get { return ReadValueBoolean(GridGoInCarWarningStr); }
            set { SetValue(GridGoInCarWarningStr, value.ToString()); }
        }

        public static bool GridFuelWarning
        {
            get { return ReadValueBoolean(GridFuelWarningStr); }
            set { SetValue(GridFuelWarningStr, value.ToString()); }
        }

        #region General

        /// <summary>
        /// Updates the first entry whose Name equals key or appends a new one, touching only the
        /// in-memory list; a null value is kept as null on update but throws in Build on insert.
        /// </summary>
        public static void SetValue(string key, string value)
        {
            var setting = _configs.FirstOrDefault(c => c.Name == key);

            if (setting == null)
            {
                setting = Build(key, value);
                _configs.Add(setting);
            }
            else
            {
                setting.Value = value;
            }
        }

        /// <summary>
        /// UInt16.TryParse rejects negatives, fractions and values over 65535; these, like values
        /// above limit, give defaultValue, while 0 passes and is returned.
        /// </summary>
        public static UInt16 ReadPercentage(string key, UInt16 defaultValue, UInt16 limit)
        {
            UInt16 result;

            if (!UInt16.TryParse(ReadValue(key), out result) || result > limit)
            {
                return defaultValue;
            }

            return result;
        }

        /// <summary>
        /// Boolean.TryParse accepts "True" or "False" in any letter case, ignoring surrounding
        /// whitespace; anything else, including an absent key's empty text, yields false.
        /// </summary>
        public static Boolean ReadValueBoolean(string key)
        {
            Boolean result;

            if (Boolean.TryParse(ReadValue(key), out result))
            {
                return result;
            }

            return false;
        }

        /// <summary>
        /// Gives 0 for text that is not a UInt16, e.g. "-1" or "70000".
        /// </summary>
        public static UInt16 ReadValueUShort(string key)
        {
            UInt16 result;

            if (UInt16.TryParse(ReadValue(key), out result))
            {
                return result;
            }

            return 0;
        }

        public static int ReadValueInt(string key)
        {
            int result;

            if (int.TryParse(ReadValue(key), out result))
            {
                return result;
            }

            return 0;
        }


        /// <summary>
        /// defaultValue is returned only on a failed parse; double.TryParse uses the current
        /// culture, as do the setters' ToString calls.
        /// </summary>
        public static double ReadValueDouble(string key, double defaultValue = 0.0)
        {
            double result;

            if (double.TryParse(ReadValue(key), out result))
            {
                return result;
            }

            return defaultValue;
        }

        public static float ReadValueFloat(string key, float defaultValue = 0.0f)
        {
            float result;

            // Uses the current culture like the setters, so "4.5" written on this machine parses
            // back to 4.5.
            if (float.TryParse(ReadValue(key), out result))
            {
                return result;
            }

            return defaultValue;
        }

        public static String ReadValue(string key)
        {
            // Linear search that takes the first matching Name; an absent key gives empty text,
            // which every Read helper treats as a failed parse and answers with its fallback.
            var setting = _configs.FirstOrDefault(c => c.Name == key);

            if (setting == null)
            {
                return string.Empty;
            }

            return setting.Value;
        }

        private static void SetNoOverride(string key, object value)
        {
            // Creates the list here because, without a configuration file, nothing earlier in the
            // static constructor has allocated it.
            if (_configs == null)
                _configs = new List<ConfigInfo>();

            // Existing keys are left untouched, which gives earlier values precedence over these
            // defaults.
            if (_configs.Any(c => c.Name == key)) return;

            _configs.Add(Build(key, value));
        }

        private static ConfigInfo BuildFromAppSettings(string key, object value)
        {
            try
            {
                // Starts from the default's text and replaces it with the appSettings value when
                // the key is present; a ConfigurationErrorsException while reading falls back to
                // the default.
                var valueStr = value.ToString();

                KeyValueConfigurationCollection settings = _configuration.AppSettings.Settings;

                if (settings[key] != null)
                {
                    valueStr = settings[key].Value;
                }

                return Build(key, valueStr);
            }
            catch (ConfigurationErrorsException) { }

            return Build(key, value);
        }

        private static ConfigInfo Build(string key, object value)
        {
            // value must be non-null because ToString is called on it; bools become "True" or
            // "False" and numbers are formatted in the current culture.
            return new ConfigInfo { Name = key, Value = value.ToString() };
        }

        #endregion
    }
}
