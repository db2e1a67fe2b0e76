using BrineRa.Managers;

namespace BrineRa.Helpers
{
    /// <summary>Texts of the process command dialog; the three press kinds are the process actions CommandHelper tells apart.</summary>
    public static class LanguageHelper
    {
        public static string EmptyCommand => Language.IsSpanish ? "El comando está vacío." : "The command is empty.";

        public static string FileNotExist => Language.IsSpanish ? "El fichero no existe." : "The file does not exist.";

        public static string ShortPress => CommandManager.PROCESS_START;

        public static string LongPress => CommandManager.PROCESS_CLOSE;

        public static string Toggle => CommandManager.PROCESS_RESTART;
    }
}
