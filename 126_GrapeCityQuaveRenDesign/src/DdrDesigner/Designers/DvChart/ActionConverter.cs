/*
 * Shows in a property grid only the action sub-properties that fit the action's selected type, in
 * a fixed order. GetProperties takes the base expandable-object descriptors, removes the ones for
 * the other link kinds through ExcludeProperties, and then sorts the rest.
 */
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
	public class ActionConverter : 
		ExpandableObjectConverter
	{
        private PropertyDescriptorCollection ExcludeProperties(PropertyDescriptorCollection allProperties, IEnumerable<string> propertiesToExclude)
        {
            // Matches by descriptor name, so excluded names that are not present change nothing,
            // and an empty exclusion list returns every property.
            return new PropertyDescriptorCollection(allProperties.Cast<PropertyDescriptor>()
                .Where(pd => !propertiesToExclude.Contains(pd.Name)).ToArray());
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
            // Stays empty when the value is not an ActionDesigner or its Type is not an
            // ActionType, and for any enum value without a case, so all properties show.
            string[] propertiesToExclude = new string[] { };
            if (value is ActionDesigner d && d.Type is ActionType type)
            {
                switch (type)
                {
                    case ActionType.None:
                        propertiesToExclude = new string[] { "BookmarkLink", "Hyperlink", "Drillthrough" };
                        break;

                    case ActionType.Bookmark:
                        propertiesToExclude = new string[] { "Hyperlink", "Drillthrough" };
                        break;

                    case ActionType.Drillthrough:
                        propertiesToExclude = new string[] { "BookmarkLink", "Hyperlink" };
                        break;

                    case ActionType.Hyperlink:
                        propertiesToExclude = new string[] { "BookmarkLink", "Drillthrough" };
                        break;
                }
            }
            // Sort puts the listed names first in this order and the others after them
            // alphabetically; for Bookmark the grid shows Type, then BookmarkLink, then any
            // remaining properties.
            return this.ExcludeProperties(base.GetProperties(context, value, attributes), propertiesToExclude).Sort(new string[] { "Type", "BookmarkLink", "Hyperlink", "Drillthrough" });
        }
	}
}
