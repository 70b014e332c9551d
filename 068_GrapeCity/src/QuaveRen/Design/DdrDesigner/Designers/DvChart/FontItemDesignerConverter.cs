/*
 * Lets a property grid show and edit a Style's four font values and four padding values each as
 * one list-separated line. FontDesigner and PaddingDesigner wrap a Style. Their getters replace
 * null or "Inherit" with a default value, and their Update methods turn default values back into
 * "Inherit" before writing all four properties in one ComponentUpdate. The two converters format a
 * designer as text joined by the culture's list separator. When parsing, they split the text,
 * convert each piece with a per-value converter, and pass the results to Update on the designer
 * read from the grid context.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums;
using GrapeCity.QuaveRen.Design.DdrDesigner.TypeConverters;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
    /// <summary>
    /// Converts a FontDesigner to and from one summary string so the grid can show the font
    /// collapsed and edit it as text.
    /// </summary>
    internal sealed class FontItemDesignerConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Produces "style, family, size, weight" in that fixed order, for example "Normal, Arial,
        /// 10pt, Normal" when the separator is a comma. ConvertFrom reads the pieces back by these
        /// same positions.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                FontDesigner fontItemDesigner = value as FontDesigner;

                if (fontItemDesigner != null)
                {
                    // Only the list separator depends on the culture; the values themselves are
                    // formatted with the invariant culture.
                    if (culture == null)
                    {
                        culture = CultureInfo.CurrentUICulture;
                    }

                    return string.Format(CultureInfo.InvariantCulture, "{0}{4} {1}{4} {2}{4} {3}",
                       fontItemDesigner.FontStyle,
                       fontItemDesigner.FontFamily,
                       fontItemDesigner.FontSize,
                       fontItemDesigner.FontWeight,
                       culture.TextInfo.ListSeparator);
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Parsing does not create a FontDesigner. It updates the one currently held by the grid
        /// property, found through context.PropertyDescriptor and context.Instance, and returns
        /// that same object. Any other input goes to the base converter.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string textInfo = value as string;

            if (textInfo != null)
            {
                FontDesigner fontItemDesigner = context.PropertyDescriptor?.GetValue(context.Instance) as FontDesigner;

                if (fontItemDesigner != null)
                {
                    string fontinfo = textInfo.Trim();

                    // Blank or whitespace-only text leaves the font unchanged.
                    if (string.IsNullOrEmpty(fontinfo))
                    {
                        return fontItemDesigner;
                    }

                    // Pieces are taken by index 0 to 3, matching the order ConvertTo writes. Style
                    // and weight go through enum-based converters, and size goes through the
                    // font-size converter.
                    var fontInfo = BaseExpandableConverter.GetValuesFromList(fontinfo, culture);
                    ExpressionInfo fontStyle = EnumExpressionInfoConverter.CreateForEnum(typeof(Tools.Enums.FontStyle)).ConvertFrom(context, culture, fontInfo[0]) as ExpressionInfo;
                    ExpressionInfo fontFamily = ExpressionInfo.FromString(fontInfo[1]);
                    // A family of "Arial" is stored as "Inherit"; Update applies the same mapping.
                    if (fontFamily?.ToString() == "Arial") { fontFamily = ExpressionInfo.FromString("Inherit"); };
                    ExpressionInfo fontSizeUnit = new FontSizeExpressionInfoConverter().ConvertFrom(context, culture, fontInfo[2]) as ExpressionInfo;
                    ExpressionInfo fontWeightUnit = EnumExpressionInfoConverter.CreateForEnum(typeof(Tools.Enums.FontWeight)).ConvertFrom(context, culture, fontInfo[3]) as ExpressionInfo;
                    fontItemDesigner.Update(
                        fontStyle,
                        fontFamily,
                        fontSizeUnit,
                        fontWeightUnit);

                    return fontItemDesigner;
                }
            }

            return base.ConvertFrom(context, culture, value);
        }
    }

    /// <summary>
    /// Exposes a Style's font style, family, size and weight as expression properties. Unset or
    /// "Inherit" values are read as the defaults Normal, Arial, 10pt and Normal.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    internal class FontDesigner : ItemDesignerBase<Style>, IFont
    {
        private static readonly ExpressionInfo InheritValue = ExpressionInfo.FromString("Inherit");

        /// <summary>
        /// Registers the four font properties with their converters and editors.
        /// RefreshProperties.All makes the grid re-query every property after a change, so the
        /// collapsed summary line is redrawn.
        /// </summary>
        public FontDesigner(Style component) : base(component)
        {
            ComponentProperty(x => x.FontStyle,
                Categories.Appearance,
                new ExpressionBaseTypeAttribute(typeof(PageReportModel.FontStyle)),
                new TypeConverterAttribute(typeof(StyleExpressionInfoConverterBase<FontStyleExpressionInfoConverter>)),
                new EditorAttribute(typeof(UITypeEditors.StyleExpressionInfoTypeEditor), typeof(ExpressionInfoUITypeEditor)),
                new RefreshPropertiesAttribute(RefreshProperties.All));
            ComponentProperty(x => x.FontFamily,
                Categories.Appearance,
                new TypeConverterAttribute(typeof(StyleExpressionInfoConverterBase<FontFamilyExpressionInfoConverter>)),
                new EditorAttribute(typeof(UITypeEditors.StyleExpressionInfoTypeEditor), typeof(ExpressionInfoUITypeEditor)),
                new RefreshPropertiesAttribute(RefreshProperties.All));
            ComponentProperty(x => x.FontSize,
                Categories.Appearance,
                new TypeConverterAttribute(typeof(StyleExpressionInfoConverterBase<FontSizeExpressionInfoConverter>)),
                new EditorAttribute(typeof(UITypeEditors.StyleExpressionInfoTypeEditor), typeof(ExpressionInfoUITypeEditor)),
                new RefreshPropertiesAttribute(RefreshProperties.All));
            ComponentProperty(x => x.FontWeight,
                Categories.Appearance,
                new ExpressionBaseTypeAttribute(typeof(PageReportModel.FontWeight)),
                new TypeConverterAttribute(typeof(StyleExpressionInfoConverterBase<FontWeightExpressionInfoConverter>)),
                new EditorAttribute(typeof(UITypeEditors.StyleExpressionInfoTypeEditor), typeof(ExpressionInfoUITypeEditor)),
                new RefreshPropertiesAttribute(RefreshProperties.All));
        }

        /// <summary>
        /// Holds the same four values that InheritValueToString substitutes and that Update maps
        /// back to "Inherit".
        /// </summary>
        public static readonly FontDesigner DefaultFont = new FontDesigner(new Style()
        {
            FontSize = "10pt",
            FontFamily = "Arial",
            FontStyle = "Normal",
            FontWeight = "Normal"
        });

        /// <summary>
        /// XORs the hashes of the four resolved values. A null value hashes as the literal
        /// two-quote text.
        /// </summary>
        public override int GetHashCode()
        {
            return
                (FontStyle ?? "\"\"").GetHashCode() ^
                (FontFamily ?? "\"\"").GetHashCode() ^
                (FontSize ?? "\"\"").GetHashCode() ^
                (FontWeight ?? "\"\"").GetHashCode();
        }

        /// <summary>
        /// Compares the four resolved values, not the underlying Style, so "Inherit" and the
        /// matching default are read as the same value.
        /// </summary>
        public override bool Equals(object obj)
        {
            return
                (obj is FontDesigner other) &&
                FontStyle.Equals(other.FontStyle) &&
                FontFamily.Equals(other.FontFamily) &&
                FontSize.Equals(other.FontSize) &&
                FontWeight.Equals(other.FontWeight);
        }

        /// <summary>
        /// Null is first replaced by the default, and "Inherit" is also returned as the default.
        /// For example, (null, "Normal") gives "Normal", ("Inherit", "10pt") gives "10pt", and
        /// "12pt" is returned unchanged.
        /// </summary>
        private static string InheritValueToString(ExpressionInfo v, string def)
        {
            if (v == null)
            {
                v = def;
            }

            return (v.ToString() == "Inherit") ? def : v.ToString();
        }

        public ExpressionInfo FontStyle => InheritValueToString(Component.FontStyle, "Normal");
        public ExpressionInfo FontFamily => InheritValueToString(Component.FontFamily, "Arial");
        public ExpressionInfo FontSize => InheritValueToString(Component.FontSize, "10pt");
        public ExpressionInfo FontWeight => InheritValueToString(Component.FontWeight, "Normal");

        /// <summary>
        /// Default values are written as "Inherit" so the Style keeps inheriting instead of pinning
        /// a value. For example, size "10pt" is stored as "Inherit", while "12pt" is stored as
        /// given. Null arguments stay null.
        /// </summary>
        public void Update(ExpressionInfo fontStyle, ExpressionInfo fontFamily, ExpressionInfo fontSize, ExpressionInfo fontWeight)
        {
            if (fontStyle?.ToString() == "Normal") fontStyle = InheritValue;
            if (fontFamily?.ToString() == "Arial") fontFamily = InheritValue;
            if (fontSize?.ToString() == "10pt") fontSize = InheritValue;
            if (fontWeight?.ToString() == "Normal") fontWeight = InheritValue;

            // All four setters run inside one ComponentUpdate. They go through the designer's own
            // property descriptors rather than writing Component fields directly.
            using (new ComponentUpdate(this))
            {
                var properties = GetProperties();
                properties["FontStyle"].SetValue(this, fontStyle);
                properties["FontFamily"].SetValue(this, fontFamily);
                properties["FontSize"].SetValue(this, fontSize);
                properties["FontWeight"].SetValue(this, fontWeight);
            }
        }
    }

    /// <summary>
    /// Exposes a Style's four padding sides as expression properties. Unset or "Inherit" sides are
    /// read as DesignerDefaults.Padding.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    internal class PaddingDesigner : ItemDesignerBase<Style>, IPadding
    {
        private static readonly ExpressionInfo InheritValue = ExpressionInfo.FromString("Inherit");

        /// <summary>
        /// Each side uses the length converter with "pt" as its default unit. RefreshProperties.All
        /// makes the grid re-query every property after a change.
        /// </summary>
        public PaddingDesigner(Style component) : base(component)
        {
            ComponentProperty(x => x.PaddingLeft, Categories.Appearance,
                ItemDesignerBase.Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<LengthExpressionInfoConverter>)),
                ItemDesignerBase.Attributes.Get<string, DefaultLengthUnitAttribute>("pt"),
                ItemDesignerBase.Attributes.Get<EditorAttribute>(typeof(UITypeEditors.StyleExpressionInfoTypeEditor)),
                new RefreshPropertiesAttribute(RefreshProperties.All));
            ComponentProperty(x => x.PaddingRight, Categories.Appearance,
                ItemDesignerBase.Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<LengthExpressionInfoConverter>)),
                ItemDesignerBase.Attributes.Get<string, DefaultLengthUnitAttribute>("pt"),
                ItemDesignerBase.Attributes.Get<EditorAttribute>(typeof(UITypeEditors.StyleExpressionInfoTypeEditor)),
                new RefreshPropertiesAttribute(RefreshProperties.All));
            ComponentProperty(x => x.PaddingTop, Categories.Appearance,
                ItemDesignerBase.Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<LengthExpressionInfoConverter>)),
                ItemDesignerBase.Attributes.Get<string, DefaultLengthUnitAttribute>("pt"),
                ItemDesignerBase.Attributes.Get<EditorAttribute>(typeof(UITypeEditors.StyleExpressionInfoTypeEditor)),
                new RefreshPropertiesAttribute(RefreshProperties.All));
            ComponentProperty(x => x.PaddingBottom, Categories.Appearance,
                ItemDesignerBase.Attributes.Get<TypeConverterAttribute>(typeof(StyleExpressionInfoConverterBase<LengthExpressionInfoConverter>)),
                ItemDesignerBase.Attributes.Get<string, DefaultLengthUnitAttribute>("pt"),
                ItemDesignerBase.Attributes.Get<EditorAttribute>(typeof(UITypeEditors.StyleExpressionInfoTypeEditor)),
                new RefreshPropertiesAttribute(RefreshProperties.All));
        }

        /// <summary>
        /// Wraps an empty Style, so every side resolves to DesignerDefaults.Padding.
        /// </summary>
        public static readonly PaddingDesigner DefaultPadding = new PaddingDesigner(new Style());

        /// <summary>
        /// XORs the hashes of the four resolved sides; a null side hashes as the literal two-quote
        /// text.
        /// </summary>
        public override int GetHashCode()
        {
            return
                (Left ?? "\"\"").GetHashCode() ^
                (Right ?? "\"\"").GetHashCode() ^
                (Top ?? "\"\"").GetHashCode() ^
                (Bottom ?? "\"\"").GetHashCode();
        }

        /// <summary>
        /// Compares the resolved sides, so a side set to "Inherit" matches one set to the default.
        /// </summary>
        public override bool Equals(object obj)
        {
            return
                obj is PaddingDesigner other &&
                Left.Equals(other.Left) &&
                Right.Equals(other.Right) &&
                Top.Equals(other.Top) &&
                Bottom.Equals(other.Bottom);
        }

        /// <summary>
        /// Same resolution as in FontDesigner: null or "Inherit" becomes the default, and any other
        /// value is returned as text.
        /// </summary>
        private static string InheritValueToString(ExpressionInfo v, string def)
        {
            if (v == null)
                v = def;

            return (v.ToString() == "Inherit") ? def : v.ToString();
        }

        public ExpressionInfo Left => InheritValueToString(Component.PaddingLeft, (string)DesignerDefaults.Padding);
        public ExpressionInfo Right => InheritValueToString(Component.PaddingRight, (string)DesignerDefaults.Padding);
        public ExpressionInfo Top => InheritValueToString(Component.PaddingTop, (string)DesignerDefaults.Padding);
        public ExpressionInfo Bottom => InheritValueToString(Component.PaddingBottom, (string)DesignerDefaults.Padding);

        /// <summary>
        /// A side equal to DesignerDefaults.Padding is written as "Inherit", mirroring the getters.
        /// All four sides are then set inside one ComponentUpdate.
        /// </summary>
        public void Update(ExpressionInfo left, ExpressionInfo right, ExpressionInfo top, ExpressionInfo bottom)
        {
            if (left?.ToString() == DesignerDefaults.Padding)
                left = InheritValue;
            if (right?.ToString() == DesignerDefaults.Padding)
                right = InheritValue;
            if (top?.ToString() == DesignerDefaults.Padding)
                top = InheritValue;
            if (bottom?.ToString() == DesignerDefaults.Padding)
                bottom = InheritValue;

            using (new ComponentUpdate(this))
            {
                var properties = GetProperties();
                properties["PaddingLeft"].SetValue(this, left);
                properties["PaddingRight"].SetValue(this, right);
                properties["PaddingTop"].SetValue(this, top);
                properties["PaddingBottom"].SetValue(this, bottom);
            }
        }
    }

    /// <summary>
    /// Converts a PaddingDesigner to and from one summary string in the order left, right, top,
    /// bottom.
    /// </summary>
    internal sealed class PaddingItemDesignerConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Joins the four resolved sides with the culture's list separator, using the same left,
        /// right, top, bottom positions that ConvertFrom reads.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                PaddingDesigner padding = value as PaddingDesigner;

                if (padding != null)
                {
                    if (culture == null)
                    {
                        culture = CultureInfo.CurrentUICulture;
                    }

                    return string.Format(CultureInfo.InvariantCulture, "{0}{4} {1}{4} {2}{4} {3}",
                        padding.Left,
                        padding.Right,
                        padding.Top,
                        padding.Bottom,
                        culture.TextInfo.ListSeparator);
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Like the font converter, this updates and returns the PaddingDesigner held by the grid
        /// property instead of creating one.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string paddingInfoString = value as string;

            if (paddingInfoString != null)
            {
                PaddingDesigner padding = context.PropertyDescriptor?.GetValue(context.Instance) as PaddingDesigner;

                if (padding != null)
                {
                    string[] paddingInfo = BaseExpandableConverter.GetValuesFromList(paddingInfoString.Trim(), culture);
                    // Five or more pieces are rejected. Fewer than four are accepted, and each
                    // missing side is filled from DesignerDefaults.Padding.
                    if (paddingInfo.Length >= 5)
                        throw new ArgumentException(Resources.CommonResources.ParameterCountMismatch);

                    LengthExpressionInfoConverter lengthConverter = new LengthExpressionInfoConverter();
                    // For example, "2pt, 4pt" gives left 2pt and right 4pt, with top and bottom
                    // set to DesignerDefaults.Padding. Update then stores those two sides as
                    // "Inherit".
                    var paddingValues =
                        Enumerable.Range(0, 4).Select(i => lengthConverter.ConvertFrom(context, culture, i < paddingInfo.Length ? paddingInfo[i] : DesignerDefaults.Padding.ToString()) as ExpressionInfo).ToArray();
                    padding.Update(
                        ValidatePadding(paddingValues[0]),
                        ValidatePadding(paddingValues[1]),
                        ValidatePadding(paddingValues[2]),
                        ValidatePadding(paddingValues[3]));

                    return padding;
                }
            }

            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Only constant expressions are checked; other expressions are returned unchanged. A
        /// constant that evaluates to null becomes ExpressionInfo.EmptyString, and an empty string
        /// passes without a length check.
        /// </summary>
        private static ExpressionInfo ValidatePadding(ExpressionInfo expression)
        {
            if (expression.IsConstant)
            {
                var val = expression.EvalConst(false);
                if (val == null)
                    return ExpressionInfo.EmptyString;
                var s = val.ToString();
                if (s.Length > 0)
                {
                    // A non-empty constant must parse as a valid Length, otherwise an
                    // ArgumentException is thrown.
                    var length = new Length(s);
                    if (!length.IsValid)
                        throw new ArgumentException(Resources.CommonResources.InvalidExpressionLength);
                    // The accepted range is 0pt to 1000pt inclusive. Values outside it, such as
                    // "-1pt" or "1001pt", throw with both bounds in the message.
                    var minValue = new Length("0pt");
                    var maxValue = new Length("1000pt");
                    if (length < minValue || length > maxValue)
                        throw new Exception(string.Format(Resources.CommonResources.InvalidLengthUnitRange, minValue.ToString(CultureInfo.InvariantCulture), maxValue.ToString(CultureInfo.InvariantCulture)));
                }
            }
            return expression;
        }

        /// <summary>
        /// Lists the four padding sides in left, right, top, bottom order in the expanded grid,
        /// matching the summary string.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            return GetProperties(context, value, attributes, new string[] { "PaddingLeft", "PaddingRight", "PaddingTop", "PaddingBottom" });
        }

        /// <summary>
        /// Takes the base converter's property list and sorts it by the given names.
        /// </summary>
        public PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes, string[] propertySortOrder)
        {
            return base
                .GetProperties(context, value, attributes)
                .Sort(propertySortOrder);
        }
    }
}
