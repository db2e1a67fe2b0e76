using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Speech.Synthesis;
using System.Threading;
using NAudio.Wave;

namespace BrineRa.Managers
{
    /// <summary>
    /// Text to speech output: texts are spoken one after another on a background thread,
    /// so that speaking never blocks the UI or the telemetry thread.
    /// </summary>
    public static class AudioEngine
    {
        #region VARIABLES

        /// <summary>
        /// Guards starting and stopping the worker and replacing the queue.
        /// </summary>
        private static readonly object _sync = new object();
        private static BlockingCollection<string> _messages;
        private static Thread _worker;
        /// <summary>
        /// The playback in progress. The worker sets it, and Terminate stops it from another
        /// thread.
        /// </summary>
        private static volatile WaveOutEvent _waveOut;
        /// <summary>
        /// Set from any thread, then read and cleared by the worker before the next text.
        /// </summary>
        private static volatile bool _settingsChanged;

        #endregion

        #region PROPERTIES

        public static string VoiceName { get; set; }

        /// <summary>Speech rate, -10 to 10.</summary>
        public static int VoiceRate { get; set; }

        /// <summary>Id of a DirectSoundOutDevices entry; empty (no specific device): the default device.</summary>
        public static string WaveOutDevice { get; set; }

        /// <summary>Playback volume, 0 to 100.</summary>
        public static int WaveOutVolume { get; set; } = 100;

        /// <summary>
        /// Devices are identified by product name, and GetDeviceNumber matches that name. If two
        /// devices share a name, the first index is used.
        /// </summary>
        public static IEnumerable<DirectSoundDevice> DirectSoundOutDevices
        {
            get
            {
                var devices = new List<DirectSoundDevice>();
                for (var i = 0; i < WaveOut.DeviceCount; i++)
                    devices.Add(new DirectSoundDevice(WaveOut.GetCapabilities(i).ProductName));

                return devices;
            }
        }

        public static IEnumerable<VoiceInfo> VoiceInfos
        {
            get
            {
                // ToList runs before the synthesizer is disposed.
                using (var synthesizer = new SpeechSynthesizer())
                    return synthesizer.GetInstalledVoices().Select(v => new VoiceInfo(v.VoiceInfo.Name)).ToList();
            }
        }

        #endregion

        #region METHODS

        public static void Initialize()
        {
            // Outside the check below, so every call, including a repeated one, makes the worker
            // re-read voice and rate.
            ApplySettings();

            lock (_sync)
            {
                if (_worker != null)
                    return;

                _messages = new BlockingCollection<string>();
                _worker = new Thread(Run) { IsBackground = true, Name = "AudioEngine" };
                // The queue is passed as state, so the worker keeps the instance it started with
                // even after _messages is replaced.
                _worker.Start(_messages);
            }
        }

        public static void Terminate()
        {
            lock (_sync)
            {
                if (_worker == null)
                    return;

                // CompleteAdding ends the worker loop and Stop ends the text being played. Join
                // waits at most 2 s, after which the background thread is left to end on its own.
                _messages.CompleteAdding();
                _waveOut?.Stop();
                _worker.Join(2000);
                _worker = null;
            }
        }

        /// <summary>
        /// The voice and rate set are used from the next text on.
        /// </summary>
        public static void ApplySettings()
        {
            _settingsChanged = true;
        }

        /// <summary>
        /// Queues a text to be spoken after the ones before it.
        /// </summary>
        public static void SpeakText(string text)
        {
            if (string.IsNullOrEmpty(text))
                return;

            lock (_sync)
            {
                // Starts the worker on first use, also after Terminate. The lock is reentrant, so
                // Initialize may take it again.
                if (_worker == null)
                    Initialize();

                _messages.Add(text);
            }
        }

        private static void Run(object state)
        {
            var messages = (BlockingCollection<string>)state;
            using (var synthesizer = new SpeechSynthesizer())
            {
                foreach (var text in messages.GetConsumingEnumerable())
                {
                    // Once adding is completed, texts still queued are dropped rather than spoken.
                    if (messages.IsAddingCompleted)
                        break;

                    try
                    {
                        if (_settingsChanged)
                        {
                            _settingsChanged = false;
                            // Rate outside -10..10 is clamped; for example, 15 becomes 10.
                            synthesizer.Rate = Math.Max(-10, Math.Min(10, VoiceRate));
                            var voiceName = VoiceName;
                            // An unknown or empty voice name keeps the current voice.
                            if (synthesizer.GetInstalledVoices().Any(v => v.VoiceInfo.Name == voiceName))
                                synthesizer.SelectVoice(voiceName);
                        }

                        Speak(synthesizer, text);
                    }
                    catch (Exception ex)
                    {
                        // A failing text is logged, and the worker goes on with the next.
                        Trace.TraceError("AudioEngine: " + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Renders to an in-memory WAV and plays it with NAudio, so device and volume can be
        /// chosen. It returns only when playback ends, which keeps texts in order.
        /// </summary>
        private static void Speak(SpeechSynthesizer synthesizer, string text)
        {
            using (var stream = new MemoryStream())
            {
                synthesizer.SetOutputToWaveStream(stream);
                synthesizer.Speak(text);
                // Rewinds so the reader starts at the WAV header.
                stream.Position = 0;

                using (var reader = new WaveFileReader(stream))
                using (var waveOut = new WaveOutEvent())
                {
                    var deviceNumber = GetDeviceNumber(WaveOutDevice);
                    // -1 leaves the device at WaveOutEvent's default.
                    if (deviceNumber >= 0)
                        waveOut.DeviceNumber = deviceNumber;
                    // 0..100 maps to 0..1: 70 gives 0.7, 150 gives 1.0 and -5 gives 0.
                    waveOut.Volume = Math.Max(0, Math.Min(100, WaveOutVolume)) / 100f;
                    waveOut.Init(reader);

                    _waveOut = waveOut;
                    waveOut.Play();
                    // Checked every 50 ms; a Stop from Terminate also ends the wait.
                    while (waveOut.PlaybackState == PlaybackState.Playing)
                        Thread.Sleep(50);
                    _waveOut = null;
                }
            }
        }

        private static int GetDeviceNumber(string deviceId)
        {
            if (string.IsNullOrEmpty(deviceId))
                return -1;

            for (var i = 0; i < WaveOut.DeviceCount; i++)
            {
                if (WaveOut.GetCapabilities(i).ProductName == deviceId)
                    return i;
            }

            return -1;
        }

        #endregion
    }

    /// <summary>
    /// An output device as listed in FormWaveOutDevices.
    /// </summary>
    public class DirectSoundDevice
    {
        public string Id { get; }

        public DirectSoundDevice(string productName)
        {
            Id = productName;
        }

        public override string ToString()
        {
            return Id;
        }
    }

    /// <summary>
    /// An installed voice as listed in FormWaveOutDevices.
    /// </summary>
    public class VoiceInfo
    {
        public string Name { get; }

        public VoiceInfo(string name)
        {
            Name = name;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
