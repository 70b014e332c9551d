/*
 * Lets a property grid pick a layer by name from a drop-down of the layers in the report that
 * holds the currently selected component. GetStandardValues finds the primary selection through
 * the selection service taken from the descriptor context, then the nested resolver walks that
 * report's Layers and collects their names. When any step finds nothing, the drop-down is empty
 * instead of failing.
 */
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    /// <summary>
    /// Converts Layer to string identifier and back. Returns a list of the Report Definition's Layers via GetStandardValues method.
    /// </summary>
    public sealed class LayerNameConverter : StringConverter
    {
        /// <summary>
        /// Exclusive means the grid offers only the listed names, so when there are no layers no
        /// name can be picked.
        /// </summary>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext? context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext? context)
        {
            var component = GetComponent(context);
            if (component == null)
                return new StandardValuesCollection(new StringCollection());

            var layerNames = LayerNameResolver.GetLayerNames(component);
            return new StandardValuesCollection(layerNames);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext? context)
        {
            return true;
        }

        /// <summary>
        /// Returns null when the context yields no selection service or when the primary selection
        /// is not a report component, for example when nothing is selected.
        /// </summary>
        private static IReportComponent? GetComponent(ITypeDescriptorContext? context)
        {
            var selectionService = DesignerUtils.GetServiceFromTypeDescriptorContext(typeof(ISelectionService), context) as ISelectionService;
            if (selectionService == null)
                return null;
            var component = selectionService.PrimarySelection;
            return component as IReportComponent;
        }
        private static class LayerNameResolver
        {
            public static StringCollection GetLayerNames(IReportComponent component)
            {
                StringCollection layerNames = new StringCollection();
                PageReport? pageReport = DesignerUtils.GetReportDefinition(component);

                // The pattern match skips both a null report definition and a Report value that is
                // not a Report, leaving the collection empty.
                if (pageReport?.Report is Report report)
                {
                    // Names are added in the order of report.Layers, and duplicates or empty names
                    // are kept as they are.
                    foreach (Layer layer in report.Layers)
                    {
                        layerNames.Add(layer.Name);
                    }
                }

                return layerNames;
            }
        }
    }
}
