/*
 * Builds the RepeatWith drop-down: the sorted names of the data regions that sit beside the
 * selected report item under the same IRdlContainer parent. An empty list comes back in four
 * cases: the item is a data region or subreport, it is a container that directly holds one, its
 * parent is not an IRdlContainer, or there is no instance.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Globalization;
using System.Threading;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    internal sealed class RepeatWithConverter : System.ComponentModel.StringConverter
    {
        /// <summary>
        /// Override this function so that the dropdownlist will be shown for the property grid
        /// </summary>
        public override bool GetStandardValuesSupported(System.ComponentModel.ITypeDescriptorContext context)
        {
            return true;
        }

        public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(System.ComponentModel.ITypeDescriptorContext context)
        {
            var stringCollection = new StringCollection();
            if (context == null || context.Instance == null)
            {
                return new System.ComponentModel.TypeConverter.StandardValuesCollection(stringCollection);
            }
            if (!(context.Instance is ReportItem))
            {
                return new System.ComponentModel.TypeConverter.StandardValuesCollection(stringCollection);
            }

            var comp = (ReportItem)context.Instance;
            if (comp is DataRegion || comp is Subreport)
            {
                return new System.ComponentModel.TypeConverter.StandardValuesCollection(stringCollection);
            }

            // Only a Container's direct children are checked; a data region nested deeper does not
            // empty the list.
            if (comp is Container)
            {
                foreach (ReportItem item in ((Container)comp).ReportItems)
                {
                    if (item is DataRegion || item is Subreport)
                    {
                        return new System.ComponentModel.TypeConverter.StandardValuesCollection(stringCollection);
                    }
                }
            }

            if (!(comp.Parent is IRdlContainer))
            {
                return new System.ComponentModel.TypeConverter.StandardValuesCollection(stringCollection);
            }

            // Capacity is the sibling count, an upper bound on the names collected. The item
            // itself is never a DataRegion at this point, so it cannot appear in its own list.
            var stringArray = new ArrayList(((IRdlContainer)comp.Parent).ReportItems.Count);
            foreach (ReportItem reportItem in ((IRdlContainer)comp.Parent).ReportItems)
            {
                if (reportItem is DataRegion)
                {
                    stringArray.Add(reportItem.Name);
                }
            }

            // Sorting runs with the UI culture as the thread's current culture; the original
            // culture is restored after the collection is filled.
            var currentCulture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.CurrentUICulture;
            var array = stringArray.ToArray(typeof(string));
            Array.Sort(array);
            foreach (string item1 in array)
            {
                stringCollection.Add(item1);
            }
            Thread.CurrentThread.CurrentCulture = currentCulture;
            return new System.ComponentModel.TypeConverter.StandardValuesCollection(stringCollection);
        }
    }
}
