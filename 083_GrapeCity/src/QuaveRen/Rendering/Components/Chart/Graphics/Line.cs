/*
 * Describes a line's color, weight, dash style and centering. It checks weight against a range and
 * style against the enum. Equals and GetHashCode compare color, weight and style.
 */
using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics
{
	/// <summary>
	/// Describes style of separator between objects.
	/// </summary>
	internal sealed class Line
	{
		/// <summary>
		/// The Weight setter rejects weights outside 0 to 400 inclusive.
		/// </summary>
		private const float MIN_WEIGHT_VALUE = 0f;
		private const float MAX_WEIGHT_VALUE = 400f;

		private LineStyle lineStyle;
		private Color color;
		private float weight;
		private bool isCentered;

		/// <summary>
		/// Shallow copy; every field is a value type, so the copy is independent of the original.
		/// </summary>
		public object Clone()
		{
			return this.MemberwiseClone();
		}

		#region Constructors

		/// <summary>
		/// Defaults are black, weight 1, solid and centered. Every shorter constructor ends in the
		/// four-argument one.
		/// </summary>
		public Line() : this(Color.Black, 1.0f, LineStyle.Solid)
		{
		}

		public Line(Color color) : this(color, 1.0f, LineStyle.Solid)
		{
		}

		public Line(Color color, float weight) : this(color, weight, LineStyle.Solid)
		{
		}

		public Line(Color color, LineStyle style) : this(color, 1.0f, style)
		{
		}

		public Line(Color color, float weight, LineStyle style) : this(color, weight, style, true)
		{
		}

		public Line(Color color, float weight, LineStyle style, bool isCentered)
		{
			// The setters run here, so a bad weight or an undefined style throws from the
			// constructor. An empty color leaves the field at default(Color).
			this.Color = color;
			this.Weight = weight;
			this.Style = style;
			this.isCentered = isCentered;
		}

		#endregion

		#region Contracts

		/// <summary>
		/// Determines if separator is transparent or equals <b>LineStyle.None</b>.
		/// </summary>
		public bool IsTransparent
		{
			// The setter allows weight 0, but it counts as transparent here, as do LineStyle.None
			// and an exact Color.Transparent.
			get { return Style == LineStyle.None || Weight <= 0 || Color == Color.Transparent; }
		}

		/// <summary>
		/// Gets separator color.
		/// </summary>
		public Color Color
		{
			get { return this.color; }
			// Empty colors are ignored, keeping the previous color.
			set { if (value.IsEmpty || 0 == value.ToString().Length) return; if (color != value) color = value; }
		}

		/// <summary>
		/// Gets separator weight.
		/// </summary>
		public float Weight
		{
			get { return this.weight; }
			set
			{
				// For example, 400 is accepted, while 400.5 or -1 throw ArgumentException naming
				// Weight.
				if (value < MIN_WEIGHT_VALUE || value > MAX_WEIGHT_VALUE)
				{
					throw new ArgumentException(
						string.Format(System.Globalization.CultureInfo.CurrentCulture, "'{0}' is not a valid value for '{1}'. '{1}' must be greater than or equal to {2} and less than or equal to {3}.",
							value, "Weight", MIN_WEIGHT_VALUE, MAX_WEIGHT_VALUE), "Weight");
				}
				if (weight != value) weight = value;
			}
		}

		/// <summary>
		/// Gets separator style.
		/// </summary>
		public LineStyle Style
		{
			get { return this.lineStyle; }
			set { if (!Enum.IsDefined(typeof(LineStyle), value)) throw new ArgumentException("Invalid Style enum value"); lineStyle = value; }
		}

		public bool IsCentered
		{
			get { return isCentered; }
			set { isCentered = value; }
		}

		#endregion

		#region Implementation

		public override bool Equals(object obj)
		{
			if (obj is Line l)
			{
				// IsCentered is not compared, so lines that differ only in centering are equal.
				return Color.Equals(l.Color) && Weight.Equals(l.Weight) && Style.Equals(l.Style);
			}
			else
				return base.Equals(obj);
		}

		public override int GetHashCode()
		{
			return Color.GetHashCode() ^ Weight.GetHashCode() ^ Style.GetHashCode();
		}

		#endregion
	}
}
