/*
 * Offers property-grid drop-downs of data field names for string, double and variant expression
 * properties, choosing which report fields to list from the selected component. Each converter
 * takes the designer host from the context and asks Utils for the selected component. The three
 * public converters first call the virtual GetFields hook, and any non-empty result is used as is.
 * Otherwise, a plain item sitting directly on the Body or a page header/footer gets the section
 * root's fields. Everything else gets the fields of a data set. The internal parent variant skips
 * the hook and reads the parent component's data set instead.
 */
using System.Collections.Specialized;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.PageReportModel;
using TypeConverter = System.ComponentModel.TypeConverter;
using ITypeDescriptorContext = System.ComponentModel.ITypeDescriptorContext;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{   
    /// <summary>
    /// this converter is used for dropdown list of fields based on the current dataset to be displayed on the property grid
    /// </summary>
    internal class ParentFieldsListStringExpressionInfoConverter : VariantExpressionInfoConverter {
        /// <summary>
        /// Returning true makes the property grid show a drop-down filled from GetStandardValues.
        /// </summary>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
        public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            if (context == null)
            {
                return EmptyValuesCollection;
            }

            // Field names are read through the designer host, so without one the drop-down stays
            // empty.
            var host = Utils.GetServiceFromTypeDescriptorContext(typeof(IDesignerHost), context) as IDesignerHost;
            if (host == null)
            {
                return EmptyValuesCollection;
            }

            var component = Utils.GetSelectedComponent(context);

            {
                // Only a non-data-region item with a parent qualifies; one placed directly on the
                // Body or a page header/footer lists the fields from
                // Utils.GetFieldsForSectionRootControl.
                if (component != null && !(component is DataRegion) && component.Parent != null)
                {
                    if (component.Parent is Body || component.Parent is PageHeaderFooter)
                    {
                        return new System.ComponentModel.TypeConverter.StandardValuesCollection(Utils.GetFieldsForSectionRootControl(host));
                    }
                }

                // Every other case, including a null selection or one with no parent, lists the
                // fields from Utils.GetFieldsForParentComponentsDataSet. This converter has no
                // GetFields hook, and a CustomReportItem marked as a data region is not handled
                // separately here.
                return new System.ComponentModel.TypeConverter.StandardValuesCollection(Utils.GetFieldsForParentComponentsDataSet(host));
            }
        }
    }

    /// <summary>
    /// this converter is used for dropdown list of fields based on the current dataset to be displayed on the property grid
    /// </summary>
    public class FieldsListStringExpressionInfoConverter : StringExpressionInfoConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
        public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            if (context == null)
            {
                return EmptyValuesCollection;
            }

            var host = Utils.GetServiceFromTypeDescriptorContext(typeof(IDesignerHost), context) as IDesignerHost;
            if (host == null)
            {
                return EmptyValuesCollection;
            }

            var component = Utils.GetSelectedComponent(context);

            // Subclass hook runs first; a non-empty result wins outright and skips the section and
            // data-set lookups below. The default hook returns an empty collection, so the
            // fallback chain is the base behavior.
            var fieldsCollection = GetFields(context, component, host);
            if (fieldsCollection.Count > 0)
                return new System.ComponentModel.TypeConverter.StandardValuesCollection(fieldsCollection);

            // A CustomReportItem with IsDataRegion set is treated like a DataRegion, so it falls
            // through to the selected component's data set rather than the section root.
            if (component != null && !(component is DataRegion) && !IsCustomDataRegion(component) && component.Parent != null)
            {
                if (component.Parent is Body || component.Parent is PageHeaderFooter)
                {
                    return new System.ComponentModel.TypeConverter.StandardValuesCollection(Utils.GetFieldsForSectionRootControl(host));
                }
            }
            return new System.ComponentModel.TypeConverter.StandardValuesCollection(Utils.GetFieldsForSelectedComponentsDataSet(host));

        }

        /// <summary>
        /// True only for a CustomReportItem whose IsDataRegion is set; null or any other type gives
        /// false.
        /// </summary>
        private bool IsCustomDataRegion(IReportComponent component)
        {
            var item = component as CustomReportItem;
            return item != null && item.IsDataRegion;
        }

        /// <summary>
        /// this method is utilized for re-use of this converter for many properties
        /// by child classes, for different components(textbox, table etc)
        /// </summary>
        protected virtual StringCollection GetFields(ITypeDescriptorContext context, object component, IDesignerHost host)
        {
            // Overrides return the field names to offer; any entry at all short-circuits
            // GetStandardValues.
            return new StringCollection();
        }
    }

    /// <summary>
    /// this converter is used for dropdown list of fields based on the current dataset to be displayed on the property grid
    /// </summary>
    public class FieldsListDoubleExpressionInfoConverter : DoubleExpressionInfoConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
        public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            var fieldsCollection = new StringCollection();
            // Unlike the string converter, this one also needs a container and an instance on the
            // context before doing any lookup.
            if (context == null || context.Container == null || context.Instance == null)
            {
                return EmptyValuesCollection;
            }

            var host = Utils.GetServiceFromTypeDescriptorContext(typeof(IDesignerHost), context) as IDesignerHost;
            if (host == null)
            {
                return EmptyValuesCollection;
            }

            var component = Utils.GetSelectedComponent(context);

            fieldsCollection = GetFields(context, component, host);
            if (fieldsCollection.Count > 0)
                return new System.ComponentModel.TypeConverter.StandardValuesCollection(fieldsCollection);

            {
                // Same data-region test as IsCustomDataRegion combined with the DataRegion check,
                // written inline.
                var isDataRegion = component is DataRegion || (component is CustomReportItem && ((CustomReportItem)component).IsDataRegion);
                if (component != null && !isDataRegion && component.Parent != null)
                {
                    if (component.Parent is Body || component.Parent is PageHeaderFooter)
                    {
                        return new System.ComponentModel.TypeConverter.StandardValuesCollection(Utils.GetFieldsForSectionRootControl(host));
                    }
                }
                return new System.ComponentModel.TypeConverter.StandardValuesCollection(Utils.GetFieldsForSelectedComponentsDataSet(host));
            }
        }

        /// <summary>
        /// this method is utilized for re-use of this converter for many properties by child classes, for different components(textbox, table etc)
        /// </summary>
        protected virtual StringCollection GetFields(ITypeDescriptorContext context, object component, IDesignerHost host)
        {
            return new StringCollection();
        }
    }

    /// <summary>
    /// this converter is used for dropdown list of fields based on the current dataset to be displayed on the property grid
    /// </summary>
    public class FieldsListVariantExpressionInfoConverter : VariantExpressionInfoConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
        public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            var fieldsCollection = new StringCollection();
            // Same checks and lookup order as the double converter; only the base expression
            // converter differs.
            if (context == null || context.Container == null || context.Instance == null)
            {
                return EmptyValuesCollection;
            }

            var host = Utils.GetServiceFromTypeDescriptorContext(typeof(IDesignerHost), context) as IDesignerHost;
            if (host == null)
            {
                return EmptyValuesCollection;
            }

            var component = Utils.GetSelectedComponent(context);

            fieldsCollection = GetFields(context, component, host);
            if (fieldsCollection.Count > 0)
                return new System.ComponentModel.TypeConverter.StandardValuesCollection(fieldsCollection);

            {
                var isDataRegion = component is DataRegion || (component is CustomReportItem && ((CustomReportItem)component).IsDataRegion);
                if (component != null && !isDataRegion && component.Parent != null)
                {
                    if (component.Parent is Body || component.Parent is PageHeaderFooter)
                    {
                        return new System.ComponentModel.TypeConverter.StandardValuesCollection(Utils.GetFieldsForSectionRootControl(host));
                    }
                }
                return new System.ComponentModel.TypeConverter.StandardValuesCollection(Utils.GetFieldsForSelectedComponentsDataSet(host));
            }
        }

        /// <summary>
        /// this method is utilized for re-use of this converter for many properties by child classes, for different components(textbox, table etc)
        /// </summary>
        protected virtual StringCollection GetFields(ITypeDescriptorContext context, object component, IDesignerHost host)
        {
            // An empty default means GetStandardValues falls back to the section-root or data-set
            // fields.
            return new StringCollection();
        }
    }
}
