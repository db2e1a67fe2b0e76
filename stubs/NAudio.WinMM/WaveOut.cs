// Stand-in for NAudio.WinMM's playback classes (Windows waveOut); not the real library.
// One stand-in speaker, device 0, "Stand-in Speaker". WaveOutEvent.Play() reads what Init gave it on a background
// thread until it returns nothing, paced in real time (PlaybackState stays Playing while the sound lasts), and writes
// it as a WAV file into the folder named by AUDIO_OUT when that is set: a new file per Play, playback-0001.wav,
// playback-0002.wav, ... (the first number not taken there). Volume is kept, not applied.
// WaveOutEvent does not implement IWavePlayer (that would need Pause and OutputWaveFormat).
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace NAudio.Wave
{
    public static class WaveOut
    {
        public static int DeviceCount => 1;

        public static WaveOutCapabilities GetCapabilities(int devNumber)
        {
            return new WaveOutCapabilities("Stand-in Speaker");
        }
    }

    public struct WaveOutCapabilities
    {
        internal WaveOutCapabilities(string productName)
        {
            ProductName = productName;
        }

        public string ProductName { get; }
    }

    public class WaveOutEvent : IDisposable
    {
        static readonly object FolderLock = new object();
        IWaveProvider _source;
        object _playing;

        public int DeviceNumber { get; set; } = -1;

        public float Volume { get; set; } = 1;

        public PlaybackState PlaybackState { get; private set; }

        public void Init(IWaveProvider waveProvider)
        {
            _source = waveProvider;
        }

        public void Play()
        {
            if (_source == null)
                throw new InvalidOperationException("Must call Init first");
            if (PlaybackState == PlaybackState.Playing)
                return;

            var playing = new object();
            _playing = playing;
            PlaybackState = PlaybackState.Playing;
            new Thread(() => Run(playing)) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _playing = null;
            PlaybackState = PlaybackState.Stopped;
        }

        public void Dispose()
        {
            Stop();
        }

        void Run(object playing)
        {
            WaveFileWriter file = null;
            try
            {
                var format = _source.WaveFormat;
                file = NewFile(format);
                var buffer = new byte[format.ConvertLatencyToByteSize(100)];
                var clock = Stopwatch.StartNew();
                long played = 0;
                int read;
                while (_playing == playing && (read = _source.Read(buffer, 0, buffer.Length)) > 0)
                {
                    file?.Write(buffer, 0, read);
                    played += read;
                    var ahead = played * 1000 / format.AverageBytesPerSecond - clock.ElapsedMilliseconds;
                    if (ahead > 0)
                        Thread.Sleep((int)ahead);
                }
            }
            catch (Exception)
            {
                // a source that fails ends the playback
            }
            finally
            {
                file?.Dispose();
            }

            if (Interlocked.CompareExchange(ref _playing, null, playing) == playing)
                PlaybackState = PlaybackState.Stopped;
        }

        static WaveFileWriter NewFile(WaveFormat format)
        {
            var folder = Environment.GetEnvironmentVariable("AUDIO_OUT");
            if (string.IsNullOrEmpty(folder))
                return null;

            lock (FolderLock)
            {
                Directory.CreateDirectory(folder);
                for (var n = 1; ; n++)
                {
                    var path = Path.Combine(folder, $"playback-{n:D4}.wav");
                    if (!File.Exists(path))
                        return new WaveFileWriter(path, format);
                }
            }
        }
    }
}
