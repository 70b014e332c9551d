/*
 * Builds a custom report item from a property bag outside any rendering pass. It reads the item's
 * name, resolves the configuration from the service provider, and hands creation to
 * RenderReportItemFactory with a null rendering context.
 */
using System;
using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;

namespace GrapeCity.QuaveRen.Rendering
{
    /// <summary>
    /// Default implementation of ICustomReportItemFactory.
    /// </summary>
    internal sealed class CustomReportItemFactory : ICustomReportItemFactory
    {
        public IReportItem CreateCustomReportItem(IServiceProvider serviceProvider, string type, IDataScope dataContext, IPropertyBag properties)
        {
            var name = (string) properties.GetValue("Name");
            IConfigurationManager configuration = RenderReportItemFactory.ResolveConfigurationManager(serviceProvider, true);
            IReportItem reportItem = RenderReportItemFactory.CreateCustomReportItem((ReportRenderingContext) null, configuration, type, name);
            // When creation yields null, initialization is skipped and null is returned to the
            // caller.
            reportItem?.Initialize(dataContext, properties);

            return reportItem;
        }
    }
}
