/*
 * Lets a group of related custom properties on a CustomReportItem appear and persist as one
 * expandable value. A subclass registers its CustomProperty descriptors in CustomProperties.
 * Before that, the base constructor splits the default value string and passes the parts to the
 * subclass's InitDefaultValues, so the subclass's default fields are already set when its
 * constructor body runs. Serialize, Deserialize and ResetProperties walk those descriptors against
 * the shared report item and descend into nested compound values. The nested converter shows the
 * descriptors as child rows in a property grid and joins their values into one display string.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Text;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Dashboard.Design.Properties
{
    /// <summary>
    /// An instance holds no property values itself. Every descriptor reads and writes custom
    /// property entries on the report item, so two instances over the same item and names see the
    /// same data.
    /// </summary>
    [TypeConverter(typeof(CompoundTypeConverter))]
    internal abstract class CompoundType
    {
        private readonly CustomReportItem _reportItem;
        private readonly string _defaultValue;
        private readonly CustomPropertyCollection _properties;

        protected CompoundType(CustomReportItem reportItem, string defaultValue)
        {
            if (reportItem == null)
                throw new ArgumentNullException("reportItem");

            _reportItem = reportItem;
            _defaultValue = defaultValue;
            _properties = new CustomPropertyCollection();

            // This calls the abstract InitDefaultValues from the constructor, before any subclass
            // constructor body has run. An override can rely only on the parsed strings passed to
            // it.
            ParseDefaultValue();
        }

        public CustomReportItem CustomReportItem
        {
            get
            {
                return _reportItem;
            }
        }

        public string DefaultValue
        {
            get { return _defaultValue; }
        }

        public CustomPropertyCollection CustomProperties
        {
            get { return _properties; }
        }

        protected abstract void InitDefaultValues(string[] defaultValues);

        public void Serialize(NameValueCollection stream)
        {
            // Only values that differ from their default, or that have no default, are written,
            // keyed by descriptor name. Nested compound values write into the same flat stream.
            foreach (System.ComponentModel.PropertyDescriptor pd in this.CustomProperties.PropertyDescriptors)
            {
                if (pd.ShouldSerializeValue(this.CustomReportItem))
                {
                    object value = pd.GetValue(this.CustomReportItem);
                    if (pd.PropertyType == typeof(ExpressionInfo))
                    {
                        ExpressionInfo expInfo = (ExpressionInfo)value;
                        stream.Set(pd.Name, expInfo.ToString());
                    }
                    else if (pd.PropertyType.IsSubclassOf(typeof(CompoundType)))
                    {
                        ((CompoundType)value).Serialize(stream);
                    }
                }
            }
        }

        /// <summary>
        /// Reads keys in the form Serialize writes them. A descriptor whose key is missing keeps
        /// its current value.
        /// </summary>
        public void Deserialize(NameValueCollection stream)
        {
            foreach (System.ComponentModel.PropertyDescriptor pd in this.CustomProperties.PropertyDescriptors)
            {
                if (pd.PropertyType == typeof(ExpressionInfo))
                {
                    //
                    // NOTE:
                    // It is assumed that against an empty value expression info string
                    // stream will return null not string.Empty.
                    // Empty string represents an empty expression info.
                    //
                    string expressionInfoString = stream[pd.Name];
                    if (expressionInfoString != null)
                    {
                        pd.SetValue(
                            this.CustomReportItem,
                            ExpressionInfo.FromString(expressionInfoString));
                    }
                }
                else if (pd.PropertyType.IsSubclassOf(typeof(CompoundType)))
                {
                    ((CompoundType)pd.GetValue(this.CustomReportItem)).Deserialize(stream);
                }
            }
        }

        /// <summary>
        /// Puts each descriptor back to its default through SetValue. Because SetValue removes the
        /// stored custom property when the value equals the default, a reset leaves no entries
        /// behind.
        /// </summary>
        public void ResetProperties()
        {
            foreach (System.ComponentModel.PropertyDescriptor pd in this.CustomProperties.PropertyDescriptors)
            {
                pd.ResetValue(this.CustomReportItem);
            }
        }

        private void ParseDefaultValue()
        {
            // A null or empty default text skips InitDefaultValues entirely, so the subclass's
            // default fields stay null.
            if (_defaultValue != null && _defaultValue.Length > 0)
            {
                // The invariant list separator is a comma. So "Linear, Red" splits and trims to
                // ["Linear", "Red"], whatever the user's culture, unlike ConvertTo below.
                char listSeparator = CultureInfo.InvariantCulture.TextInfo.ListSeparator[0];
                string[] values = _defaultValue.Split(listSeparator).Select(str => str.Trim()).ToArray();
                InitDefaultValues(values);
            }
        }

        internal class CompoundTypeConverter : ExpandableObjectConverter
        {
            public override bool GetPropertiesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override PropertyDescriptorCollection GetProperties(
                ITypeDescriptorContext context,
                object value,
                Attribute[] attributes)
            {
                // Returns the instance's own descriptors instead of reflected CLR properties. This
                // is what makes the grid expand into the custom properties.
                if (value is CompoundType)
                {
                    CompoundType instance = (CompoundType)value;
                    List<PropertyDescriptor> propertiesList = new List<PropertyDescriptor>();

                    foreach (PropertyDescriptor pd in instance.CustomProperties.PropertyDescriptors)
                    {
                        propertiesList.Add(pd);
                    }

                    return new PropertyDescriptorCollection(propertiesList.ToArray());
                }
                return base.GetProperties(context, value, attributes);
            }

            public override object ConvertTo(
                ITypeDescriptorContext context,
                CultureInfo culture,
                object value,
                Type destinationType)
            {
                // Builds the collapsed row text from the non-null child values, each turned to
                // text by its own converter and joined by the culture's list separator plus a
                // space. For example, with a comma separator the result is "Arial, 10pt, Regular,
                // Black".
                if (destinationType == typeof(string))
                {
                    if (culture == null)
                    {
                        culture = CultureInfo.CurrentUICulture;
                    }

                    string separator = culture.TextInfo.ListSeparator + " ";
                    StringBuilder builder = new StringBuilder();
                    // The list comes through GetProperties, so a subclass converter's filtering
                    // and sorting also decide which values appear here and in what order.
                    PropertyDescriptorCollection propertyList = GetProperties(context, value);

                    for (int i = 0; i < propertyList.Count; i++)
                    {
                        object propertyValue = propertyList[i].GetValue(value);

                        if (propertyValue != null)
                        {
                            if (builder.Length > 0)
                            {
                                builder.Append(separator);
                            }

                            builder.Append(propertyList[i].Converter.ConvertToString(context, culture, propertyValue));
                        }
                    }

                    return builder.ToString();
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
    }
}
