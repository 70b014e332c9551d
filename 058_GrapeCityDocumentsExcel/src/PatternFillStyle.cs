/*
 * Describes a pattern fill made of a pattern type plus foreground and background ExcelColor
 * values, with a FillParts bitmask recording which of them are set. Merge combines two fills by
 * their flags. Compare prunes this instance's flags against another style, keyed on the pattern
 * type. ApplyDefaults and ResetDefaults derive the colour bits from each colour's own flags.
 * SwapColors exchanges the two colours for solid fills.
 */
using System;

namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// 图案（pattern）Fill信息。
	/// </summary>
	internal class PatternFillStyle : StyleBase
	{
		/// <summary>
		/// 计算哈希值。
		/// </summary>
		/// <returns><see cref="System.Int32"/>。</returns>
		public override int GetHashCode()
		{
			// Flags is not hashed, so fills that differ only in which parts are flagged get the
			// same hash.
			var i = 17;

			i = 31 * i + Foreground.GetHashCode();

			i = 31 * i + Background.GetHashCode();

			i = 31 * i + (int)PatternType;

			i = 31 * i + (base.IsSet ? 1 : 0);

			return i;
		}

		/// <summary>
		///  Equals方法。
		/// </summary>
		/// <param name="a">用于比较的实例。</param>
		/// <returns>是否相等。</returns>
		public override bool Equals(StyleBase a)
		{
			// Any other StyleBase type is never equal; strict mode requires the flags to match.
			return a is PatternFillStyle && IsEqualTo((PatternFillStyle)a, true);
		}

		/// <param name="a">用于比较的实例。</param>
		/// <param name="b">是否忽略属性的有无。</param>
		/// <inheritdoc />
		public override bool Equals(StyleBase a, bool b)
		{
			return a is PatternFillStyle && IsEqualTo((PatternFillStyle)a, b);
		}

		/// <summary>
		/// Equals方法。
		/// </summary>
		/// <param name="a">用于比较的实例。</param>
		/// <param name="b">是否忽略属性的有无。</param>
		/// <returns>是否相等。</returns>
		public bool IsEqualTo(PatternFillStyle a, bool b)
		{
			if (this == a)
			{
				return true;
			}
			if (b && a.Flags != Flags)
			{
				return false;
			}


			// b is passed through to both colour comparisons.
			return PatternType == a.PatternType && IsSet == a.IsSet && Foreground.EqualsExact(a.Foreground, b) && Background.EqualsExact(a.Background, b);
		}

		/// <summary>
		/// 取副本。
		/// </summary>
		/// <returns>副本。</returns>
		public override StyleBase Clone()
		{
			// Both colours are assigned as they are, together with Flags and IsSet.
			PatternFillStyle FillInfo = new PatternFillStyle
			{
				Flags = Flags,

				PatternType = PatternType,

				Foreground = Foreground,

				Background = Background,

				IsSet = IsSet
			};

			return FillInfo;
		}

		public override void Merge(StyleBase a, bool b = true)
		{
			PatternFillStyle q = a as PatternFillStyle;
			if (q != null)
			{
				MergeChanges(q, b);
			}
		}

		/// <summary>
		/// 赋值另一实例。
		/// </summary>
		/// <param name="a">被赋值的实例。</param>
		/// <param name="b">是否增量赋值。</param>
		public void MergeChanges(PatternFillStyle a, bool b = true)
		{
			// A source with no flagged parts changes nothing.
			if (a.Flags == FillParts.None)
			{
				return;
			}

			if (b)
			{
				OverwriteFrom(a);
				return;
			}
			FillUnsetFrom(a);
		}

		/// <summary>
		/// 增量赋值，只复制和覆盖属性不一致的值域。
		/// </summary>
		/// <param name="a">值源。</param>
		private void OverwriteFrom(PatternFillStyle a)
		{
			// Only parts flagged in a are taken, colours are merged in overwrite mode, and Flags
			// then becomes the union of both masks.
			if ((a.Flags & FillParts.PatterType) == FillParts.PatterType)
			{
				PatternType = a.PatternType;
			}
			if ((a.Flags & FillParts.Foreground) == FillParts.Foreground)
			{
				Foreground.Merge(a.Foreground, true);
			}
			if ((a.Flags & FillParts.Background) == FillParts.Background)
			{
				Background.Merge(a.Background, true);
			}

			Flags |= a.Flags;
		}

		/// <summary>
		/// 增量赋值，只复制和覆盖本值域没指定赋值的值域。保留值域优先。
		/// </summary>
		/// <param name="a">值源。</param>
		private void FillUnsetFrom(PatternFillStyle a)
		{
			// The pattern type is filled only when unflagged here, while both colours are always
			// merged in fill mode.
			if ((Flags & FillParts.PatterType) != FillParts.PatterType)
			{
				PatternType = a.PatternType;
			}
			Foreground.Merge(a.Foreground, false);
			Background.Merge(a.Background, false);

			Flags |= a.Flags;
		}

		/// <summary>
		/// A style that is not a pattern fill clears every flag in subsume mode and leaves
		/// everything unchanged in intersect mode.
		/// </summary>
		public override bool Compare(StyleBase a, bool b)
		{
			bool c = false;
			PatternFillStyle c2 = a as PatternFillStyle;
			if (c2 != null)
			{
				c |= CompareCore(c2, b);
			}
			else if (b)
			{
				Flags = FillParts.None;
				c |= true;
			}
			return c;
		}

		private bool CompareCore(PatternFillStyle a, bool b)
		{
			bool c = false;
			// The comparison runs only while this instance flags its pattern type.
			if ((Flags & FillParts.PatterType) == FillParts.PatterType)
			{
				bool e = ((a.Flags & FillParts.PatterType) != FillParts.PatterType) || (PatternType != a.PatternType);
				if (b)
				{
					// In subsume mode a pattern type that differs or is missing on a clears every
					// part.
					if (e)
					{
						Flags = FillParts.None;
						c = true;
					}
					else
					{
						if ((Flags & FillParts.Foreground) == FillParts.Foreground)
						{
							// A colour bit is dropped when a lacks that colour, or when Subsumes
							// leaves the colour with no parts. c takes Subsumes' result by
							// assignment.
							bool e2 = ((a.Flags & FillParts.Foreground) != FillParts.Foreground);
							if (!e2)
							{
								c = Foreground.Subsumes(a.Foreground);
								e2 |= (Foreground.Flags == ColorParts.None);
							}
							if (e2)
							{
								Flags &= (FillParts)(~FillParts.Foreground);
								c = true;
							}
						}
						if ((Flags & FillParts.Background) == FillParts.Background)
						{
							bool e2 = ((a.Flags & FillParts.Background) != FillParts.Background);
							if (!e2)
							{
								c = Background.Subsumes(a.Background);
								e2 |= (Background.Flags == ColorParts.None);
							}
							if (e2)
							{
								Flags &= (FillParts)(~FillParts.Background);
								c = true;
							}
						}
					}
				}
				else if (!e)
				{
					// In intersect mode with matching types, a colour bit is dropped only when a
					// has that colour and Intersects leaves it with no parts.
					if (PatternType != FillPattern.None)
					{
						if ((Flags & FillParts.Foreground) == FillParts.Foreground)
						{
							bool e2 = ((a.Flags & FillParts.Foreground) != FillParts.Foreground);
							if (!e2)
							{
								c = Foreground.Intersects(a.Foreground);
								e2 |= (Foreground.Flags != ColorParts.None);
							}
							if (!e2)
							{
								Flags &= (FillParts)(~FillParts.Foreground);
								c = true;
							}
						}
						if ((Flags & FillParts.Background) == FillParts.Background)
						{
							bool e2 = ((a.Flags & FillParts.Background) != FillParts.Background);
							if (!e2)
							{
								c = Background.Intersects(a.Background);
								e2 |= ((Background.Flags != ColorParts.None));
							}
							if (!e2)
							{
								Flags &= (FillParts)(~FillParts.Background);
								c = true;
							}
						}
					}
					else
					{
						// When both pattern types are None, the colours are not compared. Flags
						// shrinks to PatterType, which the next step turns into None with a result
						// of true.
						Flags = FillParts.PatterType;
					}
					// With only the type bit left, the whole fill is cleared.
					if (Flags == FillParts.PatterType)
					{
						Flags = FillParts.None;
						c = true;
					}
				}
			}
			return c;
		}

		public override void ApplyDefaults()
		{
			// The pattern type is always flagged, even at its default, unlike the two colours.
			Flags = FillParts.PatterType;
			Foreground.ApplyDefaults();
			if (Foreground.Flags != ColorParts.None)
			{
				Flags |= FillParts.Foreground;
			}
			Background.ApplyDefaults();
			if (Background.Flags != ColorParts.None)
			{
				Flags |= FillParts.Background;
			}
		}

		public override void ResetDefaults()
		{
			// Each colour is reset, and its bit is then set or cleared to mirror the colour's own
			// flags.
			Foreground.ResetDefaults();
			if (Foreground.Flags == ColorParts.None)
			{
				Flags &= (FillParts)(~FillParts.Foreground);
			}
			else
			{
				Flags |= FillParts.Foreground;
			}
			Background.ResetDefaults();
			if (Background.Flags == ColorParts.None)
			{
				Flags &= (FillParts)(~FillParts.Background);
			}
			else
			{
				Flags |= FillParts.Background;
			}
		}

		public override void ClearFeatures()
		{
			Foreground.ClearFeatures();
			Background.ClearFeatures();

			Flags = FillParts.None;
		}

		public override void SetAllFeatures()
		{
			Foreground.SetAllFeatures();
			Background.SetAllFeatures();

			Flags = FillParts.All;
		}

		public override bool HasAllFeatures()
		{
			// All three conditions must hold: this mask is All and both colours report all of
			// their features.
			if (Flags != FillParts.All)
			{
				return false;
			}
			if (!Foreground.HasAllFeatures())
			{
				return false;
			}
			if (!Background.HasAllFeatures())
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// 内核对象的形态，置换前景色彩与背景色彩。
		/// </summary>
		public void SwapColors()
		{
			// Only solid fills swap; any other pattern leaves both colours where they are.
			if (PatternType == FillPattern.Solid)
			{
				ExcelColor a = this.Background;
				this.Background = this.Foreground;
				this.Foreground = a;
			}
		}

		/// <summary>
		/// 是否已设置属性。
		/// </summary>
		public override bool IsEmpty => Flags != FillParts.None;

		/// <summary>
		/// 内部属性。
		/// </summary>
		public FillParts Flags;

		/// <summary>
		/// 内部已过期接口。
		/// </summary>
		public ExcelColor Foreground;

		/// <summary>
		/// 内部已过期接口。
		/// </summary>
		public ExcelColor Background;

		/// <summary>
		/// 内部已过期接口。
		/// </summary>
		public FillPattern PatternType;
	}
}
