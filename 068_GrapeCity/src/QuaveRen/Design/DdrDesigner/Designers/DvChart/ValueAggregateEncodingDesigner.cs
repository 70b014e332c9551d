/*
 * Shows a value encoding in the property grid with a Type switch between two shapes: a simple
 * field, a flat list of expressions edited through Value, and a complex field, named subfields
 * edited through Subfields. Changing Type rebuilds the model's Field in the other shape, carries
 * its expressions across, and wraps the new field in a fresh design collection.
 * ValueAggregateEncodingConverter hides whichever of Value and Subfields doesn't fit the current
 * Type.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Linq;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors;
using GrapeCity.QuaveRen.Design.Resources.Ddr;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rendering.Components.DV;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
    [TypeConverter(typeof(ValueAggregateEncodingConverter))]
    internal class ValueAggregateEncodingDesigner : ItemDesignerBase<ValueAggregateEncoding>, IReportItemChild
    {
        /// <summary>
        /// Backing value for Type; a type the setter's switch doesn't handle is stored without
        /// rebuilding any field.
        /// </summary>
        private EncodingField.FieldType _type;

        public ReportItem Parent { get; }

        public ValueAggregateEncodingDesigner(ValueAggregateEncoding component, ReportItem parent) : base(component)
        {
            Parent = parent;
            ComponentProperty(x => x.Aggregate,
                new DescriptionAttribute(Resources.GetString(Resources.ResourceKey.PropertyDvChartDataFieldsAggregateDescription)));
            this.AddProperty(x => Type, new DescriptionAttribute(Resources.GetString(Resources.ResourceKey.PropertyDvChartDataFieldsTypeDescription)));
            this.AddProperty(x => Subfields,
                new EditorAttribute(typeof(NamedCollectionTypeEditor), typeof(UITypeEditor)),
                new DescriptionAttribute(Resources.GetString(Resources.ResourceKey.PropertyDvChartDataFieldsValuesDescription)));
            this.AddProperty(x => Value, new EditorAttribute(typeof(NamedCollectionTypeEditor), typeof(UITypeEditor)),
                new DescriptionAttribute(Resources.GetString(Resources.ResourceKey.PropertyDvChartDataFieldsValuesDescription)));
            // Set last, after Parent, because the setter reads Parent. Since the field already has
            // this type, nothing is converted and only the matching design collection is created.
            Type = component.Field.Type;
        }

        [RefreshProperties(RefreshProperties.All)]
        public EncodingField.FieldType Type
        {
            get { return _type; }
            set
            {
                _type = value;

                switch (_type)
                {
                    case EncodingField.FieldType.Simple:
                        // The subfield expressions become a plain list in dictionary order, and
                        // their keys are dropped.
                        if (Component.Field is ComplexField fields)
                        {
                            var valuesCollection = SubFieldsToValues(fields.Subfields);
                            Component.Field = new SimpleField();
                            ((SimpleField)Component.Field).Value = valuesCollection;
                        }
                        // Value is rebuilt even when no conversion happened, so it wraps the field
                        // currently on the component.
                        Value = new DesignExpressionCollection(((SimpleField)Component.Field).Value, Parent,
                            "Value");
                        break;
                    case EncodingField.FieldType.Complex:
                        if (Component.Field is SimpleField field)
                        {
                            // The owning plot is the one whose encodings list this component among
                            // their values; its chart type decides the subfield names.
                            var plot = (Parent as PageReportModel.DV.Chart).Plots.FirstOrDefault(p => p.Encodings.Values.Contains(Component));
                            var subFieldsCollection = ValuesToSubFields(field.Value, plot.PlotChartType);
                            Component.Field = new ComplexField();
                            ((ComplexField)Component.Field).Subfields = subFieldsCollection;
                        }
                        Subfields = new DesignDictionaryCollection(((ComplexField)Component.Field).Subfields,
                            Parent);
                        break;
                }
            }
        }


        /// <summary>
        /// Used when switching to Simple. A round trip from Complex to Simple and back renames
        /// entries by position rather than keeping the old keys.
        /// </summary>
        private ExpressionInfoCollection SubFieldsToValues(System.Collections.Generic.Dictionary<string, ExpressionInfo> values)
        {
            var result = new ExpressionInfoCollection();
            values.ForEach(v => result.Add(v.Value));
            return result;
        }

        /// <summary>
        /// Names each expression by position for the chart type: Gantt gives lower and upper;
        /// Candlestick and HighLowOpenClose give high, low, open and close; HighLowClose gives
        /// high, low and close. Later positions, and every position for other chart types, become
        /// Field plus the index. So five Candlestick values map to high, low, open, close and
        /// Field4.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, ExpressionInfo> ValuesToSubFields(ExpressionInfoCollection values, PlotChartType plotChartType)
        {
            var result = new System.Collections.Generic.Dictionary<string, ExpressionInfo>();
            for (int i = 0; i < values.Count; i++)
            {
                // For Gantt, positions from 2 onward fall through the next test, which doesn't
                // match Gantt, and get FieldN names. Three values give lower, upper and Field2.
                if (plotChartType == PlotChartType.Gantt)
                {
                    if (i == 0)
                    {
                        result.Add("lower", values[i]);
                        continue;
                    }
                    if (i == 1)
                    {
                        result.Add("upper", values[i]);
                        continue;
                    }
                }
                if ((plotChartType == PlotChartType.Candlestick
                    || plotChartType == PlotChartType.HighLowOpenClose
                    || plotChartType == PlotChartType.HighLowClose))
                {
                    if (i == 0)
                    {
                        result.Add("high", values[i]);
                        continue;
                    }
                    if (i == 1)
                    {
                        result.Add("low", values[i]);
                        continue;
                    }
                    if (i == 2)
                    {
                        result.Add(plotChartType == PlotChartType.HighLowClose ? "close" : "open", values[i]);
                        continue;
                    }
                    // The fourth slot is close only for the four-value types; for HighLowClose it
                    // falls through and is named Field3.
                    if (i == 3 && plotChartType != PlotChartType.HighLowClose)
                    {
                        result.Add("close", values[i]);
                        continue;
                    }
                }
                result.Add($"Field{i}", values[i]);
            }
            return result;
        }

        [RefreshProperties(RefreshProperties.All)]
        public DesignDictionaryCollection Subfields { get; set; }

        [RefreshProperties(RefreshProperties.All)]
        public DesignExpressionCollection Value { get; set; }

        /// <summary>
        /// Shows the field's expressions in their display form, or the encoding's own text if the
        /// field is neither simple nor complex.
        /// </summary>
        public override string ToString()
        {
            var displayName = Component.ToString();

            if (Component.Field is SimpleField valueField)
                displayName = valueField.Value.DisplayName();
            else
            {
                if (Component.Field is ComplexField subfieldsField)
                    displayName = subfieldsField.Subfields.DisplayName();
            }

            return displayName;
        }
    }
}
