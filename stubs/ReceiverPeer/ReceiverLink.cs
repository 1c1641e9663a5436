// Stand-in for the receiver's serial port: the stream that SydaTo's ComPort opens instead of COMn
// when its SYDATO_PORT setting names this type:
//     SYDATO_PORT=ReceiverPeer.ReceiverLink, ReceiverPeer
// Its far end is the one SimulatedReceiver; the baud rate tells the text link (9600) from the
// binary link (115200). A read returns what the receiver has answered so far (0 bytes: none yet).
using System;
using System.IO;

namespace ReceiverPeer
{
    public class ReceiverLink : Stream
    {
        private readonly int baudRate;

        public ReceiverLink(int baudRate)
        {
            this.baudRate = baudRate;
        }

        public override bool CanRead { get { return true; } }

        public override bool CanSeek { get { return false; } }

        public override bool CanWrite { get { return true; } }

        public override long Length { get { throw new NotSupportedException(); } }

        public override long Position
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public override void Flush()
        {
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            int n = 0;
            int b;
            while (n < count && (b = SimulatedReceiver.Instance.Read()) >= 0)
            {
                buffer[offset + n++] = (byte)b;
            }
            return n;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            byte[] data = new byte[count];
            Array.Copy(buffer, offset, data, 0, count);
            SimulatedReceiver.Instance.Write(data, baudRate);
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
