/*
 * Four type converters let a property grid show a composite style value as one line of text and
 * also expand it into named sub-properties. The values are border style, border width, background
 * image and rounding radius. The border and radius converters split the text with
 * GetValuesFromList into at most five expressions. One entry sets only the default, and two to
 * five fill the parts in order, with missing ones taken from a designer default. ConvertTo writes
 * the value back in the same order, or writes only the default when the other four parts are
 * empty, so text typed and text shown match. GetProperties and CreateInstance share the same
 * sub-property names, which is how grid edits rebuild the value.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    /// <summary>
    /// Converter for <see cref="BorderStyleDesigner"/> to <see cref="string"/> and back.
    /// </summary>
    internal sealed class BorderStyleRootConverter : BaseExpandableConverter
    {
        /// <summary>
        /// Cache of the drop-down entries, built on the first GetStandardValues call and reused
        /// afterwards; it stays null until a build succeeds.
        /// </summary>
        private System.ComponentModel.TypeConverter.StandardValuesCollection _enumValues = null!;

        /// <inheritdoc/>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo? culture, object value)
        {
            if (value is string stringValue)
            {
                var styleStr = stringValue.Trim();

                // Blank or whitespace-only input resets the whole value to the designer default
                // border style instead of raising an error.
                if (string.IsNullOrEmpty(styleStr))
                    return new BorderStyleDesigner(DesignerDefaults.DefaultBorderStyle);

                // Position in this array decides the part: index 0 is Default, then Left, Right,
                // Top and Bottom, matching the constructor order used below and in CreateInstance.
                string[] styles = GetValuesFromList(styleStr, culture);
                int count = styles.Length;

                EnumExpressionInfoConverter converter = new EnumExpressionInfoConverter();
                // A single entry uses the one-argument constructor, so only the default is set;
                // the first entry is always converted with false as the last flag and every later
                // entry with true.
                if (count == 1)
                    return new BorderStyleDesigner(converter.ConvertFrom(context, culture, styles[0], false) as ExpressionInfo);

                // Two to five entries are spread over the five parts; six or more fall through to
                // the exception.
                if (count < 6)
                {
                    ExpressionInfo?[] styleExp = new ExpressionInfo[5];

                    for (int i = 0; i < 5; i++)
                    {
                        // Entries past the end are padded with DesignerDefaults.BorderStyle. For
                        // example, "Solid, Dashed" gives count 2, so Default is Solid, Left is
                        // Dashed, and Right, Top and Bottom take the default.
                        string styleStr1 = i > count - 1 ? (string)DesignerDefaults.BorderStyle : styles[i];
                        styleExp[i] = converter.ConvertFrom(context, culture, styleStr1, i != 0) as ExpressionInfo;
                    }

                    return new BorderStyleDesigner(styleExp[0], styleExp[1], styleExp[2], styleExp[3], styleExp[4]);
                }

                // More than five entries cannot map onto the five parts, so the edit is rejected
                // with a count-mismatch message.
                throw new ArgumentException(CommonResources.ParameterCountMismatch);
            }

            // Non-string input is left to the base converter.
            return base.ConvertFrom(context, culture, value);
        }

        /// <inheritdoc/>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo? culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                var converter = new EnumExpressionInfoConverter();

                // A bare ExpressionInfo is converted on its own rather than as a five-part value,
                // so one enum expression also renders as text here.
                if (value is ExpressionInfo exp)
                    return converter.ConvertTo(context, culture, exp, destinationType);

                // Any value that is neither an expression nor a BorderStyleDesigner renders as an
                // empty string.
                if (value is not BorderStyleDesigner borderStyles)
                    return string.Empty;

                // With no culture given, the current UI culture supplies the list separator.
                if (culture == null)
                    culture = CultureInfo.CurrentUICulture;

                // A space follows the culture's list separator; under a culture whose separator is
                // a comma, parts are joined with ", ".
                var listSeparator = culture.TextInfo.ListSeparator + " ";

                // When all four sides are empty only the default is written, so a one-value entry
                // round-trips as one value.
                if (DesignerHelpers.IsEmptyExpression(borderStyles.Left) && DesignerHelpers.IsEmptyExpression(borderStyles.Right)
                                                          && DesignerHelpers.IsEmptyExpression(borderStyles.Top) && DesignerHelpers.IsEmptyExpression(borderStyles.Bottom))
                    return converter.ConvertTo(context, culture, borderStyles.Default, destinationType);

                // The full form always writes all five parts in parse order, so feeding this text
                // back into ConvertFrom restores the same parts.
                System.Text.StringBuilder sb = new System.Text.StringBuilder(50);
                sb.Append(converter.ConvertTo(context, culture, borderStyles.Default, destinationType));
                sb.Append(listSeparator);
                sb.Append(converter.ConvertTo(context, culture, borderStyles.Left, destinationType));
                sb.Append(listSeparator);
                sb.Append(converter.ConvertTo(context, culture, borderStyles.Right, destinationType));
                sb.Append(listSeparator);
                sb.Append(converter.ConvertTo(context, culture, borderStyles.Top, destinationType));
                sb.Append(listSeparator);
                sb.Append(converter.ConvertTo(context, culture, borderStyles.Bottom, destinationType));

                return sb.ToString();
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <inheritdoc/>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // These names pick the sub-properties shown when the value is expanded; they must
            // match the keys read in CreateInstance.
            return GetProperties(context, value, attributes, new[] { "Default", "Left", "Right", "Top", "Bottom" });
        }

        /// <inheritdoc/>
        public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
        {
            // Rebuilds the value from the grid's edited sub-properties; each entry is cast to
            // ExpressionInfo, so a null entry passes through as null.
            return new BorderStyleDesigner((ExpressionInfo)propertyValues["Default"]! ,
                (ExpressionInfo)propertyValues["Left"]!,
                (ExpressionInfo)propertyValues["Right"]!,
                (ExpressionInfo)propertyValues["Top"]!,
                (ExpressionInfo)propertyValues["Bottom"]!);
        }

        /// <inheritdoc />
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // Returning true makes the grid offer a drop-down filled by GetStandardValues.
            return true;
        }

        /// <inheritdoc />
        public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The list is built lazily once, and later calls return the cached collection.
            if (_enumValues == null)
            {
                try
                {
                    // The enum to list comes from the ExpressionBaseTypeAttribute on the property
                    // being edited, so one converter serves any enum-backed style property.
                    var enumType = ((ExpressionBaseTypeAttribute)context.PropertyDescriptor.Attributes[typeof(ExpressionBaseTypeAttribute)]).BaseType;
                    var enumValues = Enum.GetNames(enumType);

                    // Only for the BorderStyle enum are names starting with "DashDot" removed;
                    // other enums keep all their names.
                    if (enumType == typeof(BorderStyle))
                    {
                        // hide dash-dot styles
                        enumValues = enumValues.Where(s => !s.StartsWith("DashDot")).ToArray();
                    }

                    int count = enumValues.Length;

                    var values = new BorderStyleDesigner[count];

                    for (int i = 0; i < count; i++)
                    {
                        // Each entry wraps a single enum name as the default part only, so picking
                        // one sets one style for every side.
                        values[i] = new BorderStyleDesigner(ExpressionInfo.FromString(enumValues[i]));
                    }

                    _enumValues = new System.ComponentModel.TypeConverter.StandardValuesCollection(values);
                }
                catch (ArgumentNullException)
                {
                    // Enum.GetNames throws ArgumentNullException for a null type and
                    // ArgumentException for a non-enum type; in both cases the cache is still
                    // null, so null is returned and the next call tries again.
                    return _enumValues;
                }
                catch (ArgumentException)
                {
                    return _enumValues;
                }
            }

            return _enumValues;
        }
    }

    /// <summary>
    /// Converter for <see cref="BorderWidthDesigner"/> to <see cref="string"/> and back.
    /// </summary>
    internal sealed class BorderWidthRootConverter : BaseExpandableConverter
    {
        /// <inheritdoc/>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo? culture, object value)
        {
            if (value is string stringValue)
            {
                var widthStr = stringValue.Trim();

                // Blank input resets to the designer default border width.
                if (string.IsNullOrEmpty(widthStr))
                    return new BorderWidthDesigner(DesignerDefaults.DefaultBorderWidth);

                // Positions map as in the border style converter: Default, Left, Right, Top,
                // Bottom.
                string[] widths = GetValuesFromList(widthStr, culture);
                int count = widths.Length;

                var converter = new LengthExpressionInfoConverter();
                if (count == 1)
                    return new BorderWidthDesigner(converter.ConvertFrom(context, culture, widths[0], false) as ExpressionInfo);

                if (count < 6)
                {
                    ExpressionInfo?[] widthExp = new ExpressionInfo[5];

                    for (int i = 0; i < 5; i++)
                    {
                        // Missing trailing entries become DesignerDefaults.BorderWidth. For
                        // example, three widths fill Default, Left and Right, and Top and Bottom
                        // get the default.
                        string widthStr1 = i > count - 1 ? (string)DesignerDefaults.BorderWidth : widths[i];
                        widthExp[i] = converter.ConvertFrom(context, culture, widthStr1, i != 0) as ExpressionInfo;
                    }

                    return new BorderWidthDesigner(widthExp[0], widthExp[1], widthExp[2], widthExp[3], widthExp[4]);
                }

                // Six or more widths are rejected.
                throw new ArgumentException(CommonResources.ParameterCountMismatch);
            }

            return base.ConvertFrom(context, culture, value);
        }

        /// <inheritdoc/>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo? culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                // Unlike the style converter, a bare ExpressionInfo is not handled here and
                // renders as an empty string.
                if (value is not BorderWidthDesigner borderWidths)
                    return string.Empty;

                var converter = new LengthExpressionInfoConverter();

                if (culture == null)
                    culture = CultureInfo.CurrentUICulture;

                // Same ", "-style joiner as the other converters, taken from the resolved culture.
                var listSeparator = culture.TextInfo.ListSeparator + " ";

                // Compact form: only the default is written when no side has its own width.
                if (DesignerHelpers.IsEmptyExpression(borderWidths.Left) && DesignerHelpers.IsEmptyExpression(borderWidths.Right)
                                                          && DesignerHelpers.IsEmptyExpression(borderWidths.Top) && DesignerHelpers.IsEmptyExpression(borderWidths.Bottom))
                    return converter.ConvertTo(context, culture, borderWidths.Default, destinationType);

                // Full form in parse order so the text can be read back into the same five parts.
                System.Text.StringBuilder sb = new System.Text.StringBuilder(35);
                sb.Append(converter.ConvertTo(context, culture, borderWidths.Default, typeof(string)));
                sb.Append(listSeparator);
                sb.Append(converter.ConvertTo(context, culture, borderWidths.Left, typeof(string)));
                sb.Append(listSeparator);
                sb.Append(converter.ConvertTo(context, culture, borderWidths.Right, typeof(string)));
                sb.Append(listSeparator);
                sb.Append(converter.ConvertTo(context, culture, borderWidths.Top, typeof(string)));
                sb.Append(listSeparator);
                sb.Append(converter.ConvertTo(context, culture, borderWidths.Bottom, typeof(string)));

                return sb.ToString();
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <inheritdoc/>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // Sub-property names for the expanded grid; they must match the CreateInstance keys.
            return GetProperties(context, value, attributes, new[] { "Default", "Left", "Right", "Top", "Bottom" });
        }

        /// <inheritdoc/>
        public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
        {
            // Rebuilds the width value from the five edited sub-properties in constructor order.
            return new BorderWidthDesigner((ExpressionInfo)propertyValues["Default"]!,
                (ExpressionInfo)propertyValues["Left"]!,
                (ExpressionInfo)propertyValues["Right"]!,
                (ExpressionInfo)propertyValues["Top"]!,
                (ExpressionInfo)propertyValues["Bottom"]!);
        }
    }

    /// <summary>
    /// Converter for <see cref="BackgroundImageDesigner"/> to <see cref="string"/> and back.
    /// </summary>
    internal sealed class BackgroundImageRootConverter : BaseExpandableConverter
    {
        /// <inheritdoc/>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo? culture, object value)
        {
            if (value is string stringValue)
            {
                // The whole trimmed text is one Value expression; no list splitting applies to
                // background images.
                var str = stringValue.Trim();
                var valueConverter = new BackgroundImageValueExpressionInfoConverter();
                var valueExp = (ExpressionInfo?)valueConverter.ConvertFrom(context, culture, str);

                // When the edited object is a ReportItem, its current Source, MIMEType and
                // BackgroundRepeat are kept and only Value comes from the text; the text is
                // converted a second time here rather than reusing valueExp.
                if (context != null && context.Instance is ReportItem reportObj)
                {
                    var backImg = reportObj.Style.BackgroundImage;
                    return new BackgroundImageDesigner(backImg.Source,
                        (ExpressionInfo?)valueConverter.ConvertFrom(context, culture, str), backImg.MIMEType, backImg.BackgroundRepeat);
                }

                // Without a report item, only Value is set.
                return new BackgroundImageDesigner(valueExp);
            }

            return base.ConvertFrom(context, culture, value);
        }

        /// <inheritdoc/>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo? culture, object value, Type destinationType)
        {
            // Only the Value part is shown as text; the other parts are reached by expanding the
            // property.
            if (destinationType == typeof(string) && value is BackgroundImageDesigner designer)
            {
                return new BackgroundImageValueExpressionInfoConverter().ConvertTo(context, culture, designer.Value, typeof(string));
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <inheritdoc/>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // Four sub-properties, unlike the five-part converters; these names are the keys
            // CreateInstance reads.
            return GetProperties(context, value, attributes, new[] { "Source", "Value", "MIMEType", "BackgroundRepeat" });
        }

        /// <inheritdoc/>
        public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
        {
            // If the Value entry already holds a whole BackgroundImageDesigner, it is returned
            // unchanged instead of being cast to ExpressionInfo.
            if (propertyValues["Value"] is BackgroundImageDesigner designer)
                return designer;
            return new BackgroundImageDesigner((ImageSource)propertyValues["Source"]!,
                (ExpressionInfo)propertyValues["Value"]!,
                (ExpressionInfo)propertyValues["MIMEType"]!,
                (ExpressionInfo)propertyValues["BackgroundRepeat"]!);
        }
    }

    /// <summary>
    /// Converter for <see cref="DesignRoundingRadius"/> to <see cref="string"/> and back.
    /// </summary>
    internal sealed class RoundingRadiusRootConverter : BaseExpandableConverter
    {
        /// <inheritdoc/>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo? culture, object value)
        {
            if (value is string stringValue)
            {
                var radiusStr = stringValue.Trim();

                // This test reads the untrimmed original string; an empty string returns the
                // designer default radius.
                if (string.IsNullOrEmpty((string)value))
                    return new DesignRoundingRadius(DesignerDefaults.DefaultRoundingRadius);

                // The culture is resolved before splitting here, so GetValuesFromList always
                // receives a non-null culture from this converter.
                if (culture == null)
                    culture = CultureInfo.CurrentUICulture;

                // Positions map to Default, TopLeft, TopRight, BottomLeft, BottomRight, the same
                // order ConvertTo writes.
                var radii = GetValuesFromList(radiusStr, culture);
                int count = radii.Length;

                var converter = new LengthExpressionInfoConverter();
                if (count == 1)
                    return new DesignRoundingRadius(converter.ConvertFrom(context, culture, radii[0], false) as ExpressionInfo);

                if (count < 6)
                {
                    ExpressionInfo?[] radiusExp = new ExpressionInfo[5];

                    for (int i = 0; i < 5; i++)
                    {
                        // Missing corners take DesignerDefaults.RoundingRadius. For example, "2pt,
                        // 4pt, 6pt" gives Default 2pt, TopLeft 4pt, TopRight 6pt, and BottomLeft
                        // and BottomRight the default.
                        var radiusStr1 = i > count - 1 ? (string)DesignerDefaults.RoundingRadius : radii[i];
                        radiusExp[i] = converter.ConvertFrom(context, culture, radiusStr1, i != 0) as ExpressionInfo;
                    }

                    return new DesignRoundingRadius(radiusExp[0], radiusExp[1], radiusExp[2], radiusExp[3], radiusExp[4]);
                }

                // Six or more radii are rejected.
                throw new ArgumentException(CommonResources.ParameterCountMismatch);
            }

            return base.ConvertFrom(context, culture, value);
        }

        /// <inheritdoc/>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo? culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                // Any value other than a DesignRoundingRadius renders as an empty string.
                if (value is not DesignRoundingRadius roundingRadius)
                    return string.Empty;

                if (culture == null)
                    culture = CultureInfo.CurrentUICulture;

                var listSeparator = culture.TextInfo.ListSeparator + " ";
                var converter = new LengthExpressionInfoConverter();

                // Compact form when no corner has its own radius.
                if (DesignerHelpers.IsEmptyExpression(roundingRadius.TopLeft) && DesignerHelpers.IsEmptyExpression(roundingRadius.TopRight)
                                                          && DesignerHelpers.IsEmptyExpression(roundingRadius.BottomLeft) && DesignerHelpers.IsEmptyExpression(roundingRadius.BottomRight))
                    return converter.ConvertTo(context, culture, roundingRadius.Default, typeof(string));

                // Full form lists the default first, then the corners clockwise from top-left
                // except that BottomLeft precedes BottomRight, matching the parse order.
                System.Text.StringBuilder sb = new System.Text.StringBuilder(50);
                sb.Append(converter.ConvertTo(context, culture, roundingRadius.Default, typeof(string)));
                sb.Append(listSeparator);
                sb.Append(converter.ConvertTo(context, culture, roundingRadius.TopLeft, typeof(string)));
                sb.Append(listSeparator);
                sb.Append(converter.ConvertTo(context, culture, roundingRadius.TopRight, typeof(string)));
                sb.Append(listSeparator);
                sb.Append(converter.ConvertTo(context, culture, roundingRadius.BottomLeft, typeof(string)));
                sb.Append(listSeparator);
                sb.Append(converter.ConvertTo(context, culture, roundingRadius.BottomRight, typeof(string)));

                return sb.ToString();
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <inheritdoc/>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // Corner names replace the side names used by the border converters; they must match
            // the CreateInstance keys.
            return GetProperties(context, value, attributes, new[] { "Default", "TopLeft", "TopRight", "BottomLeft", "BottomRight" });
        }

        /// <inheritdoc/>
        public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
        {
            // Rebuilds the radius from the five edited sub-properties in constructor order.
            return new DesignRoundingRadius((ExpressionInfo)propertyValues["Default"]!,
                (ExpressionInfo)propertyValues["TopLeft"]!,
                (ExpressionInfo)propertyValues["TopRight"]!,
                (ExpressionInfo)propertyValues["BottomLeft"]!,
                (ExpressionInfo)propertyValues["BottomRight"]!);
        }
    }
}
