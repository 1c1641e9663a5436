using System;

namespace AudioProcessing
{
	/// <summary>
	/// The text shown for an enum member.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class DisplayTextAttribute : Attribute
	{
		private readonly string _text;

		public DisplayTextAttribute(string text)
		{
			_text = text;
		}

		public string Text
		{
			get { return _text; }
		}
	}
}
