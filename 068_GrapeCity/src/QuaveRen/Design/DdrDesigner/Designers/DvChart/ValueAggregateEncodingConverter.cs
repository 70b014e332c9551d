/*
 * Chooses which properties a ValueAggregateEncodingDesigner shows in an expandable grid entry,
 * based on its current Type.
 */
using GrapeCity.QuaveRen.PageReportModel.DV;
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
    public class ValueAggregateEncodingConverter : ExpandableObjectConverter
    {
        private PropertyDescriptorCollection ExcludeProperties(PropertyDescriptorCollection allProperties,  IEnumerable<string> propertiesToExclude)
        {
            return new PropertyDescriptorCollection(
               allProperties.Cast<PropertyDescriptor>().Where(pd =>
                   !propertiesToExclude.Contains(pd.Name)).ToArray());
        }

        public override PropertyDescriptorCollection GetProperties(
        ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            PropertyDescriptorCollection pd = null;
            // Excluding nothing copies the base properties into a new collection.
            var allProperties = ExcludeProperties(base.GetProperties(context, value, attributes), new string[0]);

            // A simple field hides Subfields and a complex one hides Value. Any other type, or a
            // value that isn't this designer, keeps every property.
            switch ((value as ValueAggregateEncodingDesigner)?.Type)
            {
                case EncodingField.FieldType.Simple:
                    pd = ExcludeProperties(allProperties, new[] { "Subfields" });
                    break;
                case EncodingField.FieldType.Complex:
                    pd = ExcludeProperties(allProperties, new[] { "Value" });
                    break;
            }

            if (pd == null)
                pd = allProperties;

            // Type, Value and Subfields are listed first in that order, whichever of them remain.
            return pd.Sort(new[] { "Type", "Value", "Subfields" });
        }
    }
}
