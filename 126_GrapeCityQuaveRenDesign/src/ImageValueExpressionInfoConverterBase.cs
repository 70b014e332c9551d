/*
 * Supplies the drop-down choices for an image value property in the report designer, choosing the
 * list by the image source that a subclass reports for the current context. External sources list
 * the file names of image resources found under the resource locator's base URI. Embedded sources
 * list the names of the report's embedded images. Database sources list theme image expressions
 * followed by field values. Services come from the type descriptor context, and a missing one
 * yields an empty list, null or a fallback list.
 */
using System.ComponentModel;
using System.Collections.Specialized;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Themes;
using System.ComponentModel.Design;
using System.Drawing.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.ContextMenu;
using System.IO;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.Win.Internal;

namespace GrapeCity.QuaveRen.Design
{
    /// <summary>
    /// Provides a type converter for reconciling string values with an ExpressionInfo type,
    /// specifically for properties that allow manual input as well as a limited number of selectable options.
    /// </summary>
    abstract public class ImageValueExpressionInfoConverterBase : FieldsListStringExpressionInfoConverter
    {
        /// <summary>
        /// Subclasses decide which image source applies for the given context; a null or unlisted
        /// value falls through to the empty collection at the end of GetStandardValues.
        /// </summary>
        protected abstract ImageSource? GetSource(ITypeDescriptorContext context);
        /// <inheritdoc />
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // Support is reported for every context, so the grid offers a drop-down even when the
            // list turns out empty.
            return true;
        }

        /// <inheritdoc />
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            var source = GetSource(context);
            switch (source)
            {
                case ImageSource.External:
                    var resourceManager = DesignerHelpers.GetServiceFromTypeDescriptorContext(typeof(IReportResourceProvider), context) as IReportResourceProvider;
                    if (resourceManager == null)
                        return new StandardValuesCollection(new string[0]);
                    var locator = DesignerHelpers.GetServiceFromTypeDescriptorContext(typeof(ResourceLocator), context) as ResourceLocator;
                    if (locator == null)
                        return new StandardValuesCollection(new string[0]);
                    var uri = locator.BaseUri;
                    // Only resources with these image extensions are requested from the provider.
                    var names = resourceManager.GetResources(uri, new string[] { ".bmp", ".jpg", ".jpeg", ".gif", ".png", ".emf", ".wmf", ".svg" });
                    // The array is sized from the collection count, so the loop fills it exactly;
                    // only the file name of each path is kept, so a path ending "img/logo.png"
                    // becomes "logo.png".
                    var itemsNames = new string[names.Count];
                    var ndx = 0;
                    foreach (IReportResource i in names)
                    {
                        itemsNames[ndx++] = Path.GetFileName(i.Path);
                    }
                    return new StandardValuesCollection(itemsNames);
                case ImageSource.Embedded:
                    var report = GetCurrentReport(context);
                    // Unlike the other branches, a missing report or image list returns null
                    // rather than an empty collection.
                    if (report == null || report.Report == null || report.Report.EmbeddedImages == null)
                        return null;
                    var items = new string[report.Report.EmbeddedImages.Count];
                    for (int i = 0; i < report.Report.EmbeddedImages.Count; i++)
                    {
                        items[i] = report.Report.EmbeddedImages[i].Name;
                    }
                    return new StandardValuesCollection(items);
                case ImageSource.Database:
                    var theme = DesignerHelpers.GetServiceFromTypeDescriptorContext(typeof(ITheme), context) as ITheme;
                    // Without a theme that carries images, only the database values are offered.
                    if (theme == null || theme.Theme == null || theme.Theme.Images == null)
                        return GetDataBaseValues(context);
                    
                    StandardValuesCollection dataBaseValues = GetDataBaseValues(context);

                    // Theme images come first, then database values; two theme images and three
                    // fields give five entries, with the theme ones at indexes 0 and 1.
                    var newDataSources = new object[theme.Theme.Images.Count + dataBaseValues.Count];
                    var tableNameIndex = 0;
                    foreach (var i in theme.Theme.Images)
                    {
                        // Each theme image becomes an expression that appends ".ImageData" to the
                        // generated theme image expression, run through this converter so the
                        // entry has the same type as a typed-in value.
                        newDataSources[tableNameIndex++] = this.ConvertFromString(string.Format("={0}.ImageData", DesignerHelpers.GenerateThemeImageExpression(i.Name)));
                    }

                    foreach(object dataBaseValue in dataBaseValues)
                    {
                        newDataSources[tableNameIndex++] = dataBaseValue;
                    }
                    
                    return new StandardValuesCollection(newDataSources);
            }

            // Reached only when the source matches none of the three cases above.
            return new StandardValuesCollection(new StringCollection());
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            return base.ConvertFrom(context, culture, value);
        }

        private StandardValuesCollection GetDataBaseValues(ITypeDescriptorContext context)
        {
            IDesignerHost host = DesignerHelpers.GetServiceFromTypeDescriptorContext(typeof(IDesignerHost), context) as IDesignerHost;
            PropertyGrid properyGrid = DesignerHelpers.GetServiceFromTypeDescriptorContext(typeof(PropertyGrid), context) as PropertyGrid;
            // When the property grid shows a style designer, fields come from the section root
            // control through the designer host; otherwise the inherited field list is used.
            if (host != null && properyGrid != null && properyGrid.SelectedObject is StyleTypedDesigner)
            {
                return new StandardValuesCollection(DesignerHelpers.GetFieldsForSectionRootControl(host));
            }

            return base.GetStandardValues(context);
        }

        private static PageReport GetCurrentReport(ITypeDescriptorContext context)
        {
            // With a container, the designer host is requested from the context as a service;
            // without one, it is sought through the context's parent.
            var container = context.Container;
            IDesignerHost designerHost;
            if (container != null)
                designerHost = DesignerHelpers.GetServiceFromTypeDescriptorContext(typeof (IDesignerHost), context) as IDesignerHost;
            else
                designerHost = DesignerHelpers.GetDesignerHostFromContextParent(context);
            if (designerHost == null)
                return null;
            // Null is returned when there is no host or its root component is not a PageReport.
            var report = designerHost.RootComponent as PageReport;
            if (report != null)
                return report;
            return null;
        }
    }
}
