/*
 * Keeps the program-wide list of spoken, key, device-button and event commands. On first use it
 * loads the list from a JSON file in the user's documents folder, or, when that is not possible,
 * from built-in Spanish, German or English defaults. After any load, LoadCommandsVersion appends
 * newer entries to lists that lack them, and CheckFixedCommands adds an empty placeholder for each
 * fixed constant, event, action and pit-box code. Spoken text, fuel-calculator events and pressed
 * device buttons are each matched against the list and passed by entry type to a CommandHelper
 * method. All state is static and shared, so the static constructor must build the fixed-code
 * lists before loading and set the fuel and temperature labels after loading.
 */
using iRSDKSharp;
using Newtonsoft.Json;
using BrineRa.Commands;
using BrineRa.Data;
using BrineRa.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace BrineRa.Managers
{
    public class CommandManager
    {
        #region Constants

        /// <summary>
        /// The same file name is checked beside the executable, where a file found there is moved
        /// once, and is otherwise kept under DOCUMENTS_PATH.
        /// </summary>
        private static string JSON_FILE = "Commands.json";
        /// <summary>
        /// A folder under the user's Personal folder. It is created on demand before the move and
        /// before every save, because Path.Combine does not create it.
        /// </summary>
        private static string DOCUMENTS_PATH = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "EVBENOR");

        /// <summary>
        /// Fixed codes. Constant and event entries use them as their Command, and action and
        /// pit-box entries use them as their Action. They are stored as plain strings in the JSON
        /// file, so changing a value means saved entries no longer match it, and CheckFixedCommands
        /// then appends a fresh empty placeholder under the new value.
        /// </summary>
        public const string CHANGE_TIRES = "CHANGE_TIRES";
        public const string NO_CHANGE_TIRES = "NO_CHANGE_TIRES";
        public const string LOAD_FUEL = "LOAD_FUEL";
        public const string LOAD_FUEL_TO = "LOAD_FUEL_TO";
        public const string ONLY_REPAIR = "ONLY_REPAIR";
        public const string AUTOMATIC_FUEL = "AUTOMATIC_FUEL";
        public const string NO_AUTOMATIC_FUEL = "NO_AUTOMATIC_FUEL";
        public const string REPEAT = "REPEAT";
        public const string LITERS = "LITERS";
        public const string KILOGRAMS = "KILOGRAMS";
        public const string GALLONS = "GALLONS";
        public const string POUNDS = "POUNDS";
        public const string VOICE_RECOGNITION_ENABLED = "VOICE_RECOGNITION_ENABLED";
        public const string VOICE_RECOGNITION_DISABLED = "VOICE_RECOGNITION_DISABLED";
        public const string PIT_ENTRY = "PIT_ENTRY";
        public const string PIT_EXIT = "PIT_EXIT";
        public const string BOX_THIS_LAP = "BOX_THIS_LAP";
        public const string BOX_BOX_BOX = "BOX_BOX_BOX";
        public const string LAST_TEN_LAPS = "LAST_TEN_LAPS";
        public const string LAST_FIVE_LAPS = "LAST_FIVE_LAPS";
        public const string LAST_TWO_LAPS = "LAST_TWO_LAPS";
        public const string CHECKERED_FLAG = "CHECKERED_FLAG";
        public const string WHITE_FLAG = "WHITE_FLAG";
        public const string VOICE_TEST = "VOICE_TEST";
        public const string LOWER_TIRES_PRESSURE = "LOWER_TIRES_PRESSURE";
        public const string HIGHER_TIRES_PRESSURE = "HIGHER_TIRES_PRESSURE";
        public const string KEY_COMMAND_CONFIRMATION = "KEY_COMMAND_CONFIRMATION";
        public const string NEW_LAP = "NEW_LAP";
        public const string NEW_LAP_EVENT_ENABLED = "NEW_LAP_EVENT_ENABLED";
        public const string NEW_LAP_EVENT_DISABLED = "NEW_LAP_EVENT_DISABLED";
        public const string LAST_LAP_TIME = "LAST_LAP_TIME";
        public const string BEST_LAP_TIME = "BEST_LAP_TIME";
        public const string LAP_TIME_EVENT_ENABLED = "LAP_TIME_EVENT_ENABLED";
        public const string LAP_TIME_EVENT_DISABLED = "LAP_TIME_EVENT_DISABLED";
        public const string SECONDS = "SECONDS";
        public const string MILLISECONDS = "MILLISECONDS";
        public const string MINUTES = "MINUTES";
        public const string HOURS = "HOURS";
        public const string PIT_WINDOW_OPEN = "PIT_WINDOW_OPEN";
        public const string PROCESS_START = "PROCESS_START";
        public const string PROCESS_CLOSE = "PROCESS_CLOSE";
        public const string PROCESS_RESTART = "PROCESS_RESTART";
        public const string SCREENSHOT = "SCREENSHOT";
        public const string PITBOX_STRATEGY = "PITBOX_STRATEGY";
        public const string PITBOX_STRATEGY_CLEAR = "PITBOX_STRATEGY_CLEAR";
        public const string FIRST_TIME_INCAR = "FIRST_TIME_INCAR";
        public const string FLAG_BLUE = "FLAG_BLUE";
        public const string FLAG_YELLOW = "FLAG_YELLOW";
        public const string FLAG_CAUTION = "FLAG_CAUTION";
        public const string FLAG_BLACK = "FLAG_BLACK";
        public const string FLAG_REPAIR = "FLAG_REPAIR";
        public const string ENGINE_WARNING_WATER_TEMP = "ENGINE_WARNING_WATER_TEMP";
        public const string ENGINE_WARNING_FUEL_PRESSURE = "ENGINE_WARNING_FUEL_PRESSURE";
        public const string ENGINE_WARNING_OIL_PRESSURE = "ENGINE_WARNING_OIL_PRESSURE";
        public const string ENGINE_WARNING_ENGINE_STALLED = "ENGINE_WARNING_ENGINE_STALLED";
        public const string ENGINE_WARNING_PIT_SPEED_LIMITER = "ENGINE_WARNING_PIT_SPEED_LIMITER";
        public const string ENGINE_WARNING_REV_LIMITER_ACTIVE = "ENGINE_WARNING_REV_LIMITER_ACTIVE";
        public const string GRID_GOINCAR_WARNING = "GRID_GOINCAR_WARNING";
        public const string GRID_FUEL_WARNING = "GRID_FUEL_WARNING";

        #endregion

        /// <summary>
        /// The live command list that every method here reads. A successful file load replaces this
        /// field with a new list. The default loaders and WriteCommandData instead clear the list
        /// and refill it in place.
        /// </summary>
        private static List<CommandData> _commands = new List<CommandData>();
        /// <summary>
        /// Full path of the JSON file. It is set in the static constructor before any load or write
        /// reads it.
        /// </summary>
        private static string _filePath;
        /// <summary>
        /// Event codes that CheckFixedCommands guarantees as Event entries. FLAG_*, most
        /// ENGINE_WARNING_*, NEW_LAP, the lap-time codes and FIRST_TIME_INCAR get no text in any
        /// base default list, so they start with empty text unless a file or an upgrade step
        /// supplies some.
        /// </summary>
        private static List<string> _eventList;
        /// <summary>
        /// Constant codes, matched by Command. MINUTES and MILLISECONDS have no built-in text in
        /// any language, and the German defaults also lack HOURS and SECONDS, so those start as
        /// empty placeholders.
        /// </summary>
        private static List<string> _constantList;
        /// <summary>
        /// Action codes, matched by an entry's Action rather than its Command. Placeholders get an
        /// empty Command, so GetVoiceCommands leaves them out until a phrase is set.
        /// </summary>
        private static List<string> _actionList;
        /// <summary>
        /// Pit-box codes, matched the same way as actions. PITBOX_STRATEGY_CLEAR has no built-in
        /// entry in any language, so with defaults it always begins as a placeholder.
        /// </summary>
        private static List<string> _pitboxList;

        #region Public Propeties

        /// <summary>
        /// Returns the live list itself, not a copy, so any change made through it affects every
        /// lookup in this class.
        /// </summary>
        public static List<CommandData> CommandDataList
        {
            get
            {
                return _commands;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Runs once, before the first use of the class, after the static field initializers have
        /// set JSON_FILE, DOCUMENTS_PATH and an empty _commands. The order of steps matters. The
        /// four lists come first because CheckFixedCommands inside LoadCommands reads them.
        /// _filePath must be set before LoadCommands reads it. SetDefaultMetrics comes last because
        /// GetConstant needs the loaded constants.
        /// </summary>
        static CommandManager()
        {
            _eventList = new List<string>() { PIT_ENTRY, PIT_EXIT, LAST_TEN_LAPS, LAST_FIVE_LAPS, LAST_TWO_LAPS, CHECKERED_FLAG, WHITE_FLAG, BOX_THIS_LAP, BOX_BOX_BOX, NEW_LAP, LAST_LAP_TIME, BEST_LAP_TIME, PIT_WINDOW_OPEN, FIRST_TIME_INCAR, FLAG_BLACK, FLAG_BLUE, FLAG_CAUTION, FLAG_REPAIR, FLAG_YELLOW, ENGINE_WARNING_FUEL_PRESSURE, ENGINE_WARNING_OIL_PRESSURE, ENGINE_WARNING_WATER_TEMP, ENGINE_WARNING_ENGINE_STALLED, GRID_GOINCAR_WARNING, GRID_FUEL_WARNING };
            _constantList = new List<string>() { LITERS, KILOGRAMS, GALLONS, POUNDS, KEY_COMMAND_CONFIRMATION, VOICE_RECOGNITION_ENABLED, VOICE_RECOGNITION_DISABLED, HOURS, MINUTES, SECONDS, MILLISECONDS };
            _actionList = new List<string>() { NO_AUTOMATIC_FUEL, AUTOMATIC_FUEL, REPEAT, NEW_LAP_EVENT_ENABLED, NEW_LAP_EVENT_DISABLED, LAP_TIME_EVENT_ENABLED, LAP_TIME_EVENT_DISABLED, SCREENSHOT };
            _pitboxList = new List<string>() { CHANGE_TIRES, NO_CHANGE_TIRES, LOAD_FUEL, LOAD_FUEL_TO, ONLY_REPAIR, HIGHER_TIRES_PRESSURE, LOWER_TIRES_PRESSURE, PITBOX_STRATEGY_CLEAR };

            // The executable's folder is checked for a command file left there.
            string rootJsonFile = Path.Combine(Application.StartupPath, JSON_FILE);

            _filePath = Path.Combine(DOCUMENTS_PATH, JSON_FILE);

            // A file found beside the executable is moved into the documents folder, so later
            // loads and saves use a single location.
            if (File.Exists(rootJsonFile))
            {
                try
                {
                    Directory.CreateDirectory(DOCUMENTS_PATH);
                    // File.Move throws if the target already exists. The empty catch then leaves
                    // both files in place, and the copy in the documents folder is the one that
                    // loads.
                    File.Move(rootJsonFile, _filePath);
                }
                catch (Exception)
                {
                }
            }

            // Called here so the class is ready to use as soon as it is first touched.
            LoadCommands();

            // Runs only here, so a later call to LoadCommands does not refresh the fuel and
            // temperature labels.
            SetDefaultMetrics();
        }

        /// <summary>
        /// Rebuilds _commands from the saved file or from language defaults, then always runs the
        /// upgrade step and the placeholder step. It is public, so it can run again after start-up.
        /// It does not call SetDefaultMetrics.
        /// </summary>
        public static void LoadCommands()
        {
            // Refreshed first because Language.IsSpanish and Language.IsGerman choose both the
            // default list and the entries appended by the upgrade step.
            Language.UpdateLanguage();

            // Stays true unless every file step below succeeds, so any failure falls back to
            // defaults.
            bool loadDefaults = true;

            // The saved file is used only when RegisterHelper.CheckRegister() returns true.
            // Otherwise the defaults load even though the file exists.
            if (RegisterHelper.CheckRegister() && File.Exists(_filePath))
            {
                try
                {
                    _commands.Clear();
                    // The new list keeps the file's order. That order decides which of two entries
                    // with the same Command ProcessVoiceCommand picks, and the order that the Get
                    // methods return.
                    _commands = JsonConvert.DeserializeObject<List<CommandData>>(File.ReadAllText(_filePath));

                    // Both calls run inside the try, so an exception from either one also discards
                    // the file load and triggers the defaults after the message box.
                    LoadCommandsVersion();
                    CheckFixedCommands();

                    // Set only after the deserialization and both follow-up steps have succeeded.
                    loadDefaults = false;
                }
                catch (Exception ex)
                {
                    // Loading then continues with defaults. The unreadable file stays on disk
                    // until WriteCommandData overwrites it.
                    MessageBox.Show("Error loading Commands file: " + Environment.NewLine + Environment.NewLine + ex.Message);
                }
            }

            // Each branch runs the same three steps as the file path, in the same order. Every
            // default list already contains GRID_FUEL_WARNING, so the upgrade step returns at once
            // and FIRST_TIME_INCAR comes from CheckFixedCommands with empty text.
            if (loadDefaults)
            {
                // Spanish wins if both language flags are set. English is the fallback for any
                // other language.
                if (Language.IsSpanish)
                {
                    LoadCommandsES();
                    LoadCommandsVersion();
                    CheckFixedCommands();
                }
                else if (Language.IsGerman)
                {
                    LoadCommandsDE();
                    LoadCommandsVersion();
                    CheckFixedCommands();
                }
                else
                {
                    LoadCommandsEN();
                    LoadCommandsVersion();
                    CheckFixedCommands();
                }
            }
        }

        /// <summary>
        /// The upgrade method is chosen by the current language, not the language the list was
        /// written in. A Spanish file loaded while English is active therefore gets English entries
        /// appended.
        /// </summary>
        private static void LoadCommandsVersion()
        {
            if (Language.IsSpanish)
            {
                LoadCommandsES30();
            }
            else if (Language.IsGerman)
            {
                LoadCommandsDE30();
            }
            else
            {
                LoadCommandsEN30();
            }
        }

        /// <summary>
        /// Refills the existing list instance, so holders of CommandDataList see the change, then
        /// saves. Memory is updated before the write, so if the write throws, memory and disk
        /// differ until the next successful save. No placeholders are added here.
        /// </summary>
        public static void WriteCommandData(List<CommandData> commandDataList)
        {
            // Clear and AddRange are used instead of replacing the field, which keeps the same
            // List object.
            _commands.Clear();
            _commands.AddRange(commandDataList);

            // Does nothing when the folder already exists.
            Directory.CreateDirectory(DOCUMENTS_PATH);
            // Saves the passed list as indented JSON, which is the format LoadCommands reads back.
            File.WriteAllText(_filePath, JsonConvert.SerializeObject(commandDataList, Formatting.Indented));
        }

        #endregion

        #region Command Events

        /// <summary>
        /// Maps each fuel-calculator event to its fixed event code and runs that code through
        /// ProcessVoiceCommand, so the text stored on the matching Event entry is what
        /// CommandHelper.ProcessCommandMessage receives. For example, PitEntry becomes PIT_ENTRY,
        /// which with the English defaults finds "Refuel $FuelRequiredAtPitStop$ $FuelUnits$".
        /// </summary>
        public static void ProcessFuelCalcEvent(FuelCalcEventArgs e)
        {
            // Left empty for the countdown and SpeakMessage cases, and for any enum value without
            // a case, which skips the lookup.
            string fuelCalcEvent = String.Empty;

            switch (e.Event)
            {
                case FuelCalcEventEnum.FirstTimeInCar:
                    fuelCalcEvent = FIRST_TIME_INCAR;
                    break;
                case FuelCalcEventEnum.PitEntry:
                    fuelCalcEvent = PIT_ENTRY;
                    break;
                case FuelCalcEventEnum.PitExit:
                    fuelCalcEvent = PIT_EXIT;
                    break;
                case FuelCalcEventEnum.TenLapsToEnd:
                    fuelCalcEvent = LAST_TEN_LAPS;
                    break;
                case FuelCalcEventEnum.FiveLapsToEnd:
                    fuelCalcEvent = LAST_FIVE_LAPS;
                    break;
                case FuelCalcEventEnum.TwoLapsToEnd:
                    fuelCalcEvent = LAST_TWO_LAPS;
                    break;
                case FuelCalcEventEnum.WhiteFlag:
                    fuelCalcEvent = WHITE_FLAG;
                    break;
                case FuelCalcEventEnum.BoxThisLap:
                    fuelCalcEvent = BOX_THIS_LAP;
                    break;
                case FuelCalcEventEnum.BoxBoxBox:
                    fuelCalcEvent = BOX_BOX_BOX;
                    break;
                case FuelCalcEventEnum.CheckeredFlag:
                    fuelCalcEvent = CHECKERED_FLAG;
                    break;
                case FuelCalcEventEnum.NewLap:
                    fuelCalcEvent = NEW_LAP;
                    break;
                case FuelCalcEventEnum.LastLapTime:
                    fuelCalcEvent = LAST_LAP_TIME;
                    break;
                case FuelCalcEventEnum.BestLapTime:
                    fuelCalcEvent = BEST_LAP_TIME;
                    break;
                case FuelCalcEventEnum.PitWindowOpen:
                    fuelCalcEvent = PIT_WINDOW_OPEN;
                    break;
                // Each countdown step sends a literal digit straight to CommandHelper.TestMessage
                // without using the list, so no stored entry can change or silence it.
                case FuelCalcEventEnum.PitStallCountdown5:
                    CommandHelper.TestMessage("5");
                    break;
                case FuelCalcEventEnum.PitStallCountdown4:
                    CommandHelper.TestMessage("4");
                    break;
                case FuelCalcEventEnum.PitStallCountdown3:
                    CommandHelper.TestMessage("3");
                    break;
                case FuelCalcEventEnum.PitStallCountdown2:
                    CommandHelper.TestMessage("2");
                    break;
                case FuelCalcEventEnum.PitStallCountdown1:
                    CommandHelper.TestMessage("1");
                    break;
                // Passes the event's own text through, also without using the list.
                case FuelCalcEventEnum.SpeakMessage:
                    CommandHelper.TestMessage(e.SpeakMessage);
                    break;
                case FuelCalcEventEnum.FlagBlack:
                    fuelCalcEvent = FLAG_BLACK;
                    break;
                case FuelCalcEventEnum.FlagBlue:
                    fuelCalcEvent = FLAG_BLUE;
                    break;
                case FuelCalcEventEnum.FlagCaution:
                    fuelCalcEvent = FLAG_CAUTION;
                    break;
                case FuelCalcEventEnum.FlagRepair:
                    fuelCalcEvent = FLAG_REPAIR;
                    break;
                case FuelCalcEventEnum.FlagYellow:
                    fuelCalcEvent = FLAG_YELLOW;
                    break;
                case FuelCalcEventEnum.FuelPressureWarning:
                    fuelCalcEvent = ENGINE_WARNING_FUEL_PRESSURE;
                    break;
                case FuelCalcEventEnum.OilPressureWarning:
                    fuelCalcEvent = ENGINE_WARNING_OIL_PRESSURE;
                    break;
                case FuelCalcEventEnum.WaterTemperatureWarning:
                    fuelCalcEvent = ENGINE_WARNING_WATER_TEMP;
                    break;
                case FuelCalcEventEnum.EngineStalled:
                    fuelCalcEvent = ENGINE_WARNING_ENGINE_STALLED;
                    break;
                case FuelCalcEventEnum.GridGoincarWarning:
                    fuelCalcEvent = GRID_GOINCAR_WARNING;
                    break;
                case FuelCalcEventEnum.GridFuelWarning:
                    fuelCalcEvent = GRID_FUEL_WARNING;
                    break;
            }

            // An empty code skips the lookup. A non-empty code with no matching entry also does
            // nothing, because ProcessVoiceCommand ignores unknown text.
            if (!String.IsNullOrEmpty(fuelCalcEvent))
            {
                ProcessVoiceCommand(fuelCalcEvent);
            }
        }

        #endregion

        #region Command List Get

        /// <summary>
        /// Returns the command words of Message entries that have non-empty text. Message entries
        /// with empty text are left out.
        /// </summary>
        public static string[] GetTestCommands()
        {
            return _commands.Where(x => !String.IsNullOrEmpty(x.Message) && x.Type == CommandTypeEnum.Message).Select(x => x.Command).ToArray();
        }

        /// <summary>
        /// Returns the phrases that can trigger an entry by name: every type except Constant and
        /// Event, including Key entries. Entries with an empty Command, such as the action and
        /// pit-box placeholders, are dropped.
        /// </summary>
        public static string[] GetVoiceCommands()
        {
            return _commands.Where(x => !String.IsNullOrEmpty(x.Command) && x.Type != CommandTypeEnum.Constant && x.Type != CommandTypeEnum.Event).Select(x => x.Command).ToArray();
        }

        /// <summary>
        /// Returns the Message of the first Constant whose Command equals the code exactly and
        /// case-sensitively, unlike ProcessVoiceCommand. Returns null when there is none. After
        /// CheckFixedCommands every code in _constantList has an entry, but its text may be empty.
        /// </summary>
        public static string GetConstant(string constant)
        {
            return _commands.Where(x => x.Type == CommandTypeEnum.Constant && x.Command == constant).Select(x => x.Message).FirstOrDefault();
        }

        #endregion

        #region Command Methods

        /// <summary>
        /// Runs two independent steps: dispatching a matching entry, then numeric fuel handling.
        /// Both can run for the same text.
        /// </summary>
        public static void ProcessVoiceCommand(string commandText)
        {
            // Matches case-insensitively, so "PIT STOP" finds the English "pit stop". Only the
            // first match is used, so when entries share a Command the earlier one wins.
            CommandData command = _commands.Where(x => x.Command.Equals(commandText, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
            if (command != null)
            {
                // Message, Event and Constant share one handler. A Type without a case does
                // nothing.
                switch (command.Type)
                {
                    case CommandTypeEnum.Action:
                        CommandHelper.ProcessCommandAction(command);
                        break;
                    case CommandTypeEnum.Key:
                        CommandHelper.ProcessCommandKey(command);
                        break;
                    case CommandTypeEnum.Message:
                    case CommandTypeEnum.Event:
                    case CommandTypeEnum.Constant:
                        CommandHelper.ProcessCommandMessage(command);
                        break;
                    case CommandTypeEnum.PitBox:
                        CommandHelper.ProcessCommandPitBox(command);
                        break;
                    case CommandTypeEnum.Process:
                        CommandHelper.ProcessCommandProcess(command);
                        break;
                }
            }

            // Runs whether or not an entry matched. For example, "40" with
            // CommandHelper.FuelCommand set calls LoadFuel(40), and if FuelToCommand is also set,
            // LoadFuelTo(40) runs as well.
            if (CommandHelper.IsNumeric(commandText))
            {
                var fuelAmount = 0;

                // If parsing fails, for example on a number above Int32.MaxValue, no fuel is
                // loaded.
                if (Int32.TryParse(commandText, out fuelAmount))
                {
                    if (CommandHelper.FuelCommand)
                    {
                        CommandHelper.LoadFuel(fuelAmount);
                    }

                    if (CommandHelper.FuelToCommand)
                    {
                        CommandHelper.LoadFuelTo(fuelAmount);
                    }
                }
            }
        }

        #endregion

        #region CommandButtons Methods

        /// <summary>
        /// Returns each distinct non-empty device GUID that has at least one bound entry. GroupBy
        /// keeps the order in which each GUID first appears in the list.
        /// </summary>
        public static List<Guid> GetDeviceGuids()
        {
            return _commands.Where(x => x.DeviceGuid != Guid.Empty).GroupBy(x => x.DeviceGuid).Select(x => x.Key).ToList();
        }

        /// <summary>
        /// Runs every entry bound to this device whose DeviceButton is among the pressed buttons,
        /// in list order, so one button can trigger several entries. It uses the same dispatch as
        /// ProcessVoiceCommand but has no numeric fuel step.
        /// </summary>
        public static void ProcessButtonCommands(Guid deviceGuid, IEnumerable<int> buttons)
        {
            // A lazy query that Any evaluates and then foreach evaluates again. Contains
            // enumerates buttons once per entry, so buttons must be re-enumerable.
            var commands = _commands.Where(x => x.DeviceGuid == deviceGuid && buttons.Contains(x.DeviceButton));
            if (commands != null && commands.Any())
            {
                foreach (CommandData command in commands)
                {
                    switch (command.Type)
                    {
                        case CommandTypeEnum.Action:
                            CommandHelper.ProcessCommandAction(command);
                            break;
                        case CommandTypeEnum.Key:
                            CommandHelper.ProcessCommandKey(command);
                            break;
                        case CommandTypeEnum.Message:
                        case CommandTypeEnum.Event:
                        case CommandTypeEnum.Constant:
                            CommandHelper.ProcessCommandMessage(command);
                            break;
                        case CommandTypeEnum.PitBox:
                            CommandHelper.ProcessCommandPitBox(command);
                            break;
                        case CommandTypeEnum.Process:
                            CommandHelper.ProcessCommandProcess(command);
                            break;
                    }
                }
            }
        }

        #endregion

        #region Default Commands

        /// <summary>
        /// Spanish defaults. Clearing first discards whatever a failed file load left behind.
        /// Three-argument entries hold the word, type and text. Four-argument entries add a code or
        /// key name before the text. $Name$ tokens and {0} are stored as written, and nothing in
        /// this file fills them.
        /// </summary>
        private static void LoadCommandsES()
        {
            _commands.Clear();
            //Test
            _commands.Add(new CommandData("parada", CommandTypeEnum.Message, "Parar en vuelta $PitOnLap$"));
            _commands.Add(new CommandData("combustible", CommandTypeEnum.Message, "En la parada necesitas $FuelRequiredAtPitStop$ $FuelUnits$"));
            _commands.Add(new CommandData("consumo", CommandTypeEnum.Message, "El consumo es de $AverageFuel$"));
            _commands.Add(new CommandData("final", CommandTypeEnum.Message, "Te quedan $RemainLaps$ vueltas para el final"));
            _commands.Add(new CommandData("vueltas", CommandTypeEnum.Message, "Te quedan $EstimatedLaps$ vueltas de combustible."));
            _commands.Add(new CommandData("sof", CommandTypeEnum.Message, "$SoF$"));
            _commands.Add(new CommandData("hora", CommandTypeEnum.Message, "Son las $LocalTime$"));
            _commands.Add(new CommandData("temperatura", CommandTypeEnum.Message, "$TrackTempCrew$"));
            _commands.Add(new CommandData("combustible carrera", CommandTypeEnum.Message, "Estimados $EstimatedFuelToStartRace$ $FuelUnits$ para terminar la carrera."));
            //Actions
            _commands.Add(new CommandData("cambiar ruedas", CommandTypeEnum.PitBox, CHANGE_TIRES, "Establecido cambiar ruedas."));
            _commands.Add(new CommandData("no cambiar ruedas", CommandTypeEnum.PitBox, NO_CHANGE_TIRES, "Establecido no cambiar ruedas."));
            _commands.Add(new CommandData("cargar combustible", CommandTypeEnum.PitBox, LOAD_FUEL, "Establecido cargar {0}"));
            _commands.Add(new CommandData("cargar combustible hasta", CommandTypeEnum.PitBox, LOAD_FUEL_TO, "Establecido cargar hasta {0}"));
            _commands.Add(new CommandData("solo reparar", CommandTypeEnum.PitBox, ONLY_REPAIR, "Establecido solo reparar."));
            _commands.Add(new CommandData("subir presiones", CommandTypeEnum.PitBox, HIGHER_TIRES_PRESSURE, "Subir presiones"));
            _commands.Add(new CommandData("bajar presiones", CommandTypeEnum.PitBox, LOWER_TIRES_PRESSURE, "Bajar presiones"));
            _commands.Add(new CommandData("combustible automático si", CommandTypeEnum.Action, AUTOMATIC_FUEL, "Combustible automático SI"));
            _commands.Add(new CommandData("combustible automático no", CommandTypeEnum.Action, NO_AUTOMATIC_FUEL, "Combustible automático NO"));
            _commands.Add(new CommandData("repite", CommandTypeEnum.Action, REPEAT, string.Empty));
            _commands.Add(new CommandData("captura pantalla", CommandTypeEnum.Action, SCREENSHOT, string.Empty));
            //Keys
            _commands.Add(new CommandData("entro", CommandTypeEnum.Key, "D1", string.Empty));
            // The Key entries store a key name (D1–D6, F1–F6) as their code. Every language maps
            // its phrases to the same key names.
            _commands.Add(new CommandData("salgo", CommandTypeEnum.Key, "D2", string.Empty));
            _commands.Add(new CommandData("izquierda", CommandTypeEnum.Key, "D3", string.Empty));
            _commands.Add(new CommandData("derecha", CommandTypeEnum.Key, "D4", string.Empty));
            _commands.Add(new CommandData("perdona", CommandTypeEnum.Key, "D5", string.Empty));
            _commands.Add(new CommandData("gracias", CommandTypeEnum.Key, "D6", string.Empty));
            _commands.Add(new CommandData("ver relative", CommandTypeEnum.Key, "F3", string.Empty));
            _commands.Add(new CommandData("ver tiempos", CommandTypeEnum.Key, "F2", string.Empty));
            _commands.Add(new CommandData("ver tiempo vuelta", CommandTypeEnum.Key, "F1", string.Empty));
            _commands.Add(new CommandData("ver combustible", CommandTypeEnum.Key, "F4", string.Empty));
            _commands.Add(new CommandData("ver ruedas", CommandTypeEnum.Key, "F5", string.Empty));
            _commands.Add(new CommandData("ver información ruedas", CommandTypeEnum.Key, "F6", string.Empty));
            //Events
            _commands.Add(new CommandData(PIT_ENTRY, CommandTypeEnum.Event, "Cargar $FuelRequiredAtPitStop$ $FuelUnits$"));
            _commands.Add(new CommandData(PIT_EXIT, CommandTypeEnum.Event, "$LastPitLaneTimeSeconds$ segundos en pitbox. Sales con $FuelRemaining$ $FuelUnits$, para dar $EstimatedLaps$ vueltas."));
            _commands.Add(new CommandData(LAST_TEN_LAPS, CommandTypeEnum.Event, "10 vueltas para el final."));
            _commands.Add(new CommandData(LAST_FIVE_LAPS, CommandTypeEnum.Event, "5 vueltas para el final."));
            _commands.Add(new CommandData(LAST_TWO_LAPS, CommandTypeEnum.Event, "2 vueltas para el final."));
            // CHECKERED_FLAG gets empty text here. The English and German lists leave it out, and
            // CheckFixedCommands then adds it empty, so in every language it starts with no text.
            _commands.Add(new CommandData(CHECKERED_FLAG, CommandTypeEnum.Event, ""));
            _commands.Add(new CommandData(WHITE_FLAG, CommandTypeEnum.Event, "Última vuelta."));
            _commands.Add(new CommandData(BOX_THIS_LAP, CommandTypeEnum.Event, "Parar en esta vuelta."));
            _commands.Add(new CommandData(BOX_BOX_BOX, CommandTypeEnum.Event, "BOX BOX BOX"));
            _commands.Add(new CommandData(PIT_WINDOW_OPEN, CommandTypeEnum.Event, "Inicio ventana de parada"));
            _commands.Add(new CommandData(GRID_GOINCAR_WARNING, CommandTypeEnum.Event, "Empieza la carrera"));
            // Flag, engine-warning, lap and FIRST_TIME_INCAR events have no entry here and are
            // added empty by CheckFixedCommands.
            _commands.Add(new CommandData(GRID_FUEL_WARNING, CommandTypeEnum.Event, "Comprueba el combustible. Estimados $EstimatedFuelToStartRace$ $FuelUnits$"));
            //Constants
            _commands.Add(new CommandData(LITERS, CommandTypeEnum.Constant, "litros"));
            _commands.Add(new CommandData(KILOGRAMS, CommandTypeEnum.Constant, "kilos"));
            _commands.Add(new CommandData(GALLONS, CommandTypeEnum.Constant, "galones"));
            _commands.Add(new CommandData(POUNDS, CommandTypeEnum.Constant, "libras"));
            _commands.Add(new CommandData(HOURS, CommandTypeEnum.Constant, "horas"));
            _commands.Add(new CommandData(SECONDS, CommandTypeEnum.Constant, "segundos"));
            _commands.Add(new CommandData(KEY_COMMAND_CONFIRMATION, CommandTypeEnum.Constant, "okey"));
            _commands.Add(new CommandData(VOICE_RECOGNITION_ENABLED, CommandTypeEnum.Constant, "voz activada"));
            // Includes HOURS and SECONDS but not MINUTES or MILLISECONDS.
            _commands.Add(new CommandData(VOICE_RECOGNITION_DISABLED, CommandTypeEnum.Constant, "voz desactivada"));
        }

        /// <summary>
        /// Appends later entries to a list without GRID_FUEL_WARNING, which is treated as the sign
        /// that all of them are present. The two Message entries are added even if entries with the
        /// same words exist, which creates duplicates; the earlier one wins in ProcessVoiceCommand.
        /// </summary>
        private static void LoadCommandsES30()
        {
            if (_commands.Any(x => x.Command == GRID_FUEL_WARNING))
            {
                return;
            }

            _commands.Add(new CommandData("temperatura", CommandTypeEnum.Message, "$TrackTempCrew$"));
            _commands.Add(new CommandData("combustible carrera", CommandTypeEnum.Message, "Estimados $EstimatedFuelToStartRace$ $FuelUnits$ para terminar la carrera."));
            _commands.Add(new CommandData(GRID_GOINCAR_WARNING, CommandTypeEnum.Event, "Empieza la carrera"));
            _commands.Add(new CommandData(GRID_FUEL_WARNING, CommandTypeEnum.Event, "Comprueba el combustible. Estimados $EstimatedFuelToStartRace$ $FuelUnits$"));

            // The || short-circuits, so FirstOrDefault is reached only when an entry exists and
            // cannot be null. For example, with [FIRST_TIME_INCAR "", FIRST_TIME_INCAR "hola"],
            // the first entry is empty, so the empty copy is removed and the default is added. The
            // result is two entries that both have text.
            if (!_commands.Any(x => x.Command == FIRST_TIME_INCAR) || String.IsNullOrEmpty(_commands.Where(x => x.Command == FIRST_TIME_INCAR).FirstOrDefault().Message))
            {
                _commands.RemoveAll(x => x.Command == FIRST_TIME_INCAR && String.IsNullOrEmpty(x.Message));
                _commands.Add(new CommandData(FIRST_TIME_INCAR, CommandTypeEnum.Event, "Pista $TrackTempCrew$ grados. El soft es $SoF$."));
            }
        }

        /// <summary>
        /// English defaults, in the same layout as the Spanish ones but without a CHECKERED_FLAG
        /// entry.
        /// </summary>
        private static void LoadCommandsEN()
        {
            _commands.Clear();
            //Test
            _commands.Add(new CommandData("pit stop", CommandTypeEnum.Message, "Pit stop on lap $PitOnLap$"));
            _commands.Add(new CommandData("fuel", CommandTypeEnum.Message, "At the pit stop you need $FuelRequiredAtPitStop$ $FuelUnits$"));
            _commands.Add(new CommandData("average", CommandTypeEnum.Message, "The fuel average is $AverageFuel$"));
            _commands.Add(new CommandData("finish", CommandTypeEnum.Message, "$RemainLaps$ laps to go"));
            _commands.Add(new CommandData("laps", CommandTypeEnum.Message, "$EstimatedLaps$ laps of fuel."));
            _commands.Add(new CommandData("sof", CommandTypeEnum.Message, "$SoF$"));
            _commands.Add(new CommandData("time", CommandTypeEnum.Message, "It's $LocalTime$"));
            _commands.Add(new CommandData("temperature", CommandTypeEnum.Message, "$TrackTempCrew$"));
            _commands.Add(new CommandData("race fuel", CommandTypeEnum.Message, "Estimated $EstimatedFuelToStartRace$ $FuelUnits$ for end race"));
            //Actions
            _commands.Add(new CommandData("change tires", CommandTypeEnum.PitBox, CHANGE_TIRES, "change tires"));
            _commands.Add(new CommandData("do not change tires", CommandTypeEnum.PitBox, NO_CHANGE_TIRES, "Do not change tires"));
            _commands.Add(new CommandData("Refuel", CommandTypeEnum.PitBox, LOAD_FUEL, "Refuel {0}"));
            _commands.Add(new CommandData("Fill fuel to", CommandTypeEnum.PitBox, LOAD_FUEL_TO, "Fill fuel to {0}"));
            _commands.Add(new CommandData("only repair", CommandTypeEnum.PitBox, ONLY_REPAIR, "only repair."));
            _commands.Add(new CommandData("higher pressure", CommandTypeEnum.PitBox, HIGHER_TIRES_PRESSURE, "Higher pressure"));
            _commands.Add(new CommandData("lower pressure", CommandTypeEnum.PitBox, LOWER_TIRES_PRESSURE, "Lower pressure"));
            _commands.Add(new CommandData("Automatic Fuel yes", CommandTypeEnum.Action, AUTOMATIC_FUEL, "Automatic Fuel yes"));
            _commands.Add(new CommandData("Automatic Fuel no", CommandTypeEnum.Action, NO_AUTOMATIC_FUEL, "Automatic Fuel no"));
            _commands.Add(new CommandData("repeat", CommandTypeEnum.Action, REPEAT, string.Empty));
            _commands.Add(new CommandData("screenshot", CommandTypeEnum.Action, SCREENSHOT, string.Empty));
            //Keys
            _commands.Add(new CommandData("pitting in", CommandTypeEnum.Key, "D1", string.Empty));
            _commands.Add(new CommandData("pitting out", CommandTypeEnum.Key, "D2", string.Empty));
            _commands.Add(new CommandData("left", CommandTypeEnum.Key, "D3", string.Empty));
            _commands.Add(new CommandData("right", CommandTypeEnum.Key, "D4", string.Empty));
            _commands.Add(new CommandData("sorry", CommandTypeEnum.Key, "D5", string.Empty));
            _commands.Add(new CommandData("thanks", CommandTypeEnum.Key, "D6", string.Empty));
            _commands.Add(new CommandData("view relative", CommandTypeEnum.Key, "F3", string.Empty));
            _commands.Add(new CommandData("view standings", CommandTypeEnum.Key, "F2", string.Empty));
            _commands.Add(new CommandData("view lap timing", CommandTypeEnum.Key, "F1", string.Empty));
            _commands.Add(new CommandData("view fuel", CommandTypeEnum.Key, "F4", string.Empty));
            _commands.Add(new CommandData("view tires", CommandTypeEnum.Key, "F5", string.Empty));
            _commands.Add(new CommandData("view tires infomation", CommandTypeEnum.Key, "F6", string.Empty));
            //Events
            _commands.Add(new CommandData(PIT_ENTRY, CommandTypeEnum.Event, "Refuel $FuelRequiredAtPitStop$ $FuelUnits$"));
            _commands.Add(new CommandData(PIT_EXIT, CommandTypeEnum.Event, "$LastPitLaneTimeSeconds$ seconds at pit box. You go out with $FuelRemaining$ $FuelUnits$, for $EstimatedLaps$ laps."));
            _commands.Add(new CommandData(LAST_TEN_LAPS, CommandTypeEnum.Event, "10 laps to go."));
            _commands.Add(new CommandData(LAST_FIVE_LAPS, CommandTypeEnum.Event, "5 laps to go."));
            _commands.Add(new CommandData(LAST_TWO_LAPS, CommandTypeEnum.Event, "2 laps to go."));
            _commands.Add(new CommandData(WHITE_FLAG, CommandTypeEnum.Event, "Last lap."));
            _commands.Add(new CommandData(BOX_THIS_LAP, CommandTypeEnum.Event, "Pit box at this lap."));
            _commands.Add(new CommandData(BOX_BOX_BOX, CommandTypeEnum.Event, "BOX BOX BOX"));
            _commands.Add(new CommandData(PIT_WINDOW_OPEN, CommandTypeEnum.Event, "Pit window open"));
            _commands.Add(new CommandData(GRID_GOINCAR_WARNING, CommandTypeEnum.Event, "The race starts"));
            _commands.Add(new CommandData(GRID_FUEL_WARNING, CommandTypeEnum.Event, "Check the fuel. Estimated $EstimatedFuelToStartRace$ $FuelUnits$"));
            //Constants
            _commands.Add(new CommandData(LITERS, CommandTypeEnum.Constant, "liters"));
            _commands.Add(new CommandData(KILOGRAMS, CommandTypeEnum.Constant, "kilograms"));
            _commands.Add(new CommandData(GALLONS, CommandTypeEnum.Constant, "gallons"));
            _commands.Add(new CommandData(POUNDS, CommandTypeEnum.Constant, "pounds"));
            _commands.Add(new CommandData(HOURS, CommandTypeEnum.Constant, "hours"));
            _commands.Add(new CommandData(SECONDS, CommandTypeEnum.Constant, "seconds"));
            _commands.Add(new CommandData(KEY_COMMAND_CONFIRMATION, CommandTypeEnum.Constant, "done"));
            _commands.Add(new CommandData(VOICE_RECOGNITION_ENABLED, CommandTypeEnum.Constant, "voice on"));
            _commands.Add(new CommandData(VOICE_RECOGNITION_DISABLED, CommandTypeEnum.Constant, "voice off"));
        }

        /// <summary>
        /// The same upgrade as LoadCommandsES30, with English text.
        /// </summary>
        private static void LoadCommandsEN30()
        {
            if (_commands.Any(x => x.Command == GRID_FUEL_WARNING))
            {
                return;
            }

            _commands.Add(new CommandData("temperature", CommandTypeEnum.Message, "$TrackTempCrew$"));
            _commands.Add(new CommandData("race fuel", CommandTypeEnum.Message, "Estimated $EstimatedFuelToStartRace$ $FuelUnits$ for end race"));
            _commands.Add(new CommandData(GRID_GOINCAR_WARNING, CommandTypeEnum.Event, "The race starts"));
            _commands.Add(new CommandData(GRID_FUEL_WARNING, CommandTypeEnum.Event, "Check the fuel. Estimated $EstimatedFuelToStartRace$ $FuelUnits$"));

            if (!_commands.Any(x => x.Command == FIRST_TIME_INCAR) || String.IsNullOrEmpty(_commands.Where(x => x.Command == FIRST_TIME_INCAR).FirstOrDefault().Message))
            {
                _commands.RemoveAll(x => x.Command == FIRST_TIME_INCAR && String.IsNullOrEmpty(x.Message));
                _commands.Add(new CommandData(FIRST_TIME_INCAR, CommandTypeEnum.Event, "Track $TrackTempCrew$ degrees. The SOF is $SoF$."));
            }
        }

        /// <summary>
        /// German defaults. They hold the same codes in a different order, which changes the order
        /// the Get methods return. They lack CHECKERED_FLAG and the HOURS and SECONDS constants.
        /// </summary>
        private static void LoadCommandsDE()
        {
            _commands.Clear();
            _commands.Add(new CommandData("Benzin", CommandTypeEnum.Message, "Beim nächsten Boxenstop brauchst Du $FuelRequiredAtPitStop$ $FuelUnits$"));
            _commands.Add(new CommandData("Box", CommandTypeEnum.Message, "Boxenstop in Runde  $PitOnLap$"));
            _commands.Add(new CommandData("Feld", CommandTypeEnum.Message, "$SoF$"));
            _commands.Add(new CommandData("Mittelwert", CommandTypeEnum.Message, "Der  Verbrauchsmittelwert ist  $AverageFuel$"));
            _commands.Add(new CommandData("Runden", CommandTypeEnum.Message, "Benzin noch für $EstimatedLaps$  Runden "));
            _commands.Add(new CommandData("Uhrzeit", CommandTypeEnum.Message, "Es ist $LocalTime$"));
            _commands.Add(new CommandData("Ziel", CommandTypeEnum.Message, "Noch $RemainLaps$ Runden"));
            _commands.Add(new CommandData("Temperatur", CommandTypeEnum.Message, "$TrackTempCrew$"));
            _commands.Add(new CommandData("Rennbenzin", CommandTypeEnum.Message, "Geschätzte $EstimatedFuelToStartRace$ $FuelUnits$ für das Endrennen"));
            //Events
            _commands.Add(new CommandData(BOX_BOX_BOX, CommandTypeEnum.Event, "BOX BOX BOX"));
            _commands.Add(new CommandData(BOX_THIS_LAP, CommandTypeEnum.Event, "Diese Runde in die Box"));
            _commands.Add(new CommandData(LAST_FIVE_LAPS, CommandTypeEnum.Event, "Noch 5 Runden"));
            _commands.Add(new CommandData(LAST_TEN_LAPS, CommandTypeEnum.Event, "Noch 10 Runden"));
            _commands.Add(new CommandData(LAST_TWO_LAPS, CommandTypeEnum.Event, "Noch 2 Runden"));
            _commands.Add(new CommandData(PIT_ENTRY, CommandTypeEnum.Event, "Tanke  $FuelRequiredAtPitStop$ $FuelUnits$ auf"));
            _commands.Add(new CommandData(PIT_EXIT, CommandTypeEnum.Event, "Du warst $LastPitLaneTimeSeconds$ Sekunden an der Box. Du kommst raus mit $FuelRemaining$ $FuelUnits$, für $EstimatedLaps$ Runden."));
            _commands.Add(new CommandData(WHITE_FLAG, CommandTypeEnum.Event, "Letzte Runde"));
            _commands.Add(new CommandData(PIT_WINDOW_OPEN, CommandTypeEnum.Event, "Stopp-Fenster geöffnet"));
            _commands.Add(new CommandData(GRID_GOINCAR_WARNING, CommandTypeEnum.Event, "Das Rennen beginnt"));
            _commands.Add(new CommandData(GRID_FUEL_WARNING, CommandTypeEnum.Event, "Überprüfen Sie den Kraftstoff. Geschätzt $EstimatedFuelToStartRace$ $FuelUnits$"));

            //Keys
            _commands.Add(new CommandData("Danke", CommandTypeEnum.Key, "D6", ""));
            _commands.Add(new CommandData("Entschuldigung", CommandTypeEnum.Key, "D5", ""));
            _commands.Add(new CommandData("Komme raus", CommandTypeEnum.Key, "D2", ""));
            _commands.Add(new CommandData("Komme rein", CommandTypeEnum.Key, "D1", ""));
            _commands.Add(new CommandData("Links", CommandTypeEnum.Key, "D3", ""));
            _commands.Add(new CommandData("Rechts", CommandTypeEnum.Key, "D4", ""));
            _commands.Add(new CommandData("Zeige Benzin", CommandTypeEnum.Key, "F4", ""));
            _commands.Add(new CommandData("Zeige Reifen", CommandTypeEnum.Key, "F5", ""));
            _commands.Add(new CommandData("Zeige Reifenzustand", CommandTypeEnum.Key, "F6", ""));
            _commands.Add(new CommandData("Zeige Relativ", CommandTypeEnum.Key, "F3", ""));
            _commands.Add(new CommandData("Zeige Stand", CommandTypeEnum.Key, "F2", ""));
            _commands.Add(new CommandData("Zeige Zeiten", CommandTypeEnum.Key, "F1", ""));

            _commands.Add(new CommandData("Auftanken", CommandTypeEnum.PitBox, LOAD_FUEL, "Tanken auf  {0}"));
            _commands.Add(new CommandData("Auftanken up", CommandTypeEnum.PitBox, LOAD_FUEL_TO, "Tanken auf up {0}"));
            _commands.Add(new CommandData("Keine Reifen", CommandTypeEnum.PitBox, NO_CHANGE_TIRES, "Kein Reifenwechsel"));
            _commands.Add(new CommandData("Nur Reparatur", CommandTypeEnum.PitBox, ONLY_REPAIR, "Nur Reparatur."));
            _commands.Add(new CommandData("Reifendruck erhöhen", CommandTypeEnum.PitBox, HIGHER_TIRES_PRESSURE, "Reifendruck erhöhen"));
            _commands.Add(new CommandData("Reifendruck verringern", CommandTypeEnum.PitBox, LOWER_TIRES_PRESSURE, "Reifendruck verringern"));
            _commands.Add(new CommandData("Reifenwechsel", CommandTypeEnum.PitBox, CHANGE_TIRES, "Reifenwechsel"));

            _commands.Add(new CommandData("Automatisch Tanken aus", CommandTypeEnum.Action, NO_AUTOMATIC_FUEL, "Automatisch Tanken ausgeschaltet"));
            _commands.Add(new CommandData("Automatisch Tanken ein", CommandTypeEnum.Action, AUTOMATIC_FUEL, "Automatisch Auftanken eingeschaltet"));
            _commands.Add(new CommandData("Wiederhole", CommandTypeEnum.Action, REPEAT, ""));
            _commands.Add(new CommandData("Bildschirmfoto", CommandTypeEnum.Action, SCREENSHOT, ""));

            _commands.Add(new CommandData(GALLONS, CommandTypeEnum.Constant, "Gallonen"));
            _commands.Add(new CommandData(KEY_COMMAND_CONFIRMATION, CommandTypeEnum.Constant, "Erledigt"));
            _commands.Add(new CommandData(KILOGRAMS, CommandTypeEnum.Constant, "Kilogramm"));
            _commands.Add(new CommandData(LITERS, CommandTypeEnum.Constant, "Liter"));
            _commands.Add(new CommandData(POUNDS, CommandTypeEnum.Constant, "Pfund"));
            _commands.Add(new CommandData(VOICE_RECOGNITION_ENABLED, CommandTypeEnum.Constant, "Stimme Ein"));
            _commands.Add(new CommandData(VOICE_RECOGNITION_DISABLED, CommandTypeEnum.Constant, "Stimme Aus"));
        }

        /// <summary>
        /// The same upgrade as LoadCommandsES30, with German text.
        /// </summary>
        private static void LoadCommandsDE30()
        {
            if (_commands.Any(x => x.Command == GRID_FUEL_WARNING))
            {
                return;
            }

            _commands.Add(new CommandData("Temperatur", CommandTypeEnum.Message, "$TrackTempCrew$"));
            _commands.Add(new CommandData("Rennbenzin", CommandTypeEnum.Message, "Geschätzte $EstimatedFuelToStartRace$ $FuelUnits$ für das Endrennen"));
            _commands.Add(new CommandData(GRID_GOINCAR_WARNING, CommandTypeEnum.Event, "Das Rennen beginnt"));
            _commands.Add(new CommandData(GRID_FUEL_WARNING, CommandTypeEnum.Event, "Überprüfen Sie den Kraftstoff. Geschätzt $EstimatedFuelToStartRace$ $FuelUnits$"));

            if (!_commands.Any(x => x.Command == FIRST_TIME_INCAR) || String.IsNullOrEmpty(_commands.Where(x => x.Command == FIRST_TIME_INCAR).FirstOrDefault().Message))
            {
                _commands.RemoveAll(x => x.Command == FIRST_TIME_INCAR && String.IsNullOrEmpty(x.Message));
                _commands.Add(new CommandData(FIRST_TIME_INCAR, CommandTypeEnum.Event, "Verfolgen Sie $TrackTempCrew$ Grad. Der SOF ist $SoF$."));
            }
        }

        /// <summary>
        /// Makes sure every fixed code has an entry of its type, appending an empty one where it is
        /// missing. Existing entries are never changed or removed. The check is exact and
        /// case-sensitive. For example, the German defaults receive four empty constants (HOURS,
        /// MINUTES, SECONDS, MILLISECONDS), several empty events and a PITBOX_STRATEGY_CLEAR
        /// placeholder.
        /// </summary>
        public static void CheckFixedCommands()
        {
            // values is a lazy query, so each Contains re-reads _commands, including placeholders
            // added earlier in the same loop. The query finishes before each Add, so the list is
            // never changed while it is being enumerated.
            var values = _commands.Where(x => x.Type == CommandTypeEnum.Constant).Select(x => x.Command);
            foreach (var constant in _constantList.Where(x => !values.Contains(x)))
            {
                _commands.Add(new CommandData(constant, CommandTypeEnum.Constant, String.Empty));
            }

            // Events, like constants, are matched by Command.
            values = _commands.Where(x => x.Type == CommandTypeEnum.Event).Select(x => x.Command);
            foreach (var commandEvent in _eventList.Where(x => !values.Contains(x)))
            {
                _commands.Add(new CommandData(commandEvent, CommandTypeEnum.Event, String.Empty));
            }

            // Actions and pit-box entries are matched by Action, within their own type, so a Key
            // entry whose key name equals a code does not count.
            values = _commands.Where(x => x.Type == CommandTypeEnum.Action).Select(x => x.Action);
            foreach (var commandAction in _actionList.Where(x => !values.Contains(x)))
            {
                // An empty Command means no phrase reaches this entry until the user sets one, and
                // GetVoiceCommands skips it.
                _commands.Add(new CommandData(String.Empty, CommandTypeEnum.Action, commandAction, String.Empty));
            }

            values = _commands.Where(x => x.Type == CommandTypeEnum.PitBox).Select(x => x.Action);
            foreach (var pitboxAction in _pitboxList.Where(x => !values.Contains(x)))
            {
                _commands.Add(new CommandData(String.Empty, CommandTypeEnum.PitBox, pitboxAction, String.Empty));
            }
        }

        /// <summary>
        /// Sets the unit labels on iRacingPublicData.Instance according to
        /// ConfigHelper.ImperialUnits. FuelUnits comes from the editable GALLONS or LITERS constant
        /// and is empty when that constant is only a placeholder. The abbreviation and temperature
        /// label are fixed strings.
        /// </summary>
        private static void SetDefaultMetrics()
        {
            if (ConfigHelper.ImperialUnits)
            {
                iRacingPublicData.Instance.FuelUnits = GetConstant(GALLONS);
                iRacingPublicData.Instance.FuelUnitsAbbrev = "Gal";
                iRacingPublicData.Instance.TempLabel = " F";
            }
            else
            {
                iRacingPublicData.Instance.FuelUnits = GetConstant(LITERS);
                iRacingPublicData.Instance.FuelUnitsAbbrev = "L";
                iRacingPublicData.Instance.TempLabel = " C";
            }
        }

        #endregion
    }
}
