using System;

namespace Lanteno.MultEQ4
{
    /// <summary>
    /// This class allows the storage and retrieval of details associated with the users AV Setup session.
    /// </summary>
    [Serializable]
    public class EquipmentInfo
    {
        public string source;
        public string prepro;
        public string amplifier;
        public string mainSpeakers;
        public string centerSpeakers;
        public string subSpeakers;
        public string surroundSpeakers;
        public string backSpeakersText;
        public string heightSpeakers;
        public string wideSpeakers;

        static EquipmentInfo()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }
    }
}
