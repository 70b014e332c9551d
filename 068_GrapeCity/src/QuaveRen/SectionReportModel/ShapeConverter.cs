/*
 * Filters the properties a designer shows for a shape by its background style, hiding gradient or
 * pattern settings that do not apply, and returns them in a fixed order. GetProperties reads the
 * object's BackgroundStyle by reflection and passes the names to drop to ExcludeProperties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace GrapeCity.QuaveRen.SectionReportModel
{
  /// <summary>
  /// Converts Shape properties to string.
  /// </summary>
  [Browsable(false)]
  public class ShapeConverter : ExpandableObjectConverter
  {
    private PropertyDescriptorCollection ExcludeProperties(PropertyDescriptorCollection allProperties, IEnumerable<string> propertiesToExclude)
    {
      // Keeps descriptors whose Name is not in the list, in their original order.
      return new PropertyDescriptorCollection(allProperties.Cast<PropertyDescriptor>().Where(pd => !propertiesToExclude.Contains(pd.Name)).ToArray());
    }

    /// <inheritdoc/>
    public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
    {
      PropertyDescriptorCollection pd_filtered = null;
      // An empty exclusion list just copies the base properties into a new collection.
      PropertyDescriptorCollection pd_full = ExcludeProperties(base.GetProperties(context, value, attributes), new string[] { });
      // Throws if the value has no BackgroundStyle property.
      switch ((BackgroundStyle)Convert.ChangeType(value.GetType().GetProperty(nameof(BackgroundStyle)).GetValue(value), Enum.GetUnderlyingType(typeof(BackgroundStyle))))
      {
        case BackgroundStyle.Gradient:
          pd_filtered = ExcludeProperties(pd_full, new string[] { nameof(Shape.BackgroundPattern) });
          break;

        case BackgroundStyle.Pattern:
          pd_filtered = ExcludeProperties(pd_full, new string[] { nameof(Shape.GradientStyle) });
          break;

        case BackgroundStyle.Solid:
          pd_filtered = ExcludeProperties(pd_full, new string[] { nameof(Shape.BackgroundPattern), nameof(Shape.GradientStyle), nameof(Shape.BackColor2) });
          break;
      }
      // Any style other than these three keeps every property.
      if (pd_filtered == null)
        pd_filtered = pd_full;

      // Puts these five properties first, in this order.
      return pd_filtered.Sort(new string[] { nameof(Shape.BackgroundStyle), nameof(Shape.BackgroundPattern), nameof(Shape.GradientStyle), nameof(Shape.BackColor), nameof(Shape.BackColor2) });
    }
  }
}
