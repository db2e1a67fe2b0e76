/*
 * Plain string constants; being const, they are copied into every caller at build time, so
 * changing one means rebuilding its callers.
 */
namespace BrineRa
{
    /// <summary>The testing window's log options and texts.</summary>
    public static class StringManager
    {
        public const string RUNTIME = "Runtime data";
        public const string SESSIONINFO = "Session info";
        public const string SESSION = "Session";
        public const string USER = "User";
        public const string USERLAPS = "User laps";
        public const string USERCURRENT = "User current lap";
        public const string USERCALCULATION = "User calculation laps";
        public const string LEADER = "Leader";
        public const string LEADERLAPS = "Leader laps";
        public const string LEADERCURRENT = "Leader current lap";
        public const string LEADERCALCULATION = "Leader calculation laps";
        public const string SELECTEDDRIVER = "Selected driver";
        /// <summary>
        /// Unlike the others, this one ends in ": ", ready to have a value put after it.
        /// </summary>
        public const string SAVE_ERS = "Save ERS log: ";
    }
}
