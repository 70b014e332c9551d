/*
 * Lists the names of the data regions that share the edited report item's parent container,
 * sorted, as the choices for the item to repeat with. Data regions, subreports, and containers
 * that directly hold a data region or subreport get an empty list, as does an item whose parent is
 * not an IRdlContainer.
 */
using System;
using System.Globalization;
using System.ComponentModel;
using System.Collections;
using System.Collections.Specialized;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	/// <summary>
	/// RepeatWithConverter
	/// </summary>
	internal sealed class RepeatWithConverter : StringConverter
	{

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			StringCollection stringCollection = new StringCollection();
			if (context != null)
			{
				if (context.Instance == null)
				{
					return new StandardValuesCollection(stringCollection);
				}
				ReportItem reportItem = context.Instance as ReportItem;
				if (reportItem == null)
				{
					return new StandardValuesCollection(stringCollection);
				}
				ReportItem reportItem2 = (ReportItem)context.Instance;
				if (reportItem2 is DataRegion || reportItem2 is Subreport)
				{
					return new StandardValuesCollection(stringCollection);
				}
                if (reportItem2 is Container)
                {
                    // Only the direct children of the container are checked. A data region nested
                    // deeper does not block the list.
                    foreach (ReportItem item in ((Container)reportItem2).ReportItems)
                    {
                        if (item is DataRegion || item is Subreport)
                            return new StandardValuesCollection(stringCollection);
                    }
                }

				if (!(reportItem2.Parent is IRdlContainer))
				{
					return new StandardValuesCollection(stringCollection);
				}
				// The item itself has already been ruled out as a DataRegion, so it can never
				// appear in its own list.
				ArrayList arrayList = new ArrayList(((IRdlContainer)reportItem2.Parent).ReportItems.Count);
				foreach (ReportItem reportItem3 in ((IRdlContainer)reportItem2.Parent).ReportItems)
				{
					if (reportItem3 is DataRegion)
					{
						arrayList.Add(reportItem3.Name);
					}
				}
				CultureInfo ci = System.Threading.Thread.CurrentThread.CurrentCulture;
				System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CurrentUICulture;
				Array array2 = arrayList.ToArray(typeof(string));
				Array.Sort(array2);
				foreach (string value in array2)
				{
					stringCollection.Add(value);
				}
				System.Threading.Thread.CurrentThread.CurrentCulture = ci;
			}
			return new StandardValuesCollection(stringCollection);
		}
	}
}
