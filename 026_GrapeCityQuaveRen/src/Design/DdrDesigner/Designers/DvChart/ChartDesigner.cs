/*
 * Supplies property-grid support for the font and padding settings of a chart Style. FontDesigner
 * and PaddingDesigner each wrap a Style. Their getters read a null or "Inherit" value as a fixed
 * default, and their Update methods store any value equal to that default as "Inherit", so
 * defaults pass through a write and read back unchanged. The two converters show a designer as one
 * list-separated line and parse such a line back. The parsed values go through Update on the
 * designer instance the property already holds. Padding input is also checked for its count and,
 * when constant, for a 0pt to 1000pt range.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors;
using GrapeCity.QuaveRen.Design.DdrDesigner.TypeConverters;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
	/// <summary>
	/// Lets a FontDesigner be edited as a single text line in the property grid while it still
	/// expands into its four sub-properties.
	/// </summary>
	sealed class FontItemDesignerConverter : ExpandableObjectConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(string))
				return true;
			return base.CanConvertTo(context, destinationType);
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
				return true;
			return base.CanConvertFrom(context, sourceType);
		}

		/// <summary>
		/// Writes style, family, size and weight in that order, each joined by the culture's list
		/// separator plus a space. With a comma separator the default font reads "Normal, Arial,
		/// 10pt, Normal". A null culture falls back to the current UI culture only to pick the
		/// separator; the format call itself uses the invariant culture.
		/// </summary>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is FontDesigner item)
			{
				if (culture == null)
					culture = CultureInfo.CurrentUICulture;
				return string.Format(CultureInfo.InvariantCulture, "{0}{4} {1}{4} {2}{4} {3}", 
					item.FontStyle, item.FontFamily, item.FontSize, item.FontWeight, 
					culture.TextInfo.ListSeparator);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		/// <summary>
		/// Parses in place: the FontDesigner the property already holds is updated and returned, so
		/// the parsed values land in its Style. Input that is empty after trimming leaves it
		/// unchanged. Positions 0 to 3 are read in the same order ConvertTo writes them.
		/// </summary>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string valueString && context.PropertyDescriptor?.GetValue(context.Instance) is FontDesigner item)
			{
				string text = valueString.Trim();
				if (string.IsNullOrEmpty(text))
					return item;

				string[] values = BaseExpandableConverter.GetValuesFromList(text, culture);
				var fontStyle = new EnumExpressionInfoConverter(typeof(Tools.Enums.FontStyle)).ConvertFrom(context, culture, values[0]) as ExpressionInfo;
				var fontFamily = ExpressionInfo.FromString(values[1]);
				// Arial is the family default, so it is stored as Inherit; Update would make the
				// same substitution.
				if (fontFamily?.ToString() == "Arial")
				{
					fontFamily = ExpressionInfo.FromString("Inherit");
				}
				var fontSize = new FontSizeExpressionInfoConverter().ConvertFrom(context, culture, values[2]) as ExpressionInfo;
				var fontWeight = new EnumExpressionInfoConverter(typeof(Tools.Enums.FontWeight)).ConvertFrom(context, culture, values[3]) as ExpressionInfo;
				item.Update(fontStyle, fontFamily, fontSize, fontWeight);
				return item;
			}

			return base.ConvertFrom(context, culture, value);
		}
	}

	/// <summary>
	/// Wraps a Style for the font section. The getters resolve unset or inherited values to fixed
	/// defaults, so they never return the text "Inherit".
	/// </summary>
	[RefreshProperties(RefreshProperties.All)]
	internal class FontDesigner : ItemDesignerBase<Style>, IFont
	{
		#region ctor

		/// <summary>
		/// Registers the four Style font properties for the grid, each with a style-aware converter
		/// and editor. The property names registered here are the keys Update looks up later.
		/// RefreshProperties.All makes the grid re-read every value after any one changes.
		/// </summary>
		public FontDesigner(Style component) : base(component)
		{
			ComponentProperty(x => x.FontStyle,
				new Attribute[]
				{
					Categories.Appearance,
					new ExpressionBaseTypeAttribute(typeof(PageReportModel.FontStyle)),
					new TypeConverterAttribute(typeof(StyleExpressionInfoConverterBase<FontStyleExpressionInfoConverter>)),
					new EditorAttribute(typeof(StyleExpressionInfoTypeEditor), typeof(ExpressionInfoUITypeEditor)),
					new RefreshPropertiesAttribute(RefreshProperties.All)
				});

			ComponentProperty(x => x.FontFamily,
				new Attribute[]
				{
					Categories.Appearance,
					new TypeConverterAttribute(typeof(StyleExpressionInfoConverterBase<FontFamilyExpressionInfoConverter>)),
					new EditorAttribute(typeof(StyleExpressionInfoTypeEditor), typeof(ExpressionInfoUITypeEditor)),
					new RefreshPropertiesAttribute(RefreshProperties.All)
				});

			ComponentProperty(x => x.FontSize,
				new Attribute[]
				{
					Categories.Appearance,
					new TypeConverterAttribute(typeof(StyleExpressionInfoConverterBase<FontSizeExpressionInfoConverter>)),
					new EditorAttribute(typeof(StyleExpressionInfoTypeEditor), typeof(ExpressionInfoUITypeEditor)),
					new RefreshPropertiesAttribute(RefreshProperties.All)
				});

			ComponentProperty(x => x.FontWeight,
				new Attribute[]
				{
					Categories.Appearance,
					new ExpressionBaseTypeAttribute(typeof(PageReportModel.FontWeight)),
					new TypeConverterAttribute(typeof(StyleExpressionInfoConverterBase<FontWeightExpressionInfoConverter>)),
					new EditorAttribute(typeof(StyleExpressionInfoTypeEditor), typeof(ExpressionInfoUITypeEditor)),
					new RefreshPropertiesAttribute(RefreshProperties.All)
				});
		}

		#endregion

		#region DefaultFont

		/// <summary>
		/// Shared instance holding the same values the getters fall back to. Comparing a font with
		/// it shows whether every setting is at its default.
		/// </summary>
		public static readonly FontDesigner DefaultFont = new FontDesigner(new Style()
		{
			FontSize = "10pt",
			FontFamily = "Arial",
			FontStyle = "Normal",
			FontWeight = "Normal"
		});

		#endregion

		#region hashCode/Equals

		/// <summary>
		/// XOR of the four effective values, so it agrees with Equals. A style storing Inherit and
		/// one storing the default text hash alike.
		/// </summary>
		public override int GetHashCode()
		{
			return (FontStyle ?? "\"\"").GetHashCode() ^
				(FontFamily ?? "\"\"").GetHashCode() ^
				(FontSize ?? "\"\"").GetHashCode() ^
				(FontWeight ?? "\"\"").GetHashCode();
		}

		/// <summary>
		/// Compares effective values, not stored ones. FontSize "Inherit" on one side and "10pt" on
		/// the other both read as 10pt and count as equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is FontDesigner)) return false;
			var font = (FontDesigner)obj;
			return FontStyle.Equals(font.FontStyle) &&
				FontFamily.Equals(font.FontFamily) &&
				FontSize.Equals(font.FontSize) &&
				FontWeight.Equals(font.FontWeight);
		}

		#endregion

		#region if values == Inherit, replace it by default

		private static readonly ExpressionInfo InheritValue = ExpressionInfo.FromString("Inherit");

		#endregion

		#region IFont
		/// <summary>
		/// Each getter falls back to the same default that Update turns into Inherit; for example,
		/// a null or Inherit FontSize reads as 10pt.
		/// </summary>
		public ExpressionInfo FontStyle => (ExpressionInfo)InheritValueToString(Component.FontStyle, "Normal");
    public ExpressionInfo FontFamily => (ExpressionInfo)InheritValueToString(Component.FontFamily, "Arial");
    public ExpressionInfo FontSize => (ExpressionInfo)InheritValueToString(Component.FontSize, "10pt");
		public ExpressionInfo FontWeight => (ExpressionInfo)InheritValueToString(Component.FontWeight, "Normal");

		#endregion

		#region Update method

		/// <summary>
		/// Stores a value equal to its default as Inherit instead, so size 10pt becomes Inherit
		/// while 12pt is kept as given. All four writes go through the descriptors registered in
		/// the constructor, inside one ComponentUpdate scope that is disposed after the last write.
		/// </summary>
		public void Update(ExpressionInfo fontStyle, ExpressionInfo fontFamily, ExpressionInfo fontSize, ExpressionInfo fontWeight)
		{
			if (fontStyle?.ToString() == "Normal")
				fontStyle = InheritValue;
			if (fontFamily?.ToString() == "Arial")
				fontFamily = InheritValue;
			if (fontSize?.ToString() == "10pt")
				fontSize = InheritValue;
			if (fontWeight?.ToString() == "Normal")
				fontWeight = InheritValue;

      using (new ComponentUpdate(this))
      {
          var coll = GetProperties();
          coll["FontStyle"].SetValue(this, fontStyle);
          coll["FontFamily"].SetValue(this, fontFamily);
          coll["FontSize"].SetValue(this, fontSize);
          coll["FontWeight"].SetValue(this, fontWeight);
      }
		}
		#endregion

		/// <summary>
		/// Turns a stored value into display text: null and Inherit both give the default, and
		/// anything else gives its own text.
		/// </summary>
		private static string InheritValueToString(ExpressionInfo v, string def)
		{
			if (v == null)
				v = (ExpressionInfo)def;
			if (v.ToString() == "Inherit")
			{
				return def;
			}
			return v.ToString();
		}
	}

	/// <summary>
	/// Padding counterpart of FontDesigner. All four sides share DesignerDefaults.Padding as their
	/// default.
	/// </summary>
	[RefreshProperties(RefreshProperties.All)]
	internal class PaddingDesigner : ItemDesignerBase<Style>, IPadding
	{
		#region ctor

		public PaddingDesigner(Style component) : base(component)
		{
			ComponentProperty(x => x.PaddingLeft, Categories.Appearance,
				Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<LengthExpressionInfoConverter>)),
				Attributes.Get<string, DefaultLengthUnitAttribute>("pt"),
				Attributes.Get<EditorAttribute>(typeof(StyleExpressionInfoTypeEditor)),
				new RefreshPropertiesAttribute(RefreshProperties.All));
			ComponentProperty(x => x.PaddingRight, Categories.Appearance,
				Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<LengthExpressionInfoConverter>)),
				Attributes.Get<string, DefaultLengthUnitAttribute>("pt"),
				Attributes.Get<EditorAttribute>(typeof(StyleExpressionInfoTypeEditor)),
				new RefreshPropertiesAttribute(RefreshProperties.All));
			ComponentProperty(x => x.PaddingTop, Categories.Appearance,
				Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<LengthExpressionInfoConverter>)),
				Attributes.Get<string, DefaultLengthUnitAttribute>("pt"),
				Attributes.Get<EditorAttribute>(typeof(StyleExpressionInfoTypeEditor)),
				new RefreshPropertiesAttribute(RefreshProperties.All));
			ComponentProperty(x => x.PaddingBottom, Categories.Appearance,
				Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<LengthExpressionInfoConverter>)),
				Attributes.Get<string, DefaultLengthUnitAttribute>("pt"),
				Attributes.Get<EditorAttribute>(typeof(StyleExpressionInfoTypeEditor)),
				new RefreshPropertiesAttribute(RefreshProperties.All));
		}

		#endregion

		#region DefaultPadding

		/// <summary>
		/// Built on an empty Style, so every side is null and reads back as
		/// DesignerDefaults.Padding.
		/// </summary>
		public static readonly PaddingDesigner DefaultPadding = new PaddingDesigner(new Style());

		#endregion

		#region hashCode/Equals
		public override int GetHashCode()
		{
			return (Left ?? "\"\"").GetHashCode() ^
				(Right ?? "\"\"").GetHashCode() ^
				(Top ?? "\"\"").GetHashCode() ^
				(Bottom ?? "\"\"").GetHashCode();
		}

		/// <summary>
		/// Compares effective sides, so an inherited side equals one set explicitly to the default.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is PaddingDesigner padding)) return false;
			return Left.Equals(padding.Left) &&
				Right.Equals(padding.Right) &&
				Top.Equals(padding.Top) &&
				Bottom.Equals(padding.Bottom);
		}

		#endregion

		#region if values == Inherit, replace it by default

		private static readonly ExpressionInfo InheritValue = ExpressionInfo.FromString("Inherit");

		#endregion

		#region IPadding: Left, Right, Top, Bottom
		public ExpressionInfo Left => (ExpressionInfo)InheritValueToString(Component.PaddingLeft, (string)DesignerDefaults.Padding);

    public ExpressionInfo Right => (ExpressionInfo)InheritValueToString(Component.PaddingRight, (string)DesignerDefaults.Padding);

    public ExpressionInfo Top => (ExpressionInfo)InheritValueToString(Component.PaddingTop, (string)DesignerDefaults.Padding);

    public ExpressionInfo Bottom => (ExpressionInfo)InheritValueToString(Component.PaddingBottom, (string)DesignerDefaults.Padding);
		#endregion

		/// <summary>
		/// A side equal to DesignerDefaults.Padding is stored as Inherit; the check first turns its
		/// text back into an ExpressionInfo. Other values, including null, are written as given.
		/// </summary>
		public void Update(ExpressionInfo left, ExpressionInfo right, ExpressionInfo top, ExpressionInfo bottom)
		{
			if ((ExpressionInfo)left?.ToString() == DesignerDefaults.Padding)
				left = InheritValue;
			if ((ExpressionInfo)right?.ToString() == DesignerDefaults.Padding)
				right = InheritValue;
			if ((ExpressionInfo)top?.ToString() == DesignerDefaults.Padding)
				top = InheritValue;
			if ((ExpressionInfo)bottom?.ToString() == DesignerDefaults.Padding)
				bottom = InheritValue;

        using (new ComponentUpdate(this))
        {
            var coll = GetProperties();
            coll["PaddingLeft"].SetValue(this, left);
            coll["PaddingRight"].SetValue(this, right);
            coll["PaddingTop"].SetValue(this, top);
            coll["PaddingBottom"].SetValue(this, bottom);
        }
		}

		private static string InheritValueToString(ExpressionInfo v, string def)
		{
			if (v == null)
				v = (ExpressionInfo)def;
			if (v.ToString() == "Inherit")
			{
				return def;
			}
			return v.ToString();
		}
	}

	/// <summary>
	/// Edits a PaddingDesigner as one line of up to four lengths, in left, right, top, bottom
	/// order.
	/// </summary>
	sealed class PaddingItemDesignerConverter : ExpandableObjectConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(string))
				return true;
			return base.CanConvertTo(context, destinationType);
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
				return true;
			return base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is PaddingDesigner item)
			{
				if (culture == null)
					culture = CultureInfo.CurrentUICulture;
				return string.Format(CultureInfo.InvariantCulture, "{0}{4} {1}{4} {2}{4} {3}", 
					item.Left, item.Right, item.Top, item.Bottom, culture.TextInfo.ListSeparator);
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}

		/// <summary>
		/// Five or more entries throw. Missing trailing entries take the default, so "2pt, 4pt"
		/// gives left 2pt, right 4pt and default top and bottom. Each side is converted as a
		/// length, validated, and then applied in place to the property's current PaddingDesigner.
		/// </summary>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string valueString && context.PropertyDescriptor?.GetValue(context.Instance) is PaddingDesigner item)
			{
				string[] paddingInfo = BaseExpandableConverter.GetValuesFromList(valueString.Trim(), culture);
				if (paddingInfo.Length >= 5)
				{
					throw new ArgumentException(Resources.CommonResources.ParameterCountMismatch);
				}
				var lengthConverter = new LengthExpressionInfoConverter();
				ExpressionInfo[] exprs = Enumerable.Range(0, 4).Select(
					i => lengthConverter.ConvertFrom(context, culture, 
						i < paddingInfo.Length ? paddingInfo[i] : DesignerDefaults.Padding.ToString()) as ExpressionInfo).ToArray();
				item.Update(ValidatePadding(exprs[0]), ValidatePadding(exprs[1]), ValidatePadding(exprs[2]), ValidatePadding(exprs[3]));
				return item;
			}

			return base.ConvertFrom(context, culture, value);
		}

		/// <summary>
		/// Only constant expressions are checked; a constant null becomes the empty string, and
		/// empty text passes. Any other constant text must parse as a Length from 0pt to 1000pt
		/// inclusive, so 1200pt or -1pt throws. Non-constant expressions are returned unchecked.
		/// </summary>
		private static ExpressionInfo ValidatePadding(ExpressionInfo expression)
		{
			if (expression.IsConstant)
			{
				object rawExpression = expression.EvalConst();
				if (rawExpression == null)
				{
					return ExpressionInfo.EmptyString;
				}
				string expr = rawExpression.ToString();
				if (expr.Length > 0)
				{
					var len = new Length(expr);
					if (!len.IsValid)
					{
						throw new ArgumentException(Resources.CommonResources.InvalidExpressionLength);
					}
					var minLength = new Length("0pt");
					var maxLength = new Length("1000pt");
					if (len < minLength || len > maxLength)
					{
						throw new Exception(string.Format(
							Resources.CommonResources.InvalidLengthUnitRange, minLength.ToString(CultureInfo.InvariantCulture), maxLength.ToString(CultureInfo.InvariantCulture)));
					}
				}
			}
			return expression;
		}

		/// <summary>
		/// Lists the expanded sub-properties in left, right, top, bottom order.
		/// </summary>
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			return GetProperties(context, value, attributes, new string[] { "PaddingLeft", "PaddingRight", "PaddingTop", "PaddingBottom" });
		}

		public PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes, string[] propertySortOrder)
		{
			return base.GetProperties(context, value, attributes).Sort(propertySortOrder);
		}
	}
}
