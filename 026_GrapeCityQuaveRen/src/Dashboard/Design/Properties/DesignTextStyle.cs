/*
 * Groups font family, size, style and colour into one expandable property on a CustomReportItem.
 * The base constructor parses the comma-separated default string into the four default fields
 * through InitDefaultValues. The constructor then registers one ExpressionInfo descriptor per font
 * attribute, each stored under a name prefixed by the substitution. The getters read current and
 * default expressions through those descriptors. TextStyleConverter shows all four rows in a fixed
 * order, and the base converter joins their values into the collapsed text.
 */
using System;
using System.ComponentModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Dashboard.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using DdrDesigner = GrapeCity.QuaveRen.Design.DdrDesigner;


namespace GrapeCity.QuaveRen.Dashboard.Design.Properties
{
    /// <summary>
    /// The names declared below are the designer names and the keys into CustomProperties. The
    /// stored entry names add the substitution prefix to them.
    /// </summary>
    [TypeConverter(typeof(TextStyleConverter))]
    internal sealed class DesignTextStyle : CompoundType
    {
        //
        // NOTE:
        // Properties names should be kept in sync with ExtendedMultiStatePassHandler.KnownStyleProperties.
        //
        internal static readonly string
            FontFamilyPropertyName = "FontFamily",
            FontSizePropertyName = "FontSize",
            FontStylePropertyName = "FontStyle",
            FontColorPropertyName = "FontColor";

        private string _defaultFontFamily;
        private string _defaultFontSize;
        private string _defaultFontStyle;
        private string _defaultFontColor;
        // Properties sort order
        private static readonly string[] PropertySortOrder = {
                    FontFamilyPropertyName,
                    FontSizePropertyName,
                    FontStylePropertyName,
                    FontColorPropertyName
                };

        /// <summary>
        /// The default fields are set before the attributes below are created, because
        /// InitDefaultValues runs from the base constructor. With a null or empty default string
        /// they stay null.
        /// </summary>
        public DesignTextStyle(CustomReportItem reportItem,
                               string substitution,
                               string defaultValue)
            : base(reportItem, defaultValue)
        {
            // Each font descriptor pairs its own expression converter with the shared expression
            // editor. The grid shows the plain name, while the report item stores the prefixed
            // one.
            this.CustomProperties.Add(
                CustomProperty.Create(
                    FontFamilyPropertyName,
                    Utils.CombinePropertyName(substitution, "FontFamily"),
                    typeof(ExpressionInfo),
                    new Attribute[]{
                                new DefaultValueAttribute(_defaultFontFamily),
                                new TypeConverterAttribute(typeof(DdrDesigner.Tools.FontFamilyExpressionInfoConverter)),
                                new EditorAttribute(typeof(DdrDesigner.Tools.ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))
                    }));

            this.CustomProperties.Add(
                CustomProperty.Create(
                    FontSizePropertyName,
                    Utils.CombinePropertyName(substitution, "FontSize"),
                    typeof(ExpressionInfo),
                    new Attribute[]{
                                new DefaultValueAttribute(_defaultFontSize),
                                new TypeConverterAttribute(typeof(DdrDesigner.Tools.FontSizeExpressionInfoConverter)),
                                new EditorAttribute(typeof(DdrDesigner.Tools.ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))
                    }));

            // FontStyle names System.Drawing.FontStyle as its expression base type, which is the
            // enum type its enum converter works with.
            this.CustomProperties.Add(
                CustomProperty.Create(
                    FontStylePropertyName,
                    Utils.CombinePropertyName(substitution, "FontStyle"),
                    typeof(ExpressionInfo),
                    new Attribute[]{
                                new DefaultValueAttribute(_defaultFontStyle),
                                new ExpressionBaseTypeAttribute(typeof(System.Drawing.FontStyle)),
                                new TypeConverterAttribute(typeof(DdrDesigner.Tools.EnumExpressionInfoConverter)),
                                new EditorAttribute(typeof(DdrDesigner.Tools.ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))
                    }));

            // Font colour uses the plain colour converter and editor, not the transparent-capable
            // ones used by the fill style.
            this.CustomProperties.Add(
                CustomProperty.Create(
                    FontColorPropertyName,
                    Utils.CombinePropertyName(substitution, "FontColor"),
                    typeof(ExpressionInfo),
                    new Attribute[]{
                                new DefaultValueAttribute(_defaultFontColor),
                                new TypeConverterAttribute(typeof(DdrDesigner.Tools.ColorExpressionInfoConverter)),
                                new EditorAttribute(typeof(DdrDesigner.Editors.ColorEditor.ColorTypeEditor), typeof(System.Drawing.Design.UITypeEditor))}));
        }

        protected override void InitDefaultValues(string[] defaultValues)
        {
            // These are positional fallbacks. "Tahoma, 12pt" gives Tahoma, 12pt, Regular and
            // Black; parts past the fourth are ignored.
            string[] values = { "Arial", "10pt", "Regular", "Black" };

            for (int i = 0; i < values.Length && i < defaultValues.Length; ++i)
            {
                values[i] = defaultValues[i];
            }

            _defaultFontFamily = values[0];
            _defaultFontSize = values[1];
            _defaultFontStyle = values[2];
            _defaultFontColor = values[3];
        }

        public ExpressionInfo FontFamily
        {
            // An absent entry returns the default expression, so the getter never reports the
            // property as unset.
            get { return (ExpressionInfo)this.CustomProperties[FontFamilyPropertyName].GetValue(CustomReportItem); }
        }

        public ExpressionInfo FontSize
        {
            get { return (ExpressionInfo)this.CustomProperties[FontSizePropertyName].GetValue(CustomReportItem); }
        }

        public ExpressionInfo FontStyle
        {
            get { return (ExpressionInfo)this.CustomProperties[FontStylePropertyName].GetValue(CustomReportItem); }
        }

        public ExpressionInfo FontColor
        {
            get { return (ExpressionInfo)this.CustomProperties[FontColorPropertyName].GetValue(CustomReportItem); }
        }

        public ExpressionInfo DefaultFontFamily
        {
            // The default expressions come from the DefaultValueAttribute through each
            // descriptor's converter and are cached after the first read.
            get { return (ExpressionInfo)this.CustomProperties[FontFamilyPropertyName].DefaultValue; }
        }

        public ExpressionInfo DefaultFontSize
        {
            get { return (ExpressionInfo)this.CustomProperties[FontSizePropertyName].DefaultValue; }
        }

        public ExpressionInfo DefaultFontStyle
        {
            get { return (ExpressionInfo)this.CustomProperties[FontStylePropertyName].DefaultValue; }
        }

        public ExpressionInfo DefaultFontColor
        {
            get { return (ExpressionInfo)this.CustomProperties[FontColorPropertyName].DefaultValue; }
        }

        internal sealed class TextStyleConverter : CompoundTypeConverter
        {
            public override System.ComponentModel.PropertyDescriptorCollection GetProperties(
                ITypeDescriptorContext context,
                object value,
                System.Attribute[] attributes)
            {
                // Unlike the fill converter, this one hides nothing; it only puts the base list
                // into PropertySortOrder. The collapsed text therefore reads family, size, style,
                // colour.
                return base.GetProperties(context, value, attributes).Sort(PropertySortOrder);
            }
        }
    }
}
