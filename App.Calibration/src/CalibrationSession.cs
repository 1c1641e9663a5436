using Lanteno.MultEQ4;

namespace App.Calibration
{
    /// <summary>
    /// The session as the screens reach it statically: the values of the screens' context that the
    /// main window set up last.
    /// </summary>
    internal static class CalibrationSession
    {
        internal static ScreenOptions Options;

        internal static SessionDefaults DefaultValues
        {
            get { return Options.DefaultValues; }
        }

        internal static IMultEQDevice Device
        {
            get { return Options.Device; }
        }

        /// <summary>The microphone's correction curve as the device reports it.</summary>
        internal static float[] GetCurve()
        {
            return Options.Device.GetMicCorrection();
        }

        /// <summary>Stores the job information: the customer text and the technician's name.</summary>
        internal static void Login(string customerText, string techName)
        {
            Options.Controller.SetCustomerInfo(customerText, techName);
        }

        /// <summary>Stores the equipment information.</summary>
        internal static void SetMasterCalibrationData(string source, string prepro, string amplifier, string mainSpeakers,
            string centerSpeakers, string subSpeakers, string surroundSpeakers, string backSpeakers, string heightSpeakers,
            string wideSpeakers)
        {
            Options.Controller.SetEquipmentInfo(source, prepro, amplifier, mainSpeakers, centerSpeakers, subSpeakers,
                surroundSpeakers, backSpeakers, heightSpeakers, wideSpeakers);
        }
    }
}
