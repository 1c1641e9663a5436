///////////////////////////////////////////////////////////////////////////
/// common for Avr-XX14 (X3200,X4200,X6200)

using System;
using System.IO.Ports;

namespace SydaTo
{
///////////////////////////////////////////////////////////////////////////
/// command
public enum COMMAND_TYPE {
	/// <summary>
	/// Values run from 0 with no gaps, so inserting or reordering a member shifts every later code.
	/// The trailing comments pin DONE to 29 through DUMMY34 at 34.
	/// </summary>
	SET_CHANNEL_NUM = 0,
	READ_RESPONSE_FROM_REG,
	INIT_DETECTION,
	SET_MIC_POLARITY,
	APPLY_MIC_CORRECTION_NO,
	DISABLE_TRIM_SHIFT,
	SET_SYSTEM_DELAY,
	SET_CHANNEL_INDEX_DETECTION,
	SET_INSTALLER_MODE,
	SEND_DETECTION,
	CHECK_DETECTION_STATUS,
	SPEAKER_CONNECTION_REPORT,
	LOAD_MEASURE_RESULT,
	CHECK_DETECTION_RESULT,
	READ_SPEAKER_POLARITY,
	READ_DISTANCE,
	READ_TRIM,
	SET_POSITION_NUMBER,
	START_CALIBRATION,
	CHECK_CALIBRATION_STATUS,
	SET_FLASH_COEF_ADDRESS,
	WRITE_FILTER_TO_FLASH,
	CHECK_FLASH_WRITE_STATUS,
	CHECK_FLASH_WRITE_ERROR,
	SET_NOISE_GAIN_ADJUST,
	SET_SIGNAL_TYPE,
	SEND_MUTE,
	SEND_SPL_CALIBRATION,
	READ_SPL_VALUE,
	DONE,		// = 29,
	NOT_DONE,	// = 30,
	PACKET_RECEIVE,	// = 31,
	SET_MIC_INPUT_CH_FL,	// = 32,
	CANCEL_CMD,		// = 33
	/// <summary>
	/// Keeps slot 34 filled so SET_MIX_MODE stays 35.
	/// </summary>
	DUMMY34,		// = 34
	SET_MIX_MODE,
	SET_FIRST_INDEX,
	SET_SECOND_INDEX,
	SET_THIRD_INDEX,
	MIX_MODE_DETECTION,
	MIX_CALIBRATION,
	MIX_LOAD_DELAY_TRIM,
	MIX_READ_NUM_CHANNELS,
	MIX_READ_DELAY,
	MIX_READ_TRIM,
	WRITE_DELAY_ADJ,
	WRITE_TRIM_ADJ,
	/// <summary>
	/// Equals 47, the number of members before it.
	/// </summary>
	SET_COMMAND_TYPE_MAX
};

///////////////////////////////////////////////////////////////////////////
/// result and status
public enum eRESULT { OK=0, PORTOPEN_ERROR=-1,PORTCLOSE_ERROR=-2,TO_ERROR=-3,
	/// <summary>
	/// OK is 0 and every failure is negative, so any value below zero is an error.
	/// </summary>
	RETRY_OVER=-4,DATA_ERROR=-5,PW_ERROR=-6,HPCHECK_ERROR=-7,
	MODEL_ERROR=-8,VERSION_ERROR=-9,MACADDRESS_ERROR=-10,DISCONNECT_ERROR=-11,MIC_ERROR=-12,
	NOISE_ERROR=-13,NEED_UPDATE=-14,TO_ERROR_PW=-15,CANCEL=-16 };
public enum eSTATUS { MEASURING=0, TRANSFER_CHANNEL=1, TRANSFER_FILTER=2, WRITE_FLASH=3 };

/// <summary>
/// In the low bits, left members have 0x01, centre 0x02 and right 0x04. FL, FR, C, SW, SL, SR, SBL
/// and SBR have high bytes 01 to 08, and SLA and SRA share the high byte of SL and SR. An OR of
/// members can produce values that match no name.
/// </summary>
[Flags]
public enum LOC_NUM {
	FL = 0x01000021,
	C  = 0x03000022,
	FR = 0x02000024,
	WR = 0x00000064,
	SR  = 0x06000044,
	SRA = 0x0600004C,
	SRB = 0x06000054,
	SRAB = 0x0600005C,
	SBR = 0x08000084,
	BACK = 0x00000080,
	SBL = 0x07000081,
	SLAB = 0x05000059,
	SLB = 0x05000051,
	SLA = 0x05000049,
	SL  = 0x05000041,
	WL = 0x00000061,
	FHL = 0x00000421,
	CH = 0x00000422,
	FHR = 0x00000424,
	TFR = 0x00001024,
	TMR = 0x00001044,
	TRR = 0x00001084,
	SHR = 0x00000444,
	RHR = 0x00000484,
	OH  = 0x00000482,
	RHL = 0x00000481,
	SHL = 0x00000441,
	TRL = 0x00001081,
	TML = 0x00001041,
	TFL = 0x00001021,
	FDEL = 0x00002021,
	FDER = 0x00002024,
	SDER = 0x00002044,
	BDER = 0x00002084,
	BDEL = 0x00002081,
	SDEL = 0x00002041,
	SW   = 0x04000800,
	L_SW = 0x04000801,
	R_SW = 0x04000804,
	FR_SW = 0x04000820,
	BACK_SW = 0x04000880,
	MAIN_SW = 0x04200800,
	LFE_SW  = 0x04100800,
	SW1  = 0x04000808,
	SW2  = 0x04000810,
	SW3  = 0x04000818
};

///////////////////////////////////////////////////////////////////////////
/// channel index
public enum EnumChanIndex {
	/// <summary>
	/// Values count up from FL = 0 through OH = 29, giving 30 slots.
	/// </summary>
	FL = 0,
	C,
	FR,
	SRA,
	TFR,
	TMR,
	TRR,
	SBR,
	SBL,
	TRL,
	TML,
	TFL,
	SLA,
	SW1,
	SW2,
	SW3,
	FHL,
	RHL,
	CH,
	RHR,
	FHR,
	WR,
	SHR,
	FDER,
	SDER,
	SDEL,
	FDEL,
	SHL,
	WL,
	OH,
	/// <summary>
	/// BDEL reuses SDEL's 25 and BDER reuses SDER's 24, so each pair shares one slot and ToString
	/// may return either name.
	/// </summary>
	BDEL = 25,
	BDER = 24
};

	/// <summary>
	/// NONE = 0 is the default value; the brand tables above map their keys to 41 to 45.
	/// </summary>
	public enum EnumModelIndex {
		NONE		= 0,
		AVR5805		= ( 1),		// AVR-5805      snd is like AveriaDx6501B
		AVR5308		= ( 2),		// AVR-5308      snd is like 5805 but hdmi17mAsic
		AVR4308		= ( 3),		// AVR-4308      snd is like 3808
		AVR3808		= ( 4),		// AVR-3808      D & M  use same socket
		AVPA1HD		= ( 5),		// AVP-A1HD      (for AVR-A1HD)
		AVR4810		= ( 6),		// AVR-4810      snd is like 3808
		AVR4310		= ( 7),		// AVR-4310      snd is like 4810
		AVR4311		= ( 8),		// AVR-4311      snd is like 3311
		AVR3311		= ( 9),		// AVR-3311      snd is like mix of 4308/4311
		AVRA100		= (10),		// AVR-A100      snd is same as 3311
		SR7005		= (11),		// SR-7005
		AV7005		= (12),		// AV-7005       same as SR-7005H
		AVR3312		= (13),		// AVR-3312      (new name)
		AVR2312		= (14),		// AVR-2312      (new name)
		SR6006		= (15),		// SR-6006       snd is like 3312
		AVR5308UPG	= (16),		// AVR-5308 upgrade
		AVCA1HDUPG	= (17),		// AVC-A1HD upgrade
		AVPA1HDUPG	= (18),		// AVP-A1HD upgrade
		AVR4520		= (19),		// AVR-4520
		AVR4320		= (20),		// AVR-4320 snd is like 4520
		AVR3313		= (21),		// AVR-3313 snd is like 4520
		AVR2313		= (22),		// AVR-2313 snd is like 4520
		AV8801		= (23),		// AV-8801(ND) snd is like 7005
		AV7701		= (24),		// AV-7701       snd is like sr7005
		SR7007		= (25),		// SR-7007
		SR6007		= (26),		// SR-6007
		AVRX4000	= (27),		// AVR-X4000
		AVRX3000	= (28),		// AVR-X3000
		SR7008		= (29),		// SR-7008
		SR6008		= (30),		// SR-6008
		AVRS900		= (31),		// AVR-S900		SP900 DCM
		AVRS800		= (32),		// AVR-S800		SP900 DCM
		AVRX3100	= (33),		// AVR-X3100W	49bank
		SR6009		= (34),		// SR-6009		50bank
		AVRX4100	= (35),		// AVR-X4100W	50bank
		AVRX5200	= (36),		// AVR-X5200W	50bank(Extend 75bank)
		AVRX7200	= (37),		// AVR-X7200W	50bank
		AV8802		= (38),		// AV-8802		50bank
		AV7702		= (39),		// AV-7702		dual DSP 400MHz
		SR7009		= (40),		// SR-7009		dual DSP 400MHz
		AVRX6200	= (41),		// 4.X15	AVR-X6200	dual DSP 400MHz
		AVRX4200	= (42),		// 4.X15	AVR-X4200	dual DSP 400MHz
		AV7702MK2	= (43),		// 4.X16	AV-7702MK2	dual DSP 400MHz
		SR7010		= (44),		// 4.X16	SR-7010		dual DSP 400MHz
		SR6010		= (45),		// 4.X16	SR-6010
	};

///////////////////////////////////////////////////////////////////////////
/// speaker EQ / request layout
public enum SPK_EQ {
	b0 = 0,
	b1,
	b2,
	target_spk,
	eq_offset
};

public enum SPK_REQ {
	b0 = 0,
	b1,
	b2,
	spk_config1,
	spk_config2,
	spk_config3,
	spk_config4,
	spk_config5,
	spk_config6,
	ch_setup1,
	ch_setup2,
	ch_setup3,
	sw_info,
	/// <summary>
	/// The four blocks are 36 apart (13, 49, 85, 121), so each block spans 36 entries. sw_info at
	/// 12 is the last single field before them.
	/// </summary>
	eq_off_offset = 13,
	eq_on_offset = 49,
	cross_offset = 85,
	delay_offset = 121
};

///////////////////////////////////////////////////////////////////////////
/// speaker check flags
public struct SpkChkFlg {
	/// <summary>
	/// Field order differs from EnumChanIndex; for example, SBR is the fifth field here but index 7
	/// there.
	/// </summary>
	public byte FL;
	public byte C;
	public byte FR;
	public byte SRA;
	public byte SBR;
	public byte SBL;
	public byte SLA;
	public byte SW1;
	public byte SW2;
	public byte SW3;
	public byte FHL;
	public byte FHR;
	public byte WL;
	public byte WR;
	public byte TFL;
	public byte TFR;
	public byte TML;
	public byte TMR;
	public byte TRL;
	public byte TRR;
	public byte RHL;
	public byte RHR;
	public byte FDEL;
	public byte FDER;
	public byte SDEL;
	public byte SDER;
	public byte BDEL;
	public byte BDER;
	public byte SHL;
	public byte SHR;
	public byte CH;
	public byte OH;
};

///////////////////////////////////////////////////////////////////////////
/// speaker layouts
public enum _5_1_B_H1_H2_TS_spk {
	SLA = 3,
	SRA = 4,
	SBL = 5,
	SBR = 6,
	SW1 = 12,
	SBL_TO_SBR = 2
};

public enum _5_1_B_H1_H2_spk {
	SLA = 3,
	SRA = 4,
	SBL = 5,
	SBR = 6,
	SW1 = 11,
	SBL_TO_SBR = 2
};

public enum _5_1_B_H1_spk {
	SLA = 3,
	SRA = 4,
	SBL = 5,
	SBR = 6,
	FHL = 7,
	FHR = 8,
	SW1 = 9,
	SW2 = 10,
	SW3 = 11,
	SBL_TO_SBR = 2,
	FHL_TO_FHR = 2,
	/// <summary>
	/// FHR 8 - SLA 3 + 1 = 6 slots.
	/// </summary>
	SLA_TO_FHR = 6
};

public enum _5_1_B_RH_TS_spk {
	SW1 = 12
};

/// <summary>
/// Same values as _5_1_B_W_H1_H2_TS_spk.
/// </summary>
public enum _5_1_B_W_H1_H2_TS2_spk {
	SLA = 3,
	SRA = 4,
	SBL = 5,
	SBR = 6,
	WL = 7,
	WR = 8,
	SW1 = 14,
	SBL_TO_SBR = 2,
	WL_TO_WR = 2
};

public enum _5_1_B_W_H1_H2_TS_spk {
	SLA = 3,
	SRA = 4,
	SBL = 5,
	SBR = 6,
	WL = 7,
	WR = 8,
	SW1 = 14,
	SBL_TO_SBR = 2,
	WL_TO_WR = 2
};

public enum _5_1_B_W_H1_H2_spk {
	SLA = 3,
	SRA = 4,
	SBL = 5,
	SBR = 6,
	WL = 7,
	WR = 8,
	SW1 = 13,
	SBL_TO_SBR = 2,
	WL_TO_WR = 2
};

public enum _5_1_B_W_H1_spk {
	SLA = 3,
	SRA = 4,
	SBL = 5,
	SBR = 6,
	WL = 7,
	WR = 8,
	SW1 = 11,
	SBL_TO_SBR = 2,
	WL_TO_WR = 2
};

public enum _5_1_B_W_spk {
	SLA = 3,
	SRA = 4,
	SBL = 5,
	SBR = 6,
	WL = 7,
	WR = 8,
	SW1 = 9,
	SW2 = 10,
	SW3 = 11,
	SBL_TO_SBR = 2,
	WL_TO_WR = 2,
	SLA_TO_WR = 6
};

public enum _5_1_B_spk {
	SLA = 3,
	SRA = 4,
	SBL = 5,
	SBR = 6,
	SW1 = 7,
	SW2 = 8,
	SW3 = 9,
	SBL_TO_SBR = 2,
	/// <summary>
	/// SBR 6 - SLA 3 + 1 = 4 slots.
	/// </summary>
	SLA_TO_SBR = 4
};

public enum _5_1_H1_H2_TS_spk {
	SW1 = 10
};

public enum _5_1_H1_H2_spk {
	SW1 = 9
};

public enum _5_1_H1_spk {
	SLA = 3,
	SRA = 4,
	FHL = 5,
	FHR = 6,
	SW1 = 7,
	SW2 = 8,
	SW3 = 9,
	FHL_TO_FHR = 2,
	SLA_TO_FHR = 4
};

public enum _5_1_RH_TS_spk {
	SW1 = 10
};

public enum _5_1_W_H1_H2_spk {
	SLA = 3,
	SRA = 4,
	WL = 5,
	WR = 6,
	SW1 = 11,
	WL_TO_WR = 2
};

public enum _5_1_W_H1_spk {
	SLA = 3,
	SRA = 4,
	WL = 5,
	WR = 6,
	FHL = 7,
	FHR = 8,
	SW1 = 9,
	SW2 = 10,
	SW3 = 11,
	WL_TO_WR = 2,
	FHL_TO_FHR = 2,
	SLA_TO_FHR = 6
};

public enum _5_1_W_RH_TS_spk {
	SW1 = 12
};

public enum _5_1_W_SH_TS_spk {
	SW1 = 12
};

public enum _5_1_W_spk {
	SLA = 3,
	SRA = 4,
	WL = 5,
	WR = 6,
	SW1 = 7,
	SW2 = 8,
	SW3 = 9,
	WL_TO_WR = 2,
	SLA_TO_WR = 4
};

public enum _5_1_spk {
	SLA = 3,
	SRA = 4,
	SW1 = 5,
	SW2 = 6,
	SW3 = 7
};

}
