using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.SectionReportModel
{
    /// <summary>
    /// Provides functionality for accessing properties of the <see cref="Shape"/> object.
    /// </summary>
    [Browsable(false)]
    public class ShapeConverter : ExpandableObjectConverter
    {
        /// <summary>
        /// Removes properties from the collection, that are not required or used when specific <see cref="BackgroundStyle"/> values are used.
        /// </summary>
        /// <param name="allProperties">Current property set.</param>
        /// <param name="propertiesToExclude">Collection of property names to exclude from the property set.</param>
        /// <returns>Updated property set excluding the specified properties.</returns>
        private PropertyDescriptorCollection ExcludeProperties(System.ComponentModel.PropertyDescriptorCollection allProperties,
            IEnumerable<string> propertiesToExclude)
        {
            return new PropertyDescriptorCollection(allProperties.Cast<PropertyDescriptor>()
                .Where(pd => !propertiesToExclude.Contains(pd.Name)).ToArray());
        }
        /// <summary>
        /// Returns a collection of property descriptions for the specified value object using the specified context and
        /// attributes.
        /// </summary>
        /// <param name="context">A format context.</param>
        /// <param name="value">The shape object for which to retrieve the property values.</param>
        /// <param name="attributes">An array of attributes to use as a filter. This can be a null array.</param>
        /// <returns>The property values of the shape object.</returns>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            PropertyDescriptorCollection sb = null;
            // Filtering with an empty exclusion list copies the base set into a new collection, so
            // the later filters and the sort never alter the collection the base converter
            // returned.
            PropertyDescriptorCollection props = ExcludeProperties(base.GetProperties(context, value, attributes), new string[]{});
            // The value is cast to Shape without a check, so this converter only works for Shape
            // instances; any other object throws InvalidCastException.
            switch (((Shape)value).BackgroundStyle)
            {
                case BackgroundStyle.Gradient:
                    sb = ExcludeProperties(props, new string[]{"BackgroundPattern"});
                    break;
                case BackgroundStyle.Pattern:
                    sb = ExcludeProperties(props, new string[]{"GradientStyle"});
                    break;
                case BackgroundStyle.Solid:
                    // A solid fill uses a single colour, so the pattern, gradient and second
                    // colour settings are all hidden.
                    sb = ExcludeProperties(props, new string[] { "BackgroundPattern", "GradientStyle", "BackColor2" });
                    break;
            }
            // Any other BackgroundStyle value falls through the switch and keeps every property
            // visible.
            if(sb == null)
                sb = props;
            // The listed names come first in this order; properties that were excluded are simply
            // absent from the result.
            return sb.Sort(new string[] { "BackgroundStyle", "BackgroundPattern", "GradientStyle", "BackColor", "BackColor2" });
        }
    }
}
