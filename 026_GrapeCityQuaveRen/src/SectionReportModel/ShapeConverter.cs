/*
 * Hides the background properties that do not apply to a shape's current background style, so the
 * property grid shows only the ones that matter. GetProperties reads the style from the shape,
 * removes the properties it does not use, then returns the rest with the background group listed
 * first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design;

namespace GrapeCity.QuaveRen.SectionReportModel
{
    [Browsable(false)]
    public class ShapeConverter:ExpandableObjectConverter
    {

        #region Support to custom grouping of shape's properties

        /// <summary>
        /// Builds a new collection without any property whose name appears in the exclusion list.
        /// </summary>
        PropertyDescriptorCollection ExcludeProperties(PropertyDescriptorCollection allProperties,
            IEnumerable<string> propertiesToExclude)
        {
            return new PropertyDescriptorCollection(
                allProperties.Cast<PropertyDescriptor>().Where(pd => !propertiesToExclude.Contains(pd.Name)).ToArray());
        }

        /// <summary>
        /// The final Sort puts the five named background properties first, in the listed order,
        /// with the others after them.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value,
            Attribute[] attributes)
        {
            PropertyDescriptorCollection filteredProps = null;

            var allProperties = ExcludeProperties(base.GetProperties(context, value, attributes), new string[0]);

            // Reading by reflection requires the shape to expose a public BackgroundStyle
            // property.
            var backgroundStyle = (BackgroundStyle)Convert.ChangeType(value.GetType().GetProperty("BackgroundStyle").GetValue(value), Enum.GetUnderlyingType(typeof(BackgroundStyle)));
            // A style other than the three listed leaves filteredProps null, so all properties
            // stay visible.
            switch (backgroundStyle)
            {
                case BackgroundStyle.Gradient:
                    filteredProps = ExcludeProperties(allProperties, new string[] { "BackgroundPattern" });
                    break;
                case BackgroundStyle.Pattern:
                    filteredProps = ExcludeProperties(allProperties, new string[] { "GradientStyle" });
                    break;
                case BackgroundStyle.Solid:
                    filteredProps = ExcludeProperties(allProperties, new string[] { "BackgroundPattern", "GradientStyle", "BackColor2" });
                    break;
            }
            //Don't filter props
            if (filteredProps == null) filteredProps = allProperties;
            //Group props
            return filteredProps.Sort(new string[] { "BackgroundStyle", "BackgroundPattern", "GradientStyle", "BackColor", "BackColor2" });
        }

        #endregion
    }

}
