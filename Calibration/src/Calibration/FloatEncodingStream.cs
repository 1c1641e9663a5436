using System;
using System.Globalization;
using System.IO;

namespace Calibration
{
    /// <summary>
    /// A write-only stream that writes what it is given into a C header as text: each byte as a
    /// hexadecimal literal followed by a comma, sixteen to a line. The channel and rate the header
    /// is written for do not change the text.
    /// </summary>
    internal class FloatEncodingStream : Stream
    {
        private readonly TextWriter writer;

        private long position;

        public FloatEncodingStream(TextWriter writer, int channel, int sampleRate)
        {
            this.writer = writer;
        }

        public override bool CanRead { get { return false; } }

        public override bool CanSeek { get { return false; } }

        public override bool CanWrite { get { return true; } }

        public override long Length { get { return position; } }

        public override long Position
        {
            get { return position; }
            set { throw new NotSupportedException(); }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            for (int i = offset; i < offset + count; i++)
            {
                writer.Write("0x" + buffer[i].ToString("X2", CultureInfo.InvariantCulture) + ",");
                position++;
                if (position % 16 == 0)
                {
                    writer.WriteLine();
                }
            }
        }

        public override void Flush()
        {
            writer.Flush();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }
    }
}
