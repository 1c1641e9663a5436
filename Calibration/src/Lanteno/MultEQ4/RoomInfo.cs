/*
 * Models a listening room from its floor area and height in feet, plus per-surface absorption, and
 * uses the model to sort a listening distance into a size class. GetRoomSizeClass chains the
 * helpers: a Sabine-style reverb time from volume over total absorption, a reference reverb time
 * that grows with the cube root of volume, and a critical distance derived from the reverb time.
 * The constants 0.0929, 0.3048 and 0.02831592 convert square feet, feet and cubic feet to metric
 * units.
 */
using System;

namespace Lanteno.MultEQ4 {
	[Serializable()]
	public class RoomInfo {
		public int area;
		public int height;
		public int couches;
		public int loveSeats;
		public int flooringType;
		public int largeOpenings;
		public string furnishings;
		public Wall frontWall;
		public Wall leftWall;
		public Wall rightWall;
		public Wall rearWall;
		public Wall ceiling;
		/// <summary>
		/// Indexed by flooringType, so only values 0 to 2 are valid; any other value makes
		/// GetFloorAbsorption throw IndexOutOfRangeException.
		/// </summary>
		private float[] flooringAbsorption;

		public RoomInfo() {
			frontWall = new Wall();
			leftWall = new Wall();
			rightWall = new Wall();
			rearWall = new Wall();
			ceiling = new Wall();
			flooringAbsorption = new float[3] {
				0.2f,
				0.1f,
				0.1f
			};
		}

		static RoomInfo() {
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}

		public void Update(int area, int height, int couches, int loveSeats, int flooringType, int largeOpenings, string furnishings) {
			this.area = area;
			this.height = height;
			this.couches = couches;
			this.loveSeats = loveSeats;
			this.flooringType = flooringType;
			this.largeOpenings = largeOpenings;
			this.furnishings = furnishings;
		}

		private float GetFloorAbsorption(float area) {
			return area * 0.0929f * flooringAbsorption[flooringType];
		}

		private float GetTotalAbsorption() {
			float c = 0f;
			// Each wall is treated as one side of a square floor times the height, so an area of
			// 400 and a height of 8 give 20 × 8 = 160.
			float d = (float) System.Math.Sqrt((double) area) * height;
			c += frontWall.GetAbsorption(d);
			c += leftWall.GetAbsorption(d);
			c += rightWall.GetAbsorption(d);
			c += rearWall.GetAbsorption(d);
			c += ceiling.GetAbsorption(area);
			c += GetFloorAbsorption(area);
			return c;
		}

		private float GetReverbTime() {
			// The factor is 0.161 × 0.02831592, so it applies Sabine's metric coefficient to a
			// volume given in cubic feet.
			return (0.004558863f * area * height) / GetTotalAbsorption();
		}

		private float GetReferenceReverbTime() {
			return (float) (0.30000001192092896 * System.Math.Pow(0.02831592 * area * height / 100d, 0.3333333333333333));
		}

		private float GetCriticalDistance(float reverbTime) {
			return (float) (0.2 * System.Math.Sqrt(
					0.02831592 * area * height
					/ reverbTime));
		}

		/// <summary>
		/// Returns 0 when the listener is closer than the critical distance. Otherwise the class
		/// comes from the ratio of reverb time to the reference time: below 1 gives 0, below 1.5
		/// gives 1, below 2 gives 2, and anything else gives 3.
		/// </summary>
		public int GetRoomSizeClass(float meterDistance) {
			float c = GetReferenceReverbTime();
			float d = GetReverbTime();
			float e = GetCriticalDistance(d);
			if ((meterDistance * 0.3048) < e) {
				return 0;
			}
			if (d < c) {
				return 0;
			}
			if (d < 1.5 * c) {
				return 1;
			}
			if (d < 2 * c) {
				return 2;
			}
			return 3;
		}

		public enum AbsorptionLevel {
			Low,
			Medium,
			High
		}
	}
}
