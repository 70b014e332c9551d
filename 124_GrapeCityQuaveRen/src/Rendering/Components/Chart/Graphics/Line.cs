using System;
using System.CodeDom.Compiler;
using System.Drawing;
using System.Globalization;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics
{
	/// <summary>
	/// Stroke attributes for chart lines; Clone is shallow, which copies every field here because
	/// they are all value types.
	/// </summary>
	internal sealed class Line
	{
		private LineStyle lineStyle;
		private Color color;
		private float weight;
		private bool isCentered;

		public object Clone()
		{
			return MemberwiseClone();
		}

		/// <summary>
		/// Weight must lie in [0, 400]; a weight of 0 is allowed and makes the line count as
		/// transparent.
		/// </summary>
		const float MIN_WEIGHT_VALUE = 0;
		const float MAX_WEIGHT_VALUE = 400;

		/// <summary>
		/// Default line: black, weight 20, solid, centered.
		/// </summary>
		public Line() : this(Color.Black, 20, LineStyle.Solid){}

		public Line(Color color) : this(color, 20, LineStyle.Solid){}

		public Line(Color color, float weight) : this(color, weight, LineStyle.Solid){}

		public Line(Color color, LineStyle style) : this(color, 20, style){}

		public Line(Color color, float weight, LineStyle style) : this(color, weight, style, true){}

		public Line(Color color, float weight, LineStyle style, bool isCentered)
		{
			// Goes through the property setters, so an out-of-range weight or undefined style
			// throws here too.
			Color = color;
			Weight = weight;
			Style = style;
			this.isCentered = isCentered;
		}

		public bool IsTransparent
		{
			get
			{
				// A line counts as invisible when it has no style, no weight, or a fully
				// transparent color.
				return this.Style == LineStyle.None || this.Weight <= 0 || this.Color == Color.Transparent;
			}
		}

		public Color Color
		{
			get	{ return color; }

			set
			{
				// An empty color is ignored and the previous color stays; in the constructor this
				// leaves the field at its default.
				if ( value.IsEmpty || value.ToString().Length==0 )
				{
					return;
				}

				if( color != value )
				{
					color = value;
				}
			}
		}

		public float Weight
		{
			get{ return weight; }

			set
			{
				if( value < MIN_WEIGHT_VALUE ||
					value > MAX_WEIGHT_VALUE )
				{
					// Rejects values outside the range instead of clamping them, for example 401
					// throws.
					throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, "'{0}' is not a valid value for '{1}'. '{1}' must be greater than or equal to {2} and less than or equal to {3}.",
						value, "Weight", MIN_WEIGHT_VALUE, MAX_WEIGHT_VALUE), "Weight");
				}
				if( weight != value )
				{
					weight = value;
				}
			}
		}

		public LineStyle Style
		{
			get{ return lineStyle; }

			set
			{
				// Blocks casts of undefined integers to LineStyle.
				if( !Enum.IsDefined( typeof(LineStyle), value ) )
				{
					throw new ArgumentException( "Invalid Style enum value" );
				}

				lineStyle = value;
			}
		}

		public bool IsCentered
		{
			get { return isCentered; }
			set { isCentered = value;}
		}


		/// <summary>
		/// Determines whether the specified <see cref="System.Object" /> is equal to this instance.
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
		/// </returns>
		/// <param name="obj">The object to compare with the current object. </param>
		public override bool Equals(object obj)
		{
			// IsCentered is not compared, so two lines that differ only there are equal;
			// GetHashCode follows the same rule.
			if ( obj is Line )
			{
				Line temp = (Line) obj;

				if ( Color.Equals( temp.Color ) )
				{
					if ( Weight.Equals( temp.Weight ) )
					{
						return Style.Equals( temp.Style );
					}
				}

				return false;
			}

			// Any other type falls back to reference equality, which is always false here.
			return base.Equals( obj );
		}

		/// <summary>
		/// Serves as a hash function for a particular type, suitable for use in hashing algorithms and data structures like a hash table.
		/// </summary>
		/// <returns>
		/// A hash code for the current <see cref="T:System.Object" />.
		/// </returns>
		public override int GetHashCode()
		{
			// XOR of the same three fields that Equals compares, so equal lines hash equally.
			return  Color.GetHashCode()^
					Weight.GetHashCode() ^
					Style.GetHashCode();
		}
	}
}
