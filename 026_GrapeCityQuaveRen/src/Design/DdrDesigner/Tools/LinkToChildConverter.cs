using System.ComponentModel;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	/// <summary>
	/// UserSort SortTarget property converter
	/// </summary>
	internal sealed class LinkToChildConverter : StringConverter
	{
		/// <summary>
		/// Returns whether this object supports a standard set of values that can be picked from a list.
		/// </summary>
		/// <param name="context">An System.ComponentModel.ITypeDescriptorContext that provides a format context.</param>
		/// <returns>true</returns>
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		/// <summary>
		/// Gets a collection of standard values for the data type this validator is designed for.
		/// </summary>
		/// <param name="context">An System.ComponentModel.ITypeDescriptorContext that provides a format context.</param>
		/// <returns>An TypeConverter.StandardValuesCollection containing a standard set of valid values.</returns>
		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			string[] stringValues;
			// The choices are the names of the container's direct report items. Any other instance
			// gets a single empty choice.
			if (context.Instance is PageReportModel.Container) // UserSort dialog
			{
				PageReportModel.Container container = (PageReportModel.Container)context.Instance;
				stringValues = new string[container.ReportItems.Count];
				int i = 0;
				// The index fills the array sized from Count, so the count and the enumeration
				// must agree.
				foreach (ReportItem reportItem in container.ReportItems)
				{
					stringValues[i++] = reportItem.Name;
				}
			}
			else
			{
				stringValues = new string[] { "" };
			}
			return new StandardValuesCollection(stringValues);
		}
	}
}
