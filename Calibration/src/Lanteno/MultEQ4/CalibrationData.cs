/*
 * Holds a serializable record of one calibration: device serial, room and equipment info, channel
 * layout, position count, delay settings and trim resolution. Loading the type runs a caller
 * check.
 */
using System;
using Lanteno.Security;

namespace Lanteno.MultEQ4
{
	[Serializable]
	public class CalibrationData
	{
		public string serialNumber;

		public readonly RoomInfo roomInfo = new RoomInfo();

		public int selectedTargetCurve;

		public string[,] channelMapping;

		public Version version;

		public int numChannels;

		public int numPositions;

		public ChannelLocation[] channelLocations;

		public int[] channelList;

		public readonly EquipmentInfo equipmentInfo = new EquipmentInfo();

		public int zone;

		public string customerText;

		public string techName;

		public float bypassCut;

		public float ADCLineup;

		public int systemDelay;

		public int sampleRate;

		public int delayUnit;

		public float delayResolution;

		public float trimResolution;

		static CalibrationData()
		{
			SignatureVerification.VerifyCaller();
		}

		/// <summary>
		/// Passes the classification to roomInfo, which is created with the object and is readonly.
		/// </summary>
		public int ComputeRoomValue(float value)
		{
			return roomInfo.GetRoomSizeClass(value);
		}
	}
}
