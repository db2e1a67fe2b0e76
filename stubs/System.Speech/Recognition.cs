// Stand-in for System.Speech.Recognition (the Windows speech recognizer); not the real library.
// Installed recognizers: en-US, es-ES and de-DE. While RecognizeAsync runs, utterances are read, one a line, from the
// text file named by SPEECH_INPUT, followed like `tail -f` (polled every 100 ms). Reading begins at the end that file
// had when the process made its first recognizer and goes on from there across recognizers; lines appended while no
// recognition runs are heard when it runs again; a file that got shorter is read again from its start.
// Each line, trimmed, raises SpeechDetected, then SpeechRecognized (Result.Text = the phrase as its grammar has it) if
// it matches a phrase of a loaded grammar regardless of case (higher Priority first), else SpeechRecognitionRejected.
// These events come on a background thread. RecognizeAsyncStop/Cancel stop at once and raise RecognizeCompleted.
// The recognizer pauses for an update between recognitions: after RequestRecognizerUpdate, RecognizerUpdateReached
// is raised when RecognizeAsync next starts, on its caller's thread.
// The stream given to SetInputToAudioStream is read and thrown away on a thread of its own while recognizing.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Speech.AudioFormat;
using System.Text;
using System.Threading;

namespace System.Speech.Recognition
{
    public class SpeechRecognitionEngine : IDisposable
    {
        static readonly object InputLock = new object();
        static long _inputPosition = -1;
        readonly object _gate = new object();
        readonly List<Grammar> _grammars = new List<Grammar>();
        Stream _audio;
        volatile bool _recognizing;
        volatile bool _disposed;
        volatile bool _updateRequested;

        public event EventHandler<RecognizeCompletedEventArgs> RecognizeCompleted;
        public event EventHandler<RecognizerUpdateReachedEventArgs> RecognizerUpdateReached;
        public event EventHandler<SpeechDetectedEventArgs> SpeechDetected;
        public event EventHandler<SpeechRecognitionRejectedEventArgs> SpeechRecognitionRejected;
        public event EventHandler<SpeechRecognizedEventArgs> SpeechRecognized;

        public SpeechRecognitionEngine(RecognizerInfo recognizerInfo)
        {
            lock (InputLock)
            {
                if (_inputPosition < 0)
                    _inputPosition = File.Exists(InputPath) ? new FileInfo(InputPath).Length : 0;
            }

            new Thread(HearUtterances) { IsBackground = true }.Start();
            new Thread(DiscardAudio) { IsBackground = true }.Start();
        }

        public TimeSpan InitialSilenceTimeout { get; set; }

        static string InputPath => Environment.GetEnvironmentVariable("SPEECH_INPUT");

        public static ReadOnlyCollection<RecognizerInfo> InstalledRecognizers()
        {
            return new[] { "en-US", "es-ES", "de-DE" }.Select(c => new RecognizerInfo(new CultureInfo(c))).ToList().AsReadOnly();
        }

        public void LoadGrammar(Grammar grammar)
        {
            lock (_grammars)
                _grammars.Add(grammar);
        }

        public void UnloadAllGrammars()
        {
            lock (_grammars)
                _grammars.Clear();
        }

        public void SetInputToAudioStream(Stream audioSource, SpeechAudioFormatInfo audioFormat)
        {
            _audio = audioSource;
        }

        public void RecognizeAsync(RecognizeMode mode)
        {
            lock (_gate)
            {
                if (_recognizing)
                    throw new InvalidOperationException("Recognition is already running.");
                _recognizing = true;
            }

            if (_updateRequested)
            {
                _updateRequested = false;
                RecognizerUpdateReached?.Invoke(this, new RecognizerUpdateReachedEventArgs());
            }
        }

        public void RecognizeAsyncStop()
        {
            lock (_gate)
            {
                if (!_recognizing)
                    return;
                _recognizing = false;
            }

            RecognizeCompleted?.Invoke(this, new RecognizeCompletedEventArgs());
        }

        public void RecognizeAsyncCancel()
        {
            RecognizeAsyncStop();
        }

        public void RequestRecognizerUpdate()
        {
            _updateRequested = true;
        }

        public void Dispose()
        {
            _recognizing = false;
            _disposed = true;
        }

        void HearUtterances()
        {
            while (!_disposed)
            {
                Thread.Sleep(100);
                string line;
                while (_recognizing && (line = NextLine()) != null)
                    Hear(line);
            }
        }

        void Hear(string text)
        {
            if (text.Length == 0)
                return;

            SpeechDetected?.Invoke(this, new SpeechDetectedEventArgs());

            Grammar[] grammars;
            lock (_grammars)
                grammars = _grammars.OrderByDescending(g => g.Priority).ToArray();

            var phrase = grammars.SelectMany(g => g.Phrases)
                .FirstOrDefault(p => string.Equals(p.Trim(), text, StringComparison.OrdinalIgnoreCase));
            if (phrase != null)
                SpeechRecognized?.Invoke(this, new SpeechRecognizedEventArgs(new RecognitionResult(phrase)));
            else
                SpeechRecognitionRejected?.Invoke(this, new SpeechRecognitionRejectedEventArgs());
        }

        // The next whole line of SPEECH_INPUT, trimmed, or null when there is none yet.
        static string NextLine()
        {
            var path = InputPath;
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return null;

            lock (InputLock)
            {
                using (var input = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                {
                    if (input.Length < _inputPosition)
                        _inputPosition = 0;
                    input.Position = _inputPosition;

                    var bytes = new List<byte>();
                    for (var b = input.ReadByte(); b >= 0; b = input.ReadByte())
                    {
                        if (b == '\n')
                        {
                            _inputPosition = input.Position;
                            return Encoding.UTF8.GetString(bytes.ToArray()).Trim();
                        }

                        bytes.Add((byte)b);
                    }

                    return null;
                }
            }
        }

        // Reads the audio input while recognizing, apart from utterances, as its Read may wait for data.
        void DiscardAudio()
        {
            var buffer = new byte[4096];
            while (!_disposed)
            {
                var read = 0;
                try
                {
                    if (_recognizing && _audio != null)
                        read = _audio.Read(buffer, 0, buffer.Length);
                }
                catch (Exception)
                {
                }

                if (read <= 0)
                    Thread.Sleep(100);
            }
        }
    }

    public class RecognizerInfo
    {
        internal RecognizerInfo(CultureInfo culture)
        {
            Culture = culture;
        }

        public CultureInfo Culture { get; }
    }

    public enum RecognizeMode
    {
        Multiple = 1,
    }

    public class Choices
    {
        internal readonly List<string> Phrases = new List<string>();

        public void Add(params string[] phrases)
        {
            Phrases.AddRange(phrases);
        }
    }

    public class GrammarBuilder
    {
        internal readonly string[] Phrases;

        public GrammarBuilder(Choices alternateChoices)
        {
            Phrases = alternateChoices.Phrases.ToArray();
        }

        public CultureInfo Culture { get; set; }
    }

    public class Grammar
    {
        internal readonly string[] Phrases;

        public Grammar(GrammarBuilder builder)
        {
            Phrases = builder.Phrases;
        }

        public int Priority { get; set; }
    }

    public class RecognitionResult
    {
        internal RecognitionResult(string text)
        {
            Text = text;
        }

        public string Text { get; }
    }

    public class SpeechRecognizedEventArgs : EventArgs
    {
        internal SpeechRecognizedEventArgs(RecognitionResult result)
        {
            Result = result;
        }

        public RecognitionResult Result { get; }
    }

    public class SpeechRecognitionRejectedEventArgs : EventArgs
    {
    }

    public class SpeechDetectedEventArgs : EventArgs
    {
    }

    public class RecognizeCompletedEventArgs : EventArgs
    {
    }

    public class RecognizerUpdateReachedEventArgs : EventArgs
    {
    }
}
