/*
 * Declares the port contract the rest of the code talks through: an open state, Init/Open/Close,
 * raw byte writes to a DSP and an MCU, byte reads, and command/response calls.
 */
namespace PHASE.DP4000.MultEQPro
{
    public interface ICommunicationPort
    {
        bool IsOpen { get; }

        void Init();

        void Open();

        void Close();


        void WriteBytesToDSP(byte[] cmd);

        void WriteBytesToMCU(byte[] cmd);
        byte ReadByte();


        byte[] ReadBytes(int length);

        byte[] ReadZeroBytes(int length);

        void WriteZeroBytesToDSP(int length);

        void ReadZeroBytesFromDSP(int length);

        void WriteToDSP(byte[] cmd);

        byte[] ReadFromDSP(byte[] cmd);

        void WriteToMCU(byte[] cmd);

        byte[] ReadFromMCU(int length);

        void WriteByteToEEPROM(byte[] cmd);
    }
}
