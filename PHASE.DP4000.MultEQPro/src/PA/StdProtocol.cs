using System;

namespace PHASE.DP4000.MultEQPro.PA
{
    /// <summary>
    /// 协议
    /// </summary>
    class Protocol
    {
        ICommunicationPort _communicationPort;

        /// <summary>
        /// 协议
        /// </summary>
        public Protocol(ICommunicationPort communicationPort)
        {
            _communicationPort = communicationPort;
        }

        /// <summary>
        /// 标准写命令，1个字节数据
        /// </summary>
        /// <param name="betaNumber"></param>
        /// <param name="offset"></param>
        /// <param name="val"></param>
        protected void WriteStdType2(byte betaNumber, byte offset, byte val)
        {
            WriteType2(AlphaType.STD_WRITE_TYPE2, betaNumber, offset, val);
        }

        /// <summary>
        /// 私有写命令，1个字节数据
        /// </summary>
        /// <param name="betaNumber"></param>
        /// <param name="offset"></param>
        /// <param name="val"></param>
        protected void WriteCusType2(byte betaNumber, byte offset, byte val)
        {
            WriteType2(AlphaType.CUS_WRITE_TYPE2, betaNumber, offset, val);
        }

        /// <summary>
        /// 写命令，1个字节数据
        /// </summary>
        /// <param name="alphaType"></param>
        /// <param name="betaNumber"></param>
        /// <param name="offset"></param>
        /// <param name="val"></param>
        private void WriteType2(AlphaType alphaType, byte betaNumber, byte offset, byte val)
        {
            //type2的命令格式固定为5个字节
            byte[] cmd = new byte[] {
                0x00,//长度-1
                0x00,//GAMMA
                0x80,//ALPHA 协议类型
                0x00,//VALUE
                0x00,//OFFSET
            };
            // Byte 0 carries the frame length minus one, so this 5-byte type2 frame always sends 4
            // here.
            cmd[0] = (byte)(cmd.Length - 1);
            // Bytes 1 and 2 are filled out of array order; the slot positions, not the statement
            // order, define the frame layout.
            cmd[2] = (byte)alphaType;//2-7协议类型
            cmd[1] = betaNumber;
            cmd[4] = offset;
            // The value goes in byte 3, ahead of the offset in byte 4, matching the VALUE/OFFSET
            // slots declared above.
            cmd[3] = val;
            // WriteToDSP also waits for and discards an echo of the same length as this frame, so
            // every write costs one round trip.
            _communicationPort.WriteToDSP(cmd);
        }

        /// <summary>
        /// 标准写命令，2个字节数据
        /// </summary>
        /// <param name="betaNumber"></param>
        /// <param name="offset"></param>
        /// <param name="val"></param>
        protected void WriteStdType3(byte betaNumber, ushort offset, ushort val)
        {
            WriteType3(AlphaType.STD_WRITE_TYPE3, betaNumber, offset, val);
        }

        /// <summary>
        /// 私有写命令，2个字节数据
        /// </summary>
        /// <param name="betaNumber"></param>
        /// <param name="offset"></param>
        /// <param name="val"></param>
        protected void WriteCusType3(byte betaNumber, ushort offset, ushort val)
        {
            WriteType3(AlphaType.CUS_WRITE_TYPE3, betaNumber, offset, val);
        }

        /// <summary>
        /// 写命令，2个字节数据
        /// </summary>
        /// <param name="betaNumber"></param>
        /// <param name="offset"></param>
        /// <param name="val"></param>
        private void WriteType3(AlphaType alphaType, byte betaNumber, ushort offset, ushort val)
        {
            //type3的命令格式固定为7个字节
            byte[] cmd = new byte[] {
                0x00,//长度-1
                0x00,//GAMMA
                0x80,//ALPHA 协议类型
                0x00,//OFFSET
                0x00,//OFFSET
                0x00,//VALUE
                0x00,//VALUE
            };
            cmd[0] = (byte)(cmd.Length - 1);
            cmd[2] = (byte)alphaType;//3-8协议类型
            cmd[1] = betaNumber;
            // The offset and value are both sent low byte first, e.g. offset 0x1234 becomes bytes
            // 34 12.
            cmd[4] = (byte)(offset >> 8);
            cmd[3] = (byte)(offset & 0xff);
            cmd[6] = (byte)(val >> 8);
            // With value 0xABCD, byte 5 holds 0xCD and byte 6 holds 0xAB.
            cmd[5] = (byte)(val & 0xff);
            _communicationPort.WriteToDSP(cmd);
        }

        /// <summary>
        /// 标准写命令，4个字节数据
        /// </summary>
        /// <param name="betaNumber"></param>
        /// <param name="offset"></param>
        /// <param name="val1"></param>
        /// <param name="val2"></param>
        protected void WriteStdType4(byte betaNumber, ushort offset, ushort val1, ushort val2)
        {
            WriteType4(AlphaType.STD_WRITE_TYPE4, betaNumber, offset, val1, val2);
        }

        /// <summary>
        /// 私有写命令，4个字节数据
        /// </summary>
        /// <param name="betaNumber"></param>
        /// <param name="offset"></param>
        /// <param name="val1"></param>
        /// <param name="val2"></param>
        protected void WriteCusType4(byte betaNumber, ushort offset, ushort val1, ushort val2)
        {
            WriteType4(AlphaType.CUS_WRITE_TYPE4, betaNumber, offset, val1, val2);
        }

        /// <summary>
        /// 标准写命令，4个字节数据
        /// </summary>
        /// <param name="betaNumber"></param>
        /// <param name="offset"></param>
        /// <param name="val"></param>
        protected void WriteStdType4(byte betaNumber, ushort offset, uint val)
        {
            // The standard variant puts the high 16 bits first, so 0x11223344 is sent as val1
            // 0x1122, val2 0x3344.
            ushort val1 = (ushort)(val >> 16);
            ushort val2 = (ushort)(val & 0xffff);
            WriteType4(AlphaType.STD_WRITE_TYPE4, betaNumber, offset, val1, val2);
        }

        /// <summary>
        /// 私有写命令，4个字节数据
        /// </summary>
        /// <param name="betaNumber"></param>
        /// <param name="offset"></param>
        /// <param name="val"></param>
        protected void WriteCusType4(byte betaNumber, ushort offset, uint val)
        {
            // The custom variant swaps the halves, so 0x11223344 is sent as val1 0x3344, val2
            // 0x1122; the two variants do not share a word order.
            ushort val1 = (ushort)(val & 0xffff);
            ushort val2 = (ushort)(val >> 16);
            WriteType4(AlphaType.CUS_WRITE_TYPE4, betaNumber, offset, val1, val2);
        }

        /// <summary>
        /// 私有命令，浮点数组数据
        /// </summary>
        /// <param name="betaNumber"></param>
        /// <param name="val1"></param>
        /// <param name="val2"></param>
        /// <param name="val"></param>
        protected void ReadCusType6(byte betaNumber, byte val1, byte val2, float[] val)
        {
            // Despite the name, this sends a frame and only reads back the echo; no data is
            // returned to the caller.
            ReadType6(AlphaType.CUS_WRITE_TYPE6, betaNumber, val1, val2, val);
        }

        /// <summary>
        /// 写命令，4个字节数据
        /// </summary>
        /// <param name="betaNumber"></param>
        /// <param name="offset"></param>
        /// <param name="val1">第一个16位数据</param>
        /// <param name="val2">第二个16位数据</param>
        private void WriteType4(AlphaType alphaType, byte betaNumber, ushort offset, ushort val1, ushort val2)
        {
            //type4的命令固定为9个字节
            byte[] cmd = new byte[] {
                (byte)(9-1),        //长度-1
                betaNumber,   //GAMMA
                (byte)alphaType,    //ALPHA 协议类型
                (byte)(offset&0xff),  //OFFSET
                (byte)(offset>>8),    //OFFSET
                (byte)(val1&0xff),    //VALUE
                (byte)(val1>>8),      //VALUE
                (byte)(val2&0xff),    //VALUE
                (byte)(val2>>8),      //VALUE
            };
            // Each 16-bit field is sent low byte first, e.g. offset 0x0102, val1 0xA0B0 and val2
            // 0xC0D0 become 02 01 B0 A0 D0 C0.
            _communicationPort.WriteToDSP(cmd);
        }

        /// <summary>
        /// val2 is the payload size in bytes and must be at most 4 times val.Length, or the loop
        /// reads past the array.
        /// </summary>
        private void ReadType6(AlphaType alphaType, byte betaNumber, byte val1, byte val2, float[] val)
        {
            //type6的命令长度为5+数据部分的字节数量
            byte[] cmd = new byte[5 + val2];
            cmd[0] = (byte)(cmd.Length - 1);// 长度-1
            cmd[2] = (byte)alphaType;
            cmd[1] = betaNumber;// GAMMA
            cmd[4] = val1;      // OFFSET
            cmd[3] = val2;      // VALUE

            // Integer division drops any remainder, so a val2 that is not a multiple of 4 leaves
            // trailing zero bytes in the frame.
            int size = val2 / 4;

            for (int i = 0; i < size; i++)
            {
                // BitConverter uses the machine's byte order, which on Windows x86/x64 is
                // little-endian, so each float goes out low byte first.
                var temp = BitConverter.GetBytes(val[i]);
                cmd[5 + i * 4] = temp[0];// VALUE
                cmd[6 + i * 4] = temp[1];// VALUE
                cmd[7 + i * 4] = temp[2];// VALUE
                cmd[8 + i * 4] = temp[3];// VALUE
            }

            _communicationPort.WriteToDSP(cmd);
        }

        /// <summary>
        /// 将下标为从0开始的下标转换为32位无符号数（将高低字节互换）
        /// </summary>
        /// <param name="value"></param>
        /// <param name="startIndex"></param>
        /// <returns></returns>
        protected uint ConvertBytesToUInt32(byte[] value, int startIndex)
        {
            // When fewer than 4 bytes remain from startIndex, 0 is returned, and a real zero
            // reading cannot be told apart from a short reply.
            if (value.Length - startIndex < 4)
            {
                return 0;
            }
            byte[] newValue = new byte[4];
            // The bytes are swapped within each 16-bit word: input 11 22 33 44 becomes 22 11 44 33
            // and is read as little-endian 0x33442211.
            newValue[0] = value[startIndex + 1];
            newValue[1] = value[startIndex + 0];
            newValue[2] = value[startIndex + 3];
            newValue[3] = value[startIndex + 2];
            return BitConverter.ToUInt32(newValue, 0);
        }

        /// <summary>
        /// 将下标为从1开始的下标转换为16位无符号数（将高低字节互换）
        /// </summary>
        /// <param name="value"></param>
        /// <param name="startIndex"></param>
        /// <returns></returns>
        private ushort ConvertBytesToUInt16(byte[] value, int startIndex)
        {
            // There is no length check here; a reply shorter than startIndex + 2 throws
            // IndexOutOfRangeException.
            byte[] newValue = new byte[2];
            // Input bytes AA BB at startIndex become BB AA, which reads little-endian as 0xAABB,
            // so the first byte is the high byte.
            newValue[0] = value[startIndex + 1];
            newValue[1] = value[startIndex + 0];
            return BitConverter.ToUInt16(newValue, 0);
        }

        /// <summary>
        /// 标准读命令，8位数据
        /// </summary>
        /// <param name="betaNumber"></param>
        protected void ReadStdType1(byte betaNumber)
        {
            ReadType1(AlphaType.STD_READ_TYPE1, betaNumber);
        }

        /// <summary>
        /// 私有读命令，8位数据
        /// </summary>
        /// <param name="betaNumber"></param>
        protected void ReadCusType1(byte betaNumber)
        {
            ReadType1(AlphaType.CUS_READ_TYPE1, betaNumber);
        }

        /// <summary>
        /// 读命令，8位数据
        /// </summary>
        /// <param name="alphaType"></param>
        /// <param name="betaNumber"></param>
        private void ReadType1(AlphaType alphaType, byte betaNumber)
        {
            //type1的命令格式固定为3个字节
            byte[] cmd = new byte[] {
                0x00,//长度-1
                0x00,//GAMMA
                0x80,//ALPHA 协议类型
            };
            // A type1 read is only 3 bytes long, and since it goes through WriteToDSP the reply
            // data is not collected.
            cmd[0] = (byte)(cmd.Length - 1);
            cmd[2] = (byte)alphaType;//1-6协议类型
            cmd[1] = betaNumber;
            _communicationPort.WriteToDSP(cmd);
        }

        /// <summary>
        /// 标准读命令，8位数据
        /// </summary>
        /// <param name="betaNumber"></param>
        /// <param name="offset"></param>
        protected byte ReadStdType2(byte betaNumber, byte offset)
        {
            return ReadType2(AlphaType.STD_READ_TYPE2, betaNumber, offset);
        }

        /// <summary>
        /// 私有读命令，8位数据
        /// </summary>
        /// <param name="betaNumber"></param>
        /// <param name="offset"></param>
        protected byte ReadCusType2(byte betaNumber, byte offset)
        {
            return ReadType2(AlphaType.CUS_READ_TYPE2, betaNumber, offset);
        }

        /// <summary>
        /// 读命令，8位数据
        /// </summary>
        /// <param name="alphaType"></param>
        /// <param name="betaNumber"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        private byte ReadType2(AlphaType alphaType, byte betaNumber, byte offset)
        {
            //type2的命令格式固定为5个字节
            byte[] cmd = new byte[] {
                0x00,//长度-1
                0x00,//GAMMA
                0x80,//ALPHA 协议类型
                0x00,//固定0x00
                0x00,//OFFSET
            };
            cmd[0] = (byte)(cmd.Length - 1);
            cmd[2] = (byte)alphaType;//2-7协议类型
            cmd[1] = betaNumber;
            cmd[4] = offset;
            // Byte 3 must be zero for this read.
            cmd[3] = 0;
            // ReadFromDSP returns null when the device gives no response length or the read fails,
            // and result[3] then throws NullReferenceException.
            var result = _communicationPort.ReadFromDSP(cmd);
            // ReadFromDSP has already swapped each byte pair, so this index refers to the
            // pair-swapped reply.
            return result[3];
        }

        /// <summary>
        /// 标准读命令，16位数据
        /// </summary>
        /// <param name="betaNumber"></param>
        /// <param name="offset"></param>
        protected ushort ReadStdType3(byte betaNumber, ushort offset)
        {
            return ReadType3(AlphaType.STD_READ_TYPE3, betaNumber, offset);
        }

        /// <summary>
        /// 私有读命令，16位数据
        /// </summary>
        /// <param name="betaNumber"></param>
        /// <param name="offset"></param>
        protected ushort ReadCusType3(byte betaNumber, ushort offset)
        {
           return  ReadType3(AlphaType.CUS_READ_TYPE3, betaNumber, offset);
        }

        /// <summary>
        /// 读命令，16位数据
        /// </summary>
        /// <param name="alphaType"></param>
        /// <param name="betaNumber"></param>
        /// <param name="offset"></param>
        private ushort ReadType3(AlphaType alphaType, byte betaNumber, ushort offset)
        {
            //type3的命令格式固定为5个字节
            byte[] cmd = new byte[] {
                0x00,//长度-1
                0x00,//GAMMA
                0x80,//ALPHA 协议类型
                0x00,//OFFSET
                0x00,//OFFSET
            };
            cmd[0] = (byte)(cmd.Length - 1);
            cmd[2] = (byte)alphaType;//3-8协议类型
            cmd[1] = betaNumber;
            // Only the offset is sent; the reply supplies the 16-bit value starting at byte 4.
            cmd[4] = (byte)(offset >> 8);
            cmd[3] = (byte)(offset & 0xff);
            var result = _communicationPort.ReadFromDSP(cmd);
            // A null or short reply throws here, not in ReadFromDSP.
            return ConvertBytesToUInt16(result, 4);
        }

        /// <summary>
        /// 标准读命令，32位数据
        /// </summary>
        /// <param name="betaNumber"></param>
        /// <param name="offset"></param>
        protected uint ReadStdType4(byte betaNumber, ushort offset)
        {
            return ReadType4(AlphaType.STD_READ_TYPE4, betaNumber, offset);
        }

        /// <summary>
        /// 私有读命令，32位数据
        /// </summary>
        /// <param name="betaNumber"></param>
        /// <param name="offset"></param>
        protected uint ReadCusType4(byte betaNumber, ushort offset)
        {
            return ReadType4(AlphaType.CUS_READ_TYPE4, betaNumber, offset);
        }

        /// <summary>
        /// 读命令，32位数据
        /// </summary>
        /// <param name="alphaType"></param>
        /// <param name="betaNumber"></param>
        /// <param name="offset"></param>
        private uint ReadType4(AlphaType alphaType, byte betaNumber, ushort offset)
        {
            //type4的命令格式固定为5个字节
            byte[] cmd = new byte[] {
                0x00,//长度-1
                0x00,//GAMMA
                0x80,//ALPHA 协议类型
                0x00,//OFFSET
                0x00,//OFFSET
            };
            cmd[0] = (byte)(cmd.Length - 1);
            cmd[2] = (byte)alphaType;//4-9协议类型
            cmd[1] = betaNumber;
            cmd[4] = (byte)(offset >> 8);
            cmd[3] = (byte)(offset & 0xff);
            var result = _communicationPort.ReadFromDSP(cmd);
            // ConvertBytesToUInt32 returns 0 for a short reply, but a null reply still throws at
            // value.Length.
            return ConvertBytesToUInt32(result, 4);
        }

        /// <summary>
        /// 私有读命令，数组数据
        /// </summary>
        /// <param name="betaNumber"></param>
        /// <param name="gammaNumber"></param>
        /// <param name="kappaNumber"></param>
        protected byte[] ReadCusType6(byte betaNumber, byte gammaNumber, byte kappaNumber)
        {
            return ReadType6(AlphaType.CUS_READ_TYPE6, betaNumber, gammaNumber, kappaNumber);
        }

        /// <summary>
        /// 标准读命令，数组数据
        /// </summary>
        /// <param name="betaNumber"></param>
        /// <param name="gammaNumber"></param>
        /// <param name="kappaNumber"></param>
        protected byte[] ReadStdType6(byte betaNumber, byte gammaNumber, byte kappaNumber)
        {
            return ReadType6(AlphaType.STD_READ_TYPE6, betaNumber, gammaNumber, kappaNumber);
        }

        /// <summary>
        /// 读命令，数组数据
        /// </summary>
        /// <param name="alphaType"></param>
        /// <param name="betaNumber"></param>
        /// <param name="gammaNumber"></param>
        /// <param name="kappaNumber"></param>
        private byte[] ReadType6(AlphaType alphaType, byte betaNumber, byte gammaNumber, byte kappaNumber)
        {
            //type6的命令格式固定为5个字节
            byte[] cmd = new byte[] {
                0x00,//长度-1
                0x00,//GAMMA
                0x80,//ALPHA 协议类型
                0x00,//OFFSET
                0x00,//OFFSET
            };
            cmd[0] = (byte)(cmd.Length - 1);
            cmd[2] = (byte)alphaType;//6-11协议类型
            cmd[1] = betaNumber;
            // The order is gamma in byte 4 and kappa in byte 3, and the reply check below expects
            // the same two bytes back with their positions swapped.
            cmd[4] = gammaNumber;
            cmd[3] = kappaNumber;
            // A null result throws NullReferenceException at the check below rather than returning
            // null.
            var result = _communicationPort.ReadFromDSP(cmd);

            //区分读到的第一个字节和第二个字节，判断是否读出了那段数据
            if (cmd[2] + 8 != result[0]||
                cmd[1] != result[1] ||
                cmd[3] != result[3] ||
                cmd[4] != result[2])
            {//读到的不是数据

                return null;
            }
            else
            {//读到的是数据
                // The 4 header bytes are dropped, so a reply of n bytes gives n - 4 payload bytes.
                byte[] bt8Ret = new byte[result.Length - 4];
                for (int i = 0; i < result.Length - 4; i++)
                {
                    bt8Ret[i] = result[i + 4];
                }
                return bt8Ret;
            }
        }

        /// <summary>
        /// 执行快捷指令
        /// </summary>
        /// <param name="w"></param>
        protected void Shortcuts(ushort w)
        {
            // A shortcut frame has no GAMMA byte; the 16-bit code fills bytes 1 and 2.
            byte[] cmd = new byte[]
            {
                0x00,//长度-1
                0x00,//ALPHA的第2个字节
                0x00,//ALPHA的第1个字节
            };
            cmd[0] = (byte)(cmd.Length - 1);
            cmd[2] = (byte)(w >> 8);
            // The code goes out low byte first, e.g. 0x0A0B is sent as 0B 0A.
            cmd[1] = (byte)(w & 0xff);
            _communicationPort.WriteToDSP(cmd);
        }

        /// <summary>
        /// 执行指令
        /// </summary>
        /// <param name="w"></param>
        protected void Exec(ushort w)
        {
            // Exec and Shortcuts send the same frame.
            Shortcuts(w);
        }
    }

    /// <summary>
    /// BETA协议
    /// </summary>
    class BetaProtocol : Protocol
    {
        /// <summary>
        /// The beta number is fixed for the object's lifetime and stamped into byte 1 of every
        /// frame it sends.
        /// </summary>
        byte _betaNumber;

        /// <summary>
        /// BETA协议
        /// </summary>
        public BetaProtocol(ICommunicationPort communicationPort, byte betaNumber)
            : base(communicationPort)
        {
            _betaNumber = betaNumber;
        }

        /// <summary>
        /// BETA协议
        /// </summary>
        public BetaProtocol(ICommunicationPort communicationPort, Enum betaNumber)
            : base(communicationPort)
        {
            // Convert.ToByte throws OverflowException if the enum value is outside 0..255.
            _betaNumber = System.Convert.ToByte(betaNumber);
        }

        /// <summary>
        /// 标准写命令，1个字节数据
        /// </summary>
        /// <param name="offset"></param>
        /// <param name="val"></param>
        public void WriteStdType2(byte offset, byte val)
        {
            WriteStdType2(_betaNumber, offset, val);
        }

        /// <summary>
        /// 私有写命令，1个字节数据
        /// </summary>
        /// <param name="offset"></param>
        /// <param name="val"></param>
        public void WriteCusType2(byte offset, byte val)
        {
            WriteCusType2(_betaNumber, offset, val);
        }

        /// <summary>
        /// 标准写命令，1个字节数据
        /// </summary>
        /// <param name="offset"></param>
        /// <param name="val"></param>
        public void WriteStdType2(Enum offset, byte val)
        {
            // Enum offsets for type2 go through Convert.ToByte, so members above 255 throw rather
            // than being truncated.
            WriteStdType2(_betaNumber, System.Convert.ToByte(offset), val);
        }

        /// <summary>
        /// 私有写命令，1个字节数据
        /// </summary>
        /// <param name="offset"></param>
        /// <param name="val"></param>
        public void WriteCusType2(Enum offset, byte val)
        {
            WriteCusType2(_betaNumber, System.Convert.ToByte(offset), val);
        }

        /// <summary>
        /// 标准写命令，1个字节数据
        /// </summary>
        /// <param name="offset"></param>
        /// <param name="val"></param>
        public void WriteStdType2(Enum offset, Enum val)
        {
            WriteStdType2(_betaNumber, System.Convert.ToByte(offset), System.Convert.ToByte(val));
        }

        /// <summary>
        /// 私有写命令，1个字节数据
        /// </summary>
        /// <param name="offset"></param>
        /// <param name="val"></param>
        public void WriteCusType2(Enum offset, Enum val)
        {
            WriteCusType2(_betaNumber, System.Convert.ToByte(offset), System.Convert.ToByte(val));
        }

        /// <summary>
        /// 标准写命令，2个字节数据
        /// </summary>
        /// <param name="offset"></param>
        /// <param name="val"></param>
        public void WriteStdType3(ushort offset, ushort val)
        {
            WriteStdType3(_betaNumber, offset, val);
        }

        /// <summary>
        /// 私有写命令，2个字节数据
        /// </summary>
        /// <param name="offset"></param>
        /// <param name="val"></param>
        public void WriteCusType3(ushort offset, ushort val)
        {
            WriteCusType3(_betaNumber, offset, val);
        }

        /// <summary>
        /// 标准写命令，2个字节数据
        /// </summary>
        /// <param name="offset"></param>
        /// <param name="val"></param>
        public void WriteStdType3(Enum offset, ushort val)
        {
            // Type3 and type4 enum offsets must fit in 0..65535, or Convert.ToUInt16 throws.
            WriteStdType3(_betaNumber, System.Convert.ToUInt16(offset), val);
        }

        /// <summary>
        /// 私有写命令，2个字节数据
        /// </summary>
        /// <param name="offset"></param>
        /// <param name="val"></param>
        public void WriteCusType3(Enum offset, ushort val)
        {
            WriteCusType3(_betaNumber, System.Convert.ToUInt16(offset), val);
        }

        /// <summary>
        /// 标准写命令，2个字节数据
        /// </summary>
        /// <param name="offset"></param>
        /// <param name="val"></param>
        public void WriteStdType3(Enum offset, Enum val)
        {
            WriteStdType3(_betaNumber, System.Convert.ToUInt16(offset), System.Convert.ToUInt16(val));
        }

        /// <summary>
        /// 私有写命令，2个字节数据
        /// </summary>
        /// <param name="offset"></param>
        /// <param name="val"></param>
        public void WriteCusType3(Enum offset, Enum val)
        {
            WriteCusType3(_betaNumber, System.Convert.ToUInt16(offset), System.Convert.ToUInt16(val));
        }

        /// <summary>
        /// 标准写命令，4个字节数据
        /// </summary>
        /// <param name="offset"></param>
        /// <param name="val1"></param>
        /// <param name="val2"></param>
        public void WriteStdType4(ushort offset, ushort val1, ushort val2)
        {
            WriteStdType4(_betaNumber, offset, val1, val2);
        }

        /// <summary>
        /// 私有写命令，4个字节数据
        /// </summary>
        /// <param name="offset"></param>
        /// <param name="val1"></param>
        /// <param name="val2"></param>
        public void WriteCusType4(ushort offset, ushort val1, ushort val2)
        {
            WriteCusType4(_betaNumber, offset, val1, val2);
        }

        /// <summary>
        /// 标准写命令，4个字节数据
        /// </summary>
        /// <param name="offset"></param>
        /// <param name="val"></param>
        public void WriteStdType4(ushort offset, uint val)
        {
            // base is required here: without it the call binds to this class's own public overload
            // with the same parameter types.
            base.WriteStdType4(_betaNumber, offset, val);
        }

        /// <summary>
        /// 私有写命令，4个字节数据
        /// </summary>
        /// <param name="offset"></param>
        /// <param name="val"></param>
        public void WriteCusType4(ushort offset, uint val)
        {
            base.WriteCusType4(_betaNumber, offset, val);
        }

        /// <summary>
        /// 标准写命令，4个字节数据
        /// </summary>
        /// <param name="offset"></param>
        /// <param name="val1"></param>
        /// <param name="val2"></param>
        public void WriteStdType4(Enum offset, ushort val1, ushort val2)
        {
            WriteStdType4(_betaNumber, System.Convert.ToUInt16(offset), val1, val2);
        }

        /// <summary>
        /// 私有命令，浮点数组数据
        /// </summary>
        /// <param name="val1"></param>
        /// <param name="val2"></param>
        /// <param name="val"></param>
        public void ReadCusType6(byte val1, byte val2, float[] val)
        {
            // val2 is the payload byte count and should equal 4 times the number of floats to
            // send.
            ReadCusType6(_betaNumber, val1, val2, val);
        }

        /// <summary>
        /// 私有写命令，4个字节数据
        /// </summary>
        /// <param name="offset"></param>
        /// <param name="val1"></param>
        /// <param name="val2"></param>
        public void WriteCusType4(Enum offset, ushort val1, ushort val2)
        {
            WriteCusType4(_betaNumber, System.Convert.ToUInt16(offset), val1, val2);
        }

        /// <summary>
        /// 标准写命令，4个字节数据
        /// </summary>
        /// <param name="offset"></param>
        /// <param name="val"></param>
        public void WriteStdType4(Enum offset, uint val)
        {
            base.WriteStdType4(_betaNumber, System.Convert.ToUInt16(offset), val);
        }

        /// <summary>
        /// 私有写命令，4个字节数据
        /// </summary>
        /// <param name="offset"></param>
        /// <param name="val"></param>
        public void WriteCusType4(Enum offset, uint val)
        {
            base.WriteCusType4(_betaNumber, System.Convert.ToUInt16(offset), val);
        }

        /// <summary>
        /// 标准写命令，4个字节数据
        /// </summary>
        /// <param name="offset"></param>
        /// <param name="val"></param>
        public void WriteStdType4(Enum offset, Enum val)
        {

            // The enum is widened to 32 bits, then split with the high half first by the standard
            // type4 path.
            base.WriteStdType4(_betaNumber, System.Convert.ToUInt16(offset), System.Convert.ToUInt32(val));
        }

        /// <summary>
        /// 私有写命令，4个字节数据
        /// </summary>
        /// <param name="offset"></param>
        /// <param name="val"></param>
        public void WriteCusType4(Enum offset, Enum val)
        {
            // The custom type4 path splits the value low half first, unlike the standard path.
            base.WriteCusType4(_betaNumber, System.Convert.ToUInt16(offset), System.Convert.ToUInt32(val));
        }

        /// <summary>
        /// 标准读命令，1个字节数据
        /// </summary>
        /// <param name="offset"></param>
        /// <returns></returns>
        public byte ReadStdType2(byte offset)
        {
            return ReadStdType2(_betaNumber, offset);
        }

        /// <summary>
        /// 私有读命令，1个字节数据
        /// </summary>
        /// <param name="offset"></param>
        public byte ReadCusType2(byte offset)
        {
            return ReadCusType2(_betaNumber, offset);
        }

        /// <summary>
        /// 标准读命令，1个字节数据
        /// </summary>
        /// <param name="offset"></param>
        public byte ReadStdType2(Enum offset)
        {
            return ReadStdType2(_betaNumber, System.Convert.ToByte(offset));
        }

        /// <summary>
        /// 私有读命令，1个字节数据
        /// </summary>
        /// <param name="offset"></param>
        public byte ReadCusType2(Enum offset)
        {
            return ReadCusType2(_betaNumber, System.Convert.ToByte(offset));
        }

        /// <summary>
        /// 标准读命令，2个字节数据
        /// </summary>
        /// <param name="offset"></param>
        public ushort ReadStdType3(ushort offset)
        {
            return ReadStdType3(_betaNumber, offset);
        }

        /// <summary>
        /// 私有读命令，2个字节数据
        /// </summary>
        /// <param name="offset"></param>
        public ushort ReadCusType3(ushort offset)
        {

            return ReadCusType3(_betaNumber, offset);
        }

        /// <summary>
        /// 标准读命令，2个字节数据
        /// </summary>
        /// <param name="offset"></param>
        public ushort ReadStdType3(Enum offset)
        {
            return ReadStdType3(_betaNumber, System.Convert.ToUInt16(offset));
        }

        /// <summary>
        /// 私有读命令，2个字节数据
        /// </summary>
        /// <param name="offset"></param>
        public ushort ReadCusType3(Enum offset)
        {
  
            return ReadCusType3(_betaNumber, System.Convert.ToUInt16(offset));
        }

        /// <summary>
        /// 标准读命令，4个字节数据
        /// </summary>
        /// <param name="offset"></param>
        public uint ReadStdType4(ushort offset)
        {
            return ReadStdType4(_betaNumber, offset);
        }

        /// <summary>
        /// 私有读命令，4个字节数据
        /// </summary>
        /// <param name="offset"></param>
        public uint ReadCusType4(ushort offset)
        {
            return ReadCusType4(_betaNumber, offset);
        }

        /// <summary>
        /// 标准读命令，4个字节数据
        /// </summary>
        /// <param name="offset"></param>
        public uint ReadStdType4(Enum offset)
        {
            return ReadStdType4(_betaNumber, System.Convert.ToUInt16(offset));
        }

        /// <summary>
        /// 私有读命令，4个字节数据
        /// </summary>
        /// <param name="offset"></param>
        public uint ReadCusType4(Enum offset)
        {
            return ReadCusType4(_betaNumber, System.Convert.ToUInt16(offset));
        }

        /// <summary>
        /// 标准读命令，二进制部分
        /// </summary>
        /// <param name="offset"></param>
        /// <param name="bytesToRead"></param>
        public byte[] ReadStdType6(byte offset, byte bytesToRead)
        {
            return ReadStdType6(_betaNumber, offset, bytesToRead);
        }

        /// <summary>
        /// 私有读命令，二进制部分
        /// </summary>
        /// <param name="offset"></param>
        /// <param name="bytesToRead"></param>
        public byte[] ReadCusType6(byte offset, byte bytesToRead)
        {
            // Returns null when the reply header does not match the request, so callers must check
            // before use.
            return base.ReadCusType6(_betaNumber, offset, bytesToRead);
        }

        /// <summary>
        /// 执行快捷指令
        /// </summary>
        /// <param name="w"></param>
        public void Shortcuts(Enum w)
        {
            Shortcuts(System.Convert.ToUInt16(w));
        }

        /// <summary>
        /// 执行快捷指令
        /// </summary>
        /// <param name="w"></param>
        public void Exec(Enum w)
        {
            // This goes through the Enum overload of Shortcuts, which converts w to ushort and
            // sends a 3-byte shortcut frame.
            Shortcuts(w);
        }
    }

    /// <summary>
    /// BM协议
    /// </summary>
    class BM : BetaProtocol
    {
        /// <summary>
        /// BM协议
        /// </summary>
        public BM(ICommunicationPort communicationPort)
            : base(communicationPort, StdBetaNumber.BM)
        { }

        /// <summary>
        /// 设置分频为
        /// </summary>
        /// <param name="offset"></param>
        /// <param name="val"></param>
        public void SetCrossOver(BM_Channel offset, byte val)
        {
            // The channel enum selects the type2 offset and must convert to a byte.
            WriteStdType2(offset, val);
        }
    }
}
