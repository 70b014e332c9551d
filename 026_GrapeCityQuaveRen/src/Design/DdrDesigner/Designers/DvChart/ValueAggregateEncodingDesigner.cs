/*
 * Presents a value encoding whose field is either a simple expression list or a complex keyed
 * dictionary, and converts between the two when Type changes. Setting Type replaces the
 * component's field with the other kind, carries its expressions over, and rebuilds the Value or
 * Subfields editor collection. The converter then hides whichever editor does not match Type and
 * puts Type, Value and Subfields first.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors;
using GrapeCity.QuaveRen.Design.Resources.Ddr;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Linq.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
    using Chart = GrapeCity.QuaveRen.PageReportModel.DV.Chart;
    /// <summary>
    /// This converter hides the collection that does not match Type.
    /// </summary>
    [TypeConverter(typeof(ValueAggregateEncodingConverter))]
    internal class ValueAggregateEncodingDesigner : ItemDesignerBase<ValueAggregateEncoding>, IReportItemChild
    {
        public ValueAggregateEncodingDesigner(ValueAggregateEncoding component, ReportItem parent) : base(component)
        {
            Parent = parent;
            ComponentProperty(x => x.Aggregate, new DescriptionAttribute(Resources.Ddr.Resources.GetString(Resources.Ddr.Resources.ResourceKey.PropertyDvChartDataFieldsAggregateDescription)));
            this.AddProperty(this, x => Type, new DescriptionAttribute(Resources.Ddr.Resources.GetString(Resources.Ddr.Resources.ResourceKey.PropertyDvChartDataFieldsTypeDescription)));
            this.AddProperty(this, x => Subfields, new EditorAttribute(typeof(NamedCollectionTypeEditor), typeof(UITypeEditor)), new DescriptionAttribute(Resources.Ddr.Resources.GetString(Resources.Ddr.Resources.ResourceKey.PropertyDvChartDataFieldsValuesDescription)));
            this.AddProperty(this, x => Value, new EditorAttribute(typeof(NamedCollectionTypeEditor), typeof(UITypeEditor)), new DescriptionAttribute(Resources.Ddr.Resources.GetString(Resources.Ddr.Resources.ResourceKey.PropertyDvChartDataFieldsValuesDescription)));
            // Type is assigned last, through its setter, after all properties are registered.
            // Because it matches the field's own kind, no conversion happens and only the matching
            // editor collection is built.
            Type = component.Field.Type;
        }

        public ReportItem Parent { get; }

        private EncodingField.FieldType _type;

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
                        // Complex to simple: the dictionary's values become list items in
                        // enumeration order, and the keys are dropped.
                        if (Component.Field is ComplexField complexField)
                        {
                            var exp = SubFieldsToValues(complexField.Subfields);
                            Component.Field = new SimpleField();
                            ((SimpleField)Component.Field).Value = exp;
                        }

                        // Rebuilt on every assignment, even when the field was already simple;
                        // Subfields keeps its previous value.
                        Value = new DesignExpressionCollection(((SimpleField)Component.Field).Value, Parent, "Value");
                        break;
                    case EncodingField.FieldType.Complex:
                        if (Component.Field is SimpleField simpleField)
                        {
                            // Requires Parent to be a Chart and one of its plots to hold this
                            // component in its encoding values, because that plot's chart type
                            // decides the subfield names.
                            var plot = (Parent as Chart).Plots.FirstOrDefault(p => p.Encodings.Values.Contains(Component));
                            var subField = ValuesToSubFields(simpleField.Value, plot.PlotChartType);
                            Component.Field = new ComplexField();
                            ((ComplexField)Component.Field).Subfields = subField;
                        }

                        Subfields = new DesignDictionaryCollection(((ComplexField)Component.Field).Subfields, Parent);
                        break;
                }
            }
        }

        private ExpressionInfoCollection SubFieldsToValues(Dictionary<string, ExpressionInfo> values)
        {
            var exp = new ExpressionInfoCollection();
            values.ForEach(v => { exp.Add(v.Value); });
            return exp;
        }

        private Dictionary<string, ExpressionInfo> ValuesToSubFields(ExpressionInfoCollection values, PlotChartType plotChartType)
        {
            var subFields = new Dictionary<string, ExpressionInfo>();
            // Example: five Candlestick values give high, low, open, close, Field4. HighLowClose
            // names only three (high, low, close), so its fourth value becomes Field3. Gantt names
            // two (lower, upper), and other chart types give Field0, Field1 and so on.
            for (int i = 0; i < values.Count; i++)
            {
                if (plotChartType == PlotChartType.Gantt)
                {
                    if (i == 0)
                    {
                        subFields.Add("lower", values[i]);
                        continue;
                    }
                    if (i == 1)
                    {
                        subFields.Add("upper", values[i]);
                        continue;
                    }
                }

                if (plotChartType == PlotChartType.Candlestick
                        || plotChartType == PlotChartType.HighLowOpenClose
                        || plotChartType == PlotChartType.HighLowClose)
                {
                    if (i == 0)
                    {
                        subFields.Add("high", values[i]);
                        continue;
                    }
                    if (i == 1)
                    {
                        subFields.Add("low", values[i]);
                        continue;
                    }
                    if (i == 2)
                    {
                        subFields.Add(plotChartType == PlotChartType.HighLowClose ? "close" : "open", values[i]);
                        continue;
                    }
                    if (i == 3 && plotChartType != PlotChartType.HighLowClose)
                    {
                        subFields.Add("close", values[i]);
                        continue;
                    }
                }

                // The numeric suffix is the list position, so unnamed values keep their original
                // index.
                subFields.Add($"Field{i}", values[i]);
            }

            return subFields;
        }

        /// <summary>
        /// Only the collection that matches the current Type is rebuilt, and the other keeps its
        /// last value until the converter hides it.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        public DesignDictionaryCollection Subfields { get; set; }

        [RefreshProperties(RefreshProperties.All)]
        public DesignExpressionCollection Value { get; set; }

        public override string ToString()
        {
            // The component's own text is kept when the field is neither simple nor complex.
            string result = Component.ToString();
            if (Component.Field is SimpleField simpleField)
            {
                result = simpleField.Value.DisplayName();
            }
            else if (Component.Field is ComplexField complexField)
            {
                result = complexField.Subfields.DisplayName();
            }

            return result;
        }
    }

    public class ValueAggregateEncodingConverter : ExpandableObjectConverter
    {
        private PropertyDescriptorCollection ExcludeProperties(PropertyDescriptorCollection allProperties, IEnumerable<string> propertiesToExclude)
        {
            return new PropertyDescriptorCollection(
                    allProperties
                        .Cast<PropertyDescriptor>()
                        .Where(pd => !propertiesToExclude.Contains(pd.Name)).ToArray());
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            PropertyDescriptorCollection properties = null;
            // Excluding an empty list copies the base properties unchanged.
            var origProperties = ExcludeProperties(base.GetProperties(context, value, attributes), new string[0]);
            // Any other object, or a Type other than Simple and Complex, keeps all properties.
            var type = (value as ValueAggregateEncodingDesigner)?.Type;
            if (type.HasValue)
            {
                switch (type.Value)
                {
                    case EncodingField.FieldType.Simple:
                        // Simple hides Subfields and Complex hides Value, so the grid shows only
                        // the editor that matches the field.
                        properties = ExcludeProperties(origProperties, new[] { nameof(ValueAggregateEncodingDesigner.Subfields) });
                        break;
                    case EncodingField.FieldType.Complex:
                        properties = ExcludeProperties(origProperties, new[] { nameof(ValueAggregateEncodingDesigner.Value) });
                        break;
                }
            }

            if (properties == null)
            {
                properties = origProperties;
            }

            // The named properties come first in this order, and the rest follow alphabetically.
            return (properties).Sort(new[] { nameof(ValueAggregateEncodingDesigner.Type), nameof(ValueAggregateEncodingDesigner.Value), nameof(ValueAggregateEncodingDesigner.Subfields) });
        }
    }
}
