using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Drawing
{
	/// <summary>
	/// Represents text layout information (such as alignment, orientation and tab stops) display manipulations (such as trimming and NoWrap)
	/// </summary>
	public sealed class StringFormatEx : System.ICloneable, System.IEquatable<StringFormatEx>
	{
		/// <summary> Gets or sets line spacing</summary>
		public float LineSpacing { get; set; }
		/// <summary> Gets or sets character spacing</summary>
		public float CharacterSpacing { get; set; }
		/// <summary> Gets or sets tab stops</summary>
		public IReadOnlyList<TabStop> TabStops { get; set; }

		/// <summary> Gets or sets IsJustified</summary>
		public bool IsJustified { get; set; }

		/// <summary> Gets or sets TextJustify</summary>
		public TextJustify TextJustify { get; set; }

		/// <summary> Gets or sets ShrinkToFit</summary>
		public bool ShrinkToFit { get; set; }

		/// <summary> Gets or sets the text wrap mode.</summary>
		public WrapMode WrapMode { get; set; }

		/// <summary> Gets or sets the horizontal alignment</summary>
		public StringAlignmentEx Alignment { get; set; }

		/// <summary> Gets or sets the vertical alignment</summary>
		public StringAlignmentEx LineAlignment { get; set; }

		/// <summary> Set digit substitution for the specified language</summary>
		public void SetDigitSubstitution(int lang, StringDigitSubstituteEx substituteEx)
		{
		}

		/// <summary> Gets or sets trimming style</summary>
		public StringTrimmingEx Trimming { get; set; }

		/// <summary> Gets or sets format flags</summary>
		public StringFormatFlagsEx FormatFlags { get; set; }

		/// <summary>Gets IsVertical property</summary>
		public bool IsVertical => (FormatFlags & StringFormatFlagsEx.DirectionVertical) > 0;


		/// <summary>Create deep  copy of this <see cref="StringFormatEx"/>.</summary>
		public StringFormatEx Clone()
		{
			var res = new StringFormatEx
			{
				LineSpacing = LineSpacing,
				Alignment = Alignment,
				LineAlignment = LineAlignment,
				CharacterSpacing = CharacterSpacing,
				FormatFlags = FormatFlags,
				IsJustified = IsJustified,
				ShrinkToFit = ShrinkToFit,
				TabStops = TabStops?.ToList(),
				TextJustify = TextJustify,
				Trimming = Trimming,
				WrapMode = WrapMode
			};
			return res;
		}

		object System.ICloneable.Clone()
		{
			return Clone();
		}

		/// <summary>Returns typographic string format (<see cref="StringAlignmentEx.Near"/> alignment, <see cref="StringFormatFlagsEx.FitBlackBox"/> | <see cref="StringFormatFlagsEx.NoClip"/> | <see cref="StringFormatFlagsEx.LineLimit"/> flags, no text trimming).</summary>
		public static StringFormatEx GetGenericTypographic => new StringFormatEx
		{
			Alignment = StringAlignmentEx.Near,
			LineAlignment = StringAlignmentEx.Near,
			FormatFlags =
				StringFormatFlagsEx.FitBlackBox | StringFormatFlagsEx.NoClip | StringFormatFlagsEx.LineLimit,
			Trimming = StringTrimmingEx.None
		};

		/// <summary>Returns generic default string format (<see cref="StringAlignmentEx.Near"/> alignment, <see cref="StringFormatFlagsEx.None"/> as flags, <see cref="StringTrimmingEx.Character"/> trimming).</summary>
		public static StringFormatEx GetGenericDefault => new StringFormatEx
		{
			Alignment = StringAlignmentEx.Near,
			LineAlignment = StringAlignmentEx.Near,
			FormatFlags = StringFormatFlagsEx.None,
			Trimming = StringTrimmingEx.Character
		};


		/// <summary> Returns the hash code for this instance. </summary>
		/// <returns> A 32-bit signed integer that is the hash code for this instance. </returns>
		/// <filterpriority>2</filterpriority>
		public override int GetHashCode()
		{
			// Float spacings are truncated to int, so values such as 1.2 and 1.7 hash alike;
			// Equals still tells them apart. Shifted fields overlap, so collisions are possible.
			// TabStops do not take part in the hash.
			return (int)LineSpacing ^ ((int)Alignment << 2) ^ ((int)LineAlignment << 4) ^ ((int)CharacterSpacing << 6) ^ ((int)FormatFlags << 8) ^
			       ((IsJustified?1:0) << 9) ^ ((ShrinkToFit?1:0) << 11) ^ ((byte)TextJustify << 12) ^ ((int)Trimming << 14) ^ ((byte)WrapMode << 16);
		}

		/// <summary> Indicates whether this instance and a specified object are equal. </summary>
		/// <returns> true if <paramref name="obj" /> and this instance are the same type and represent the same value; otherwise, false. </returns>
		/// <param name="obj">Another object to compare to. </param>
		/// <filterpriority>2</filterpriority>
		public override bool Equals(object obj)
		{
			if (!(obj is StringFormatEx)) return false;
			return Equals((StringFormatEx)obj);
		}

        /// <summary>
        /// Determines whether the specified <see cref="StringFormatEx"/> object is equal to the current object.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
		public bool Equals(StringFormatEx other)
		{
			// Throws NullReferenceException when other is null, because no null check is done
			// before reading its members.
			return LineSpacing == other.LineSpacing
			       && Alignment == other.Alignment
			       && LineAlignment == other.LineAlignment
			       && CharacterSpacing == other.CharacterSpacing
			       && FormatFlags == other.FormatFlags
			       && IsJustified == other.IsJustified
			       && ShrinkToFit == other.ShrinkToFit
			       && Equals(TabStops, other.TabStops)
			       && TextJustify == other.TextJustify
			       && Trimming == other.Trimming
			       && WrapMode == other.WrapMode;
		}


		private static bool Equals(IReadOnlyList<TabStop> ts1, IReadOnlyList<TabStop> ts2)
		{
			// Two null lists are equal; a single null list is never equal to an empty list.
			if (ReferenceEquals(ts1, ts2)) return true;
			if (ts1 == null) return false;
			if (ts2 == null) return false;
			if (ts1.Count != ts2.Count) return false;
			for (var i = 0; i < ts1.Count; i++)
			{
				var t1 = ts1[i];
				var t2 = ts2[i];
				// Tab stops are compared element by element in order, so the same stops in a
				// different order are not equal.
				if (t1.LeadingChar != t2.LeadingChar) return false;
				if (t1.Type != t2.Type) return false;
				if (t1.Position != t2.Position) return false;
			}
			return true;
		}

		/// <summary>Returns string representation as "[StringFormat, FormatFlags={FormatFlags}]"</summary>
		public override string ToString()
		{
			return $"[StringFormat, FormatFlags={FormatFlags}]";
		}
	}
}
