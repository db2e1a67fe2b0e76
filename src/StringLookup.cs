using System.Collections.Generic;

// The program's string table: each id stands for one string, as the callers write them.
internal static class StringLookup
{
    /// <summary>
    /// Ids must be unique, since a repeated key makes the initializer throw when the class is first
    /// used. Values may repeat, as KEY_COMMAND_CONFIRMATION does. The $Property$ pattern is a
    /// verbatim string, so its backslashes reach the regex unchanged.
    /// </summary>
    private static readonly Dictionary<int, string> Strings = new Dictionary<int, string>
    {
        // Command actions (CommandManager's constants)
        { 20044, "AUTOMATIC_FUEL" },
        { 20155, "NO_AUTOMATIC_FUEL" },
        { 20141, "NEW_LAP_EVENT_ENABLED" },
        { 20115, "NEW_LAP_EVENT_DISABLED" },
        { 20218, "LAP_TIME_EVENT_ENABLED" },
        { 20193, "LAP_TIME_EVENT_DISABLED" },
        { 20169, "SCREENSHOT" },
        { 28206, "REPEAT" },
        { 19741, "LOAD_FUEL" },
        { 19735, "LOAD_FUEL_TO" },
        { 20164, "CHANGE_TIRES" },
        { 19761, "NO_CHANGE_TIRES" },
        { 19745, "ONLY_REPAIR" },
        { 19716, "HIGHER_TIRES_PRESSURE" },
        { 19818, "LOWER_TIRES_PRESSURE" },
        { 27761, "PITBOX_STRATEGY" },
        { 19807, "PITBOX_STRATEGY_CLEAR" },
        { 26915, "PROCESS_START" },
        { 26897, "PROCESS_CLOSE" },
        { 26895, "PROCESS_RESTART" },
        { 19637, "KEY_COMMAND_CONFIRMATION" },
        { 19781, "KEY_COMMAND_CONFIRMATION" },
        { 19561, "Yes" },
        // Message data tags: $Property$
        { 19886, @"\$\w+\$" },
        { 19878, "$" },
        { 30264, "." },
        // YAML
        { 28647, "0" },
        { 29369, "\"" },
        { 20063, "Error reading YAML key: " },
        // FormEditor
        { 27471, "FormEditor" },
        { 28307, "$this" },
        { 27850, "lv_commands" },
        { 27451, "button_add" },
        { 27445, "button_edit" },
        { 28262, "button_ok" },
        { 28362, "button_cancel" },
        { 27424, "button_remove" },
        { 27421, "button_addkey" },
        { 27402, "checkbox_newlap_event" },
        { 27513, "checkbox_laptime_event" },
        { 27497, "button_addprocess" },
        { 27482, "button_pitboxstrategy" },
        { 27709, "Command" },
        { 27701, "Device" },
        { 27683, "Type" },
        { 27672, "Action" },
        { 27679, "Message" },
        { 27671, "Select the command to edit." },
        { 27789, "Select the command to remove." },
        { 27745, "Remove this command?" },
        { 27733, "Only message, key, process and pit box strategy commands can be removed." },
        { 27881, "The command \"" },
        { 27848, "\" already exists." },
        { 28117, "Push to talk" },
        { 28650, "_" },
    };

    internal static string Get(int id)
    {
        // No fallback: an id missing from the table throws KeyNotFoundException.
        return Strings[id];
    }
}
