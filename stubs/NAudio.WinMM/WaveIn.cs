// Stand-in for NAudio.WinMM's recording classes (Windows waveIn); not the real library.
// One stand-in microphone, device 0, "Stand-in Microphone", one channel, that records silence: WaveInEvent raises
// DataAvailable with zeroed buffers of BufferMilliseconds in its WaveFormat, one each BufferMilliseconds, on a
// background thread until StopRecording, then RecordingStopped.
using System;
using System.Threading;

namespace NAudio.Wave
{
    public static class WaveIn
    {
        public static int DeviceCount => 1;

        public static WaveInCapabilities GetCapabilities(int devNumber)
        {
            return new WaveInCapabilities("Stand-in Microphone", 1);
        }
    }

    public struct WaveInCapabilities
    {
        internal WaveInCapabilities(string productName, int channels)
        {
            ProductName = productName;
            Channels = channels;
        }

        public string ProductName { get; }

        public int Channels { get; }
    }

    public class WaveInEvent : IWaveIn
    {
        object _recording;

        public event EventHandler<WaveInEventArgs> DataAvailable;
        public event EventHandler<StoppedEventArgs> RecordingStopped;

        public WaveFormat WaveFormat { get; set; } = new WaveFormat(8000, 16, 1);

        /// <summary>
        /// Kept but unused in this stub, as is NumberOfBuffers; NAudio opens the device of this
        /// number.
        /// </summary>
        public int DeviceNumber { get; set; }

        public int BufferMilliseconds { get; set; } = 100;

        public int NumberOfBuffers { get; set; } = 2;

        public void StartRecording()
        {
            if (_recording != null)
                throw new InvalidOperationException("Already recording");

            var recording = new object();
            _recording = recording;
            new Thread(() => Record(recording)) { IsBackground = true }.Start();
        }

        public void StopRecording()
        {
            _recording = null;
        }

        public void Dispose()
        {
            StopRecording();
        }

        void Record(object recording)
        {
            Exception error = null;
            try
            {
                var size = WaveFormat.ConvertLatencyToByteSize(BufferMilliseconds);
                while (true)
                {
                    Thread.Sleep(BufferMilliseconds);
                    if (_recording != recording)
                        break;
                    DataAvailable?.Invoke(this, new WaveInEventArgs(new byte[size], size));
                }
            }
            catch (Exception e)
            {
                error = e;
                Interlocked.CompareExchange(ref _recording, null, recording);
            }

            RecordingStopped?.Invoke(this, new StoppedEventArgs(error));
        }
    }
}
