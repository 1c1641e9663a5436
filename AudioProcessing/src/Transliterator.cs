/*
 * Declares structs handled through raw pointers: AudioFrame and StreamMarker pair a SeedValue with
 * plain fields, and BufferSet points at a float buffer, a Cursor and a CounterBlock. Each struct's
 * static constructor calls caller verification once per type.
 */
using System.Runtime.InteropServices;
using Lanteno.Security;

namespace AudioProcessing
{
	public struct StaticGuard
	{
		static StaticGuard()
		{
		   SignatureVerification.VerifyCaller();
		}
	}
    public struct Cursor 
    {
		static Cursor()
		{
		   SignatureVerification.VerifyCaller();
		}
	}

	public struct AudioFrame
	{
		public SeedValue Header;
		public int SampleCount;
		public float Gain;
		public int Channels;
		public unsafe float* SampleData;

		static AudioFrame()
		{
		   SignatureVerification.VerifyCaller();
		}
	}
	
	public struct StreamMarker
	{
		public SeedValue Anchor;
		public int Offset;


		static StreamMarker()
		{
		   SignatureVerification.VerifyCaller();
		}
	}

	public struct BufferSet
	{
		public unsafe float* PrimaryBuffer;
		public unsafe Cursor* Cursor;
		public unsafe CounterBlock* Counters;


		static BufferSet()
		{
		   SignatureVerification.VerifyCaller();
		}
	}

	public struct CounterBlock
	{
		public int Count;

		static CounterBlock()
		{
		   SignatureVerification.VerifyCaller();
		}

		/// <summary>
		/// Both fields share offset 0, so writing AsFloat as 1.0f and reading AsInt yields
		/// 0x3F800000, the float's raw bits.
		/// </summary>
		[StructLayout(LayoutKind.Explicit)]
		public struct NumericUnion
		{
			[FieldOffset(0)]
			public float AsFloat;
			[FieldOffset(0)]
			public int AsInt;
		}
	}
}
