/*
 * Represents an SVG preserveAspectRatio value as an alignment plus a meet-or-slice choice, parses
 * it from attribute text and writes it back. A static table maps each alignment's numeric value to
 * its lowercase keyword. Parse finds keywords by their position in that table and ToString indexes
 * the table by the alignment's value, so both rely on the same ordering. The IsX and IsY helpers
 * report which placement an alignment implies on each axis.
 */
using GrapeCity.Documents.OpenType;
using System;

namespace GrapeCity.Documents.Svg
{
	/// <exclude/>
	public struct SvgPreserveAspectRatio : IEquatable<SvgPreserveAspectRatio>
	{
		/// <summary>
		/// SVG_PRESERVEASPECTRATIO_NONE with SVG_MEETORSLICE_MEET.
		/// </summary>
		public static readonly SvgPreserveAspectRatio None;

		/// <summary>
		/// SVG_PRESERVEASPECTRATIO_XMIDYMID with SVG_MEETORSLICE_MEET.
		/// </summary>
		public static readonly SvgPreserveAspectRatio Default;

		/// <summary>
		/// The table is indexed by the numeric SvgAspectRatioAlign value, so entry order must match
		/// the enum's values. Entries are lowercase because Parse lowercases its input before
		/// comparing.
		/// </summary>
		private static readonly string[] ALIGN_STRINGS;

		static SvgPreserveAspectRatio()
		{
			SvgPreserveAspectRatio.None = new SvgPreserveAspectRatio(SvgAspectRatioAlign.None, SvgMeetOrSlice.Meet);
			SvgPreserveAspectRatio.Default = new SvgPreserveAspectRatio(SvgAspectRatioAlign.XMidYMid, SvgMeetOrSlice.Meet);

			int n = Enum.GetNames(typeof(SvgAspectRatioAlign)).Length;
			var alignStrings = new string[n];
			alignStrings[0] = "none";
			alignStrings[1] = "xminymin";
			alignStrings[2] = "xmidymin";
			alignStrings[3] = "xmaxymin";
			alignStrings[4] = "xminymid";
			alignStrings[5] = "xmidymid";
			alignStrings[6] = "xmaxymid";
			alignStrings[7] = "xminymax";
			alignStrings[8] = "xmidymax";
			alignStrings[9] = "xmaxymax";
			ALIGN_STRINGS = alignStrings;
		}

		private SvgAspectRatioAlign align;
		private SvgMeetOrSlice meetOrSlice;

		public SvgPreserveAspectRatio(SvgAspectRatioAlign align,
							  SvgMeetOrSlice meetOrSlice)
		{
			this.align = align;
			this.meetOrSlice = meetOrSlice;
		}

		public SvgAspectRatioAlign Align { get => align; set => align = value; }

		public SvgMeetOrSlice MeetOrSlice { get => meetOrSlice; set => meetOrSlice = value; }

		/// <summary>
		/// None and the Min alignments answer false to all four of these checks. A Min placement on
		/// an axis is what remains when both its Mid and Max checks are false.
		/// </summary>
		internal bool IsXMidAligned()
		{
			switch (this.align)
			{
				case SvgAspectRatioAlign.XMidYMid:
				case SvgAspectRatioAlign.XMidYMin:
				case SvgAspectRatioAlign.XMidYMax:
					return true;
				default:
					return false;
			}
		}

		internal bool IsXMaxAligned()
		{
			switch (this.align)
			{
				case SvgAspectRatioAlign.XMaxYMid:
				case SvgAspectRatioAlign.XMaxYMin:
				case SvgAspectRatioAlign.XMaxYMax:
					return true;
				default:
					return false;
			}
		}

		internal bool IsYMidAligned()
		{
			switch (this.align)
			{
				case SvgAspectRatioAlign.XMidYMid:
				case SvgAspectRatioAlign.XMinYMid:
				case SvgAspectRatioAlign.XMaxYMid:
					return true;
				default:
					return false;
			}
		}

		internal bool IsYMaxAligned()
		{
			switch (this.align)
			{
				case SvgAspectRatioAlign.XMidYMax:
				case SvgAspectRatioAlign.XMinYMax:
				case SvgAspectRatioAlign.XMaxYMax:
					return true;
				default:
					return false;
			}
		}

		internal static SvgPreserveAspectRatio? Parse(string str)
		{
			// Matching ignores case because the input is trimmed and lowercased first. "xMaxYMin
			// slice" matches index 3 with Slice.
			str = str.Trim().ToLowerInvariant();

			var split = NumberFormatter.l(str);
			int n = split.Length;

			// When n is zero the method returns null instead of throwing. Only the first two
			// tokens are examined, and a second token other than meet or slice throws.
			if (n >= 1)
			{
				string s;
				int j;
				bool found = false;
				SvgAspectRatioAlign align;
				SvgMeetOrSlice meetOrSlice;

				// Align
				s = split[0];
				align = SvgAspectRatioAlign.None;

				for (j = 0; j < ALIGN_STRINGS.Length; j++)
				{
					if (ALIGN_STRINGS[j] == s)
					{
						align = (SvgAspectRatioAlign)j;
						found = true;
						break;
					}
				}

				if (!found)
					throw SvgException.ParseValue(s, "SvgAspectRatioAlign");

				// MeetOrSliceValue
				meetOrSlice = SvgMeetOrSlice.Meet;

				if (n > 1)
				{
					s = split[1];
					if (s == "slice")
						meetOrSlice = SvgMeetOrSlice.Slice;
					else if (s == "meet")
						meetOrSlice = SvgMeetOrSlice.Meet;
					else
						throw SvgException.ParseValue(s, "SvgMeetOrSlice");
				}

				return new SvgPreserveAspectRatio(align, meetOrSlice);
			}
			else
				return null;
		}

		public bool Equals(SvgPreserveAspectRatio other)
		{
			return other.align == this.align && other.meetOrSlice == this.meetOrSlice;
		}

		public override bool Equals(object obj)
		{
			return obj is SvgPreserveAspectRatio rect && this.Equals(rect);
		}

		public override int GetHashCode()
		{
			uint h1 = (uint)align.GetHashCode();
			uint h2 = (uint)meetOrSlice.GetHashCode();
			// h2 is rotated left by 5 bits before the XOR so that equal field hashes do not simply
			// cancel to zero.
			h1 = ((h1 ^ (h2 << 5 | h2 >> 27)));
			return (int)h1;
		}

		public override string ToString()
		{
			string s = ALIGN_STRINGS[(int)align];

			// Meet is left implicit because Parse defaults to it, so Parse(ToString()) gives back
			// the same value.
			if (meetOrSlice == SvgMeetOrSlice.Slice)
				s += " slice";

			return s;
		}
	}
}
