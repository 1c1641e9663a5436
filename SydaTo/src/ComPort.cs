using System;
using System.IO;
using System.IO.Ports;

namespace SydaTo
{
    /// <summary>
    /// The serial link of BinarySendDef and StringCom: "COM" + the port number through
    /// System.IO.Ports, 8N1. When the environment variable named by PortSetting holds the
    /// assembly-qualified name of a Stream type with a (int baudRate) constructor (the stand-in
    /// receiver), that stream is opened instead, whatever the number; frmSelectCom can list no
    /// port on a machine whose ports are not named COMn.
    /// </summary>
    public class ComPort
    {
        public const string PortSetting = "SYDATO_PORT";

        private SerialPort port;
        private Stream stream;

        public bool IsOpen
        {
            get { return stream != null; }
        }

        /// <summary>
        /// True when the setting names a stand-in link.
        /// </summary>
        public static bool UsesStandIn
        {
            get { return !string.IsNullOrEmpty(Environment.GetEnvironmentVariable(PortSetting)); }
        }

        /// <summary>
        /// Returns AvrXX14Device.PORT_OPEN_OK or PORT_OPEN_ERROR.
        /// </summary>
        public int Open(short comNum, int baudRate)
        {
            try
            {
                if (UsesStandIn)
                {
                    stream = (Stream)Activator.CreateInstance(Type.GetType(Environment.GetEnvironmentVariable(PortSetting), true), baudRate);
                }
                else
                {
                    port = new SerialPort("COM" + comNum, baudRate, Parity.None, 8, StopBits.One);
                    port.ReadTimeout = 10;
                    port.Open();
                    stream = port.BaseStream;
                }
                return AvrXX14Device.PORT_OPEN_OK;
            }
            catch (Exception)
            {
                port = null;
                stream = null;
                return AvrXX14Device.PORT_OPEN_ERROR;
            }
        }

        public void Close()
        {
            if (port != null)
            {
                port.Close();
            }
            else if (stream != null)
            {
                stream.Close();
            }
            port = null;
            stream = null;
        }

        public void Write(byte[] data)
        {
            stream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// The next byte, or -1 when none has come within about 10 ms.
        /// </summary>
        public int ReadByte()
        {
            try
            {
                int b = stream.ReadByte();
                if (b < 0)
                {
                    System.Threading.Thread.Sleep(1);
                }
                return b;
            }
            catch (TimeoutException)
            {
                return -1;
            }
        }
    }

    /// <summary>
    /// A link over a ComPort that the driver opens and closes: BinarySendDef and StringCom.
    /// </summary>
    public abstract class SerialLink
    {
        public ComPort bcom = new ComPort();

        /// <summary>
        /// Opens the link unless it is open; returns -1 when it cannot be opened.
        /// </summary>
        public int InitComPort(short comNum, int baudRate)
        {
            if (bcom.IsOpen)
            {
                return AvrXX14Device.PORT_OPEN_OK;
            }
            return bcom.Open(comNum, baudRate);
        }

        public void CloseComPort()
        {
            bcom.Close();
        }
    }
}
