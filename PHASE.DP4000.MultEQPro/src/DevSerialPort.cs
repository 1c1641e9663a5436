/*
 * Finds the device's serial port, then frames and writes commands for three targets (DSP, MCU and
 * EEPROM), each with a 0x24 header and a length byte. A DSP exchange runs in a fixed order: write
 * the command and read back and drop as many bytes as were sent, then poll with zero-byte frames
 * until a nonzero length byte arrives, then send that many zero bytes and read the payload. Reads
 * poll BytesToRead with 10 s limits and report failure as null or 0. Open, close and write errors
 * reach the caller. Every method shares the one SerialPort made in the constructor, which must be
 * opened before any transfer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO.Ports;


namespace PHASE.DP4000.MultEQPro
{
    /// <summary>
    /// 初始化并与puma通讯
    /// </summary>
    class DevSerialPort : ICommunicationPort
    {
        /// <summary>
        /// The only port handle; every read and write goes through it, so calls made on different
        /// threads can interleave their frames.
        /// </summary>
        SerialPort _serialPort;

        /// <summary>
        /// 构造
        /// </summary>
        public DevSerialPort()
        {
            string vid = "04E3";
            string pid = "2009";

            // The vid/pid pair is handed to HardwareLib to find the port name; a null or empty
            // result makes construction throw, so no instance exists without a device.
            string portName = HardwareLib.GetPortNameFormVidAndPid(vid, pid);
            if(string.IsNullOrEmpty(portName))
            {
                throw new Exception("Can not found device.");
            }
            else
            {
                _serialPort= new SerialPort(portName, 115200);
                // The 50 ms timeout only affects blocking reads (ReadByte, ReadFromMCU);
                // ReadZeroBytes and ReadBytes wait on BytesToRead first, so it does not cut them
                // short.
                _serialPort.ReadTimeout = 50;
            }
        }

        public bool IsOpen
        {
            get 
            {
                // The null check keeps this from throwing, although the constructor either sets
                // the port or throws.
                return _serialPort != null && _serialPort.IsOpen;
            }
        }

        /// <summary>
        /// Exceptions from opening (port busy or missing) are rethrown unchanged to the caller.
        /// </summary>
        public void Open()
        {
            try
            {
                _serialPort.Open();
            }
            catch
            {
                throw;
            }
        }

        public void Close()
        {
            try
            {
                _serialPort.Close();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Has an empty body, so WriteByte does not pause after writing; only the overload with a
        /// timeout sleeps.
        /// </summary>
        private void Sleep()
        {
        }

        private void Sleep(int millisecondsTimeout)
        {
            System.Threading.Thread.Sleep(millisecondsTimeout);
        }

        private void WriteByte(byte data)
        {
            _serialPort.Write(new byte[] { data }, 0, 1);
            Sleep();

            WriteWroteLength(1, _serialPort.BytesToRead);
        }

        /// <summary>
        /// Writes the whole frame and then waits 2 ms, which spaces out back-to-back frames.
        /// </summary>
        private void WriteBytes(byte[] data)
        {
            _serialPort.Write(data, 0, data.Length);
            Sleep(2);
        }

        public byte ReadByte()
        {
            try
            {
                TraceMethods();

                // Blocks for up to the 50 ms ReadTimeout; a timeout or any other error falls into
                // the catch and returns 0, so a caller cannot tell it from a received 0x00.
                byte data = (byte)_serialPort.ReadByte();
                StringBuilder sb = new StringBuilder();
                sb.Append("data read:");
                sb.Append(data.ToString("X2"));
                sb.Append(Environment.NewLine);
                WriteToDebug(sb.ToString());

                sb.Append(Environment.NewLine);
                sb.Append(Environment.NewLine);

                WriteReadLength(1, _serialPort.BytesToRead);
                return data;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// 从COM口读取字节
        /// </summary>
        /// <param name="length"></param>
        /// <returns></returns>
        public byte[] ReadZeroBytes(int length)
        {
            DateTime time = DateTime.Now;
            TimeSpan sleepTime;

            try
            {
                TraceMethods();

                // Polls every 10 ms until length bytes are buffered; after 10 s the throw is
                // caught below and the method returns null, and length 0 returns an empty array at
                // once.
                while (_serialPort.BytesToRead < length)
                {
                    sleepTime = DateTime.Now - time;
                    if (sleepTime.TotalSeconds > 10)//超时退出
                    {
                        time = DateTime.Now;
                        if (_serialPort.BytesToRead == 0)
                        {
                            time = DateTime.Now;
                            throw new Exception("数据没读到");
                        }
                        else
                        {
                            time = DateTime.Now;
                            throw new Exception("读到的数据不够");
                        }
                    }

                    Sleep(10);
                }

                //读到的字节数不对退出
                if (_serialPort.BytesToRead < length)
                {
                    time = DateTime.Now;
                    throw new Exception("数据没读到");
                }

                byte[] ret = new byte[length];
                _serialPort.Read(ret, 0, ret.Length);
                StringBuilder sb = new StringBuilder();
                sb.Append("data read:");
                foreach (var b in ret)
                {
                    sb.Append(b.ToString("X2"));
                    sb.Append(" ");
                }
                WriteReadLength(ret.Length, _serialPort.BytesToRead);
                return ret;
            }
            catch (Exception)
            {
                // Any failure, including the timeouts thrown above, returns null;
                // ReadZeroBytesFromDSP ignores the result either way.
                return null;
            }
        }

        /// <summary>
        /// 从COM口读取字节
        /// </summary>
        /// <param name="length"></param>
        /// <returns></returns>
        public byte[] ReadBytes(int length)
        {
            DateTime time = DateTime.Now;
            TimeSpan sleepTime;
            
            try
            {
                TraceMethods();

                // Uses the same polling and 10 s limit as ReadZeroBytes; ReadFromDSP relies on the
                // null from the catch to detect a timeout.
                while (_serialPort.BytesToRead < length)
                {
                    sleepTime = DateTime.Now - time;
                    if (sleepTime.TotalSeconds > 10)//超时退出
                    {
                        time = DateTime.Now;
                        if (_serialPort.BytesToRead == 0)
                        {
                            time = DateTime.Now;
                            throw new Exception("数据没读到");
                        }
                        else
                        {
                            time = DateTime.Now;
                            throw new Exception("读到的数据不够");
                        }
                    }

                    Sleep(10);
                }

                //读到的字节数不对退出
                if (_serialPort.BytesToRead < length)
                {
                    time = DateTime.Now;
                    throw new Exception("数据没读到");
                }
               
                byte[] ret = new byte[length];
                _serialPort.Read(ret, 0, ret.Length);
                StringBuilder sb = new StringBuilder();
                sb.Append("data read:");
                // The debug text shows each pair high byte first, e.g. bytes 34 12 print as
                // "1234"; a trailing odd byte is not printed, and ret itself stays in wire order.
                for (int i = 0; i < ret.Length - 1; i++, i++)
                {
                    sb.Append(ret[i+1].ToString("X2"));
                    sb.Append(ret[i].ToString("X2"));
                    sb.Append(" ");
                }
                sb.Append(Environment.NewLine);
                WriteToDebug(sb.ToString());

                WriteReadLength(ret.Length, _serialPort.BytesToRead);
                return ret;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 发命令到DSP
        /// </summary>
        /// <param name="cmd"></param>
        public void WriteBytesToDSP(byte[] cmd)
        {
            // DSP frame: 0x24, length, 0x01, 0x00, then cmd. E.g. a 5-byte cmd gives a 9-byte
            // frame whose length byte is 7, since the first two bytes are not counted.
            byte[] bt8TxCommand = new byte[cmd.Length + 4];
            bt8TxCommand[0] = 0x24;
            // The cast keeps only the low 8 bits, so the length is only correct while the frame is
            // at most 257 bytes.
            bt8TxCommand[1] = (byte)(bt8TxCommand.Length - 2);
            bt8TxCommand[2] = 0x01;
            bt8TxCommand[3] = 0x00;
            cmd.CopyTo(bt8TxCommand, 4);
            WriteToTestBug(bt8TxCommand, "FROM DSP-->");

            WriteBytes(bt8TxCommand);
        }

        /// <summary>
        /// 发命令到MCU
        /// </summary>
        /// <param name="cmd"></param>
        public void WriteBytesToMCU(byte[] cmd)
        {
            // The MCU frame has one target byte (0x00) instead of two, e.g. a 3-byte mute cmd
            // gives a 6-byte frame with length byte 4.
            byte[] bt8TxCommand = new byte[cmd.Length + 3];
            bt8TxCommand[0] = 0x24;
            bt8TxCommand[1] = (byte)(bt8TxCommand.Length - 2);
            bt8TxCommand[2] = 0x00;
            cmd.CopyTo(bt8TxCommand, 3);
            WriteToTestBug(bt8TxCommand, "FROM MCU-->");

            WriteBytes(bt8TxCommand);
        }

        /// <summary>
        /// 发命令到EEPROM
        /// </summary>
        /// <param name="cmd"></param>
        public void WriteByteToEEPROM(byte[] cmd)
        {
            // EEPROM frame: 0x24, length, 0x02, 0x00, then cmd, laid out like the DSP frame.
            byte[] bt8Tx = new byte[cmd.Length + 4];
            bt8Tx[0] = 0x24;
            bt8Tx[1] = (byte)(bt8Tx.Length - 2);
            bt8Tx[2] = 0x02;
            bt8Tx[3] = 0x00;
            cmd.CopyTo(bt8Tx, 4);
            WriteToTestBug(bt8Tx, "FROM EEPROM-->");
            WriteBytes(bt8Tx);
        }

        /// <summary>
        /// 发送全零字节到DSP
        /// </summary>
        /// <param name="length"></param>
        public void WriteZeroBytesToDSP(int length)
        {
            // Produces a DSP frame whose payload is all zeros, e.g. length 1 sends 24 03 01 00 00;
            // the DSP read path sends these to clock out reply bytes.
            byte[] bt8Tx = new byte[length];
            for (int i = 0; i < length; i++)
            {
                bt8Tx[i] = 0x00;
            }
            WriteBytesToDSP(bt8Tx);
        }

        /// <summary>
        /// 从DSP读取应答字节
        /// </summary>
        public void ReadZeroBytesFromDSP(int length)
        {
            // The bytes read are discarded; this only drains as many bytes as the caller names
            // from the input buffer.
            ReadZeroBytes(length);
        }

        /// <summary>
        /// 写到Dsp
        /// </summary>
        /// <param name="cmd"></param>
        public void WriteToDSP(byte[] cmd)
        {
            try
            {
                WriteBytesToDSP(cmd);

                StringBuilder sb = new StringBuilder();
                sb.Append("write alphacode:");
                sb.Append(cmd[0]);
                sb.Append(" bytes:");
                // Logs cmd[0] in decimal, then the rest as swapped pairs, e.g. for [len, g, a, v,
                // o] it prints "a g" and "o v" as hex pairs; an odd trailing byte is skipped by
                // the i + 1 guard.
                for (int i = 1; i < cmd.Length; i++)
                {
                    if (i % 2 == 0)
                    {
                        sb.Append(cmd[(i - 1)].ToString("X2"));
                        sb.Append(" ");
                    }
                    else if (i + 1 < cmd.Length)
                    {
                        sb.Append(cmd[i + 1].ToString("X2"));
                    }
                }
                WriteToDebug(sb.ToString());

                // Drains the cmd.Length bytes the device sends back after a write, so they are not
                // taken as data by the next read.
                ReadZeroBytesFromDSP(cmd.Length);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 读取命令长度
        /// </summary>
        /// <returns></returns>
        private byte ReadDSPResponseLength()
        {
            // Returning 0 means no length arrived; ReadFromDSP treats it as no reply.
            byte responseLength = 0;
            DateTime time = DateTime.Now;

            //读取response的长度
            WriteZeroBytesToDSP(1);
            // Each zero byte read triggers another one-byte zero frame; the 10 s limit counts from
            // entry and is only checked when the buffer is empty, so a steady stream of zeros
            // keeps the loop going.
            while (true)
            {
                if (_serialPort.BytesToRead > 0)
                {
                    responseLength = (byte)_serialPort.ReadByte();
                    if (responseLength != 0)
                    {//有数据点返回

                        break;
                    }
                    else
                    {//没有数据返回催促一下

                        WriteZeroBytesToDSP(1);
                    }
                }
                else
                {
                    if ((DateTime.Now - time).TotalSeconds > 10)
                    {//超时退出

                        break;
                    }
                    else
                    {//继续等到有数据返回

                        Sleep(100);
                    }
                }
            }

            return responseLength;
        }

        /// <summary>
        /// Formats like the WriteToDSP log, but without the i + 1 guard, so it expects an odd
        /// cmd.Length.
        /// </summary>
        private void PrindReadAlphacode(byte[] cmd)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("read alphacode:");
            sb.Append(cmd[0]);
            sb.Append(" bytes:");
            for (int i = 1; i < cmd.Length; i++)
            {
                if (i % 2 == 0)
                {
                    sb.Append(cmd[(i - 1)].ToString("X2"));
                    sb.Append(" ");
                }
                else
                {
                    sb.Append(cmd[i + 1].ToString("X2"));
                }
            }

            WriteToDebug(sb.ToString());
        }

        /// <summary>
        /// Prints the byte count, then every byte in hex with a space after each odd index,
        /// grouping the output into pairs.
        /// </summary>
        private void PrintResponseAlphacode(byte[] cmd)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("response alphacode:");
            sb.Append(cmd.Length);
            sb.Append(" bytes:");
            for (int i = 0; i < cmd.Length; i++)
            {
                sb.Append(cmd[i].ToString("X2"));
                if (i % 2 == 1)
                {
                    sb.Append(" ");
                }
            }
            sb.Append(Environment.NewLine);
            WriteToDebug(sb.ToString());
        }

        /// <summary>
        /// 从DSP读取数据
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        public byte[] ReadFromDSP(byte[] cmd)
        {
            try
            {
                WriteBytesToDSP(cmd);

                // The echo of the command must be drained before the length byte is read, or the
                // echo would be taken as the length.
                ReadZeroBytesFromDSP(cmd.Length);

                byte responseLength = ReadDSPResponseLength();
                if (responseLength == 0)
                {
                    return null;
                }
                // Sending responseLength zero bytes makes the DSP shift out the same number of
                // reply bytes, which ReadBytes then waits for.
                WriteZeroBytesToDSP(responseLength);
                byte[] response = ReadBytes(responseLength);
                if (response == null)
                {
                    return null;
                }
                // Each byte pair is swapped; with an odd responseLength the final byte stays in
                // place.
                for (byte i = 0; i + 1 < responseLength; i+=2)
                {
                    var tempVal = response[i];
                    response[i] = response[i + 1];
                    response[i + 1] = tempVal;
                }
                return response;
            }
            catch
            {
                throw;
            }
        }

        public void WriteToMCU(byte[] cmd)
        {
           WriteBytesToMCU(cmd);
        }

        /// <summary>
        /// 从MCU读取数据
        /// </summary>
        /// <param name="length"></param>
        /// <returns></returns>
        public byte[] ReadFromMCU(int length)
        {
            // Reads the raw reply without any frame handling; each Read waits up to the 50 ms
            // ReadTimeout.
            try
            {
                byte[] ret = new byte[length];
                int read = 0;
                while (read < ret.Length)
                {
                    // Read returns at least one byte or throws, so the loop always progresses; a
                    // timeout while part of the reply is still missing ends in the catch and
                    // returns null.
                    read += _serialPort.Read(ret, read, ret.Length - read);
                }
                return ret;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public void Init()
        {
            try
            {
                //始化DSP+MCU
                _serialPort.Write(new byte[] { 0x40 }, 0, 1);
                // The single byte is written raw, without the 0x24 frame, and the 3 s wait gives
                // the device time before any further command.
                Sleep(3000);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// This hook and the four after it have empty bodies, so the trace and debug calls made
        /// throughout produce no output.
        /// </summary>
        private void WriteWroteLength(int wroteLength, int bytesToRead)
        {
        }

        private void WriteReadLength(int readLength, int bytesToRead)
        {
        }

        private void WriteToDebug(string text)
        {
        }

        private void WriteToTestBug(byte[] buffer, string name)
        {
        }

        private void TraceMethods()
        {
        }
    }
}
