/*
 * Offers the names of all data sets in the report being designed as drop-down choices for a string
 * property. The report is found through the designer host taken from the descriptor context, and
 * with no context the list is empty. The list is not exclusive, so other text can still be typed.
 */
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design;

using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	public sealed class DataSetNameConverter : StringConverter
	{
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			StringCollection stringCollection = new StringCollection();

			if (context == null)
				return new StandardValuesCollection(stringCollection);

			var designerHost = Utils.GetServiceFromTypeDescriptorContext(typeof(IDesignerHost), context) as IDesignerHost;
			var report = Utils.GetReportFromServiceProvider(designerHost);

			foreach (var dataSet in report.DataSets)
			{
				stringCollection.Add(dataSet.Name);
			}

			return new StandardValuesCollection(stringCollection);
		}
	}
}
