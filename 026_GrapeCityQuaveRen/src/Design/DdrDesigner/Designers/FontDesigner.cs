/*
 * Presents the four font members of a report style as editable expression properties and lets two
 * fonts be compared or merged. The main constructor copies FontStyle, FontFamily, FontSize and
 * FontWeight from the style into readonly fields and registers one property for each, keeping the
 * descriptors in public fields. The other constructors chain down to it through a new Style, so an
 * existing IFont can be copied into a fresh designer. Equality and hashing work on values, so any
 * IFont with the same four expressions matches.
 */
using System.ComponentModel;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.TypeConverters;
using GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal sealed class FontDesigner : ExpandableStyleDesigner, IFont, IMergeable
	{
		private readonly ExpressionInfo _style;
		private readonly ExpressionInfo _family;
		private readonly ExpressionInfo _size;
		private readonly ExpressionInfo _weight;

		public readonly PropertyDescriptor FontStyleProperty;
		public readonly PropertyDescriptor FontFamilyProperty;
		public readonly PropertyDescriptor FontSizeProperty;
		public readonly PropertyDescriptor FontWeightProperty;

		public ExpressionInfo FontStyle
		{
			get { return _style; }
		}

		public ExpressionInfo FontFamily
		{
			get { return _family; }
		}

		public ExpressionInfo FontSize
		{
			get { return _size; }
		}

		public ExpressionInfo FontWeight
		{
			get { return _weight; }
		}

		public FontDesigner(Style style)
			: base(style)
		{
			// These values are copied once; the getters return these fields, not the live style.
			_style = Style.FontStyle;
			_family = Style.FontFamily;
			_size = Style.FontSize;
			_weight = Style.FontWeight;
			// FontStyle and FontWeight also declare an enum base type, unlike FontFamily and
			// FontSize.
			FontStyleProperty = AddProperty<FontDesigner>(this, s => s.FontStyle,
				Attributes.Get<ExpressionBaseTypeAttribute>(typeof(Tools.Enums.FontStyle)),
				Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<FontStyleExpressionInfoConverter>)),
				Attributes.Get<EditorAttribute>(typeof(StyleExpressionInfoTypeEditor)));
			FontFamilyProperty = AddProperty<FontDesigner>(this, s => s.FontFamily,
				Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<FontFamilyExpressionInfoConverter>)),
				Attributes.Get<EditorAttribute>(typeof(StyleExpressionInfoTypeEditor)));
			FontSizeProperty = AddProperty<FontDesigner>(this, s => s.FontSize,
				Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<FontSizeExpressionInfoConverter>)),
				Attributes.Get<EditorAttribute>(typeof(StyleExpressionInfoTypeEditor)));
			FontWeightProperty = AddProperty<FontDesigner>(this, s => s.FontWeight,
				Attributes.Get<ExpressionBaseTypeAttribute>(typeof(Tools.Enums.FontWeight)),
				Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<FontWeightExpressionInfoConverter>)),
				Attributes.Get<EditorAttribute>(typeof(StyleExpressionInfoTypeEditor)));
		}

		public FontDesigner(ExpressionInfo style, ExpressionInfo family, ExpressionInfo size, ExpressionInfo weight)
			: this(new Style { FontStyle = style, FontFamily = family, FontSize = size, FontWeight = weight })
		{
		}

		/// <summary>
		/// A null font throws NullReferenceException when its members are read.
		/// </summary>
		public FontDesigner(IFont font)
			: this(font.FontStyle, font.FontFamily, font.FontSize, font.FontWeight)
		{
		}

		public override int GetHashCode()
		{
			// Order-independent XOR of the four members; a null member is swapped for a fixed
			// literal so that it hashes alike across instances.
			return (FontStyle ?? "\"\"").GetHashCode() ^ (FontFamily ?? "\"\"").GetHashCode() ^
				(FontSize ?? "\"\"").GetHashCode() ^ (FontWeight ?? "\"\"").GetHashCode();
		}

		/// <summary>
		/// Matches any IFont. Members may be null; two null members compare as equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			var that = obj as IFont;
			if (that == null)
			{
				return false;
			}
			return object.Equals(FontStyle, that.FontStyle) && object.Equals(FontFamily, that.FontFamily) &&
				object.Equals(FontSize, that.FontSize) && object.Equals(FontWeight, that.FontWeight);
		}

		/// <summary>
		/// Casts item to IFont, so an item that is not a font throws InvalidCastException; the
		/// result wraps this font first and item second.
		/// </summary>
		object IMergeable.Merge(object item)
		{
			return new MergedFont(new IFont[] { this, (IFont)item });
		}
	}
}
