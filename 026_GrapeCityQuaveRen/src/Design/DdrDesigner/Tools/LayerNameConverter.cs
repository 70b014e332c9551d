/*
 * Gives a string property a drop-down of layer names taken from the report that contains the
 * designer's primary selection. The list is exclusive, so the property grid offers only these
 * names. An empty list results when there is no selection service, the primary selection is not a
 * report component, or no report can be found.
 */
using System.ComponentModel;
using System.Collections.Specialized;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	public sealed class LayerNameConverter : StringConverter
	{
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return true;
		}

		public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
		    var component = GetComponent(context);
		    if (component != null)
				return new StandardValuesCollection(LayerNameResolver.GetLayerNames(component));

			return new StandardValuesCollection(new StringCollection());
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		private static IReportComponent GetComponent(ITypeDescriptorContext context)
		{
            // The selection service comes from the type-descriptor context; without it there is no
            // component to look up layers for.
            if (!(Utils.GetServiceFromTypeDescriptorContext(typeof(System.ComponentModel.Design.ISelectionService), context) is System.ComponentModel.Design.ISelectionService selectionService))
				return null;

			return selectionService.PrimarySelection as IReportComponent;
		}

	    private static class LayerNameResolver
	    {
	        public static StringCollection GetLayerNames(IReportComponent component)
	        {
	            var layers = new StringCollection();
	            var dataElementOutput = Utils.GetReportDefinition(component);
	            if (dataElementOutput?.Report == null)
	            {
	                return layers;
	            }

	            // Names are added in the report's Layers order, duplicates included.
	            foreach (var layer in dataElementOutput.Report.Layers)
	            {
	                layers.Add(layer.Name);
	            }
	            return layers;
	        }
	    }
    }
}
