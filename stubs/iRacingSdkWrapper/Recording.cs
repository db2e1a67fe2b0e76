// Stand-in for iRacingSdkWrapper (the iRacing SDK), not the real library: reads the recorded session
// that SdkWrapper replays. The format is described at the top of SdkWrapper.cs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace iRacingSdkWrapper
{
    internal sealed class Frame
    {
        internal Frame(Dictionary<string, string> values, string sessionInfo)
        {
            Values = values;
            SessionInfo = sessionInfo;
        }

        /// <summary>Every variable recorded so far, as text.</summary>
        internal Dictionary<string, string> Values { get; }

        /// <summary>The session-info YAML this frame switches to, or null.</summary>
        internal string SessionInfo { get; }
    }

    internal sealed class Recording
    {
        private Recording(List<Frame> frames)
        {
            Frames = frames;
        }

        internal List<Frame> Frames { get; }

        /// <summary>DriverInfo's DriverCarIdx in the first session-info YAML, or -1.</summary>
        internal int DriverCarIdx
        {
            get
            {
                string yaml = Frames.Select(f => f.SessionInfo).FirstOrDefault(s => s != null) ?? string.Empty;
                Match match = Regex.Match(yaml, @"^\s*DriverCarIdx:\s*(\d+)", RegexOptions.Multiline);
                return match.Success ? int.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture) : -1;
            }
        }

        /// <summary>The recorded variables with their C# types.</summary>
        internal IDictionary<string, string> VariableTypes
        {
            get
            {
                Dictionary<string, string> last = Frames.Count > 0 ? Frames[Frames.Count - 1].Values : new Dictionary<string, string>();
                return last.ToDictionary(v => v.Key, v => TelemetryText.CodeTypeOf(v.Key, v.Value));
            }
        }

        /// <summary>Reads a recording; a mistake throws a FormatException naming the file and line.</summary>
        internal static Recording Load(string path)
        {
            string folder = Path.GetDirectoryName(Path.GetFullPath(path));
            string[] lines = File.ReadAllLines(path);
            var frames = new List<Frame>();
            var values = new Dictionary<string, string>();
            string sessionInfo = null;

            for (int i = 0; i < lines.Length; i++)
            {
                int lineNumber = i + 1;
                string line = lines[i].Trim();
                if (line == "---")
                {
                    var yaml = new StringBuilder(line + "\n");
                    do
                    {
                        if (++i >= lines.Length)
                        {
                            throw new FormatException($"{path}:{lineNumber}: the YAML document has no closing '...' line");
                        }

                        yaml.Append(lines[i]).Append('\n');
                    }
                    while (lines[i].Trim() != "...");

                    sessionInfo = yaml.ToString();
                    continue;
                }

                int comment = line.IndexOf('#');
                string[] words = (comment < 0 ? line : line.Substring(0, comment))
                    .Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                {
                    continue;
                }

                try
                {
                    // "repeat N": N frames; "set": no frame; otherwise one frame if the line changes telemetry.
                    bool repeat = words[0] == "repeat";
                    bool set = words[0] == "set";
                    int times = repeat ? int.Parse(words.ElementAtOrDefault(1) ?? "", CultureInfo.InvariantCulture) : 1;
                    var changes = new List<KeyValuePair<string, string>>();
                    foreach (string word in words.Skip(repeat ? 2 : set ? 1 : 0))
                    {
                        int equals = word.IndexOf('=');
                        if (equals <= 0)
                        {
                            throw new FormatException($"'{word}' is not name=value");
                        }

                        string name = word.Substring(0, equals);
                        string value = word.Substring(equals + 1);
                        if (name == "yaml")
                        {
                            sessionInfo = File.ReadAllText(Path.Combine(folder, value));
                        }
                        else
                        {
                            changes.Add(new KeyValuePair<string, string>(name, value));
                        }
                    }

                    bool makesFrames = repeat || (!set && changes.Count > 0);
                    for (int n = 0; n < times; n++)
                    {
                        foreach (KeyValuePair<string, string> change in changes)
                        {
                            Apply(values, change.Key, change.Value);
                        }

                        if (makesFrames)
                        {
                            frames.Add(new Frame(new Dictionary<string, string>(values), sessionInfo));
                            sessionInfo = null;
                        }
                    }
                }
                catch (Exception e)
                {
                    throw new FormatException($"{path}:{lineNumber}: {e.Message}", e);
                }
            }

            return new Recording(frames);
        }

        /// <summary>name=value sets; name+=delta adds, element by element (a *LapDistPct wraps below 1).</summary>
        private static void Apply(Dictionary<string, string> values, string name, string value)
        {
            if (name.EndsWith("+"))
            {
                name = name.Substring(0, name.Length - 1);
                values.TryGetValue(name, out string old);
                string[] before = (old ?? "0").Split(',');
                string[] delta = value.Split(',');
                var sum = new string[Math.Max(before.Length, delta.Length)];
                for (int i = 0; i < sum.Length; i++)
                {
                    double result = Math.Round(Number(before, i) + Number(delta, i), 6);
                    if (result >= 1 && name.EndsWith("LapDistPct"))
                    {
                        result -= 1;
                    }

                    sum[i] = result.ToString("0.######", CultureInfo.InvariantCulture);
                }

                value = string.Join(",", sum);
            }

            Type type = TelemetryText.TypeOf(name);
            try
            {
                if (type != null)
                {
                    TelemetryText.Parse(value, type);
                }
            }
            catch (Exception e)
            {
                throw new FormatException($"{name}={value}: {e.Message}");
            }

            values[name] = value;
        }

        private static double Number(string[] items, int index)
        {
            return index < items.Length ? double.Parse(items[index], CultureInfo.InvariantCulture) : 0;
        }
    }
}
