using System.IO;
using System.Linq;
using MicrophoneStorage;

namespace Lanteno.MultEQ4
{
    /// <summary>
    /// Base of the device drivers: the microphone side of IMultEQDevice. The microphones offered are
    /// those of the microphone library (one name per calibration file, without its extension); the
    /// selected one gives the correction, the unbalanced-input adjustment and the polarity.
    /// </summary>
    public class LantenoMic
    {
        private int selectedMic;

        public LantenoMic()
        {
        }

        private Lanteno.Microphone.LantenoMic SelectedMicrophone
        {
            get
            {
                var microphones = MicrophoneLibrary.Microphones;
                return (selectedMic >= 0 && selectedMic < microphones.Count) ? microphones[selectedMic] : null;
            }
        }

        public virtual string[] GetMicList()
        {
            return MicrophoneLibrary.Microphones
                .Select(mic => Path.GetFileNameWithoutExtension(mic.FileName)).ToArray();
        }

        public virtual void SetSelectedMic(int i)
        {
            selectedMic = i;
        }

        /// <summary>
        /// The correction of the selected microphone: its sensitivity (dB); null when none is
        /// selected.
        /// </summary>
        public virtual float[] GetMicCorrection()
        {
            Lanteno.Microphone.LantenoMic mic = SelectedMicrophone;
            return (mic == null) ? null : new float[] { mic.Sensitivity };
        }

        public virtual double GetUnbalancedAdjustment()
        {
            Lanteno.Microphone.LantenoMic mic = SelectedMicrophone;
            return (mic == null || float.IsNaN(mic.UnbalancedAdjustment)) ? 0.0 : mic.UnbalancedAdjustment;
        }

        public virtual bool GetPolarityInverted()
        {
            Lanteno.Microphone.LantenoMic mic = SelectedMicrophone;
            return mic != null && mic.PolarityIsInverted;
        }
    }
}
