using System;
using NAudio.Wave;
using NAudio.Wave.SampleProviders;

namespace BrineRa.Audio
{
    /// <summary>
    /// NAudio's MeteringSampleProvider (reports the peak of each channel every tenth of a second of samples),
    /// plus a noise gate: a block read whose peak is below MinDb is muted, so that the recognizer hears
    /// silence instead of background noise.
    /// </summary>
    public class EvbenorMeteringSampleProvider : ISampleProvider
    {
        private readonly MeteringSampleProvider _meter;

        public EvbenorMeteringSampleProvider(ISampleProvider source)
        {
            _meter = new MeteringSampleProvider(source);
        }

        public event EventHandler<StreamVolumeEventArgs> StreamVolume
        {
            add { _meter.StreamVolume += value; }
            remove { _meter.StreamVolume -= value; }
        }

        public WaveFormat WaveFormat => _meter.WaveFormat;

        /// <summary>Gate threshold in dB; the default -80 lets all but silence through.</summary>
        public double MinDb { get; set; } = -80;

        public int Read(float[] buffer, int offset, int count)
        {
            var read = _meter.Read(buffer, offset, count);

            var peak = 0f;
            for (var index = 0; index < read; index++)
            {
                peak = Math.Max(peak, Math.Abs(buffer[offset + index]));
            }

            if (20 * Math.Log10(peak) < MinDb)
                Array.Clear(buffer, offset, read);

            return read;
        }
    }
}
