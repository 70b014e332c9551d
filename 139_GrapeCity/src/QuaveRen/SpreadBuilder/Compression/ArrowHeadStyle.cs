/*
 * Holds the start and end arrowhead settings of a line as a value type, checking each setting in
 * its property setter before storing it in the matching private byte. Styles accept 0 to 7, and
 * widths and lengths accept 0 to 3. A larger value throws ArgumentOutOfRangeException and leaves
 * the old value in place. The hasstart and hasend flags are plain fields with no check.
 */
using System;
using GrapeCity.QuaveRen.SpreadBuilder.Compression;

namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
	internal struct ArrowHeadStyle
	{
		/// <summary>
		/// Because this is a struct, each copy carries its own flags and bytes, so a change made
		/// through a copy does not reach the original.
		/// </summary>
		public bool hasstart;

		public bool hasend;

		private byte startStyleValue;

		private byte endStyleValue;

		private byte startWidthValue;

		private byte startLengthValue;

		private byte endWidthValue;

		private byte endLengthValue;

		public byte startstyle
		{
			get
			{
				return startStyleValue;
			}
			set
			{
				// The limit of 7 is the largest value three bits can hold, so 8 is the first value
				// that throws.
				if (value > 7)
				{
					throw new ArgumentOutOfRangeException(ResourceStrings.GetString(7011), value, GrapeCity.SpreadBuilder.Resources.LocalizedText105);
				}
				startStyleValue = value;
			}
		}

		public byte endstyle
		{
			get
			{
				return endStyleValue;
			}
			set
			{
				if (value > 7)
				{
					throw new ArgumentOutOfRangeException(ResourceStrings.GetString(7022), value, GrapeCity.SpreadBuilder.Resources.LocalizedText105);
				}
				endStyleValue = value;
			}
		}

		public byte startwidth
		{
			get
			{
				return startWidthValue;
			}
			set
			{
				// Widths and lengths stop at 3, the largest two-bit value, so 4 throws.
				if (value > 3)
				{
					throw new ArgumentOutOfRangeException(ResourceStrings.GetString(7031), value, GrapeCity.SpreadBuilder.Resources.LocalizedText104);
				}
				startWidthValue = value;
			}
		}

		public byte startlength
		{
			get
			{
				return startLengthValue;
			}
			set
			{
				if (value > 3)
				{
					throw new ArgumentOutOfRangeException(ResourceStrings.GetString(6978), value, GrapeCity.SpreadBuilder.Resources.LocalizedText104);
				}
				startLengthValue = value;
			}
		}

		public byte endwidth
		{
			get
			{
				return endWidthValue;
			}
			set
			{
				if (value > 3)
				{
					throw new ArgumentOutOfRangeException(ResourceStrings.GetString(6990), value, GrapeCity.SpreadBuilder.Resources.LocalizedText104);
				}
				endWidthValue = value;
			}
		}

		public byte endlength
		{
			get
			{
				return endLengthValue;
			}
			set
			{
				if (value > 3)
				{
					throw new ArgumentOutOfRangeException(ResourceStrings.GetString(6999), value, GrapeCity.SpreadBuilder.Resources.LocalizedText104);
				}
				endLengthValue = value;
			}
		}
	}
}
