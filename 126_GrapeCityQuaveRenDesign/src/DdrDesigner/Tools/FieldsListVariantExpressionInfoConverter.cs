/*
 * Offers a drop-down of field names for a variant expression property, chosen by where the
 * selected report component sits. GetStandardValues returns an empty list when the context, its
 * Container or Instance, or the designer host is missing, then prefers any non-empty list from the
 * overridable GetFields hook. Failing that, a non-data-region component directly under a Body or
 * PageHeaderFooter gets the section root's fields, while data regions, parentless components and
 * other parents get the selected components' data set fields.
 */
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    ///<inheritdoc/>
    internal class FieldsListVariantExpressionInfoConverter : VariantExpressionInfoConverter
    {
        ///<inheritdoc/>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context) => true;

        /// <summary>
        /// Returns a collection of standard values.
        /// </summary>
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            var fields = new StringCollection();

            if (context == null || context.Container == null || context.Instance == null)
                return EmptyValuesCollection;

            var host = DesignerHelpers.GetServiceFromTypeDescriptorContext(typeof(IDesignerHost), context) as IDesignerHost;
            if (host == null)
                return EmptyValuesCollection;
            var component = DesignerHelpers.GetSelectedComponent(context);
            // Subclasses supply their own list through this hook; the base version returns an
            // empty collection, so the location-based lookup below then decides.
            fields = GetFields(context, component, host);

            if (fields.Count > 0)
                return new StandardValuesCollection(fields);

            var isDataRegion = component is DataRegion || (component is CustomReportItem customReportItem && customReportItem.IsDataRegion);
            // A null component skips this block and falls through to the data set fields.
            if (component != null && !isDataRegion)
            {
                if (component.Parent != null)
                {
                    if (component.Parent is Body || component.Parent is PageHeaderFooter)
                        return new StandardValuesCollection(DesignerHelpers.GetFieldsForSectionRootControl(host));
                    return new StandardValuesCollection(DesignerHelpers.GetFieldsForSelectedComponentsDataSet(host)!);
                }
            }
            return new StandardValuesCollection(DesignerHelpers.GetFieldsForSelectedComponentsDataSet(host)!);
        }

        /// <summary>
        /// Get Fields and DataSets.
        /// </summary>
        protected virtual StringCollection GetFields(ITypeDescriptorContext context, object component, IDesignerHost host)
        {
            return new StringCollection();
        }
    }
}
