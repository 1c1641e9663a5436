namespace PHASE.DP4000.MultEQPro.PA
{
    /// <summary>
    /// Sets the speaker type for each speaker group in the standard SYSIDL beta block.
    /// </summary>
    class SYS : BetaProtocol
    {
        public SYS(ICommunicationPort communicationPort)
            : base(communicationPort, StdBetaNumber.SYSIDL)
        {

        }

        /// <summary>
        /// Gets the speaker.
        /// </summary>
        /// <param name="loc">The loc.</param>
        public byte GetSpeaker(SYS_GammaNumber_Speaker loc)
        {

            // Returns the raw type byte for the group; it is not mapped to SYS_SpeakerType.
            return ReadStdType2(loc);
        }

        /// <summary>
        /// provides the channel configuration request
        /// </summary>
        /// <returns>current channel configuration</returns>
        public uint GetChannelConfigurationRequest()
        {
            // Reads the 32-bit channel configuration request from the device.
            return ReadStdType4(SYS_Gamma.ChannelConfigurationRequest);

        }

        /// <summary>
        /// Sets the speaker main small2.
        /// </summary>
        public void SetSpeakerMainSmall2()
        {
            // Each setter writes one fixed SYS_SpeakerType to one speaker group; only the
            // combinations shown here have setters.
            WriteStdType2(
            SYS_GammaNumber_Speaker.Main, SYS_SpeakerType.Small2);

        }

        /// <summary>
        /// Sets the speaker main large2.
        /// </summary>
        public void SetSpeakerMainLarge2()
        {
            WriteStdType2(
                SYS_GammaNumber_Speaker.Main, SYS_SpeakerType.Large2);

        }

        /// <summary>
        /// Sets the speaker CNTR none.
        /// </summary>
        public void SetSpeakerCntrNone()
        {
            // Center only has None, Small1 and Large1 setters, while Main and Surround use the
            // type 2 variants.
            WriteStdType2(
               SYS_GammaNumber_Speaker.Cntr, SYS_SpeakerType.None);

        }

        /// <summary>
        /// Sets the speaker CNTR small1.
        /// </summary>
        public void SetSpeakerCntrSmall1()
        {
            WriteStdType2(
               SYS_GammaNumber_Speaker.Cntr, SYS_SpeakerType.Small1);

        }

        /// <summary>
        /// Sets the speaker CNTR large1.
        /// </summary>
        public void SetSpeakerCntrLarge1()
        {
            WriteStdType2(
                SYS_GammaNumber_Speaker.Cntr, SYS_SpeakerType.Large1);

        }

        /// <summary>
        /// Sets the speaker sur rnone.
        /// </summary>
        public void SetSpeakerSurrNone()
        {
            WriteStdType2(
               SYS_GammaNumber_Speaker.Surr, SYS_SpeakerType.None);

        }

        /// <summary>
        /// Sets the speaker surr small2.
        /// </summary>
        public void SetSpeakerSurrSmall2()
        {
            WriteStdType2(
              SYS_GammaNumber_Speaker.Surr, SYS_SpeakerType.Small2);

        }

        /// <summary>
        /// Sets the speaker surr large2.
        /// </summary>
        public void SetSpeakerSurrLarge2()
        {
            WriteStdType2(
                SYS_GammaNumber_Speaker.Surr, SYS_SpeakerType.Large2);

        }

        /// <summary>
        /// Sets the speaker back none.
        /// </summary>
        public void SetSpeakerBackNone()
        {
            WriteStdType2(
              SYS_GammaNumber_Speaker.Back, SYS_SpeakerType.None);

        }

        /// <summary>
        /// Sets the speaker back small1.
        /// </summary>
        public void SetSpeakerBackSmall1()
        {
            WriteStdType2(
              SYS_GammaNumber_Speaker.Back, SYS_SpeakerType.Small1);

        }

        /// <summary>
        /// Sets the speaker back large1.
        /// </summary>
        public void SetSpeakerBackLarge1()
        {
            WriteStdType2(
                SYS_GammaNumber_Speaker.Back, SYS_SpeakerType.Large1);

        }

        /// <summary>
        /// Sets the speaker back small2.
        /// </summary>
        public void SetSpeakerBackSmall2()
        {
            WriteStdType2(
                SYS_GammaNumber_Speaker.Back, SYS_SpeakerType.Small2);

        }

        /// <summary>
        /// Sets the speaker back large2.
        /// </summary>
        public void SetSpeakerBackLarge2()
        {
            WriteStdType2(
                SYS_GammaNumber_Speaker.Back, SYS_SpeakerType.Large2);

        }

        /// <summary>
        /// Sets the speaker subw none.
        /// </summary>
        public void SetSpeakerSubwNone()
        {
            WriteStdType2(
              SYS_GammaNumber_Speaker.Subw, SYS_SpeakerType.None);

        }

        /// <summary>
        /// Sets the speaker subw bass1.
        /// </summary>
        public void SetSpeakerSubwBass1()
        {
            // The Bass labels write the Base1 and Base2 enum members, which are named as they
            // stand.
            WriteStdType2(
              SYS_GammaNumber_Speaker.Subw, SYS_SpeakerType.Base1);

        }

        /// <summary>
        /// Sets the speaker subw bass2.
        /// </summary>
        public void SetSpeakerSubwBass2()
        {
            WriteStdType2(
                SYS_GammaNumber_Speaker.Subw, SYS_SpeakerType.Base2);

        }

        /// <summary>
        /// Sets the speaker subw large1.
        /// </summary>
        public void SetSpeakerSubwLarge1()
        {
            WriteStdType2(
              SYS_GammaNumber_Speaker.Subw, SYS_SpeakerType.Large1);

        }

        /// <summary>
        /// Sets the speaker subw large2.
        /// </summary>
        public void SetSpeakerSubwLarge2()
        {
            WriteStdType2(
                SYS_GammaNumber_Speaker.Subw, SYS_SpeakerType.Large2);

        }
    }
}
