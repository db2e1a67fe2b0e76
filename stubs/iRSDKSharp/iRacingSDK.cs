// Stand-in for iRSDKSharp's iRacingSDK (the reader of iRacing's shared memory), not the real library.
// It holds what the replay of a recorded session (iRacingSdkWrapper's SdkWrapper, see the format there)
// has loaded: the current session-info YAML and the recorded telemetry variables.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace iRSDKSharp
{
    public class CHeader
    {
        /// <summary>Goes up by one each time the session-info YAML changes.</summary>
        public int SessionInfoUpdate { get; internal set; }
    }

    public class iRacingSDK
    {
        private volatile string sessionInfo;
        private IDictionary<string, string> variableTypes = new SortedDictionary<string, string>();

        public CHeader Header { get; } = new CHeader();

        public string GetSessionInfo()
        {
            return sessionInfo ?? string.Empty;
        }

        public bool WriteSessionInfo(string path)
        {
            string yaml = sessionInfo;
            if (yaml == null)
            {
                return false;
            }

            File.WriteAllText(path, yaml);
            return true;
        }

        public string GetTelemetryInfoClassCode()
        {
            var code = new StringBuilder();
            code.AppendLine("// The telemetry variables of the iRacing recording, one property each.");
            code.AppendLine("public class TelemetryInfo");
            code.AppendLine("{");
            foreach (KeyValuePair<string, string> variable in variableTypes)
            {
                code.AppendLine($"    public {variable.Value} {variable.Key} {{ get; set; }}");
            }

            code.AppendLine("}");
            return code.ToString();
        }

        internal void SetSessionInfo(string yaml)
        {
            sessionInfo = yaml;
            Header.SessionInfoUpdate++;
        }

        /// <summary>The recorded variables: name to C# type name.</summary>
        internal void SetVariables(IDictionary<string, string> types)
        {
            variableTypes = new SortedDictionary<string, string>(types);
        }
    }
}
