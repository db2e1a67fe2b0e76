using System;
using NAudio.Wave;
using NAudio.Wave.SampleProviders;

namespace BrineRa.Audio
{
    /// <summary>
    /// Like NAudio's MeteringSampleProvider (reports the peak of each channel every
    /// tenth of a second of samples), plus a noise gate: a block read whose peak is below
    /// MinDb is muted, so that the recognizer hears silence instead of background noise.
    /// </summary>
    public class EvbenorMeteringSampleProvider : ISampleProvider
    {
        #region VARIABLES

        private readonly ISampleProvider _source;
        private readonly int _channels;
        private readonly float[] _maxSamples;
        private readonly StreamVolumeEventArgs _args;
        private readonly int _samplesPerNotification;
        private int _sampleCount;

        public event EventHandler<StreamVolumeEventArgs> StreamVolume;

        #endregion

        #region PROPERTIES

        public WaveFormat WaveFormat => _source.WaveFormat;

        /// <summary>Gate threshold in dB; the default -80 lets all but silence through.</summary>
        public double MinDb { get; set; } = -80;

        #endregion

        #region METHODS

        public EvbenorMeteringSampleProvider(ISampleProvider source)
        {
            _source = source;
            _channels = source.WaveFormat.Channels;
            _maxSamples = new float[_channels];
            _args = new StreamVolumeEventArgs { MaxSampleValues = _maxSamples };
            _samplesPerNotification = source.WaveFormat.SampleRate / 10;
        }

        public int Read(float[] buffer, int offset, int count)
        {
            var read = _source.Read(buffer, offset, count);

            var peak = 0f;
            for (var index = 0; index < read; index += _channels)
            {
                for (var channel = 0; channel < _channels && index + channel < read; channel++)
                {
                    var value = Math.Abs(buffer[offset + index + channel]);
                    _maxSamples[channel] = Math.Max(_maxSamples[channel], value);
                    peak = Math.Max(peak, value);
                }

                if (++_sampleCount >= _samplesPerNotification)
                {
                    StreamVolume?.Invoke(this, _args);
                    _sampleCount = 0;
                    Array.Clear(_maxSamples, 0, _channels);
                }
            }

            if (20 * Math.Log10(peak) < MinDb)
                Array.Clear(buffer, offset, read);

            return read;
        }

        #endregion
    }
}
