/*
 * Exposes a report style's border widths (a default plus left, right, top and bottom) as designer
 * properties, each edited with a length converter and editor that assume points. Every constructor
 * fills a Style's BorderWidth first and then calls CreateShadowProperties, which copies the five
 * values into fields and registers the five properties. CompareTo, Equals and GetHashCode all work
 * from those same five values.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal sealed class BorderWidthDesigner : ExpandableStyleDesigner, IBorderWidth, IComparable
	{
		/// <summary>
		/// These fields are snapshots of Style.BorderWidth taken by CreateShadowProperties, and the
		/// public getters return them rather than reading the style again.
		/// </summary>
		private ExpressionInfo _default;
		private ExpressionInfo _left;
		private ExpressionInfo _right;
		private ExpressionInfo _top;
		private ExpressionInfo _bottom;

		public ExpressionInfo Default { get { return _default; } }
		public ExpressionInfo Left { get { return _left; } }
		public ExpressionInfo Right { get { return _right; } }
		public ExpressionInfo Top { get { return _top; } }
		public ExpressionInfo Bottom { get { return _bottom; } }

		public BorderWidthDesigner(Style style) : base(style)
		{
			CreateShadowProperties();
		}
		/// <summary>
		/// This constructor wraps a new Style, so no existing style is edited, and the four sides
		/// keep whatever a new Style gives them.
		/// </summary>
		public BorderWidthDesigner(ExpressionInfo borderWidthDefault) : base(new Style())
		{
			Style.BorderWidth.Default = borderWidthDefault;
			CreateShadowProperties();
		}
		public BorderWidthDesigner(ExpressionInfo borderWidthDefault, ExpressionInfo borderWidthLeft, ExpressionInfo borderWidthRight, ExpressionInfo borderWidthTop, ExpressionInfo borderWidthBottom) : base(new Style())
		{
			Style.BorderWidth.Default = borderWidthDefault;
			Style.BorderWidth.Left = borderWidthLeft;
			Style.BorderWidth.Right = borderWidthRight;
			Style.BorderWidth.Top = borderWidthTop;
			Style.BorderWidth.Bottom = borderWidthBottom;
			CreateShadowProperties();
		}
		/// <summary>
		/// Delegates to the five-value constructor, so the source's values go into a new Style
		/// rather than into the style behind borderWidth.
		/// </summary>
		public BorderWidthDesigner(IBorderWidth borderWidth) : this(borderWidth.Default, borderWidth.Left, borderWidth.Right, borderWidth.Top, borderWidth.Bottom) { }

		/// <summary>
		/// Must run after Style.BorderWidth holds its final values, which is why each constructor
		/// calls it last.
		/// </summary>
		private void CreateShadowProperties()
		{
			_default = Style.BorderWidth.Default;
			_left = Style.BorderWidth.Left;
			_right = Style.BorderWidth.Right;
			_top = Style.BorderWidth.Top;
			_bottom = Style.BorderWidth.Bottom;
			// Default gets the plain length converter while the four sides below get the nullable
			// one; all five show "pt" as their default unit and share one editor.
			AddProperty(this, s => s.Default, Attributes.Get<TypeConverterAttribute>(typeof(DesignerTypeConverter<LengthExpressionInfoConverter>)), Attributes.Get<string, DefaultLengthUnitAttribute>("pt"), Attributes.Get<EditorAttribute>(typeof(LengthExpressionInfoEditor)));
			AddProperty(this, s => s.Left, Attributes.Get<TypeConverterAttribute>(typeof(DesignerTypeConverter<NullableLengthExpressionInfoConverter>)), Attributes.Get<string, DefaultLengthUnitAttribute>("pt"), Attributes.Get<EditorAttribute>(typeof(LengthExpressionInfoEditor)));
			AddProperty(this, s => s.Right, Attributes.Get<TypeConverterAttribute>(typeof(DesignerTypeConverter<NullableLengthExpressionInfoConverter>)), Attributes.Get<string, DefaultLengthUnitAttribute>("pt"), Attributes.Get<EditorAttribute>(typeof(LengthExpressionInfoEditor)));
			AddProperty(this, s => s.Top, Attributes.Get<TypeConverterAttribute>(typeof(DesignerTypeConverter<NullableLengthExpressionInfoConverter>)), Attributes.Get<string, DefaultLengthUnitAttribute>("pt"), Attributes.Get<EditorAttribute>(typeof(LengthExpressionInfoEditor)));
			AddProperty(this, s => s.Bottom, Attributes.Get<TypeConverterAttribute>(typeof(DesignerTypeConverter<NullableLengthExpressionInfoConverter>)), Attributes.Get<string, DefaultLengthUnitAttribute>("pt"), Attributes.Get<EditorAttribute>(typeof(LengthExpressionInfoEditor)));
		}

		public override string StyleParentPropertyName { get { return "BorderWidth"; } }
		public int CompareTo(object obj)
		{
			// Any object that is not an IBorderWidth, including null, yields -1, so Equals returns
			// false for it.
			var p = obj as IBorderWidth;
			if (p != null)
				return CompareTo(p);
			return -1;
		}
		/// <summary>
		/// Compares Default, Left, Right, Top, Bottom in that order and stops at the first
		/// difference. A null width here compares equal to a null width and yields -1 against a
		/// non-null one.
		/// </summary>
		public int CompareTo(IBorderWidth other)
		{
			// other is dereferenced without a check, so callers must pass a non-null value.
			var result = Default == null ? (other.Default == null ? 0 : -1) : Default.CompareTo(other.Default);
			if (result == 0)
				result = Left == null ? (other.Left == null ? 0 : -1) : Left.CompareTo(other.Left);
			if (result == 0)
				result = Right == null ? (other.Right == null ? 0 : -1) : Right.CompareTo(other.Right);
			if (result == 0)
				result = Top == null ? (other.Top == null ? 0 : -1) : Top.CompareTo(other.Top);
			if (result == 0)
				result = Bottom == null ? (other.Bottom == null ? 0 : -1) : Bottom.CompareTo(other.Bottom);
			return result;
		}
		public override bool Equals(object obj)
		{
			return CompareTo(obj) == 0;
		}
		public override int GetHashCode()
		{
			// Nulls are replaced by a fixed string so a missing width still adds a value, and
			// because XOR ignores order, Left 2pt with Right 1pt hashes the same as Left 1pt with
			// Right 2pt.
			return (Default ?? "\"\"").GetHashCode() ^ (Left ?? "\"\"").GetHashCode() ^ (Right ?? "\"\"").GetHashCode() ^ (Top ?? "\"\"").GetHashCode() ^ (Bottom ?? "\"\"").GetHashCode();
		}

	}
}
