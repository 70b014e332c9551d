/*
 * Supplies a dropdown of vector layer names for the map being edited. The selection service
 * reached through the type descriptor context gives the primary selection. When that selection is
 * a Map, the names of its MapVectorLayer entries are listed in layer order. A missing service, a
 * missing selection or a non-Map component gives an empty list.
 */
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
    internal class MapVectorLayerListStringExpressionInfoConverter : Tools.StringExpressionInfoConverter
    {
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            var component = GetComponent(context);

            if (component == null)
            {
                return new TypeConverter.StandardValuesCollection(new StringCollection());
            }

            return new TypeConverter.StandardValuesCollection(MapVectorLayersResolver.GetMapLayerNames(component));
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        private static IReportComponent GetComponent(ITypeDescriptorContext context)
        {
            // The null-conditional chain returns null when the service is absent or the selection
            // isn't an IReportComponent.
            return (ServiceProviderHelper.GetServiceFromTypeDescriptorContext(typeof(ISelectionService), context) as ISelectionService)?.PrimarySelection as IReportComponent;
        }

        private static class MapVectorLayersResolver
        {
            public static StringCollection GetMapLayerNames(object component)
            {
                var result = new StringCollection();

                if (!(component is PageReportModel.Map map))
                {
                    return result;
                }

                // OfType skips layers of any other type. Names are added as they are, so
                // duplicates are kept.
                foreach (var layer in Enumerable.OfType<MapVectorLayer>(map.MapLayers))
                {
                    result.Add(layer.Name);
                }

                return result;
            }
        }
    }
}
