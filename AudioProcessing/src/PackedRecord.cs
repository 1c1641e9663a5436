/*
 * Copies a native record into managed fields: four ints, a four-byte tag, then three pointers to
 * null-terminated strings, skipping pointer padding on 64-bit.
 */
using System;

namespace AudioProcessing
{
	public class PackedRecord
	{
		public int FirstValue;
		
		public int SecondValue;
		
		public int ThirdValue;
		
		public int FourthValue;
		
		public string Tag;
		
		public string FirstName;
		
		public string SecondName;
		
		public string ThirdName;
		
		public unsafe PackedRecord(int* data)
		{
			this.FirstValue = *data;
			data++;
			this.SecondValue = *data;
			data++;
			this.ThirdValue = *data;
			data++;
			this.FourthValue = *data;
			data++;
			this.Tag = new string((sbyte*)data, 0, 4);
			data++;
			// On 64-bit, pointers are 8-byte aligned, so the names start at byte 24 instead of 20.
			if (8 == IntPtr.Size)
			{
				data++;
			}
			sbyte** names = (sbyte**)data;
			this.FirstName = new string(*names);
			names++;
			this.SecondName = new string(*names);
			names++;
			this.ThirdName = new string(*names);
		}
		static PackedRecord()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
