/*
 * Keeps two static flags picked from the voice language setting, or from the current culture when
 * that setting is empty. Each UI text is returned in Spanish, German or English according to those
 * flags. UpdateLanguage must run before the texts are read, or they come out in English, since
 * both flags start false.
 */
using System;
using System.Globalization;
using BrineRa.Helpers;

namespace BrineRa.Managers
{
    /// <summary>The language of the commands and of the texts the forms show; it follows the recognition language setting.</summary>
    public static class Language
    {
        public static bool IsSpanish { get; private set; }

        public static bool IsGerman { get; private set; }

        public static void UpdateLanguage()
        {
            string language = ConfigHelper.VoiceLanguage;
            if (string.IsNullOrEmpty(language))
            {
                language = CultureInfo.CurrentCulture.Name;
            }

            // Matched by prefix with case ignored, so "es-ES" and "ES-mx" both count as Spanish; a
            // name cannot start with both prefixes, so at most one flag is set.
            IsSpanish = language.StartsWith("es", StringComparison.InvariantCultureIgnoreCase);
            IsGerman = language.StartsWith("de", StringComparison.InvariantCultureIgnoreCase);
        }

        public static string Abrir() => Text("Abrir", "Öffnen", "Open");

        public static string Exit() => Text("Salir", "Beenden", "Exit");

        public static string ColumnCommand() => Text("Comando", "Befehl", "Command");

        public static string ColumnType() => Text("Tipo", "Typ", "Type");

        public static string ColumnMessage() => Text("Mensaje", "Nachricht", "Message");

        public static string Volume() => Text("Volumen: ", "Lautstärke: ", "Volume: ");

        public static string percent_volume() => "%";

        public static string Speech_Rate() => Text("Velocidad: ", "Sprechtempo: ", "Speech rate: ");

        public static string percent_speed() => "";

        public static string DB() => " dB";

        public static string TestVoiceToText() => Text("Prueba de voz", "Sprachtest", "Voice test");

        private static string Text(string spanish, string german, string english)
        {
            // English is the fallback for any language that neither flag covers.
            return IsSpanish ? spanish : IsGerman ? german : english;
        }
    }
}
