/*
 * Exposes the five border color expressions of a report Style (Default plus Left, Right, Top and
 * Bottom) as separate designer properties, each with a color converter and a color editor. Every
 * constructor first gets the values into a Style's BorderColor and then calls
 * CreateShadowProperties. That method copies them into private fields and registers one property
 * per field with the base class. Ordering and equality compare those five copied values, and the
 * hash code combines them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal sealed class BorderColorDesigner : ExpandableStyleDesigner, IBorderColor, IComparable
	{
		/// <summary>
		/// These five fields hold copies of Style.BorderColor taken by CreateShadowProperties,
		/// which only the constructors call, so later changes to Style.BorderColor do not show
		/// through the getters.
		/// </summary>
		private ExpressionInfo _default;
		private ExpressionInfo _left;
		private ExpressionInfo _right;
		private ExpressionInfo _top;
		private ExpressionInfo _bottom;

		public ExpressionInfo Default => _default;

		public ExpressionInfo Left => _left;

		public ExpressionInfo Right => _right;

		public ExpressionInfo Top => _top;

		public ExpressionInfo Bottom => _bottom;

		public BorderColorDesigner(Style style)
			: base(style)
		{
			CreateShadowProperties();
		}

		/// <summary>
		/// The value is written into the fresh Style before CreateShadowProperties runs, because
		/// that method reads Style.BorderColor; reversing the two steps would leave the fields
		/// null.
		/// </summary>
		public BorderColorDesigner(ExpressionInfo borderColorDefault)
			: base(new Style())
		{
			Style.BorderColor.Default = borderColorDefault;
			CreateShadowProperties();
		}

		public BorderColorDesigner(ExpressionInfo borderColorDefault, ExpressionInfo borderColorLeft, ExpressionInfo borderColorRight, ExpressionInfo borderColorTop, ExpressionInfo borderColorBottom)
			: base(new Style())
		{
			Style.BorderColor.Default = borderColorDefault;
			Style.BorderColor.Left = borderColorLeft;
			Style.BorderColor.Right = borderColorRight;
			Style.BorderColor.Top = borderColorTop;
			Style.BorderColor.Bottom = borderColorBottom;
			CreateShadowProperties();
		}

		/// <summary>
		/// Copies the five values out of the given source into a new Style through the
		/// five-argument constructor, so this designer does not share the source's Style.
		/// </summary>
		public BorderColorDesigner(IBorderColor borderColor)
			: this(borderColor.Default, borderColor.Left, borderColor.Right, borderColor.Top, borderColor.Bottom)
		{
		}

		private void CreateShadowProperties()
		{
			_default = Style.BorderColor.Default;
			_left = Style.BorderColor.Left;
			_right = Style.BorderColor.Right;
			_top = Style.BorderColor.Top;
			_bottom = Style.BorderColor.Bottom;
			// Default gets ColorExpressionConverter, while the four sides below get
			// NullableColorExpressionConverter.
			AddProperty(
				this,
				s => s.Default,
				Attributes.Get<ExpressionBaseTypeAttribute>(typeof(Color)),
				Attributes.Get<TypeConverterAttribute>(typeof(UITypeConverter<ColorExpressionConverter>)),
				Attributes.Get<EditorAttribute>(typeof(ColorExpressionEditor)));
			AddProperty(
				this,
				s => s.Left,
				Attributes.Get<ExpressionBaseTypeAttribute>(typeof(Color)),
				Attributes.Get<TypeConverterAttribute>(typeof(UITypeConverter<NullableColorExpressionConverter>)),
				Attributes.Get<EditorAttribute>(typeof(ColorExpressionEditor)));
			AddProperty(
				this,
				s => s.Right,
				Attributes.Get<ExpressionBaseTypeAttribute>(typeof(Color)),
				Attributes.Get<TypeConverterAttribute>(typeof(UITypeConverter<NullableColorExpressionConverter>)),
				Attributes.Get<EditorAttribute>(typeof(ColorExpressionEditor)));
			AddProperty(
				this,
				s => s.Top,
				Attributes.Get<ExpressionBaseTypeAttribute>(typeof(Color)),
				Attributes.Get<TypeConverterAttribute>(typeof(UITypeConverter<NullableColorExpressionConverter>)),
				Attributes.Get<EditorAttribute>(typeof(ColorExpressionEditor)));
			AddProperty(
				this,
				s => s.Bottom,
				Attributes.Get<ExpressionBaseTypeAttribute>(typeof(Color)),
				Attributes.Get<TypeConverterAttribute>(typeof(UITypeConverter<NullableColorExpressionConverter>)),
				Attributes.Get<EditorAttribute>(typeof(ColorExpressionEditor)));
		}

		/// <summary>
		/// Evaluates to the string "BorderColor", the name of the Style member these properties sit
		/// under.
		/// </summary>
		public override string StyleParentPropertyName => nameof(Style.BorderColor);

		/// <summary>
		/// Anything that is not an IBorderColor, null included, compares as -1 and so is never
		/// equal to this designer.
		/// </summary>
		public int CompareTo(object obj)
		{
			IBorderColor other = obj as IBorderColor;
			if (other != null)
				return CompareTo(other);
			return -1;
		}

		public int CompareTo(IBorderColor other)
		{
			// Compares in the order Default, Left, Right, Top, Bottom, and the first non-zero
			// result decides. When this side's value is null, the result is 0 if the other value is
			// also null, and -1 otherwise.
			int result = Default == null ? (other.Default == null ? 0 : -1) : Default.CompareTo(other.Default);
			result = result == 0 ? (Left == null ? (other.Left == null ? 0 : -1) : Left.CompareTo(other.Left)) : result;
			result = result == 0 ? (Right == null ? (other.Right == null ? 0 : -1) : Right.CompareTo(other.Right)) : result;
			result = result == 0 ? (Top == null ? (other.Top == null ? 0 : -1) : Top.CompareTo(other.Top)) : result;
			result = result == 0 ? (Bottom == null ? (other.Bottom == null ? 0 : -1) : Bottom.CompareTo(other.Bottom)) : result;
			return result;
		}

		/// <summary>
		/// Equality means CompareTo returns 0, so it has the same null and non-IBorderColor
		/// handling as CompareTo.
		/// </summary>
		public override bool Equals(object obj)
		{
			return CompareTo(obj) == 0;
		}

		/// <summary>
		/// Nulls are swapped for one fixed placeholder expression so that they hash consistently.
		/// XOR ignores which side holds a value, so Left=A, Right=B gives the same hash as Left=B,
		/// Right=A.
		/// </summary>
		public override int GetHashCode()
		{
			return (Default ?? (ExpressionInfo)"\"\"").GetHashCode() ^ (Left ?? (ExpressionInfo)"\"\"").GetHashCode() ^
				(Right ?? (ExpressionInfo)"\"\"").GetHashCode() ^ (Top ?? (ExpressionInfo)"\"\"").GetHashCode() ^
				(Bottom ?? (ExpressionInfo)"\"\"").GetHashCode();
		}
	}
}
