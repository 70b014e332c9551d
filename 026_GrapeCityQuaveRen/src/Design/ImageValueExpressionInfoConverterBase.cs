/*
 * Supplies the dropdown values for an image property in the designer's property grid. The subclass
 * reports an image source, and that choice selects one of three lists: file names of image
 * resources found at the report's base location, names of the report's embedded images, or theme
 * image expressions followed by data field values. Services come from the type descriptor context
 * through Utils helpers. When a service is missing, the result falls back to an empty list, to
 * null, or to the data-field list, depending on the branch.
 */
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design
{
    /// <summary>
    /// Represents Converter for EmbeddedImage name and Image
    /// </summary>
    public abstract class ImageValueExpressionInfoConverterBase : FieldsListStringExpressionInfoConverter
    {
		/// <summary>
        /// Gets true
        /// </summary>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Gets the list of EmbeddedImages
        /// </summary>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // A null source skips the switch and yields the empty collection at the end.
            var source = GetSource(context);
            if (source != null)
            {
                switch (source)
                {
                    case ImageSource.External:
                        // Both the resource provider and the resource locator are needed; if
                        // either is missing, the error is logged and an empty list is shown.
                        var resourceProvider = Utils.GetServiceFromTypeDescriptorContext(typeof(IReportResourceProvider), context) as IReportResourceProvider;
                        if (resourceProvider == null)
                        {
                            System.Diagnostics.Trace.TraceError(typeof(IReportResourceProvider).Name + " is unavailable");
                            return new StandardValuesCollection(new string[0]);
                        }
                        var resourceLocator = Utils.GetServiceFromTypeDescriptorContext(typeof(ResourceLocator), context) as ResourceLocator;
                        if (resourceLocator == null)
                        {
                            System.Diagnostics.Trace.TraceError(typeof (ResourceLocator).Name + " is unavailable");
                            return new StandardValuesCollection(new string[0]);
                        }
                        var baseUri = resourceLocator.BaseUri;
                        // Only resources with these image extensions are listed, and only the file
                        // name part is kept; for example, a resource path ending in
                        // images/logo.png appears as "logo.png".
                        var resourceCollection = resourceProvider.GetResources(baseUri,
                            new[] { ".bmp", ".jpg", ".jpeg", ".gif", ".png", ".emf", ".wmf" });
                        
                        // The array is sized from Count, so the enumeration is expected to yield
                        // exactly that many resources.
                        var rule = new string[resourceCollection.Count];
                        var k = 0;
                        foreach (IReportResource res in resourceCollection)
                        {
                            rule[k++] = Path.GetFileName(res.Path);
                        }
                        return new StandardValuesCollection(rule);
                    case ImageSource.Embedded:
                        var report = GetCurrentReport(context);
                        if (report == null || report.Report == null || report.Report.EmbeddedImages == null)
                        {
                            // In this branch a missing report or missing embedded images gives
                            // null rather than an empty collection.
                            return null;
                        }
                        // Embedded image names are listed in the report's own order.
                        var items = new string[report.Report.EmbeddedImages.Count];
                        for (var i = 0; i < report.Report.EmbeddedImages.Count; i++)
                        {
                            items[i] = report.Report.EmbeddedImages[i].Name;
                        }
                        return new StandardValuesCollection(items);
                    case ImageSource.Database:
                        // Without a theme service or theme images, only the data-field values are
                        // offered.
                        var themeService = Utils.GetServiceFromTypeDescriptorContext(typeof(Expressions.ITheme), context) as Expressions.ITheme;
                        if (themeService == null || themeService.Theme == null || themeService.Theme.Images == null)
                        {
                            return GetDataBaseValues(context);
                        }
                        var dataBaseItems = GetDataBaseValues(context);
                        // Theme images come first, then the data-field values; for example, 2
                        // theme images and 3 fields give 5 entries.
                        var values = new object[themeService.Theme.Images.Count + dataBaseItems.Count];
                        var j = 0;
                        foreach (Expressions.Remote.GlobalDataTypes.Image img in themeService.Theme.Images)
                        {
                            // Each theme image becomes an expression of the form "=<theme image
                            // expression>.ImageData", converted through ConvertFromString into
                            // this converter's value type.
                            values[j++] = this.ConvertFromString(string.Format("={0}.ImageData", Utils.GenerateThemeImageExpression(img.Name)));
                        }
                        foreach (var value in dataBaseItems)
                        {
                            values[j++] = value;
                        }
                        return new StandardValuesCollection(values);
                }
            }
            return new StandardValuesCollection(new StringCollection());
        }

        /// <summary>
        /// Gets ImageSource from context
        /// </summary>
        protected abstract ImageSource? GetSource(ITypeDescriptorContext context);

        /// <summary>
        /// Converts value from string
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Gets the field values available for the selected style
        /// </summary>
        private StandardValuesCollection GetDataBaseValues(ITypeDescriptorContext context)
        {
            // Fields of the section root control are offered only when the grid's selected object
            // is a StyleTypedDesigner; otherwise the base converter's field list is used.
            var host = Utils.GetServiceFromTypeDescriptorContext(typeof(IDesignerHost), context) as IDesignerHost;
            var propertyGrid = Utils.GetServiceFromTypeDescriptorContext(typeof(PropertyGrid), context) as PropertyGrid;
            if (host != null && propertyGrid != null && propertyGrid.SelectedObject is StyleTypedDesigner)
            {
                return new StandardValuesCollection(Utils.GetFieldsForSectionRootControl(host));
            }
            return base.GetStandardValues(context);
        }
		
		/// <summary>
		/// Gets current open report
		/// </summary>
		private static PageReport GetCurrentReport(ITypeDescriptorContext context)
        {
			// A context without a container gets the designer host from its parent instead of from
			// the service lookup.
			var editorService = context.Container == null
                ? Utils.GetDesignerHostFromContextParent(context)
                : Utils.GetServiceFromTypeDescriptorContext(typeof(IDesignerHost), context) as IDesignerHost;

			if (editorService == null)
				return null;

			// Returns null when the designer root is not a PageReport.
			var report = editorService.RootComponent as PageReport;
			if (report == null)
				return null;

			return report;
		}
	}
}
