/*
 * Groups a fill's gradient style, fill colour and gradient end colour into one expandable property
 * on a CustomReportItem. The constructor registers three ExpressionInfo descriptors, each stored
 * under a name built from the substitution prefix. Their defaults come from the comma-separated
 * default string, which the base constructor parses before the descriptors are made. The getters
 * read current and default values through those descriptors. FillStyleConverter shows the end
 * colour row only while a gradient is in use, and always in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Dashboard.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Dashboard;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor;
using DdrDesigner = GrapeCity.QuaveRen.Design.DdrDesigner;


namespace GrapeCity.QuaveRen.Dashboard.Design.Properties
{
    /// <summary>
    /// This converter replaces the base converter, so the grid gets the gradient-aware property
    /// list.
    /// </summary>
    [TypeConverter(typeof(FillStyleConverter))]
    internal sealed class DesignFillStyle : CompoundType
    {
        //
        // NOTE:
        // Properties names should be kept in sync with ExtendedMultiStatePassHandler.KnownStyleProperties.
        //
        public static readonly string
            GradientStylePropertyName = "GradientStyle",
            FillColorPropertyName = "FillColor",
            GradientEndColorPropertyName = "GradientEndColor";

        // default values for the FillStyleEditor
        private string _defaultGradientStyle;
        private string _defaultFillColor;
        private string _defaultGradientEndColor;
        // Properties sort order, it should be kept the same with "FillStyleEditor.BeginEdit"
        private static readonly string[] PropertySortOrder = {
                    GradientStylePropertyName,
                    FillColorPropertyName,
                    GradientEndColorPropertyName
                };

        /// <summary>
        /// The base constructor has already parsed defaultValue into the default fields by the time
        /// this body runs. With a null or empty default string those fields are still null here.
        /// </summary>
        public DesignFillStyle(CustomReportItem reportItem,
                               string substitution,
                               string defaultValue)
            : base(reportItem, defaultValue)
        {
            // GradientStyle
            this.CustomProperties.Add(
                CustomProperty.Create(
                    GradientStylePropertyName,
                    Utils.CombinePropertyName(substitution, "GradientStyle"),
                    typeof(ExpressionInfo),
                    new Attribute[]{
                                new RefreshPropertiesAttribute(RefreshProperties.All),
                                new DefaultValueAttribute(_defaultGradientStyle),
                                new ExpressionBaseTypeAttribute(typeof(GradientType)),
                                new TypeConverterAttribute(typeof(DdrDesigner.Tools.EnumExpressionInfoConverter))}));

            // FillColor
            this.CustomProperties.Add(
                CustomProperty.Create(
                    FillColorPropertyName,
                    Utils.CombinePropertyName(substitution, "FillColor"),
                    typeof(ExpressionInfo),
                    new Attribute[]{
                                new DefaultValueAttribute(_defaultFillColor),
                                new TypeConverterAttribute(typeof(DdrDesigner.Tools.ColorTransparentExpressionInfoConverter)),
                                new EditorAttribute(typeof(ColorTypeEditorWithTransparent), typeof(System.Drawing.Design.UITypeEditor))}));

            // GradientEndColor
            this.CustomProperties.Add(
                CustomProperty.Create(
                    GradientEndColorPropertyName,
                    Utils.CombinePropertyName(substitution, "GradientEndColor"),
                    typeof(ExpressionInfo),
                    new Attribute[]{
                                new DefaultValueAttribute(_defaultGradientEndColor),
                                new TypeConverterAttribute(typeof(DdrDesigner.Tools.ColorTransparentExpressionInfoConverter)),
                                new EditorAttribute(typeof(ColorTypeEditorWithTransparent), typeof(System.Drawing.Design.UITypeEditor))}));
        }

        protected override void InitDefaultValues(string[] defaultValues)
        {
            // These are the built-in fallbacks, overridden by position. For example, "Linear, Red"
            // yields style Linear, fill Red and end colour White; parts beyond the third are
            // ignored.
            string[] values = { "None", "Black", "White" };

            for (int i = 0; i < values.Length && i < defaultValues.Length; ++i)
            {
                values[i] = defaultValues[i];
            }

            _defaultGradientStyle = values[0];
            _defaultFillColor = values[1];
            _defaultGradientEndColor = values[2];
        }

        public ExpressionInfo GradientStyle
        {
            // Reads through the descriptor, so an absent entry returns the default expression.
            get { return (ExpressionInfo)this.CustomProperties[GradientStylePropertyName].GetValue(CustomReportItem); }
        }

        public ExpressionInfo FillColor
        {
            get { return (ExpressionInfo)this.CustomProperties[FillColorPropertyName].GetValue(CustomReportItem); }
        }

        public ExpressionInfo GradientEndColor
        {
            get { return (ExpressionInfo)this.CustomProperties[GradientEndColorPropertyName].GetValue(CustomReportItem); }
        }

        public ExpressionInfo DefaultGradientStyle
        {
            // The default is converted from the DefaultValueAttribute string by the descriptor's
            // converter and cached there.
            get { return (ExpressionInfo)this.CustomProperties[GradientStylePropertyName].DefaultValue; }
        }

        public ExpressionInfo DefaultFillColor
        {
            get { return (ExpressionInfo)this.CustomProperties[FillColorPropertyName].DefaultValue; }
        }

        public ExpressionInfo DefaultGradientEndColor
        {
            get { return (ExpressionInfo)this.CustomProperties[GradientEndColorPropertyName].DefaultValue; }
        }

        /// <summary>
        /// Expects a DesignFillStyle as the value; any other object fails the cast.
        /// </summary>
        internal sealed class FillStyleConverter : CompoundTypeConverter
        {
            public override System.ComponentModel.PropertyDescriptorCollection GetProperties(
                ITypeDescriptorContext context,
                object value,
                System.Attribute[] attributes)
            {
                DesignFillStyle fill = (DesignFillStyle)value;
                // The current style is compared with the expression for "None". When they are
                // equal, the end colour row is left out of the list.
                bool noGradient = ExpressionInfo.FromString("None") == fill.GradientStyle;
                List<PropertyDescriptor> propertyList = new List<PropertyDescriptor>(3);

                propertyList.Add(fill.CustomProperties[GradientStylePropertyName]);
                propertyList.Add(fill.CustomProperties[FillColorPropertyName]);
                if (!noGradient)
                {
                    propertyList.Add(fill.CustomProperties[GradientEndColorPropertyName]);
                }

                // Sorting by PropertySortOrder fixes the row order regardless of the collection's
                // Hashtable order.
                return new PropertyDescriptorCollection(propertyList.ToArray()).Sort(PropertySortOrder);
            }
        }
    }
}
