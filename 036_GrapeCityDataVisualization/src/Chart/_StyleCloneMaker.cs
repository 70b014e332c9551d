/*
 * Copies and compares IStyle values property by property, each through one shared static instance.
 * The clone maker builds a new _Style from another style, and the comparer checks the same
 * properties in turn, returning false at the first difference.
 */
using System.Collections.Generic;
using System.Text.Json;

namespace GrapeCity.DataVisualization.Chart
{
	#region CloneMaker

	public class _StyleCloneMaker: ICloneMaker<IStyle>
	{
		public static readonly _StyleCloneMaker _styleCloneMaker = new _StyleCloneMaker();

		public IStyle _cloneOf(IStyle other)
		{
			// Reference values are assigned, not copied, so the clone shares its fill and stroke
			// color objects with the source. A null source throws when its first property is read.
			return new _Style()
			{
				fillOpacity = other.fillOpacity,
				fill = other.fill,

				strokeOpacity = other.strokeOpacity,
				stroke = other.stroke,
				strokeWidth = other.strokeWidth,
				strokeDasharray = other.strokeDasharray,
				scalingStroke = other.scalingStroke,

				fontFamily = other.fontFamily,
				fontSize = other.fontSize,
				fontWeight = other.fontWeight,
				fontStyle = other.fontStyle,

				textOpacity = other.textOpacity,
				textFill = other.textFill,
				textOverline = other.textOverline,
				textLineThrough = other.textLineThrough,
				textUnderline = other.textUnderline,
				textWritingMode = other.textWritingMode
			};
		}
	}

	#endregion

	#region EqualityComparer

	public class _StyleEqualityComparer: IEqualityComparer<IStyle>
	{
		public static readonly _StyleEqualityComparer _styleEqualityComparer = new _StyleEqualityComparer();

		public bool _equalsWith(IStyle a, IStyle b)
		{
			// Two nulls count as equal, and exactly one null counts as unequal, so the property
			// reads below never touch null.
			if (a == null && b == null)
				return true;

			if (a == null || b == null)
				return false;

			if (object.ReferenceEquals(a, b))
				return true;

			// Nullable values use lifted operators: null equals null, but null never equals a set
			// value.
			if (a.fillOpacity != b.fillOpacity)
				return false;
			// Colors go through the color comparer, so distinct color objects can still match.
			if (!_ColorEqualityComparer._colorEqualityComparer._equalsWith(a.fill, b.fill))
				return false;

			if (a.strokeOpacity != b.strokeOpacity)
				return false;
			if (!_ColorEqualityComparer._colorEqualityComparer._equalsWith(a.stroke, b.stroke))
				return false;
			if (a.strokeWidth != b.strokeWidth)
				return false;
			if (a.strokeDasharray != b.strokeDasharray)
				return false;
			if (a.scalingStroke != b.scalingStroke)
				return false;

			if (a.fontFamily != b.fontFamily)
				return false;
			if (a.fontSize != b.fontSize)
				return false;
			if (a.fontWeight != b.fontWeight)
				return false;
			if (a.fontStyle != b.fontStyle)
				return false;

			if (a.textOpacity != b.textOpacity)
				return false;
			if (a.textFill != b.textFill)
				return false;
			if (a.textOverline != b.textOverline)
				return false;
			if (a.textLineThrough != b.textLineThrough)
				return false;
			if (a.textUnderline != b.textUnderline)
				return false;
			if (a.textWritingMode != b.textWritingMode)
				return false;

			return true;
		}
	}

	#endregion
}
