/*
 * Builds the drop-down list for a text box's hide-duplicates property. The list holds the names of
 * the groupings that enclose the text box, plus the data set name of its data region.
 * GetStandardValues accepts only a TextBox instance and passes it to AddParents, which climbs the
 * parent chain collecting names. The names are then sorted and copied into the result. Any other
 * instance, or a null context, gets an empty list.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Collections.Specialized;
using System.Collections;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	internal sealed class HideDuplicatesConverter : StringConverter
	{

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			StringCollection textBoxes = new StringCollection();
			if (context != null)
			{
				if (context.Instance == null)
				{
					return new StandardValuesCollection(textBoxes);
				}
				TextBox textBox = context.Instance as TextBox;
				if (textBox == null)
				{
					return new StandardValuesCollection(textBoxes);
				}
				ArrayList primarySelectionArray = new ArrayList();
				AddParents((TextBox)context.Instance, primarySelectionArray);
				CultureInfo ci = System.Threading.Thread.CurrentThread.CurrentCulture;
				System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CurrentUICulture;
				Array array2 = primarySelectionArray.ToArray(typeof(string));
				Array.Sort(array2);
				foreach (string value in array2)
				{
					textBoxes.Add(value);
				}
				System.Threading.Thread.CurrentThread.CurrentCulture = ci;
			}
			return new StandardValuesCollection(textBoxes);
		}

		private static void AddParents(TextBox textBox, IList stringArray)
		{
			IReportComponent baseParent = textBox.Parent;
			// Finds the nearest enclosing group, details, or data region. If there is none, for
			// example a text box placed straight in the body, no names are added.
			while (baseParent != null && !(baseParent is TableGroup) && !(baseParent is RowGrouping) && !(baseParent is ColumnGrouping) && !(baseParent is Details ) && !(baseParent is DataRegion))
			{
				baseParent = baseParent.Parent;
			}
			if (baseParent == null)
			{
				return;
			}
			string dataSetName = null;
			IReportComponent reportComponent2 = baseParent;
			// Second walk, from that scope up to the Body, collecting grouping names at each
			// level.
			while (reportComponent2 != null && !(reportComponent2 is Body))
			{
					if (reportComponent2 is TableGroup || reportComponent2 is RowGrouping || reportComponent2 is ColumnGrouping || reportComponent2 is Details)
					{
						IReportComponent last = reportComponent2;
						// Moves to the owner right away, because the cast below needs it: a
						// RowGrouping or ColumnGrouping must sit directly under a Matrix, and a
						// TableGroup or Details directly under a Table.
						reportComponent2 = reportComponent2.Parent;
						if (last is RowGrouping)
						{
							// Adds groupings in collection order up to and including the enclosing
							// one. Groupings with no dynamic components are skipped.
							foreach (RowGrouping rowItem in ((Matrix)reportComponent2).RowGroupings)
							{
								if (rowItem.DynamicRows.Components.Count>0)
								stringArray.Add(rowItem.DynamicRows.Grouping.Name);

								if (last == rowItem)
									break;
							}
						}
						else if (last is ColumnGrouping)
						{
							foreach (ColumnGrouping columnItem in ((Matrix)reportComponent2).ColumnGroupings)
							{
								if (columnItem.DynamicColumns.Components.Count>0)
								stringArray.Add(columnItem.DynamicColumns.Grouping.Name);

								if (last == columnItem)
									break;
							}
						}
						else if (last is TableGroup || last is Details)
						{
							// A Details never equals a TableGroup, so for a text box in the
							// details every table group name is added.
							foreach (TableGroup tableItem in ((Table)reportComponent2).TableGroups)
							{
								stringArray.Add(tableItem.Grouping.Name);

								if (last == tableItem)
									break;
							}
						}
					}
				if (reportComponent2 is DataRegion)
				{
					DataRegion dataRegion = (DataRegion)reportComponent2;
					dataSetName = dataRegion.DataSetName;
					if (dataRegion is List)
					{
						if (!string.IsNullOrEmpty(((List)dataRegion).Grouping.Name))
							stringArray.Add(((List)dataRegion).Grouping.Name);
					}
				}
				reportComponent2 = reportComponent2.Parent;
			}
			// The data set name is added last and only once, after all grouping names.
			if (!string.IsNullOrEmpty(dataSetName))
			{
				stringArray.Add(dataSetName);
			}
		}
	}
}
