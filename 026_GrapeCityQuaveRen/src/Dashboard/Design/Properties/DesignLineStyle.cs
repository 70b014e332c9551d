/*
 * Groups a line's colour and width into one expandable property on a CustomReportItem. As with the
 * other compound styles, the base constructor parses the comma-separated default string before the
 * two ExpressionInfo descriptors are registered. The getters read current values, and the defaults
 * converted from the attributes, through those descriptors. The class declares no converter of its
 * own, so its rows appear in the order of the descriptor collection.
 */
using System;
using System.ComponentModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Dashboard.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor;
using DdrDesigner = GrapeCity.QuaveRen.Design.DdrDesigner;

namespace GrapeCity.QuaveRen.Dashboard.Design.Properties
{
    internal sealed class DesignLineStyle : CompoundType
    {
        //
        // NOTE:
        // Properties names should be kept in sync with ExtendedMultiStatePassHandler.KnownLineProperties.
        //
        public static readonly string
            LineColorPropertyName = "LineColor",
            LineWidthPropertyName = "LineWidth";

        private string _defaultColor;
        private string _defaultWidth;

        /// <summary>
        /// The default fields are already filled by InitDefaultValues, which runs from the base
        /// constructor. The width default passes through ExpressionInfo.FromString and back to a
        /// string before it becomes the attribute value, while the colour default is used as given.
        /// </summary>
        public DesignLineStyle(CustomReportItem reportItem,
                               string substitution,
                               string defaultValue)
            : base(reportItem, defaultValue)
        {
            // LineColor
            this.CustomProperties.Add(
                CustomProperty.Create(
                    LineColorPropertyName,
                    Utils.CombinePropertyName(substitution, "LineColor"),
                    typeof(ExpressionInfo),
                    new Attribute[]{
                                new DefaultValueAttribute(_defaultColor),
                                new EditorAttribute(typeof(ColorTypeEditor), typeof(System.Drawing.Design.UITypeEditor)),
                                new TypeConverterAttribute(typeof(DdrDesigner.Tools.ColorExpressionInfoConverter))}));

            // LineWidth
            this.CustomProperties.Add(
                CustomProperty.Create(
                    LineWidthPropertyName,
                    Utils.CombinePropertyName(substitution, "LineWidth"),
                    typeof(ExpressionInfo),
                    new Attribute[]{
                                new DefaultValueAttribute((string)ExpressionInfo.FromString(_defaultWidth)),
                                new System.ComponentModel.TypeConverterAttribute(typeof(DdrDesigner.Tools.LengthExpressionInfoConverter))}));
        }

        protected override void InitDefaultValues(string[] defaultValues)
        {
            // These fallbacks are replaced by position. "Red" gives colour Red and width 1pt, and
            // in "Red, 2pt, x" the third part is ignored.
            string[] values = { "Black", "1pt" };

            for (int i = 0; i < values.Length && i < defaultValues.Length; ++i)
            {
                values[i] = defaultValues[i];
            }

            _defaultColor = values[0];
            _defaultWidth = values[1];
        }

        public ExpressionInfo LineColor
        {
            // An absent entry returns the descriptor's default expression.
            get { return (ExpressionInfo)this.CustomProperties[LineColorPropertyName].GetValue(CustomReportItem); }
        }

        public ExpressionInfo LineWidth
        {
            get { return (ExpressionInfo)this.CustomProperties[LineWidthPropertyName].GetValue(CustomReportItem); }
        }

        public ExpressionInfo DefaultLineColor
        {
            get { return (ExpressionInfo)this.CustomProperties[LineColorPropertyName].DefaultValue; }
        }

        public ExpressionInfo DefaultLineWidth
        {
            // This default is the attribute string converted by the length expression converter
            // and cached in the descriptor.
            get { return (ExpressionInfo)this.CustomProperties[LineWidthPropertyName].DefaultValue; }
        }
    }
}
