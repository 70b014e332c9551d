/*
 * Offers the names of a map's legends as suggested values for a string property in the property
 * grid. GetStandardValues asks the selection service, found through the descriptor context, for
 * the designer's primary selection. GetMapLegendsNames then turns that selection into a list of
 * legend names, or an empty list when it is not a Map.
 */
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Design.Util;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
    internal sealed class LegendsNamesConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // False lets the user type a name that is not in the list, so the drop-down only
            // suggests values.
            return false;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(
                GetComponent(context) is { } component ? GetMapLegendsNames(component) : new StringCollection());
        }

        private static IReportComponent GetComponent(ITypeDescriptorContext context)
        {
            var service = DesignerServiceHelper.GetServiceFromTypeDescriptorContext(typeof(ISelectionService), context) as ISelectionService;
            // This is null when the service can't be obtained or the primary selection is not an
            // IReportComponent, and GetStandardValues then offers an empty list.
            return service?.PrimarySelection as IReportComponent;
        }

        public static StringCollection GetMapLegendsNames(object component)
        {
            var names = new StringCollection();
            var map = component as Map;
            if (map == null)
            {
                return names;
            }
            foreach (var mapLegend in map.MapLegends)
            {
                // Names keep the legends' order, and duplicates are not removed.
                names.Add(mapLegend.Name);
            }
            return names;
        }
    }
}
