/*
 * Holds a font description (size, colour, name, family, character set, theme scheme, and the bold,
 * italic, underline, strike, script-position and other effect values) together with a FontParts
 * bitmask, Flags, that records which of those values count as set. ApplyDefaults and
 * KeepBasicStyle rebuild Flags from the current values. Merge copies values from another instance,
 * guided by the flags of one side. Intersects and Subsumes prune this instance's own flags against
 * another instance. Equality and hashing look at the values and IsSet, and equality can also
 * compare Flags. ApplyDefaults, ResetDefaults and KeepBasicStyle set the FontParts.Color bit from
 * the nested colour's own flags.
 */
using System;

namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// 字形信息。
	/// </summary>
	internal class FontStyle2 : ICollectionList<FontStyle2>, IEquatable<FontStyle2>, ICopyable<FontStyle2>
	{
		/// <summary>
		/// 字体大小。
		/// </summary>
		public double Size
		{
			get => this.size;
			set
			{
				this.size = value;
			}
		}

		/// <summary>
		/// Folds each value into a running hash that starts at 17 and is multiplied by 31 before
		/// each value is added, so the order of the lines matters. In the default unchecked context
		/// the products wrap around instead of throwing. Flags is left out, which stays consistent
		/// with equality because equality can only add a Flags test on top of the values.
		/// </summary>
		public override int GetHashCode()
		{
			var i = 17;

			i = 31 * i + Size.GetHashCode();

			i = 31 * i + Color.GetHashCode();

			// A null Name contributes 0 instead of being dereferenced.
			i = 31 * i + (Name == null ? 0 : Name.GetHashCode());

			i = 31 * i + Family;

			i = 31 * i + CharSet;

			i = 31 * i + (int)Scheme;

			i = 31 * i + (Bold ? 1 : 0);

			i = 31 * i + (Italic ? 1 : 0);

			i = 31 * i + (int)Underline;

			i = 31 * i + (Strike ? 1 : 0);

			i = 31 * i + (int)VertAlign;

			i = 31 * i + (Shadow ? 1 : 0);

			i = 31 * i + (Outline ? 1 : 0);

			i = 31 * i + (Condense ? 1 : 0);

			i = 31 * i + (Extend ? 1 : 0);

			i = 31 * i + (IsSet ? 1 : 0);
			return i;
		}

		/// <summary>
		/// Equals方法。
		/// </summary>
		/// <param name="a">用于比较的实例。</param>
		/// <returns>是否相等。</returns>
		public bool Equals(FontStyle2 a)
		{
			// Strict mode: b is true, so two instances holding the same values but flagging
			// different parts are not equal.
			return IsEqualTo(a, true);
		}

		/// <summary>
		/// Equals方法。
		/// </summary>
		/// <param name="a">用于比较的实例。</param>
		/// <param name="b">是否忽略属性的有无。</param>
		/// <returns>是否相等。</returns>
		public bool IsEqualTo(FontStyle2 a, bool b)
		{
			// A null argument is never equal. With b true, Flags must match before any value is
			// compared. With b false, only the values are compared. The same b is handed on to
			// Color.EqualsExact.
			if (a == null)
			{
				return false;
			}
			// The same reference is equal at once, without walking every field.
			if (this == a)
			{
				return true;
			}
			if (b && a.Flags != Flags)
			{
				return false;
			}
			// Size is compared with double ==, so an instance whose size is NaN matches another
			// instance only through the reference check above.
			return (Size == a.Size) && Color.EqualsExact(a.Color, b) && (Name == a.Name) && (Family == a.Family) && (CharSet == a.CharSet) && (Scheme == a.Scheme) && (Bold == a.Bold) && (Italic == a.Italic) && (Underline == a.Underline) && (Strike == a.Strike) && (VertAlign == a.VertAlign) && (Shadow == a.Shadow) && (Outline == a.Outline) && (Condense == a.Condense) && (Extend == a.Extend) && (IsSet == a.IsSet);
		}

		/// <summary>
		/// 取副本。
		/// </summary>
		/// <returns>副本。</returns>
		public FontStyle2 Clone()
		{
			// Carries Flags and IsSet along with every value, so the copy keeps the same record of
			// which parts are set.
			FontStyle2 copy = new FontStyle2
			{
				Color = Color,

				Size = Size,

				Name = Name,

				Family = Family,

				CharSet = CharSet,

				Scheme = Scheme,

				Bold = Bold,

				Italic = Italic,

				Underline = Underline,

				Strike = Strike,

				VertAlign = VertAlign,

				Shadow = Shadow,

				Outline = Outline,

				Condense = Condense,

				Extend = Extend,

				Flags = Flags,

				IsSet = IsSet
			};
			return copy;
		}

		public void ApplyDefaults()
		{
			// Flags is rebuilt from scratch, and earlier bits are discarded. A part is flagged
			// only when its value differs from its default: size 0, null name, family 0, character
			// set 0, Scheme None, false, Underline None or VertAlign Baseline. Example: Size 11
			// and Bold true with everything else at default gives Size|Bold, plus Color if the
			// colour keeps flags.
			Flags = FontParts.None;
			// The colour applies its own defaults first, so the Color bit reflects the colour's
			// freshly derived flags.
			Color.ApplyDefaults();
			if (Color.Flags != ColorParts.None)
			{
				Flags |= FontParts.Color;
			}
			if (Size != 0.0)
			{
				Flags |= FontParts.Size;
			}
			if (Name != null)
			{
				Flags |= FontParts.Name;
			}
			if (Family != 0)
			{
				Flags |= FontParts.Family;
			}
			if (CharSet != 0)
			{
				Flags |= FontParts.CharSet;
			}
			if (Scheme != ThemeFont.None)
			{
				Flags |= FontParts.Scheme;
			}
			if (Bold)
			{
				Flags |= FontParts.Bold;
			}
			if (Italic)
			{
				Flags |= FontParts.Italic;
			}
			if (Underline != UnderlineType.None)
			{
				Flags |= FontParts.Underline;
			}
			if (Strike)
			{
				Flags |= FontParts.Strike;
			}
			if (VertAlign != ScriptPosition.Baseline)
			{
				Flags |= FontParts.VertAlign;
			}
			if (Shadow)
			{
				Flags |= FontParts.Shadow;
			}
			if (Outline)
			{
				Flags |= FontParts.Outline;
			}
			if (Condense)
			{
				Flags |= FontParts.Condense;
			}
			if (Extend)
			{
				Flags |= FontParts.Extend;
			}
		}

		public void ResetDefaults()
		{
			// Only the colour is reset. The Color bit is then set or cleared to mirror the
			// colour's flags, and every other bit is left as it was.
			Color.ResetDefaults();
			if (Color.Flags == ColorParts.None)
			{
				Flags &= (FontParts)(~FontParts.Color);
			}
			else
			{
				Flags |= FontParts.Color;
			}
		}

		public void KeepBasicStyle()
		{
			// The Bold and Italic bits survive only if they were already flagged, because their
			// values are not read. Every other part is re-derived from its value, as in
			// ApplyDefaults. Example: Flags Bold|Size with Size 0 and Italic true (but not
			// flagged) ends as just Bold.
			FontParts basic = FontParts.None;
			if ((Flags & FontParts.Bold) == FontParts.Bold)
			{
				basic |= FontParts.Bold;
			}
			if ((Flags & FontParts.Italic) == FontParts.Italic)
			{
				basic |= FontParts.Italic;
			}
			Flags = basic;
			Color.ApplyDefaults();
			if (Color.Flags != ColorParts.None)
			{
				Flags |= FontParts.Color;
			}
			if (Size != 0.0)
			{
				Flags |= FontParts.Size;
			}
			if (Name != null)
			{
				Flags |= FontParts.Name;
			}
			if (Family != 0)
			{
				Flags |= FontParts.Family;
			}
			if (CharSet != 0)
			{
				Flags |= FontParts.CharSet;
			}
			if (Scheme != ThemeFont.None)
			{
				Flags |= FontParts.Scheme;
			}
			if (Underline != UnderlineType.None)
			{
				Flags |= FontParts.Underline;
			}
			if (Strike)
			{
				Flags |= FontParts.Strike;
			}
			if (VertAlign != ScriptPosition.Baseline)
			{
				Flags |= FontParts.VertAlign;
			}
			if (Shadow)
			{
				Flags |= FontParts.Shadow;
			}
			if (Outline)
			{
				Flags |= FontParts.Outline;
			}
			if (Condense)
			{
				Flags |= FontParts.Condense;
			}
			if (Extend)
			{
				Flags |= FontParts.Extend;
			}
		}

		/// <summary>
		/// 赋值另一实例。
		/// </summary>
		/// <param name="a">被赋值的实例。</param>
		/// <param name="b">是否增量赋值。</param>
		public void Merge(FontStyle2 a, bool b = true)
		{
			// A source with no flagged parts contributes nothing, and this instance is left
			// untouched.
			if (a.Flags == FontParts.None)
			{
				return;
			}

			// With b true, the source's flagged parts overwrite this one. With b false, only the
			// parts this instance has not flagged are filled. Either way, Flags ends as the union
			// of both masks.
			if (b)
			{
				this.OverwriteFrom(a);
				return;
			}
			this.FillUnsetFrom(a);
		}

		/// <summary>
		/// 增量赋值，只复制和覆盖属性不一致的值域。
		/// </summary>
		/// <param name="a">值源。</param>
		private void OverwriteFrom(FontStyle2 a)
		{
			// Only the parts flagged in a are copied. Values a holds for unflagged parts are
			// ignored, even when they are not defaults.
			if ((a.Flags & FontParts.Color) == FontParts.Color)
			{
				// The colour is merged in overwrite mode rather than assigned.
				Color.Merge(a.Color, true);
			}
			if ((a.Flags & FontParts.Size) == FontParts.Size)
			{
				Size = a.Size;
			}
			if ((a.Flags & FontParts.Name) == FontParts.Name)
			{
				Name = a.Name;
			}
			if ((a.Flags & FontParts.Family) == FontParts.Family)
			{
				Family = a.Family;
			}
			if ((a.Flags & FontParts.CharSet) == FontParts.CharSet)
			{
				CharSet = a.CharSet;
			}
			if ((a.Flags & FontParts.Scheme) == FontParts.Scheme)
			{
				Scheme = a.Scheme;
			}
			else if ((a.Flags & FontParts.Name) == FontParts.Name)
			{
				Scheme = ThemeFont.None;
				Flags &= (FontParts)(~FontParts.Scheme);
			}
			if ((a.Flags & FontParts.Bold) == FontParts.Bold)
			{
				Bold = a.Bold;
			}
			if ((a.Flags & FontParts.Italic) == FontParts.Italic)
			{
				Italic = a.Italic;
			}
			if ((a.Flags & FontParts.Underline) == FontParts.Underline)
			{
				Underline = a.Underline;
			}
			if ((a.Flags & FontParts.Strike) == FontParts.Strike)
			{
				Strike = a.Strike;
			}
			if ((a.Flags & FontParts.VertAlign) == FontParts.VertAlign)
			{
				VertAlign = a.VertAlign;
			}
			if ((a.Flags & FontParts.Shadow) == FontParts.Shadow)
			{
				Shadow = a.Shadow;
			}
			if ((a.Flags & FontParts.Outline) == FontParts.Outline)
			{
				Outline = a.Outline;
			}
			if ((a.Flags & FontParts.Condense) == FontParts.Condense)
			{
				Condense = a.Condense;
			}
			if ((a.Flags & FontParts.Extend) == FontParts.Extend)
			{
				Extend = a.Extend;
			}

			// The union must come after the copying, so that a Scheme bit cleared above stays
			// cleared unless a itself flags Scheme.
			Flags |= a.Flags;
		}

		/// <summary>
		/// 增量赋值，只复制和覆盖本值域没指定赋值的值域。保留值域优先。
		/// </summary>
		/// <param name="a">值源。</param>
		private void FillUnsetFrom(FontStyle2 a)
		{
			// The colour merge in fill mode runs regardless of the Color bit. Every other part is
			// taken from a only when this instance has not flagged it, and that value is taken
			// even if a has not flagged it either.
			Color.Merge(a.Color, false);
			if ((Flags & FontParts.Size) != FontParts.Size)
			{
				Size = a.Size;
			}
			if ((Flags & FontParts.Name) != FontParts.Name)
			{
				Name = a.Name;
			}
			if ((Flags & FontParts.Family) != FontParts.Family)
			{
				Family = a.Family;
			}
			if ((Flags & FontParts.CharSet) != FontParts.CharSet)
			{
				CharSet = a.CharSet;
			}
			if ((Flags & FontParts.Scheme) != FontParts.Scheme)
			{
				Scheme = a.Scheme;
			}
			if ((Flags & FontParts.Bold) != FontParts.Bold)
			{
				Bold = a.Bold;
			}
			if ((Flags & FontParts.Italic) != FontParts.Italic)
			{
				Italic = a.Italic;
			}
			if ((Flags & FontParts.Underline) != FontParts.Underline)
			{
				Underline = a.Underline;
			}
			if ((Flags & FontParts.Strike) != FontParts.Strike)
			{
				Strike = a.Strike;
			}
			if ((Flags & FontParts.VertAlign) != FontParts.VertAlign)
			{
				VertAlign = a.VertAlign;
			}
			if ((Flags & FontParts.Shadow) != FontParts.Shadow)
			{
				Shadow = a.Shadow;
			}
			if ((Flags & FontParts.Outline) != FontParts.Outline)
			{
				Outline = a.Outline;
			}
			if ((Flags & FontParts.Condense) != FontParts.Condense)
			{
				Condense = a.Condense;
			}
			if ((Flags & FontParts.Extend) != FontParts.Extend)
			{
				Extend = a.Extend;
			}

			Flags |= a.Flags;
		}

		/// <summary>
		/// Runs CompareCore in intersect mode. A flagged part is cleared when a also flags it with
		/// an equal value, so what remains is the set of parts that differ from a. This changes
		/// this instance's Flags and returns whether any bit was removed.
		/// </summary>
		public bool Intersects(FontStyle2 a)
		{
			return this.CompareCore(a, false);
		}

		public bool Subsumes(FontStyle2 a)
		{
			// Runs CompareCore in subsume mode. A flagged part is cleared when a lacks it or holds
			// a different value, so what remains is the set of parts equal in both. This changes
			// this instance's Flags.
			return this.CompareCore(a, true);
		}

		private bool CompareCore(FontStyle2 a, bool b)
		{
			// ce is always true. flag collects whether any bit was removed, and is also ORed with
			// the colour's own comparison result.
			bool ce = true;
			bool flag = false;
			// flag2 starts as "a has no colour". In subsume mode the bit is dropped if a has no
			// colour, or if no colour parts remain after Color.Subsumes has pruned them. In
			// intersect mode the bit is dropped only when a has a colour and Color.Intersects left
			// no colour parts.
			if ((Flags & FontParts.Color) == FontParts.Color)
			{
				bool flag2 = ((a.Flags & FontParts.Color) != FontParts.Color);
				if (!flag2)
				{
					if (b)
					{
						flag |= Color.Subsumes(a.Color);
						flag2 |= (Color.Flags == ColorParts.None);
					}
					else
					{
						flag |= Color.Intersects(a.Color);
						flag2 |= (Color.Flags != ColorParts.None);
					}
				}
				if (b ? flag2 : !flag2)
				{
					Flags &= (FontParts)(~FontParts.Color);
					flag |= ce;
				}
			}
			// For each remaining part, the local flag is true when a lacks the part or its value
			// differs. Subsume mode clears the bit on true, and intersect mode clears it on false.
			// Example: Bold is flagged and true on both sides, so the local flag is false;
			// Subsumes keeps the bit and Intersects clears it.
			if ((Flags & FontParts.Size) == FontParts.Size)
			{
				bool flag3 = ((a.Flags & FontParts.Size) != FontParts.Size) || (Size != a.Size);
				if (b ? flag3 : !flag3)
				{
					Flags &= (FontParts)(~FontParts.Size);
					flag |= ce;
				}
			}
			if ((Flags & FontParts.Name) == FontParts.Name)
			{
				bool flag4 = ((a.Flags & FontParts.Name) != FontParts.Name) || (Name != a.Name);
				if (b ? flag4 : !flag4)
				{
					Flags &= (FontParts)(~FontParts.Name);
					flag |= ce;
				}
			}
			if ((Flags & FontParts.Family) == FontParts.Family)
			{
				bool flag5 = ((a.Flags & FontParts.Family) != FontParts.Family) || (Family != a.Family);
				if (b ? flag5 : !flag5)
				{
					Flags &= (FontParts)(~FontParts.Family);
					flag |= ce;
				}
			}
			if ((Flags & FontParts.CharSet) == FontParts.CharSet)
			{
				bool flag6 = ((a.Flags & FontParts.CharSet) != FontParts.CharSet) || (CharSet != a.CharSet);
				if (b ? flag6 : !flag6)
				{
					Flags &= (FontParts)(~FontParts.CharSet);
					flag |= ce;
				}
			}
			if ((Flags & FontParts.Scheme) == FontParts.Scheme)
			{
				bool flag7 = ((a.Flags & FontParts.Scheme) != FontParts.Scheme) || (Scheme != a.Scheme);
				if (b ? flag7 : !flag7)
				{
					Flags &= (FontParts)(~FontParts.Scheme);
					flag |= ce;
				}
			}
			if ((Flags & FontParts.Bold) == FontParts.Bold)
			{
				bool flag8 = ((a.Flags & FontParts.Bold) != FontParts.Bold) || (Bold != a.Bold);
				if (b ? flag8 : !flag8)
				{
					Flags &= (FontParts)(~FontParts.Bold);
					flag |= ce;
				}
			}
			if ((Flags & FontParts.Italic) == FontParts.Italic)
			{
				bool flag9 = ((a.Flags & FontParts.Italic) != FontParts.Italic) || (Italic != a.Italic);
				if (b ? flag9 : !flag9)
				{
					Flags &= (FontParts)(~FontParts.Italic);
					flag |= ce;
				}
			}
			if ((Flags & FontParts.Underline) == FontParts.Underline)
			{
				bool flag10 = ((a.Flags & FontParts.Underline) != FontParts.Underline) || (Underline != a.Underline);
				if (b ? flag10 : !flag10)
				{
					Flags &= (FontParts)(~FontParts.Underline);
					flag |= ce;
				}
			}
			if ((Flags & FontParts.Strike) == FontParts.Strike)
			{
				bool flag11 = ((a.Flags & FontParts.Strike) != FontParts.Strike) || (Strike != a.Strike);
				if (b ? flag11 : !flag11)
				{
					Flags &= (FontParts)(~FontParts.Strike);
					flag |= ce;
				}
			}
			if ((Flags & FontParts.VertAlign) == FontParts.VertAlign)
			{
				bool flag12 = ((a.Flags & FontParts.VertAlign) != FontParts.VertAlign) || (VertAlign != a.VertAlign);
				if (b ? flag12 : !flag12)
				{
					Flags &= (FontParts)(~FontParts.VertAlign);
					flag |= ce;
				}
			}
			if ((Flags & FontParts.Shadow) == FontParts.Shadow)
			{
				bool flag13 = ((a.Flags & FontParts.Shadow) != FontParts.Shadow) || (Shadow != a.Shadow);
				if (b ? flag13 : !flag13)
				{
					Flags &= (FontParts)(~FontParts.Shadow);
					flag |= ce;
				}
			}
			if ((Flags & FontParts.Outline) == FontParts.Outline)
			{
				bool flag14 = ((a.Flags & FontParts.Outline) != FontParts.Outline) || (Outline != a.Outline);
				if (b ? flag14 : !flag14)
				{
					Flags &= (FontParts)(~FontParts.Outline);
					flag |= ce;
				}
			}
			if ((Flags & FontParts.Condense) == FontParts.Condense)
			{
				bool flag15 = ((a.Flags & FontParts.Condense) != FontParts.Condense) || (Condense != a.Condense);
				if (b ? flag15 : !flag15)
				{
					Flags &= (FontParts)(~FontParts.Condense);
					flag |= ce;
				}
			}
			if ((Flags & FontParts.Extend) == FontParts.Extend)
			{
				bool flag16 = ((a.Flags & FontParts.Extend) != FontParts.Extend) || (Extend != a.Extend);
				if (b ? flag16 : !flag16)
				{
					Flags &= (FontParts)(~FontParts.Extend);
					flag |= ce;
				}
			}
			// Parts this instance has not flagged are never examined, so extra parts flagged only
			// on a never change the result.
			return flag;
		}

		/// <summary>
		/// Clears the colour's flags as well as this instance's own. The values stay as they are.
		/// </summary>
		public void ClearFeatures()
		{
			Color.ClearFeatures();
			Flags = FontParts.None;
		}

		/// <summary>
		/// Marks every part, including every colour part, as set without changing any value.
		/// </summary>
		public void SetAllFeatures()
		{
			Color.SetAllFeatures();
			Flags = FontParts.All;
		}

		/// <summary>
		/// True only when this instance's mask is All and the colour also reports all of its
		/// features.
		/// </summary>
		public bool HasAllFeatures()
		{
			if (Flags != FontParts.All)
			{
				return false;
			}
			if (!Color.HasAllFeatures())
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// 已设置的属性。
		/// </summary>
		public FontParts Flags;

		/// <summary>
		/// 内部已过期接口。
		/// </summary>
		public ExcelColor Color;

		/// <summary>
		/// 内部已过期接口。
		/// </summary>
		private double size;

		/// <summary>
		/// 字体名称。
		/// </summary>
		public string Name;

		/// <summary>
		/// 内部已过期接口。
		/// </summary>
		public int Family;

		/// <summary>
		/// 字符集。
		/// </summary>
		public int CharSet;

		/// <summary>
		/// 主题字体。
		/// </summary>
		public ThemeFont Scheme;

		/// <summary>
		/// 是否粗体。
		/// </summary>
		public bool Bold;

		/// <summary>
		/// 是否斜体。
		/// </summary>
		public bool Italic;

		/// <summary>
		/// 下划线。
		/// </summary>
		public UnderlineType Underline;

		/// <summary>
		/// 是否有删除线。
		/// </summary>
		public bool Strike;

		/// <summary>
		/// 上下标。
		/// </summary>
		public ScriptPosition VertAlign;

		/// <summary>
		/// 是否有阴影。
		/// </summary>
		public bool Shadow;

		/// <summary>
		/// 是否有边框。
		/// </summary>
		public bool Outline;

		/// <summary>
		/// 是否紧缩。
		/// </summary>
		public bool Condense;

		/// <summary>
		/// 是否扩展。
		/// </summary>
		public bool Extend;

		/// <summary>
		/// IsSet takes part in hashing and equality and is carried over by Clone. No method here
		/// changes it, and it has no bit in Flags.
		/// </summary>
		public bool IsSet;
	}
}
