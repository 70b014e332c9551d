/*
 * Shows an expandable value-aggregate encoding in the property grid, hiding either Subfields or
 * Value depending on its field type, and lists Type, Value and Subfields first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel.DV.EncodingField;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
  public class ValueAggregateEncodingConverter: ExpandableObjectConverter
  {
    private PropertyDescriptorCollection ExcludeProperties(PropertyDescriptorCollection allProperties,
      IEnumerable<string> propertiesToExclude)
    {
      // Builds a new collection, leaving the input unchanged.
      return new PropertyDescriptorCollection(allProperties.Cast<PropertyDescriptor>()
        .Where(pd => !propertiesToExclude.Contains(pd.Name)).ToArray());
    }

    public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value,
      Attribute[] attributes)
    {
      // Excluding an empty list yields a plain copy of the base properties.
      var properties = ExcludeProperties(base.GetProperties(context, value, attributes), new string[0]);
      // Any other object gives null, so no case matches and every property stays.
      var type = value is ValueAggregateEncodingDesigner dr? dr.Type : (FieldType?)null;
      switch (type)
      {
        case FieldType.Data:
          properties = ExcludeProperties(properties, new[] { "Subfields" });
          break;
        case FieldType.Subfields:
          properties = ExcludeProperties(properties, new[] { "Value" });
          break;
      }
      // Named properties come first in this order; the rest follow alphabetically.
      return properties
        .Sort(new[] {"Type", "Value", "Subfields"});
    }
  }
}
