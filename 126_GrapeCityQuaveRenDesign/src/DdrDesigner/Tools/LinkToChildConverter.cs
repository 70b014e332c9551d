/*
 * Supplies a drop-down list of the names of the report items held by the container being edited.
 * Free text is still allowed, because the standard values are not declared exclusive.
 */
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using System.ComponentModel;
using System.Drawing.Design;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    internal sealed class LinkToChildConverter : StringConverter
    {
        // Methods
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            PageReportModel.Container container;
            string[] array;
            container = context.Instance as PageReportModel.Container;
            if (container == null)
            {
                // When the edited object is not a Container, the list holds a single empty entry.
                array = new string[1] { string.Empty };
            }
            else
            {
                // The array is sized to the item count and filled in collection order.
                array = new string[container.ReportItems.Count];
                int i = 0;
                foreach (PageReportModel.ReportItem item in container.ReportItems)
                {
                    array[i++] = item.Name;
                }
            }
            return new TypeConverter.StandardValuesCollection(array);
        }
    }
}
