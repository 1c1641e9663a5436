/*
 * Finds the COM port name of an attached USB serial device by its vendor and product ID strings,
 * using the Windows SetupAPI through P/Invoke. GetPortNameFormVidAndPid opens a list of present
 * USB devices and walks it with SetupDiEnumDeviceInfo. It keeps only devices of class "ports"
 * whose hardware ID holds both IDs, and reads the friendly name of the first such device. It then
 * frees the list and takes the port name out of the parentheses in that name.
 */
using System;
using System.Text;
using System.IO.Ports;
using System.Runtime.InteropServices;

namespace PHASE.DP4000.MultEQPro
{
    public class HardwareLib
    {
        /// <summary>
        /// Flags for SetupDiGetClassDevs; the method combines ALLCLASSES and PRESENT, so every
        /// currently attached device is listed whatever its class.
        /// </summary>
        public const Int32 DIGCF_ALLCLASSES = 0x00000004;
        public const Int32 DIGCF_DEVICEINTERFACE = 0x00000010;
        public const Int32 DIGCF_PRESENT = 0x00000002;
        public const Int32 INVALID_HANDLE_VALUE = -1;
        public const Int32 MAX_DEV_LEN = 1000;

        /// <summary>
        /// Property codes for SetupDiGetDeviceRegistryProperty; the method reads CLASS, HARDWAREID
        /// and FRIENDLYNAME.
        /// </summary>
        public enum SPDRP_ : int
        {
            SPDRP_DEVICEDESC = 0x00000000,  // DeviceDesc (R/W)
            SPDRP_HARDWAREID = 0x00000001,  // HardwareID (R/W)

            SPDRP_SERVICE = 0x00000004,  // Service (R/W)

            SPDRP_CLASS = 0x00000007,  // Class (R--tied to ClassGUID)
            SPDRP_CLASSGUID = 0x00000008,  // ClassGUID (R/W)
            SPDRP_DRIVER = 0x00000009,  // Driver (R/W)

            SPDRP_CONFIGFLAGS = 0x0000000A,  // ConfigFlags (R/W)
            SPDRP_MFG = 0x0000000B,  // Mfg (R/W)
            SPDRP_FRIENDLYNAME = 0x0000000C,  // FriendlyName (R/W)

            SPDRP_PHYSICAL_DEVICE_OBJECT_NAME = 0x0000000E,

            SPDRP_CAPABILITIES = 0x0000000F,  // Capabilities (R-only)

            SPDRP_ENUMERATOR_NAME = 0x00000016,  // Enumerator Name (R-only)

            SPDRP_REMOVAL_POLICY_HW_DEFAULT = 0x00000020,  // Removal Policy (system default - R-only)

            SPDRP_INSTALL_STATE = 0x00000022,  // device install state (R-only)
        }

        [DllImport("setupapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr SetupDiGetClassDevs(ref Guid gClass, string enumerator, IntPtr hParent, UInt32 nFlags);

        #region device info data class

        /// <summary>
        /// Declared as a class with sequential layout so it marshals as a pointer to the native
        /// structure that the enumerate and property calls take.
        /// </summary>
        [StructLayoutAttribute(LayoutKind.Sequential)]
        public class SP_DEVINFO_DATA
        {
            public Int32 cbSize;
            public Guid classGuid;
            public Int32 devInst;
            public UInt64 reserved;
        }
        #endregion
        [DllImport("setupapi.dll", SetLastError = true)]
        public static extern Boolean SetupDiGetDeviceInstanceId(IntPtr DeviceInfoSet, SP_DEVINFO_DATA DeviceInfoData,
            StringBuilder DeviceInstanceId, UInt32 DeviceInstanceIdSize, UInt32 RequiredSize);


        [DllImport("setupapi.dll", SetLastError = true)]
        public static extern Boolean SetupDiEnumDeviceInfo(IntPtr lpInfoSet, UInt32 dwIndex, SP_DEVINFO_DATA devInfoData);


        [DllImport("setupapi.dll", SetLastError = true)]
        public static extern Boolean SetupDiGetDeviceRegistryProperty(IntPtr lpInfoSet, HardwareLib.SP_DEVINFO_DATA DeviceInfoData, UInt32 Property,
        UInt32 PropertyRegDataType, StringBuilder PropertyBuffer, UInt32 PropertyBufferSize, IntPtr RequiredSize);

        [DllImport("setupapi.dll", SetLastError = true)]
        public static extern Boolean SetupDiDestroyDeviceInfoList(IntPtr lpInfoSet);

        public static string GetPortNameFormVidAndPid(string vid, string pid)
        {
            Guid gClass = Guid.Empty;
            String enumerator = "USB";

            try
            {
                // Guid.Empty is accepted because DIGCF_ALLCLASSES makes the class GUID be ignored;
                // the "USB" enumerator limits the list to USB-enumerated devices.
                IntPtr hDevInfo = HardwareLib.SetupDiGetClassDevs(ref gClass, enumerator, IntPtr.Zero, HardwareLib.DIGCF_ALLCLASSES | HardwareLib.DIGCF_PRESENT);

                // SetupDiGetClassDevs signals failure with a handle of -1, so the pointer is
                // widened to a long before the comparison.
                if (hDevInfo.ToInt64() == HardwareLib.INVALID_HANDLE_VALUE)
                {
                    throw new Exception("Deveice not found.");
                }
                else
                {
                    HardwareLib.SP_DEVINFO_DATA devInfoData = new HardwareLib.SP_DEVINFO_DATA();
                    // cbSize must match the native structure size for the process bitness: 32
                    // bytes in a 64-bit process, 28 in a 32-bit one; if it does not match, the
                    // first enumerate call returns false and the loop ends at once.
                    devInfoData.cbSize = IntPtr.Size == 8 ? 32 : 28;
                    devInfoData.devInst = 0;
                    devInfoData.classGuid = System.Guid.Empty;
                    devInfoData.reserved = 0;

                    // One buffer is reused for the class, the hardware ID and the friendly name,
                    // so after the loop it holds whatever the last property read left in it.
                    StringBuilder devName = new StringBuilder(MAX_DEV_LEN);

                    UInt32 i;
                    // The loop stops when SetupDiEnumDeviceInfo returns false, which happens once
                    // the index passes the last device.
                    for (i = 0; HardwareLib.SetupDiEnumDeviceInfo(hDevInfo, i, devInfoData); i++)
                    {
                        HardwareLib.SetupDiGetDeviceRegistryProperty(hDevInfo, devInfoData, (UInt32)HardwareLib.SPDRP_.SPDRP_CLASS,
                            0, devName, (UInt32)devName.Capacity, IntPtr.Zero);

                        if (devName.ToString().ToLower() == "ports")
                        {
                            HardwareLib.SetupDiGetDeviceRegistryProperty(hDevInfo, devInfoData, (UInt32)HardwareLib.SPDRP_.SPDRP_HARDWAREID,
                                0, devName, (UInt32)devName.Capacity,IntPtr.Zero);

                            // Both IDs are matched as lowercase substrings of the hardware ID; for
                            // example, vid "VID_1234" and pid "PID_ABCD" match
                            // "USB\VID_1234&PID_ABCD&REV_0100".
                            if (devName.ToString().ToLower().Contains(vid.ToLower()) && devName.ToString().ToLower().Contains(pid.ToLower()))
                            {
                                HardwareLib.SetupDiGetDeviceRegistryProperty(hDevInfo, devInfoData, (UInt32)HardwareLib.SPDRP_.SPDRP_FRIENDLYNAME,
                                    0, devName, (UInt32)devName.Capacity, IntPtr.Zero);

                                break;
                            }
                        }
                    }

                    // The device list is freed before the name is parsed, so the handle is
                    // released whether or not a device matched.
                    HardwareLib.SetupDiDestroyDeviceInfoList(hDevInfo);

                    string [] portStr;
                    char [] spltVar = {'(',')'};
                    if (devName.ToString().Contains("COM"))
                    {
                        // Splitting on both parentheses leaves the port name second from last:
                        // "USB Serial Port (COM5)" gives "USB Serial Port ", "COM5" and an empty
                        // last piece, so "COM5" is returned.
                        portStr = devName.ToString().Split(spltVar);

                        if (portStr[portStr.Length - 2].Substring(0, 3) == "COM")
                            return portStr[portStr.Length - 2];
                    }

                    // Null means no matching port name was found.
                    return null;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        } //GetPortNameFormVidAndPid
    }
}
