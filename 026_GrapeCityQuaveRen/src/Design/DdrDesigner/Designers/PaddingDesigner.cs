/*
 * Presents the four padding sides of a report style as length expression properties that default
 * to points. The getters read PaddingLeft, PaddingRight, PaddingTop and PaddingBottom straight
 * from the wrapped style, and each property is registered against its getter. StylePropertyName
 * prefixes "Padding" to map each grid property back to its style member. Equality and hashing use
 * the current side values.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.TypeConverters;
using GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal sealed class PaddingDesigner : ExpandableStyleDesigner, IPadding
	{
		private readonly ExpressionInfo _left;
		private readonly ExpressionInfo _right;
		private readonly ExpressionInfo _top;
		private readonly ExpressionInfo _bottom;

		/// <summary>
		/// Descriptors returned by AddProperty, one per side.
		/// </summary>
		public readonly PropertyDescriptor LeftProperty;
		public readonly PropertyDescriptor RightProperty;
		public readonly PropertyDescriptor TopProperty;
		public readonly PropertyDescriptor BottomProperty;

		public ExpressionInfo Left
		{
			get { return Style.PaddingLeft; }
		}

		public ExpressionInfo Right
		{
			get { return Style.PaddingRight; }
		}

		public ExpressionInfo Top
		{
			get { return Style.PaddingTop; }
		}

		public ExpressionInfo Bottom
		{
			get { return Style.PaddingBottom; }
		}

		public PaddingDesigner(Style style)
			: base(style)
		{
			// The four sides are read once here; the getters return the live style
			// values.
			_left = Style.PaddingLeft;
			_right = Style.PaddingRight;
			_top = Style.PaddingTop;
			_bottom = Style.PaddingBottom;
			// Every side uses the same length converter, "pt" default unit and editor; only the
			// selected getter differs.
			BottomProperty = AddProperty<PaddingDesigner>(this, s => s.Bottom,
				Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<LengthExpressionInfoConverter>)),
				Attributes.Get<string, DefaultLengthUnitAttribute>("pt"),
				Attributes.Get<EditorAttribute>(typeof(StyleExpressionInfoTypeEditor)));
			LeftProperty = AddProperty<PaddingDesigner>(this, s => s.Left,
				Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<LengthExpressionInfoConverter>)),
				Attributes.Get<string, DefaultLengthUnitAttribute>("pt"),
				Attributes.Get<EditorAttribute>(typeof(StyleExpressionInfoTypeEditor)));
			RightProperty = AddProperty<PaddingDesigner>(this, s => s.Right,
				Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<LengthExpressionInfoConverter>)),
				Attributes.Get<string, DefaultLengthUnitAttribute>("pt"),
				Attributes.Get<EditorAttribute>(typeof(StyleExpressionInfoTypeEditor)));
			TopProperty = AddProperty<PaddingDesigner>(this, s => s.Top,
				Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<LengthExpressionInfoConverter>)),
				Attributes.Get<string, DefaultLengthUnitAttribute>("pt"),
				Attributes.Get<EditorAttribute>(typeof(StyleExpressionInfoTypeEditor)));
		}

		/// <summary>
		/// Builds a fresh Style from the four sides, so the designer wraps a new Style rather than
		/// one the caller owns.
		/// </summary>
		public PaddingDesigner(ExpressionInfo left, ExpressionInfo right, ExpressionInfo top, ExpressionInfo bottom)
			: this(new Style { PaddingLeft = left, PaddingRight = right, PaddingTop = top, PaddingBottom = bottom })
		{
		}

		/// <summary>
		/// For example, the Left property yields "PaddingLeft", the name of the matching Style
		/// member; the base GetPropertyName routes through here.
		/// </summary>
		public override string StylePropertyName(string propertyName)
		{
			return "Padding" + propertyName;
		}

		public override int GetHashCode()
		{
			// A null side is replaced by a fixed literal before hashing, which matches Equals,
			// where two null sides are equal; XOR ignores side order.
			return (Left ?? "\"\"").GetHashCode() ^ (Right ?? "\"\"").GetHashCode() ^
				(Top ?? "\"\"").GetHashCode() ^ (Bottom ?? "\"\"").GetHashCode();
		}

		/// <summary>
		/// Matches any IPadding. A null side of this instance equals only a null side of the
		/// other.
		/// </summary>
		public override bool Equals(object obj)
		{
			var that = obj as IPadding;
			if (that == null)
			{
				return false;
			}
			return object.Equals(Left, that.Left) && object.Equals(Right, that.Right) &&
				object.Equals(Top, that.Top) && object.Equals(Bottom, that.Bottom);
		}
	}
}
