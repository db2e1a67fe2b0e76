// Stand-in for System.Speech.Synthesis (the Windows speech synthesizer); not the real library.
// It hands speech on to Debian's espeak-ng. The voices are those that `espeak-ng --voices` lists (VoiceInfo.Name is
// espeak-ng's voice name, e.g. "English_(America)"), its default voice English_(Great_Britain) first; Rate -10..10
// becomes -s 175 * 2^(Rate/10) words a minute (87..350) and Volume 0..100 becomes -a 0..200. Speak(text) writes the
// text to standard output as "Speech: <text>" and, when SetOutputToWaveStream gave a stream, writes espeak-ng's WAV
// (22050 Hz, 16 bit, mono) into it; without such a stream nothing is played. Without espeak-ng there are no voices
// and nothing goes into the stream.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace System.Speech.Synthesis
{
    public class SpeechSynthesizer : IDisposable
    {
        static ReadOnlyCollection<InstalledVoice> _voices;
        Stream _output;
        string _voiceFile;
        int _rate;
        int _volume = 100;

        public int Rate
        {
            get => _rate;
            set => _rate = value >= -10 && value <= 10 ? value : throw new ArgumentOutOfRangeException(nameof(Rate));
        }

        public int Volume
        {
            get => _volume;
            set => _volume = value >= 0 && value <= 100 ? value : throw new ArgumentOutOfRangeException(nameof(Volume));
        }

        public ReadOnlyCollection<InstalledVoice> GetInstalledVoices()
        {
            if (_voices == null)
            {
                // espeak-ng --voices: a heading, then "Pty Language Age/Gender VoiceName File [Other languages]".
                var lines = (Espeak("--voices") ?? "").Split('\n').Skip(1);
                _voices = lines.Select(l => l.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
                    .Where(w => w.Length >= 5)
                    .OrderBy(w => w[4] != "gmw/en") // espeak-ng's default voice ("en", used without -v) first, as Windows lists its own
                    .Select(w => new InstalledVoice(new VoiceInfo(w[3], w[4])))
                    .ToList().AsReadOnly();
            }

            return _voices;
        }

        public void SelectVoice(string name)
        {
            var voice = GetInstalledVoices().FirstOrDefault(v => v.VoiceInfo.Name == name)
                ?? throw new ArgumentException("No voice named " + name + " is installed.", nameof(name));
            _voiceFile = voice.VoiceInfo.File;
        }

        public void SetOutputToWaveStream(Stream audioDestination)
        {
            _output = audioDestination;
        }

        public void Speak(string textToSpeak)
        {
            Console.WriteLine("Speech: " + textToSpeak);
            if (_output == null)
                return;

            var text = Path.GetTempFileName();
            var wave = Path.GetTempFileName();
            try
            {
                File.WriteAllText(text, textToSpeak);
                var words = (int)(175 * Math.Pow(2, Rate / 10.0));
                var voice = _voiceFile == null ? "" : " -v " + _voiceFile;
                if (Espeak($"-s {words} -a {Volume * 2}{voice} -f \"{text}\" -w \"{wave}\"") != null)
                {
                    var bytes = File.ReadAllBytes(wave);
                    _output.Write(bytes, 0, bytes.Length);
                }
            }
            finally
            {
                File.Delete(text);
                File.Delete(wave);
            }
        }

        public void Dispose()
        {
            _output = null;
        }

        // Runs espeak-ng and gives what it printed, or null when it failed or is not installed.
        static string Espeak(string arguments)
        {
            try
            {
                var start = new ProcessStartInfo("espeak-ng", arguments) { UseShellExecute = false, RedirectStandardOutput = true };
                using (var process = Process.Start(start))
                {
                    var output = process.StandardOutput.ReadToEnd();
                    process.WaitForExit();
                    return process.ExitCode == 0 ? output : null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    public class InstalledVoice
    {
        internal InstalledVoice(VoiceInfo voiceInfo)
        {
            VoiceInfo = voiceInfo;
        }

        public VoiceInfo VoiceInfo { get; }
    }

    public class VoiceInfo
    {
        internal VoiceInfo(string name, string file)
        {
            Name = name;
            File = file;
        }

        public string Name { get; }

        // espeak-ng's voice file (e.g. gmw/en-US), what -v takes.
        internal string File { get; }
    }
}
