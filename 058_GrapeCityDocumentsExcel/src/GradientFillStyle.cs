/*
 * Describes a gradient fill made of a fill type, a degree, four edge values and an ordered list of
 * colour stops, with a GradientParts bitmask recording which parts are set. Merge copies parts
 * from another gradient guided by the flags. Compare prunes this instance's flags against another
 * style, keyed on the fill type. ApplyDefaults derives the flags from non-default values, and
 * Clone builds a copy with its own list of stops. A new instance starts with stops at positions 0
 * and 1 and a linear fill type, the same values ApplyDefaults compares against.
 */
using System;

namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// 渐变Fill信息。
	/// </summary>
	internal class GradientFillStyle : StyleBase
	{
		/// <summary>
		///  获取或设置ins:degree属性值。立体角度。
		/// </summary>
		public double Degree { get; set; }

		/// <summary>
		/// 获取或设置ins:left属性值。填充区域百分比。
		/// </summary>
		public double Left { get; set; }

		/// <summary>
		/// 获取或设置ins:right属性值。填充区域百分比。
		/// </summary>
		public double Right { get; set; }

		/// <summary>
		/// 获取或设置ins:top属性值。填充区域百分比。
		/// </summary>
		public double Top { get; set; }

		/// <summary>
		/// 获取或设置ins:bottom属性值。填充区域百分比。
		/// </summary>
		public double Bottom { get; set; }

		/// <summary>
		///  内部已过期接口。
		/// </summary>
		public System.Collections.Generic.List<GradientStop5> Stops { get; set; }

		/// <summary>
		///  获取或设置ins:type属性值。变化类型。
		/// </summary>
		public GradientFillType FillType { get; set; }

		/// <summary>
		/// 获取与该对象关联的<see cref="GradientFillStyle"/>。
		/// </summary>
		/// <returns><see cref="GradientFillStyle"/>。</returns>
		public override StyleBase Clone()
		{
			// Each stop is rebuilt through Duplicate, so the copy gets its own list and its own
			// stop objects. When Stops is null, the copy keeps the two default stops its
			// constructor created.
			GradientFillStyle c = new GradientFillStyle();
			c.FillType = FillType;
			c.Degree = Degree;
			c.Left = this.Left;
			c.Right = Right;
			c.Top = Top;
			c.Bottom = Bottom;
			if (Stops != null)
			{
				c.Stops = new System.Collections.Generic.List<GradientStop5>();
				for (int i = 0; i < Stops.Count; i++)
				{
					c.Stops.Add(Stops[i].Duplicate());
				}
			}
			c.Flags = Flags;
			c.IsSet = IsSet;
			return c;
		}

		/// <summary>
		/// Stops are hashed in list order, so the same stops in another order generally hash
		/// differently. Flags is not included. Stops must be non-null here.
		/// </summary>
		public override int GetHashCode()
		{
			var i = 17;

			for (int index = 0; index < Stops.Count; index++)
			{
				i = 31 * i + Stops[index].GetHashCode();
			}

			i = 31 * i + Degree.GetHashCode();
			i = 31 * i + Left.GetHashCode();
			i = 31 * i + Right.GetHashCode();
			i = 31 * i + Top.GetHashCode();
			i = 31 * i + Bottom.GetHashCode();
			i = 31 * i + (int)FillType;
			i = 31 * i + (IsSet ? 1 : 0);
			return i;
		}

		/// <inheritdoc />
		public override bool Equals(StyleBase a)
		{
			// Strict mode: the two instances' flags must match.
			return Equals(a, true);
		}

		/// <inheritdoc />
		public override bool Equals(StyleBase a, bool b)
		{
			// A null argument or any other StyleBase type is never equal.
			GradientFillStyle u = a as GradientFillStyle;

			return u != null && IsEqualTo(u, b);
		}

		/// <summary>
		/// 判断是否与目标实例相等。
		/// </summary>
		/// <param name="a">目标实例。</param>
		/// <returns>是否相等。</returns>
		public bool IsEqualTo(GradientFillStyle a)
		{
			return IsEqualTo(a, true);
		}

		public bool IsEqualTo(GradientFillStyle a, bool b)
		{
			// Both Stops lists must be non-null. They are compared by count and then pair by pair
			// in order, and each pair of stops is always compared in strict mode, whatever b is.
			if (this == a)
			{
				return true;
			}
			if (b && a.Flags != Flags)
			{
				return false;
			}

			if (Stops.Count != a.Stops.Count)
			{
				return false;
			}
			for (int i = 0; i < Stops.Count; i++)
			{
				if (!Stops[i].IsEqualTo(a.Stops[i]))
				{
					return false;
				}
			}
			return (Degree == a.Degree) && (Left == a.Left) && (Right == a.Right) && (Top == a.Top) && (Bottom == a.Bottom) && (FillType == a.FillType) && (IsSet == a.IsSet);
		}

		public override void Merge(StyleBase a, bool b = true)
		{
			// A source that is not a gradient fill is ignored.
			GradientFillStyle p1 = a as GradientFillStyle;
			if (p1 != null)
			{
				MergeChanges(p1, b);
			}
		}

		public void MergeChanges(GradientFillStyle a, bool b = true)
		{
			// A source with no flagged parts changes nothing.
			if (a.Flags == GradientParts.None)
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
		private void OverwriteFrom(GradientFillStyle a)
		{
			// Only the parts flagged in a are copied, after which Flags becomes the union of both
			// masks.
			if ((a.Flags & GradientParts.Degree) == GradientParts.Degree)
			{
				this.Degree = a.Degree;
			}
			if ((a.Flags & GradientParts.Left) == GradientParts.Left)
			{
				this.Left = a.Left;
			}
			if ((a.Flags & GradientParts.Right) == GradientParts.Right)
			{
				this.Right = a.Right;
			}
			if ((a.Flags & GradientParts.Top) == GradientParts.Top)
			{
				this.Top = a.Top;
			}
			if ((a.Flags & GradientParts.Bottom) == GradientParts.Bottom)
			{
				this.Bottom = a.Bottom;
			}
			if ((a.Flags & GradientParts.FillType) == GradientParts.FillType)
			{
				this.FillType = a.FillType;
			}
			if ((a.Flags & GradientParts.Stops) == GradientParts.Stops)
			{
				// The list is assigned by reference, so both instances then hold the same List,
				// and later edits through either one show in both.
				this.Stops = a.Stops;
			}

			Flags |= a.Flags;
		}

		/// <summary>
		/// 增量赋值，只复制和覆盖本值域没指定赋值的值域。保留值域优先。
		/// </summary>
		/// <param name="a">值源。</param>
		private void FillUnsetFrom(GradientFillStyle a)
		{
			// Parts this instance has not flagged take a's values whether or not a flagged them.
			if ((Flags & GradientParts.Degree) != GradientParts.Degree)
			{
				this.Degree = a.Degree;
			}
			if ((Flags & GradientParts.Left) != GradientParts.Left)
			{
				this.Left = a.Left;
			}
			if ((Flags & GradientParts.Right) != GradientParts.Right)
			{
				this.Right = a.Right;
			}
			if ((Flags & GradientParts.Top) != GradientParts.Top)
			{
				this.Top = a.Top;
			}
			if ((Flags & GradientParts.Bottom) != GradientParts.Bottom)
			{
				this.Bottom = a.Bottom;
			}
			if ((Flags & GradientParts.FillType) != GradientParts.FillType)
			{
				this.FillType = a.FillType;
			}
			if ((Flags & GradientParts.Stops) != GradientParts.Stops)
			{
				// As in OverwriteFrom, the stop list is shared rather than copied.
				this.Stops = a.Stops;
			}

			Flags |= a.Flags;
		}

		/// <summary>
		/// For a style that is not a gradient fill: in subsume mode every flag is cleared and true
		/// is returned, and in intersect mode nothing changes and false is returned.
		/// </summary>
		public override bool Compare(StyleBase a, bool b)
		{
			bool c = false;
			GradientFillStyle u = a as GradientFillStyle;
			if (u != null)
			{
				c = CompareCore(u, b);
			}
			else if (b)
			{
				Flags = GradientParts.None;
				c = true;
			}
			return c;
		}

		/// <summary>
		/// The whole comparison is keyed on the FillType bit. Without it nothing changes and false
		/// is returned.
		/// </summary>
		private bool CompareCore(GradientFillStyle a, bool b)
		{
			bool c = false;
			if ((Flags & GradientParts.FillType) == GradientParts.FillType)
			{
				bool f = ((a.Flags & GradientParts.FillType) != GradientParts.FillType) || (FillType != a.FillType);
				if (b)
				{
					// In subsume mode a differing fill type, or a missing one on a, clears every
					// part at once.
					if (f)
					{
						Flags = GradientParts.None;
						c = true;
					}
					else
					{
						// With matching fill types, each flagged part is dropped when a lacks it
						// or holds a different value.
						if ((Flags & GradientParts.Bottom) == GradientParts.Bottom)
						{
							if (((a.Flags & GradientParts.Bottom) != GradientParts.Bottom) || (Bottom != a.Bottom))
							{
								Flags &= (GradientParts)(~GradientParts.Bottom);
								c = true;
							}
						}
						if ((Flags & GradientParts.Degree) == GradientParts.Degree)
						{
							if (((a.Flags & GradientParts.Degree) != GradientParts.Degree) || (this.Degree != a.Degree))
							{
								Flags &= (GradientParts)(~GradientParts.Degree);
								c = true;
							}
						}
						if ((Flags & GradientParts.Left) == GradientParts.Left)
						{
							if (((a.Flags & GradientParts.Left) != GradientParts.Left) || (this.Left != a.Left))
							{
								Flags &= (GradientParts)(~GradientParts.Left);
								c = true;
							}
						}
						if ((Flags & GradientParts.Right) == GradientParts.Right)
						{
							if (((a.Flags & GradientParts.Right) != GradientParts.Right) || (Right != a.Right))
							{
								Flags &= (GradientParts)(~GradientParts.Right);
								c = true;
							}
						}
						if ((Flags & GradientParts.Top) == GradientParts.Top)
						{
							if (((a.Flags & GradientParts.Top) != GradientParts.Top) || (Top != a.Top))
							{
								Flags &= (GradientParts)(~GradientParts.Top);
								c = true;
							}
						}
						if ((Flags & GradientParts.Stops) == GradientParts.Stops)
						{
							// The stops count as different when a lacks the Stops bit, when
							// exactly one list is null, when the counts differ, or when any pair
							// in order is unequal. Two null lists count as equal.
							bool f2 = false;
							if ((a.Flags & GradientParts.Stops) != GradientParts.Stops)
							{
								f2 = true;
							}
							else if (Stops == null)
							{
								if (a.Stops != null)
								{
									f2 = true;
								}
							}
							else if (a.Stops == null)
							{
								f2 = true;
							}
							else if (Stops.Count != a.Stops.Count)
							{
								f2 = true;
							}
							else
							{
								for (int i = 0; i < Stops.Count; i++)
								{
									GradientStop5 p = Stops[i];
									GradientStop5 p2 = a.Stops[i];
									if (!p.IsEqualTo(p2))
									{
										f2 = true;
										break;
									}
								}
							}
							if (f2)
							{
								Flags &= (GradientParts)(~GradientParts.Stops);
								c = true;
							}
						}
					}
				}
				else if (!f)
				{
					// In intersect mode with matching fill types, each flagged part that a also
					// flags with an equal value is dropped. The FillType bit itself is kept at
					// this stage.
					if ((Flags & GradientParts.Bottom) == GradientParts.Bottom)
					{
						if (((a.Flags & GradientParts.Bottom) == GradientParts.Bottom) && (Bottom == a.Bottom))
						{
							Flags &= (GradientParts)(~GradientParts.Bottom);
							c = true;
						}
					}
					if ((Flags & GradientParts.Degree) == GradientParts.Degree)
					{
						if (((a.Flags & GradientParts.Degree) == GradientParts.Degree) && (this.Degree == a.Degree))
						{
							Flags &= (GradientParts)(~GradientParts.Degree);
							c = true;
						}
					}
					if ((Flags & GradientParts.Left) == GradientParts.Left)
					{
						if (((a.Flags & GradientParts.Left) == GradientParts.Left) && (this.Left == a.Left))
						{
							Flags &= (GradientParts)(~GradientParts.Left);
							c = true;
						}
					}
					if ((Flags & GradientParts.Right) == GradientParts.Right)
					{
						if (((a.Flags & GradientParts.Right) == GradientParts.Right) && (Right == a.Right))
						{
							Flags &= (GradientParts)(~GradientParts.Right);
							c = true;
						}
					}
					if ((Flags & GradientParts.Top) == GradientParts.Top)
					{
						if (((a.Flags & GradientParts.Top) == GradientParts.Top) && (Top == a.Top))
						{
							Flags &= (GradientParts)(~GradientParts.Top);
							c = true;
						}
					}
					if ((Flags & GradientParts.Stops) == GradientParts.Stops)
					{
						bool f3 = false;
						if ((a.Flags & GradientParts.Stops) != GradientParts.Stops)
						{
							f3 = true;
						}
						else if (Stops == null)
						{
							if (a.Stops != null)
							{
								f3 = true;
							}
						}
						else if (a.Stops == null)
						{
							f3 = true;
						}
						else if (Stops.Count != a.Stops.Count)
						{
							f3 = true;
						}
						else
						{
							for (int j = 0; j < Stops.Count; j++)
							{
								GradientStop5 p3 = Stops[j];
								GradientStop5 p4 = a.Stops[j];
								if (!p3.IsEqualTo(p4))
								{
									f3 = true;
									break;
								}
							}
						}
						// This reuses the same stop test as subsume mode, but clears the bit when
						// the lists match.
						if (!f3)
						{
							Flags &= (GradientParts)(~GradientParts.Stops);
							c = true;
						}
					}
					// If only FillType is left, the type bit is cleared too. Example: this
					// instance flags FillType|Degree and a has the same values for both. Degree is
					// cleared, FillType is then alone, Flags becomes None and true is returned.
					if (Flags == GradientParts.FillType)
					{
						Flags = GradientParts.None;
						c = true;
					}
				}
			}
			return c;
		}

		/// <summary>
		/// Earlier flags are discarded. Each edge value and Degree is flagged when it is nonzero,
		/// and FillType is flagged when it is not Linear. Example: Degree 90 with everything else
		/// at default gives just Degree.
		/// </summary>
		public override void ApplyDefaults()
		{
			Flags = GradientParts.None;

			if (Degree != 0)
			{
				Flags |= GradientParts.Degree;
			}
			if (Left != 0)
			{
				Flags |= GradientParts.Left;
			}
			if (Right != 0)
			{
				Flags |= GradientParts.Right;
			}
			if (Top != 0)
			{
				Flags |= GradientParts.Top;
			}
			if (Bottom != 0)
			{
				Flags |= GradientParts.Bottom;
			}
			if (FillType != GradientFillType.Linear)
			{
				Flags |= GradientParts.FillType;
			}

			// Stops is marked set when the list differs from the two default stops; Stops must be
			// non-null.
			if (Stops.Count != 2 || !Stops[0].IsEqualTo(GradientStop5.FromPosition(0.0)) || !Stops[1].IsEqualTo(GradientStop5.FromPosition(1.0)))
			{
				Flags |= GradientParts.Stops;
			}
		}

		public override void ResetDefaults()
		{
		}

		public override void ClearFeatures()
		{
			Flags = GradientParts.None;
		}

		public override void SetAllFeatures()
		{
			Flags = GradientParts.All;
		}

		/// <summary>
		/// Only this instance's mask is checked; the flags of the stops and their colours are not
		/// consulted.
		/// </summary>
		public override bool HasAllFeatures()
		{
			return Flags == GradientParts.All;
		}

		public GradientFillStyle()
		{
			// The defaults are two stops from FromPosition(0.0) and FromPosition(1.0) with a
			// linear type, the values ApplyDefaults treats as not set.
			Stops = new System.Collections.Generic.List<GradientStop5>();

			{
				Stops.Add(GradientStop5.FromPosition(0.0));
				Stops.Add(GradientStop5.FromPosition(1.0));
			}

			FillType = GradientFillType.Linear;
		}

		/// <summary>
		/// 是否已设置属性。
		/// </summary>
		public override bool IsEmpty => Flags != GradientParts.None;

		/// <summary>
		/// 内部属性。
		/// </summary>
		public GradientParts Flags;
	}
}
