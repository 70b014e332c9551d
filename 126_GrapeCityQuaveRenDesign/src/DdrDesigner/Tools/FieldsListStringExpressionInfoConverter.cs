/*
 * Offers a drop-down of field names for a string expression property, choosing the list by where
 * the selected report component sits. After the null-context and designer-host checks, a non-empty
 * result from the overridable GetFields hook wins. Otherwise non-data-region components directly
 * under a Body or PageHeaderFooter, and images placed directly on a Page, get the section root's
 * fields; everything else gets the fields of the selected components' data set.
 */
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    ///<inheritdoc/>
    public class FieldsListStringExpressionInfoConverter : StringExpressionInfoConverter
    {
        /// <inheritdoc/>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context) => true;

        /// <inheritdoc/>
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // Unlike the double and variant converters, only a null context is rejected here;
            // Container and Instance may still be null.
            if (context == null)
                return EmptyValuesCollection;

            var host = DesignerHelpers.GetServiceFromTypeDescriptorContext(typeof(IDesignerHost), context) as IDesignerHost;
            if (host == null)
                return EmptyValuesCollection;

            var component = DesignerHelpers.GetSelectedComponent(context);
            var fields = GetFields(context, component, host);
            if (fields.Count > 0)
                return new StandardValuesCollection(fields);

            if (component != null && !(component is DataRegion) && !IsCustomDataRegion(component))
            {
                if (component.Parent != null)
                    if (component.Parent is Body || component.Parent is PageHeaderFooter)
                        return new StandardValuesCollection(DesignerHelpers.GetFieldsForSectionRootControl(host));
            }

            // An Image on a Page reaches this check because a Page parent is neither Body nor
            // PageHeaderFooter, so the branch above does not return for it.
            if (component is { Parent: Page } && component is Image)
                return new StandardValuesCollection(DesignerHelpers.GetFieldsForSectionRootControl(host));

            return new StandardValuesCollection(DesignerHelpers.GetFieldsForSelectedComponentsDataSet(host)!);
        }

        /// <summary>
        /// A null component or one that is not a CustomReportItem gives false through the
        /// null-conditional fallback.
        /// </summary>
        private bool IsCustomDataRegion(IReportComponent component) => (component as CustomReportItem)?.IsDataRegion ?? false;

        /// <summary>
        /// Get Fields and DataSets.
        /// </summary>
        protected virtual StringCollection GetFields(ITypeDescriptorContext context, object component, IDesignerHost host)
        {
            return new StringCollection();
        }
    }
}
