/*
 * Represents one gradient stop, made of a position and an ExcelColor, with a ColorScaleParts
 * bitmask marking which of the two is set. FromPosition builds the stops GradientFillStyle uses as
 * defaults. Duplicate copies a stop, and MergeChanges combines two stops according to their flags.
 */
using System;

namespace GrapeCity.Documents.Excel
{
	/// <summary>
	///  色彩阶段信息。
	/// </summary>
	internal class GradientStop5
	{
		/// <summary>
		///  内部已过期接口。
		/// </summary>
		public double Position = -1;

		/// <summary>
		/// 内部已过期接口。
		/// </summary>
		public ExcelColor Color;

		/// <summary>
		/// 是否已设置属性。
		/// </summary>
		public ColorScaleParts Flags;

		/// <summary>
		/// Only Position and Color are hashed; Flags is left out.
		/// </summary>
		public override int GetHashCode()
		{
			var i = 17;

			i = 31 * i + Position.GetHashCode();
			i = 31 * i + Color.GetHashCode();
			return i;
		}

		/// <summary>
		/// 判断是否与目标实例相等。
		/// </summary>
		/// <param name="a">目标实例。</param>
		/// <returns>是否相等。</returns>
		public bool IsEqualTo(GradientStop5 a)
		{
			return IsEqualTo(a, true);
		}

		public bool IsEqualTo(GradientStop5 a, bool b)
		{
			if (this == a)
			{
				return true;
			}
			// In strict mode the flags must match before the position and colour are compared.
			if (b && a.Flags != Flags)
			{
				return false;
			}
			return (Position == a.Position) && Color.EqualsExact(a.Color, b);
		}

		/// <summary>
		/// 取副本。
		/// </summary>
		/// <returns>副本。</returns>
		public GradientStop5 Duplicate()
		{
			// The position is copied directly and the colour is taken through Color.Clone().
			return new GradientStop5
			{
				Position = Position,

				Color = Color.Clone()
			};
		}

		public static GradientStop5 FromPosition(double a)
		{
			// Position 1.0 gets theme colour value 4, and any other position gets theme value 0.
			// Example: FromPosition(0.5) gets value 0. The returned stop's Flags is left at its
			// default.
			if (a == 1.0)
			{
				ExcelColor b = new ExcelColor
				{
					Kind = ColorKind.Theme,

					Value = 4
				};
				GradientStop5 a2 = new GradientStop5
				{
					Position = a,
					Color = b
				};
				return a2;
			}

			ExcelColor b2 = new ExcelColor
			{
				Kind = ColorKind.Theme,

				Value = 0
			};
			GradientStop5 a3 = new GradientStop5
			{
				Position = a,
				Color = b2
			};

			return a3;
		}

		public void UpdateColorFlag()
		{
			// Sets or clears the Color bit to mirror whether the colour has any parts set.
			if (Color.Flags == ColorParts.None)
			{
				Flags &= (ColorScaleParts)(~ColorScaleParts.Color);
			}
			else
			{
				Flags |= ColorScaleParts.Color;
			}
		}

		public void MergeChanges(GradientStop5 a, bool b = true)
		{
			if (a.Flags == ColorScaleParts.None)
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

		private void OverwriteFrom(GradientStop5 a)
		{
			// Only the parts a has flagged are taken, and the colour is merged rather than
			// assigned.
			if ((a.Flags & ColorScaleParts.Color) == ColorScaleParts.Color)
			{
				Color.Merge(a.Color, true);
			}
			if ((a.Flags & ColorScaleParts.Position) == ColorScaleParts.Position)
			{
				Position = a.Position;
			}
		}

		private void FillUnsetFrom(GradientStop5 a)
		{
			// Only the parts this stop has not flagged are filled from a.
			if ((Flags & ColorScaleParts.Color) != ColorScaleParts.Color)
			{
				Color.Merge(a.Color, false);
			}
			if ((Flags & ColorScaleParts.Position) != ColorScaleParts.Position)
			{
				Position = a.Position;
			}
		}
	}
}
