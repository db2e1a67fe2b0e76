/*
 * Turns command records into spoken feedback and side effects: actions toggle fuel-calculator
 * flags, pit-box actions change the pit strategy, and key and process commands send keystrokes or
 * start and stop programs. Most paths end in ProcessText, which fills live telemetry values into a
 * message template and speaks it. It also keeps the raw template so the repeat action can speak it
 * again with fresh data. Fuel amounts take two steps: ProcessCommandPitBox arms FuelCommand or
 * FuelToCommand and stores the message, then LoadFuel or LoadFuelTo must be called with the amount
 * to apply and announce it. All state is static and shared across calls.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using BrineRa.Commands;
using BrineRa.Data;
using BrineRa.Managers;

namespace BrineRa.Helpers
{
    public class CommandHelper
    {
        /// <summary>
        /// Pit message template saved by the two fuel pit-box actions; LoadFuel and LoadFuelTo
        /// format it with the amount as argument {0}.
        /// </summary>
        private static string _messagePit = string.Empty;
        /// <summary>
        /// Raw, unparsed text of the last message that was spoken, replayed by the repeat action.
        /// </summary>
        private static string _message = string.Empty;
        /// <summary>
        /// Device assignments keyed by name; the first value added for a key is kept.
        /// </summary>
        private static Dictionary<string, string> _devicesAssigned = new Dictionary<string, string>();

        /// <summary>
        /// Armed by ProcessCommandPitBox and cleared after one LoadFuel call, so an amount is
        /// applied only right after a fuel request.
        /// </summary>
        private static bool _fuelCommand = false;
        public static bool FuelCommand
        {
            get { return _fuelCommand; }
            set { _fuelCommand = value; }
        }

        /// <summary>
        /// Same handshake as FuelCommand, but consumed by LoadFuelTo.
        /// </summary>
        private static bool _fuelToCommand = false;
        public static bool FuelToCommand
        {
            get { return _fuelToCommand; }
            set { _fuelToCommand = value; }
        }

        public static void ClearDevicesAssigned()
        {
            _devicesAssigned.Clear();
        }

        public static void AddDeviceAssigned(string key, string value)
        {
            // Duplicate keys are ignored rather than overwritten, since Dictionary.Add would throw
            // on them.
            if (!_devicesAssigned.ContainsKey(key))
            {
                _devicesAssigned.Add(key, value);
            }
        }

        public static string GetValueDeviceAssigned(string key)
        {
            string value = string.Empty;
            // A missing key yields an empty string rather than null.
            if (_devicesAssigned.TryGetValue(key, out value))
            {
                return value;
            }

            return string.Empty;
        }

        /// <summary>
        /// Speaks text without touching the fuel flags, unlike ProcessCommandMessage.
        /// </summary>
        public static void TestMessage(string message)
        {
            ProcessText(message);
        }

        public static void ProcessCommandMessage(CommandData commandData)
        {
            // A spoken command cancels a pending fuel request, so a later LoadFuel call does
            // nothing.
            FuelCommand = false;
            ProcessText(commandData.Message);
        }

        public static void ProcessCommandAction(CommandData commandData)
        {
            // Each branch sets fuel-calculator state before speaking, and an action matching no
            // branch does nothing. Switching automatic fuel on or off also clears the pit box
            // strategy.
            string action = commandData.Action;
            if (action == StringLookup.Get(20044))
            {
                FuelCalcManager.AutomaticFuel = true;
                FuelCalcManager.ClearPitBoxStrategy();
                ProcessCommandMessage(commandData);
            }
            else if (action == StringLookup.Get(20155))
            {
                FuelCalcManager.AutomaticFuel = false;
                FuelCalcManager.ClearPitBoxStrategy();
                ProcessCommandMessage(commandData);
            }
            else if (action == StringLookup.Get(20141))
            {
                FuelCalcManager.NewLapEvent = true;
                ProcessCommandMessage(commandData);
            }
            else if (action == StringLookup.Get(20115))
            {
                FuelCalcManager.NewLapEvent = false;
                ProcessCommandMessage(commandData);
            }
            else if (action == StringLookup.Get(20218))
            {
                FuelCalcManager.LapTimeEvent = true;
                ProcessCommandMessage(commandData);
            }
            else if (action == StringLookup.Get(20193))
            {
                FuelCalcManager.LapTimeEvent = false;
                ProcessCommandMessage(commandData);
            }
            else if (action == StringLookup.Get(20169))
            {
                ScreenCapturerManager.iRacingCaptureAndSave();
                ProcessCommandMessage(commandData);
            }
            else if (action == StringLookup.Get(28206))
            {
                // Repeats the last spoken template through ProcessText, so its telemetry
                // placeholders are read again and may give new values; nothing is spoken until
                // some message has been.
                if (!string.IsNullOrEmpty(_message))
                {
                    ProcessText(_message);
                }
            }
        }

        public static void ProcessCommandPitBox(CommandData commandData)
        {
            // Both flags are cleared first, so any pit-box action disarms a fuel request still
            // waiting for its amount.
            FuelCommand = FuelToCommand = false;
            string action = commandData.Action;
            if (action == StringLookup.Get(19741))
            {
                // Only arms the request; nothing is spoken until LoadFuel supplies the amount.
                FuelCommand = true;
                _messagePit = commandData.Message;
            }
            else if (action == StringLookup.Get(19735))
            {
                FuelToCommand = true;
                _messagePit = commandData.Message;
            }
            else if (action == StringLookup.Get(20164))
            {
                // The tire, repair and strategy branches speak only when the fuel calculator
                // reports that the change succeeded.
                if (FuelCalcManager.SetChangeTires())
                {
                    ProcessCommandMessage(commandData);
                }
            }
            else if (action == StringLookup.Get(19761))
            {
                if (FuelCalcManager.SetClearTires())
                {
                    ProcessCommandMessage(commandData);
                }
            }
            else if (action == StringLookup.Get(19745))
            {
                if (FuelCalcManager.SetOnlyRepair())
                {
                    ProcessCommandMessage(commandData);
                }
            }
            else if (action == StringLookup.Get(19716))
            {
                if (FuelCalcManager.HigherTiresPressure())
                {
                    ProcessCommandMessage(commandData);
                }
            }
            else if (action == StringLookup.Get(19818))
            {
                if (FuelCalcManager.LowerTiresPressure())
                {
                    ProcessCommandMessage(commandData);
                }
            }
            else if (action == StringLookup.Get(27761))
            {
                // An unparseable message gives null and the action is dropped silently; on success
                // the command's own confirmation text is spoken instead of the record's message.
                PitBoxCommand pitBoxCommand = PitBoxCommand.FromString(commandData.Message);
                if (pitBoxCommand != null)
                {
                    if (FuelCalcManager.SetPitBoxStrategy(pitBoxCommand))
                    {
                        TestMessage(pitBoxCommand.ConfirmationMessage);
                    }
                }
            }
            else if (action == StringLookup.Get(19807))
            {
                if (FuelCalcManager.ClearPitBoxStrategy())
                {
                    ProcessCommandMessage(commandData);
                }
            }
        }

        public static void ProcessCommandKey(CommandData commandData)
        {
            FuelCommand = false;
            // The second argument is true when the message equals the lookup string, compared
            // case-insensitively under the invariant culture; success is announced with a
            // configured constant.
            if (SendKeysManager.SendKey(commandData.Action, StringLookup.Get(19561).Equals(commandData.Message, StringComparison.InvariantCultureIgnoreCase)))
            {
                AudioEngine.SpeakText(CommandManager.GetConstant(StringLookup.Get(19637)));
            }
        }

        public static void ProcessCommandProcess(CommandData commandData)
        {
            FuelCommand = false;
            // Stays false for an unknown action, so nothing is announced.
            bool execProcess = false;
            string action = commandData.Action;
            if (action == StringLookup.Get(26915))
            {
                execProcess = ProcessStart(commandData.Message);
            }
            else if (action == StringLookup.Get(26897))
            {
                execProcess = ProcessKill(commandData.Message);
            }
            else if (action == StringLookup.Get(26895))
            {
                execProcess = ProcessKillStart(commandData.Message);
            }

            if (execProcess)
            {
                AudioEngine.SpeakText(CommandManager.GetConstant(StringLookup.Get(19781)));
            }
        }

        /// <summary>
        /// Applies only when FuelCommand was armed, and the flag is cleared whether or not the
        /// amount was applied. Example: a stored template containing {0} with amount 20 is spoken
        /// with 20 in that place.
        /// </summary>
        public static void LoadFuel(int amount)
        {
            if (FuelCommand)
            {
                if (FuelCalcManager.SetFuel(amount))
                {
                    ProcessText(string.Format(_messagePit, amount));
                }
            }

            FuelCommand = false;
        }

        public static void LoadFuelTo(int amount)
        {
            if (FuelToCommand)
            {
                if (FuelCalcManager.SetFuelTo(amount))
                {
                    ProcessText(string.Format(_messagePit, amount));
                }
            }

            FuelToCommand = false;
        }

        /// <summary>
        /// Null or empty input is skipped. _message stores the raw input, not the parsed result,
        /// and only when something non-empty will be spoken.
        /// </summary>
        private static void ProcessText(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            string parsedText = ParseIracingData(text);
            if (!string.IsNullOrEmpty(parsedText))
            {
                _message = text;
                AudioEngine.SpeakText(parsedText);
            }
        }

        private static string ParseIracingData(string text)
        {
            // Each regex match is a placeholder. Its tag text is stripped to get the telemetry
            // name, and the value read for that name replaces it.
            string textParsed = text;
            foreach (Match match in Regex.Matches(textParsed, StringLookup.Get(19886)))
            {
                string key = match.Value;
                string value = iRacingPublicData.Instance[RemoveTag(key)];
                // In numeric values, the lookup string is replaced by the current culture's
                // decimal separator, so numbers are spoken in the user's locale format.
                if (IsNumeric(value))
                {
                    value = value.Replace(StringLookup.Get(30264), System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                }

                // Replace swaps every occurrence of the placeholder, so repeated tags are all
                // filled on their first match.
                textParsed = textParsed.Replace(key, value);
            }

            return textParsed;
        }

        private static string RemoveTag(string text)
        {
            return text.Replace(StringLookup.Get(19878), string.Empty);
        }

        public static bool IsNumeric(object value)
        {
            double retNum;
            // Parses with the invariant culture and NumberStyles.Any; null converts to an empty
            // string and gives false.
            return double.TryParse(Convert.ToString(value), System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out retNum);
        }

        private static bool ProcessKillStart(string process)
        {
            // Short-circuits: the program is started only when every matching instance was killed.
            return ProcessKill(process) && ProcessStart(process);
        }

        private static bool ProcessKill(string process)
        {
            try
            {
                // Matches by file name without extension, so a path such as C:\tools\app.exe
                // targets processes named app. When nothing matches, killed stays true.
                Process[] procs = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(process));
                bool killed = true;
                foreach (Process aProc in procs)
                {
                    using (aProc)
                    {
                        // An InvalidOperationException counts as already exited. Any other failure
                        // sets the result to false, but the loop still tries the remaining
                        // processes.
                        try
                        {
                            aProc.Kill();
                            aProc.WaitForExit();
                        }
                        catch (InvalidOperationException) { } // it has already exited
                        catch (Exception) { killed = false; }
                    }
                }

                return killed;
            }
            catch (Exception) { }

            return false;
        }

        private static bool ProcessStart(string process)
        {
            try
            {
                // Any exception, such as a missing file, is swallowed and reported as false.
                Process.Start(process);
                return true;
            }
            catch (Exception) { }
            
            return false;
        }
    }
}
