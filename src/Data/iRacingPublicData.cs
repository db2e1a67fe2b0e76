/*
 * Collects display-ready strings for fuel, lap, session, rating, engine and temperature values in
 * one shared instance, reached through Instance. PopulateFuelCalcData copies values from an
 * iRacingData object and from EvbenorSessionInfo.Instance, scaling fuel amounts by FuelMultiplier
 * and formatting numbers as text. Temperatures go through a per-value cache and are converted to
 * Fahrenheit when ConfigHelper.ImperialUnits is set. The string indexer fetches any public
 * property by name through reflection. Reset runs once when the instance is created and blanks
 * most values.
 */
using System;
using BrineRa.Helpers;
using BrineRa.Managers;
using BrineRa.Simulator;


namespace BrineRa.Data
{
    public class iRacingPublicData
    {
        /// <summary>
        /// Raw temperatures from the last conversion. UpdateFahrenheitCelsius compares each new
        /// source value against these, so it reformats a temperature only when its value has
        /// changed.
        /// </summary>
        private float _lastTrackSurfaceTemp;
        private float _lastWeatherTemp;
        private float _lastTrackAirTemp;
        private float _lastTrackTemp;
        private float _lastTrackTempCrew;
        /// <summary>
        /// TempLabel as it stood at the last conversion. A different label sets all five cached raw
        /// temperatures to NaN, which forces every temperature text to be rebuilt on the next
        /// update.
        /// </summary>
        private string _lastTempLabel;
        private string _estimatedLaps;
        private string _pitOnLap;
        private string _pitWindowOpenLap;
        private string _stintLaps;
        private string _averageFuel;
        /// <summary>
        /// Numeric twin of AverageFuel. It holds the same scaled value without rounding, for code
        /// that needs a number rather than text.
        /// </summary>
        private float _averageFuelFloat;
        private string _lastLapFuelBurn;
        private string _sof;
        private string _classSof;
        private string _sofLabel;
        private string _fuelRemaining;
        private string _remainingLaps;
        private string _sessionNum;
        private string _sessionTime;
        private string _sessionTimeRemain;
        private string _sessionTimeEx;
        private string _sessionTimeRemainEx;
        private string _sessionType;
        private string _sessionLaps;
        private string _fuelRequiredAtPitStop;
        private string _fuelRequiredToFinish;
        private string _pitStopsRequiredToFinish;
        private string _fuelRequiredAtLastPitStop;
        private string _unitsFuelRequiredAtPitStop;
        private string _localTime;
        private string _trackSurfaceTemp;
        private string _weatherTemp;
        private string _trackAirTemp;
        private string _trackTemp;
        private string _trackTempCrew;
        private string _currentSurface;
        private bool _isCheckeredFlag;
        private bool _isWhiteFlag;
        private iRacingSdkWrapper.SessionStates _sessionState;
        private string _fuelUnits;
        private string _fuelUnitsAbbrev;
        private string _lastPitLaneTimeSeconds;
        private string _lapBestLapTime;
        private string _lapLastLapTime;
        private string _lapBestLapTimeShort;
        private string _lapLastLapTimeShort;
        private double _lapBestLapTimeDouble;
        private string _incidentLimit;
        private string _incidents;
        private string _pitOptRepairLeft;
        private string _driverName;
        private string _tempLabel;
        private string _userIRatingChange;
        private string _userIrRatingPrediction;
        private string _userIrRatingLowerPosition;

        private string _waterTemp;
        private string _oilTemp;

        private string _energyErsBatteryConsumed;
        private string _energyErsBatteryDiffLastLap;
        private string _energyErsBatteryLeftEnd;
        private string _estimatedFuelToStartRace;


        /// <summary>
        /// Each public property carries a DisplayCommand with a Spanish label, an English label and
        /// a boolean flag. The indexer below can read any of these properties by its name.
        /// </summary>
        [DisplayCommand("Vueltas de combustible", "Estimated fuel laps", true)]
        public string EstimatedLaps
        {
            get => _estimatedLaps;
            set => _estimatedLaps = value;
        }

        [DisplayCommand("Parar en vuelta", "Pitbox on lap", true)]
        public string PitOnLap
        {
            get => _pitOnLap;
            set => _pitOnLap = value;
        }

        [DisplayCommand("Vuelta en la que se abre la ventana de parada", "Lap when pit window is open", true)]
        public string PitWindowOpenLap
        {
            get => _pitWindowOpenLap;
            set => _pitWindowOpenLap = value;
        }

        [DisplayCommand("Vueltas en el stint", "Stint laps", true)]
        public string StintLaps
        {
            get => _stintLaps;
            set => _stintLaps = value;
        }

        [DisplayCommand("Consumo por vuelta", "Average fuel", true)]
        public string AverageFuel
        {
            get => _averageFuel;
            set => _averageFuel = value;
        }

        /// <summary>
        /// Empty labels and a false flag mark this value as one kept for other code rather than
        /// given its own labels.
        /// </summary>
        [DisplayCommand("", "", false)]
        public float AverageFuelFloat
        {
            get => _averageFuelFloat;
            set => _averageFuelFloat = value;
        }

        [DisplayCommand("Consumo en la última vuelta", "Last lap fuel burn",true)]
        public string LastLapFuelBurn
        {
            get => _lastLapFuelBurn;
            set => _lastLapFuelBurn = value;
        }

        [DisplayCommand("SoF", "SoF", true)]
        public string SoF
        {
            get => _sof;
            set => _sof = value;
        }

        [DisplayCommand("SoF de tu clase.", "Class SoF", true)]
        public string ClassSoF
        {
            get => _classSof;
            set => _classSof = value;
        }

        [DisplayCommand("Etiqueta para el formulario", "", false)]
        public string SoFLabel
        {
            get => _sofLabel;
            set => _sofLabel = value;
        }

        [DisplayCommand("Combustible restante", "Remain fuel", true)]
        public string FuelRemaining
        {
            get => _fuelRemaining;
            set => _fuelRemaining = value;
        }

        [DisplayCommand("Vueltas restantes hasta el final", "Remain laps to finish", true)]
        public string RemainLaps
        {
            get => _remainingLaps;
            set => _remainingLaps = value;
        }

        [DisplayCommand("Número de sesión", "Session number", false)]
        public string SessionNum
        {
            get => _sessionNum;
            set => _sessionNum = value;
        }

        [DisplayCommand("Tiempo de sesión", "Session time", true)]
        public string SessionTime
        {
            get => _sessionTime;
            set => _sessionTime = value;
        }

        [DisplayCommand("Tiempo restante", "Remain time", true)]
        public string SessionTimeRemain
        {
            get => _sessionTimeRemain;
            set => _sessionTimeRemain = value;
        }


        /// <summary>
        /// Shares its labels with SessionTime but is filled by ConversionUtils.GetTime with the
        /// "00:00:00.0" pattern, not by GetTimeLong. Reset seeds it with that same pattern.
        /// </summary>
        [DisplayCommand("Tiempo de sesión", "Session time", false)]
        public string SessionTimeEx
        {
            get => _sessionTimeEx;
            set => _sessionTimeEx = value;
        }

        [DisplayCommand("Tiempo restante", "Remain time", false)]
        public string SessionTimeRemainEx
        {
            get => _sessionTimeRemainEx;
            set => _sessionTimeRemainEx = value;
        }

        [DisplayCommand("Tipo de sesión", "Session type", false)]
        public string SessionType
        {
            get => _sessionType;
            set => _sessionType = value;
        }

        [DisplayCommand("Vueltas dadas en la sesión", "Session laps", true)]
        public string SessionLaps
        {
            get => _sessionLaps;
            set => _sessionLaps = value;
        }

        [DisplayCommand("Combustible necesario en la parada", "Fuel required in pit stop", true)]
        public string FuelRequiredAtPitStop
        {
            get => _fuelRequiredAtPitStop;
            set => _fuelRequiredAtPitStop = value;
        }

        [DisplayCommand("Combustible necesario para llegar al final", "Fuel required to finish", true)]
        public string FuelRequiredToFinish
        {
            get => _fuelRequiredToFinish;
            set => _fuelRequiredToFinish = value;
        }

        [DisplayCommand("Paradas necesarias para llegar al final", "Pit stops required to finish", true)]
        public string PitStopsRequiredToFinish
        {
            get => _pitStopsRequiredToFinish;
            set => _pitStopsRequiredToFinish = value;
        }

        [DisplayCommand("Combustible necesario en la última parada.", "Fuel required at last Pit Stop",true)]
        public string FuelRequiredAtLastPitStop
        {
            get => _fuelRequiredAtLastPitStop;
            set => _fuelRequiredAtLastPitStop = value;
        }

        /// <summary>
        /// PopulateFuelCalcData fills this from the same scaled FuelRequiredAtPitstop value and
        /// precision as FuelRequiredAtPitStop.
        /// </summary>
        [DisplayCommand("Unidades de combustible necesario en la parada (Litros o Kg Exactos)", 
            "Units Fuel required in pit stop (Exact Liters / Gallons, Kg / Lb)", true)]
        public string UnitsFuelRequiredAtPitStop
        {
            get => _unitsFuelRequiredAtPitStop;
            set => _unitsFuelRequiredAtPitStop = value;
        }

        [DisplayCommand("Hora local", "Local time", true)]
        public string LocalTime
        {
            get => _localTime;
            set => _localTime = value;
        }
        /// <summary>
        /// This and the next four temperature properties receive the cached texts built by
        /// UpdateFahrenheitCelsius. Each holds a whole number, in Fahrenheit when imperial units
        /// are on.
        /// </summary>
        [DisplayCommand("Temperatura de pista al inicio de la sesión", "Track surface temperature in the beginning of the session", false)]
        public string TrackSurfaceTemp
        {
            get => _trackSurfaceTemp;
            set => _trackSurfaceTemp = value;
        }

        [DisplayCommand("Temperatura ambient al inicio de la sesión", "Weather temperature in the beginning of the session", false)]
        public string WeatherTemp
        {
            get => _weatherTemp;
            set => _weatherTemp = value;
        }

        [DisplayCommand("Temperatura del aire al inicio de la sesión", "Air temperature in the beginning of the session", false)]
        public string TrackAirTemp
        {
            get => _trackAirTemp;
            set => _trackAirTemp = value;
        }

        [DisplayCommand("Temperatura de pista medida en la linea de meta", "Temperature of track at start/finish line", true)]
        public string TrackTemp
        {
            get => _trackTemp;
            set => _trackTemp = value;
        }

        [DisplayCommand("Temperatura de pista medida por el equipo", "Temperature of track measured by crew around track", true)]
        public string TrackTempCrew
        {
            get => _trackTempCrew;
            set => _trackTempCrew = value;
        }

        [DisplayCommand("Superficie actual", "Track surface", false)]
        public string CurrentSurface
        {
            get => _currentSurface;
            set => _currentSurface = value;
        }

        [DisplayCommand("", "", false)]
        public bool IsCheckeredFlag
        {
            get => _isCheckeredFlag;
            set => _isCheckeredFlag = value;
        }

        [DisplayCommand("", "", false)]
        public bool IsWhiteFlag
        {
            get => _isWhiteFlag;
            set => _isWhiteFlag = value;
        }

        [DisplayCommand("", "", false)]
        public iRacingSdkWrapper.SessionStates SessionState
        {
            get => _sessionState;
            set => _sessionState = value;
        }

        [DisplayCommand("Unidades combustible", "Fuel units", true)]
        public string FuelUnits
        {
            get => _fuelUnits;
            set => _fuelUnits = value;
        }

        [DisplayCommand("Abreviatura unidades combustible", "", false)]
        public string FuelUnitsAbbrev { get => _fuelUnitsAbbrev;
            set => _fuelUnitsAbbrev = value;
        }

        [DisplayCommand("Tiempo última parada boxes", "Time in last pit stop", true)]
        public string LastPitLaneTimeSeconds
        {
            get => _lastPitLaneTimeSeconds;
            set => _lastPitLaneTimeSeconds = value;
        }
        [DisplayCommand("Tiempo de mejor vuelta", "Best lap time", true)]
        public string LapBestLapTime
        {
            get => _lapBestLapTime;
            set => _lapBestLapTime = value;
        }

        [DisplayCommand("Tiempo última vuelta", "Last lap time", true)]
        public string LapLastLapTime
        {
            get => _lapLastLapTime;
            set => _lapLastLapTime = value;
        }

        [DisplayCommand("Tiempo de mejor vuelta. Redondeado a una décima.", "Best lap time. Rounded to one tenth.", true)]
        public string LapBestLapTimeShort
        {
            get => _lapBestLapTimeShort;
            set => _lapBestLapTimeShort = value;
        }

        [DisplayCommand("Tiempo última vuelta. Redondeado a una décima", "Last lap time. Rounded to one tenth.", true)]
        public string LapLastLapTimeShort
        {
            get => _lapLastLapTimeShort;
            set => _lapLastLapTimeShort = value;
        }

        [DisplayCommand("", "", false)]
        public double LapBestLapTimeDouble
        {
            get => _lapBestLapTimeDouble;
            set => _lapBestLapTimeDouble = value;
        }

        [DisplayCommand("Límite de incidentes para la sesíón, 0 si no hay límite", "Incident limit for session. 0 if no limit. ", true)]
        public string IncidentLimit
        {
            get => _incidentLimit;
            set => _incidentLimit = value;
        }

        [DisplayCommand("Incidentes que llevamos en la sesión.", "Players own incident count for this session", true)]
        public string Incidents
        {
            get => _incidents;
            set => _incidents = value;
        }

        [DisplayCommand("Tiempo que queda de reparaciones.", "Time left for optional repairs if repairs are active ", true)]
        public string PitOptRepairLeft
        {
            get => _pitOptRepairLeft;
            set => _pitOptRepairLeft = value;
        }

        [DisplayCommand("", "", false)]
        public string DriverName
        {
            get => _driverName;
            set => _driverName = value;
        }

        [DisplayCommand("", "", false)]
        public string TempLabel
        {
            get => _tempLabel;
            set => _tempLabel = value;
        }

        [DisplayCommand("Cambio en el iRating según la posición.", "Change in iRating according to position.", true)]
        public string UserIRatingChange
        {
            get => _userIRatingChange;
            set => _userIRatingChange = value;
        }

        [DisplayCommand("Predicción del iRating según la posición", "iRating prediction by position.", true)]
        public string UserIRatingPrediction
        {
            get => _userIrRatingPrediction;
            set => _userIrRatingPrediction = value;
        }

        [DisplayCommand("Posición mínima para no perder iRating.", "Lower position to avoid losing iRating.", true)]
        public string UserIRatingLowerPosition
        {
            get => _userIrRatingLowerPosition;
            set => _userIrRatingLowerPosition = value;
        }


        [DisplayCommand("Temperatura del refrigerante del motor", "Engine coolant temp", true)]
        public string WaterTemp
        {
            get => _waterTemp;
            set => _waterTemp = value;
        }

        [DisplayCommand("Temperatura del aceite", "Engine oil temperature", true)]
        public string OilTemp
        {
            get => _oilTemp;
            set => _oilTemp = value;
        }

        [DisplayCommand("MGU Porcentaje de Energia desplegada en la vueta anterior", "MGU Energy last lap deploy percentage", true)]
        public string EnergyERSBatteryConsumed
        {
            get => _energyErsBatteryConsumed;
            set => _energyErsBatteryConsumed = value;
        }

        [DisplayCommand("MGU Diferencia de porcentaje de energia desplegada con la anterior vuelta", "MGU energy percentage difference displayed with the previous lap", true)]
        public string EnergyERSBatteryDiffLastLap
        {
            get => _energyErsBatteryDiffLastLap;
            set => _energyErsBatteryDiffLastLap = value;
        }

        [DisplayCommand("MGU Porcentaje de energía que queda al final de la vuelta anterior.", "MGU Percentage of energy  remaining at the end of the last lap.", true)]
        public string EnergyERSBatteryLeftEnd
        {
            get => _energyErsBatteryLeftEnd;
            set => _energyErsBatteryLeftEnd = value;
        }

        [DisplayCommand("Combustible estimado para comenzar la carrera", "Estimated fuel to start race", true)]
        public string EstimatedFuelToStartRace
        {
            get => _estimatedFuelToStartRace;
            set => _estimatedFuelToStartRace = value;
        }



        /// <summary>
        /// Blanks the fuel, lap, session and energy values, mostly to empty strings. The session
        /// times get the "00:00:00.0" pattern, SessionType gets "-" and SessionState gets Invalid.
        /// ClassSoF, SoFLabel, LocalTime, DriverName, TempLabel, the rating values, WaterTemp,
        /// OilTemp and four of the five temperatures are left as they were. The private
        /// raw-temperature caches are also left, so a temperature text is rebuilt only once its
        /// source value or TempLabel changes.
        /// </summary>
        public void Reset()
        {
            AverageFuel = string.Empty;
            LastLapFuelBurn = string.Empty;
            AverageFuelFloat = default;
            CurrentSurface = string.Empty;
            EstimatedLaps = string.Empty;
            FuelRemaining = string.Empty;
            FuelRequiredAtLastPitStop = string.Empty;
            FuelRequiredAtPitStop = string.Empty;
            FuelRequiredToFinish = string.Empty;
            FuelUnits = string.Empty;
            FuelUnitsAbbrev = string.Empty;
            IncidentLimit = string.Empty;
            Incidents = string.Empty;
            IsCheckeredFlag = false;
            IsWhiteFlag = false;
            LapBestLapTime = string.Empty;
            LapBestLapTimeDouble = 0;
            LapBestLapTimeShort = string.Empty;
            LapLastLapTime = string.Empty;
            LapLastLapTimeShort = string.Empty;
            LastPitLaneTimeSeconds = string.Empty;
            PitOnLap = string.Empty;
            PitOptRepairLeft = string.Empty;
            PitStopsRequiredToFinish = string.Empty;
            PitWindowOpenLap = string.Empty;
            RemainLaps = string.Empty;
            SessionLaps = string.Empty;
            SessionNum = string.Empty;
            SessionState = iRacingSdkWrapper.SessionStates.Invalid;
            SessionTime = string.Empty;
            SessionTimeEx = "00:00:00.0";
            SessionTimeRemain = string.Empty;
            SessionTimeRemainEx = "00:00:00.0";
            SessionType = "-";
            SoF = string.Empty;
            StintLaps = string.Empty;
            TrackSurfaceTemp = string.Empty;
            UnitsFuelRequiredAtPitStop = string.Empty;
            EnergyERSBatteryConsumed = string.Empty;
            EnergyERSBatteryDiffLastLap = string.Empty;
            EnergyERSBatteryLeftEnd = string.Empty;
            EstimatedFuelToStartRace = string.Empty;
        }

        /// <summary>
        /// Looks up a public property by its exact, case-sensitive name and returns its value as
        /// text. For example, this["SoF"] returns the SoF string, this["IsWhiteFlag"] returns
        /// "True" or "False", and this["SessionState"] returns the enum member name. An unknown
        /// name gives an empty string through the null-conditional GetValue. A property holding
        /// null also gives an empty string.
        /// </summary>
        public string this[string propertyName]
        {
            get
            {
                try
                {
                    var property = GetType().GetProperty(propertyName);
                    var propertyValue = property?.GetValue(this, null);

                    if (null != propertyValue)
                    {
                        return propertyValue.ToString();
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
                catch (Exception)
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Both fields are public, so other code can assign _instance directly. An instance stored
        /// that way does not go through the Reset call in Instance.
        /// </summary>
        public static readonly object _lock = new object();
        public static iRacingPublicData _instance = null;

        /// <summary>
        /// Lazily creates the shared instance with a double check. The outer null test skips the
        /// lock once the instance exists. The inner test stops a thread that waited on the lock
        /// from creating a second instance after the first thread has finished.
        /// </summary>
        public static iRacingPublicData Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        if (_instance == null)
                        {
                            System.Threading.Interlocked.Exchange(ref _instance, new iRacingPublicData());
                            _instance.Reset();
                        }
                    }
                }

                return _instance;
            }
        }


        /// <summary>
        /// Call this after iRacingData and EvbenorSessionInfo.Instance have been updated for the
        /// current tick. It overwrites the properties from those two sources in place, and it also
        /// reads ConfigHelper.ImperialUnits for the temperatures.
        /// </summary>
        public void PopulateFuelCalcData(iRacingData iRacingData)
        {
            // The "0.0##" format shows at least one and at most three decimals. For example, 2.5
            // becomes "2.5", 2.34567 becomes "2.346" and 0 becomes "0.0". The decimal separator
            // follows the current culture.
            var avgFuel = iRacingData.AverageFuelBurnRace * iRacingData.FuelMultiplier;
            AverageFuel = avgFuel.ToString("0.0##");
            AverageFuelFloat = iRacingData.AverageFuelBurnRace * iRacingData.FuelMultiplier;

            LastLapFuelBurn = ConversionUtils.FloatToString(
                iRacingData.LastLapFuelBurn * iRacingData.FuelMultiplier, 2);

            // An estimate of 2501 laps or more is shown as "-". For a floating value NaN also
            // shows as "-", because the comparison is false.
            EstimatedLaps = iRacingData.EstimatedLaps < 2501 
                ? ConversionUtils.FloatToString(iRacingData.EstimatedLaps, 1) 
                : "-";

            // A null PitOnLap from the source is stored as an empty string, so readers never see
            // null here.
            PitOnLap = iRacingData.PitOnLap ?? string.Empty;
            PitWindowOpenLap = iRacingData.PitEarlyOnLap.ToString();
            StintLaps = iRacingData.StintLaps.ToString();

            SoF = EvbenorSessionInfo.Instance.Sof;
            ClassSoF = EvbenorSessionInfo.Instance.ClassSoF;

            // With more than one car class and a known class SoF, the class figure comes first and
            // the overall SoF follows in brackets. For example, ClassSoF "1800" and SoF "2100"
            // give "1800(2100)". With a single class, the label is just the overall SoF.
            if (EvbenorSessionInfo.Instance.NumCarClasses > 1 && ClassSoF != string.Empty)
            {
                SoFLabel = ClassSoF + "(" + SoF + ")";
            }
            else
            {
                SoFLabel = SoF;
            }

            FuelRemaining = ConversionUtils.FloatToString(
                iRacingData.FuelRemaining * iRacingData.FuelMultiplier, 1);

            RemainLaps = iRacingData.RemainingLap.ToString("0.0");

            FuelRequiredAtPitStop = ConversionUtils.FloatToString(
                iRacingData.FuelRequiredAtPitstop * iRacingData.FuelMultiplier, 1);

            FuelRequiredToFinish = ConversionUtils.FloatToString(
                iRacingData.FuelRequiredToFinish * iRacingData.FuelMultiplier, 1);

            // The ratio of fuel needed to tank capacity is taken before FuelMultiplier is applied.
            // Both values are in the same raw unit, so the count of stops does not depend on the
            // display unit. For example, 130 needed with a tank of 100 gives 1.3 before
            // ConversionUtils.Round is applied.
            var pitStopsReq = ConversionUtils.Round(
                Extensions.SafeDivision(iRacingData.FuelRequiredToFinish, 
                                        EvbenorSessionInfo.Instance.DriverFuelTankCapacity), true);
            PitStopsRequiredToFinish = pitStopsReq.ToString();

            // The remainder is the fuel left over after full tanks, scaled only after the
            // remainder is taken. For example, 130 needed with a tank of 100 leaves 30, which is
            // then multiplied by FuelMultiplier. An exact multiple such as 200 leaves 0.
            FuelRequiredAtLastPitStop = ConversionUtils.FloatToString(
                (iRacingData.FuelRequiredToFinish % EvbenorSessionInfo.Instance.DriverFuelTankCapacity)
                * iRacingData.FuelMultiplier, 1);

            UnitsFuelRequiredAtPitStop = ConversionUtils.FloatToString(
                iRacingData.FuelRequiredAtPitstop * iRacingData.FuelMultiplier, 1);

            EstimatedFuelToStartRace = ConversionUtils.FloatToString(
                iRacingData.EstimatedFuelToStartRace * iRacingData.FuelMultiplier, 1);

            IsWhiteFlag = iRacingData.IsWhiteFlag;
            IsCheckeredFlag = iRacingData.IsCheckeredFlag;

            FuelUnits = iRacingData.FuelUnitsVar;
            LastPitLaneTimeSeconds = iRacingData.LastPitLaneTimeSeconds;
            LapLastLapTime = iRacingData.LapLastLapTimeVar;
            LapLastLapTimeShort = iRacingData.LapLastLapTimeShortVar;
            LapBestLapTime = iRacingData.LapBestLapTimeVar;
            LapBestLapTimeShort = iRacingData.LapBestLapTimeShortVar;
            PitOptRepairLeft = ConversionUtils.GetTimeLong(iRacingData.PitOptRepairLeft);
            TempLabel = iRacingData.TempLabel;
            WaterTemp = ConversionUtils.FloatToString(iRacingData.WaterTemp, 0);
            OilTemp = ConversionUtils.FloatToString(iRacingData.OilTemp, 0);
            // The two energy deltas get an explicit "+" through FormatPercent.
            // EnergyERSBatteryLeftEnd below is plain text with no sign added.
            EnergyERSBatteryConsumed = FormatPercent(iRacingData.EnergyERSBatteryConsumed);
            EnergyERSBatteryDiffLastLap = FormatPercent(iRacingData.EnergyERSBatteryDiffLastLap);
            EnergyERSBatteryLeftEnd = iRacingData.EnergyERSBatteryLeftEnd + "";

            // Everything read from CurrentSession is skipped when there is no session, so those
            // properties keep their previous values and only DriverName changes to "-".
            if (EvbenorSessionInfo.Instance.CurrentSession != null)
            {
                SessionTime = ConversionUtils.GetTimeLong(EvbenorSessionInfo.Instance.CurrentSession.SessionTime);
                SessionTimeRemain = ConversionUtils.GetTimeLong(EvbenorSessionInfo.Instance.CurrentSession.SessionTimeRemaining);
                SessionTimeEx = ConversionUtils.GetTime(EvbenorSessionInfo.Instance.CurrentSession.SessionTime, "00:00:00.0");
                SessionTimeRemainEx = ConversionUtils.GetTime(EvbenorSessionInfo.Instance.CurrentSession.SessionTimeRemaining, "00:00:00.0");
                SessionType = EvbenorSessionInfo.Instance.CurrentSession.Type.ToString();
                SessionState = EvbenorSessionInfo.Instance.CurrentSession.State;
                IncidentLimit = EvbenorSessionInfo.Instance.IncidentLimit.ToString();

                // A positive change gets a leading "+", while zero and negative values keep their
                // own form. For example, 25 gives "+25", -10 gives "-10" and 0 gives "0".
                if (EvbenorSessionInfo.Instance.CurrentSession.UserIRatingChange > 0)
                {
                    UserIRatingChange = "+" + EvbenorSessionInfo.Instance.CurrentSession.UserIRatingChange;
                }
                else
                {
                    UserIRatingChange = "" + EvbenorSessionInfo.Instance.CurrentSession.UserIRatingChange;
                }

                UserIRatingPrediction = "" + EvbenorSessionInfo.Instance.CurrentSession.UserIRatingPrediction;
                UserIRatingLowerPosition = "" + EvbenorSessionInfo.Instance.CurrentSession.UserIRatingLowerPosition;

                // This must run after TempLabel is assigned above, so a label change is seen
                // before the five cached texts are copied into the temperature properties on the
                // next lines.
                UpdateFahrenheitCelsius();

                TrackSurfaceTemp = _trackSurfaceTempText;
                WeatherTemp = _weatherTempText;
                TrackAirTemp = _trackAirTempText;
                TrackTemp = _trackTempText;
                TrackTempCrew = _trackTempCrewTemp;

                // With no user driver, SessionLaps, CurrentSurface and Incidents keep their
                // previous values and only DriverName is set to "-".
                DriverResult driver = EvbenorSessionInfo.Instance.CurrentSession.User;
                if (driver != null)
                {
                    SessionLaps = driver.CurrentLapNumber.ToString();
                    CurrentSurface = driver.TrackSurfaces.ToString();
                    Incidents = driver.Incidents.ToString();
                    DriverName = driver.UserName;
                }
                else
                {
                    DriverName = "-";
                }
            }
            else
            {
                DriverName = "-";
            }
        }

        /// <summary>
        /// Adds a "+" in front of positive values, so 5 gives "+5", -3 gives "-3" and 0 gives "0".
        /// </summary>
        private string FormatPercent(int p)
        {
            if (p > 0)
            {
                return "+" + p;
            }
            return p + "";
        }

        /// <summary>
        /// Formatted temperature texts kept between calls. UpdateFahrenheitCelsius overwrites one
        /// only when its raw value or TempLabel has changed.
        /// </summary>
        private string _trackSurfaceTempText = string.Empty;
        private string _weatherTempText = string.Empty;
        private string _trackAirTempText = string.Empty;
        private string _trackTempText = string.Empty;
        private string _trackTempCrewTemp = string.Empty;

        /// <summary>
        /// Rebuilds each of the five temperature texts only when its source value differs from the
        /// cached raw value. A TempLabel change first sets every cache to NaN. NaN compares unequal
        /// to every float, NaN included, so all five are rebuilt on that call. A source value that
        /// is itself NaN is rebuilt on every call for the same reason.
        /// </summary>
        private void UpdateFahrenheitCelsius()
        {
            if (_lastTempLabel != TempLabel)
            {
                _lastTempLabel = TempLabel;
                _lastTrackSurfaceTemp = _lastWeatherTemp = _lastTrackAirTemp = _lastTrackTemp = _lastTrackTempCrew = float.NaN;
            }

            if (_lastTrackSurfaceTemp != EvbenorSessionInfo.Instance.TrackSurfaceTemp)
            {
                _lastTrackSurfaceTemp = EvbenorSessionInfo.Instance.TrackSurfaceTemp;
                _trackSurfaceTempText = CelsiusToFahrenheitIfRequired(_lastTrackSurfaceTemp);
            }

            if (_lastWeatherTemp != EvbenorSessionInfo.Instance.WeatherTemp)
            {
                _lastWeatherTemp = EvbenorSessionInfo.Instance.WeatherTemp;
                _weatherTempText = CelsiusToFahrenheitIfRequired(_lastWeatherTemp);
            }

            if (_lastTrackAirTemp != EvbenorSessionInfo.Instance.TrackAirTemp)
            {
                _lastTrackAirTemp = EvbenorSessionInfo.Instance.TrackAirTemp;
                _trackAirTempText = CelsiusToFahrenheitIfRequired(_lastTrackAirTemp);
            }

            if (_lastTrackTemp != EvbenorSessionInfo.Instance.TrackTemp)
            {
                _lastTrackTemp = EvbenorSessionInfo.Instance.TrackTemp;
                _trackTempText = CelsiusToFahrenheitIfRequired(_lastTrackTemp);
            }

            // This is the same check as the four blocks above, written as an early return. It is
            // the last step, so returning early skips nothing else.
            if (_lastTrackTempCrew == EvbenorSessionInfo.Instance.TrackTempCrew)
                return;

            _lastTrackTempCrew = EvbenorSessionInfo.Instance.TrackTempCrew;
            _trackTempCrewTemp = CelsiusToFahrenheitIfRequired(_lastTrackTempCrew);
        }

        /// <summary>
        /// Rounds a Celsius value to a whole number, first converting it to Fahrenheit when
        /// ConfigHelper.ImperialUnits is set. For example, 25 becomes 9/5 × 25 + 32 = 77, giving
        /// "77", and 21.7 becomes 71.06, giving "71". Without imperial units, 21.7 gives "22". The
        /// setting is read only when a text is rebuilt.
        /// </summary>
        private string CelsiusToFahrenheitIfRequired(double celsiusTemp)
        {
            if (ConfigHelper.ImperialUnits)
            {
                // Writing 9.0 / 5.0 keeps the factor at 1.8. The integer division 9 / 5 would give
                // 1.
                celsiusTemp = 9.0 / 5.0 * celsiusTemp + 32;
            }

            // round & format
            return ((int) Math.Round(celsiusTemp)).ToString();
        }
    }
}
