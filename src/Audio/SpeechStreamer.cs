using System;
using System.IO;
using System.Threading;

namespace BrineRa.Audio
{
    /// <summary>
    /// Endless stream between the microphone and the speech recognizer: a circular buffer that
    /// the microphone thread writes to and the recognizer's thread reads from. Read waits for the
    /// bytes asked for until the stream is closed; when the buffer is full the oldest bytes are dropped.
    /// </summary>
    public class SpeechStreamer : Stream
    {
        #region VARIABLES

        private readonly object _sync = new object();
        private readonly byte[] _buffer;
        private int _readPosition;
        private int _count;
        private bool _closed;

        #endregion

        #region PROPERTIES

        public override bool CanRead => true;
        public override bool CanSeek => false;
        public override bool CanWrite => true;

        // The recognizer may ask for these; an endless stream has no length nor position.
        public override long Length => -1;

        public override long Position
        {
            get => 0;
            set { }
        }

        #endregion

        #region METHODS

        public SpeechStreamer(int bufferSize)
        {
            _buffer = new byte[bufferSize];
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            var read = 0;
            lock (_sync)
            {
                while (read < count)
                {
                    while (_count == 0 && !_closed)
                        Monitor.Wait(_sync);

                    if (_count == 0)
                        break;

                    var length = Math.Min(count - read, Math.Min(_count, _buffer.Length - _readPosition));
                    Buffer.BlockCopy(_buffer, _readPosition, buffer, offset + read, length);
                    _readPosition = (_readPosition + length) % _buffer.Length;
                    _count -= length;
                    read += length;
                }
            }

            return read;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            lock (_sync)
            {
                if (_closed)
                    return;

                for (var i = 0; i < count; i++)
                {
                    _buffer[(_readPosition + _count) % _buffer.Length] = buffer[offset + i];
                    if (_count < _buffer.Length)
                        _count++;
                    else
                        _readPosition = (_readPosition + 1) % _buffer.Length; // full: drop the oldest byte
                }

                Monitor.PulseAll(_sync);
            }
        }

        public override void Flush()
        {
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return 0;
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        protected override void Dispose(bool disposing)
        {
            lock (_sync)
            {
                _closed = true;
                Monitor.PulseAll(_sync);
            }

            base.Dispose(disposing);
        }

        #endregion
    }
}
