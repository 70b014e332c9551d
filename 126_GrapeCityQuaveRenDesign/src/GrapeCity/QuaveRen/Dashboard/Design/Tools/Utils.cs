using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using DataSet = GrapeCity.QuaveRen.PageReportModel.DataSet;
using Padding = System.Windows.Forms.Padding;
using ReportItem = GrapeCity.QuaveRen.PageReportModel.ReportItem;
using System.Linq.Expressions;

namespace GrapeCity.QuaveRen.Dashboard.Design.Tools
{
	internal static class Utils
	{
		#region Public Static Methods
		internal static object GetServiceFromTypeDescriptorContext(Type serviceType, ITypeDescriptorContext context)
		{
			// When the context itself lacks the service, the designer host in its container is
			// asked next.
			object serviceResult = context.GetService(serviceType);
			if (serviceResult == null)
			{
				IDesignerHost designer = context.Container as IDesignerHost;
				if (designer != null)
				{
					serviceResult = designer.GetService(serviceType);
				}
			}
			return serviceResult;
		}

		public static string[] GetValuesFromList(string valuesList, System.Globalization.CultureInfo culture)
		{
			if (culture == null) culture = System.Globalization.CultureInfo.CurrentUICulture;
			// Splits on the culture's first list separator character, except inside balanced
			// parentheses, so "Sum(a, b), c" yields two items. The balancing group pnths counts
			// the open parentheses.
			var rx = new Regex(string.Format(@"(?<=({0}|^))(?>[^(){0}]+ |\((?> [^()]+ | \( (?<pnths>) | \) (?<-pnths>) )* (?(pnths)(?!))\))*",
				culture.TextInfo.ListSeparator[0]), RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);
			string[] results;
			if (!String.IsNullOrEmpty(valuesList))
			{
				var matches = rx.Matches(valuesList);
				results = new string[matches.Count];
				for (int i = 0; i < matches.Count; ++i)
					results[i] = matches[i].Value.Trim();
			}
			else
			{
				// Null or empty input gives an empty array, never null.
				results = new string[] { };
			}
			return results;
		}
		/// <summary>
		/// Returns the list of fields for the selected components dataset. 
		/// </summary>
		/// <param name="serviceProvider">Service provider that is passed to PageDesigner.</param>
		internal static StringCollection GetFieldsForSelectedComponentsDataSet(IServiceProvider serviceProvider)
		{
			StringCollection results = new StringCollection();
			var report = GetReportFromServiceProvider(serviceProvider);
			if (report == null)
			{
				return results;
			}
			var selectionService = serviceProvider.GetService(typeof(ISelectionService)) as ISelectionService;
			if (selectionService == null)
			{
				return results;
			}
			var primarySelection = selectionService.PrimarySelection as ReportItem;
			if (primarySelection == null)
			{
				// get selected item
				var reportItemChild = selectionService.PrimarySelection as IReportItemChild;
				if (reportItemChild != null)
				{
					// A selected child part stands for the report item that owns it.
					primarySelection = reportItemChild.Parent;
				}
				if (primarySelection == null)
				{
					return results;
				}
			}
			var primarySelectionAsDataRegion = primarySelection as DataRegion;
			if (primarySelectionAsDataRegion == null)
			{
				// A custom item that is a data region takes its data set name from CustomData, not
				// from DataSetName.
				if (primarySelection is CustomReportItem && ((CustomReportItem)primarySelection).IsDataRegion)
				{
					return GetFieldsForCustomReportItemDataSet(primarySelection as CustomReportItem, serviceProvider);
				}
				primarySelectionAsDataRegion = GetParentDataRegion(primarySelection);
				if (primarySelectionAsDataRegion == null)
				{
					return results;
				}
			}
			var reportItemDataSetName = primarySelectionAsDataRegion.DataSetName;
			// Fields of every data set with a matching name are added; unlike the custom item
			// lookup, this loop does not stop at the first match.
			foreach (DataSet reportDataSet in report.DataSets)
			{
				if (reportDataSet.Name == reportItemDataSetName)
				{
					foreach (Field field in reportDataSet.Fields)
					{
						// Each entry is a ready expression, such as "=Fields!Amount.Value".
						results.Add(string.Format("={0}", GenerateFieldValueExpression(field.Name)));
					}
				}
			}
			return results;
		}

		/// <summary>
		/// Gets the datasource info for the control info
		/// </summary>
		/// <param name="reportItem">The reportItem to search for parent data source</param>
		/// <returns>The datasource info.</returns>
		public static DataRegion GetParentDataRegion(ReportItem reportItem)
		{
			if (reportItem is DataRegion)
				return reportItem as DataRegion;
			var parent = reportItem.Parent;
			while (parent != null)
			{
				if (parent is DataRegion)
					return parent as DataRegion;
				// The cast throws if any ancestor is not an IReportComponent.
				parent = ((IReportComponent)parent).Parent;
			}
			return null;
		}

		/// <summary>
		/// Gets the report from the designer host of the service provider.
		/// </summary>
		public static Report GetReportFromServiceProvider(IServiceProvider serviceProvider)
		{
			if (serviceProvider == null)
				return null;
			// The provider may be the designer host itself, or it may supply one as a service.
			var designerHost = (serviceProvider as IDesignerHost)
								?? serviceProvider.GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (designerHost == null)
				return null;
			var parentPageReport = designerHost.RootComponent as PageReport;
			if (parentPageReport == null)
				return null;
			return parentPageReport.Report;
		}

		/// <summary>Determines if a string is a valid CLR identifier.</summary>
		/// <param name="identifier">The string to test.</param>
		/// <returns>return true if the string is a valid identifier, false otherwise.</returns>
		public static bool IsValidCLRIdentifier(string identifier)
		{
			// ECMA-357 12.4 Identifiers and ECMA-334 9.4 Identifiers.
			// Must not be empty or null.
			// Cannot start with a digit or underscore.
			// Can mix alphanumeric and underscore characters.
			// No other characters.
			if (String.IsNullOrEmpty(identifier))
				return false;
			// A leading underscore is rejected, stricter than C#, so such names fall back to the
			// quoted Item form.
			if (Char.IsDigit(identifier, 0) || identifier[0] == '_')
				return false;
			for (int i = 0; i < identifier.Length; ++i)
			{
				if (!(Char.IsLetterOrDigit(identifier, i) || identifier[i] == '_'))
					return false;
			}
			return true;
		}

		internal static string GenerateFieldValueExpression(string fieldName)
		{
			if (IsValidCLRIdentifier(fieldName))
			{
				return String.Format("Fields!{0}.Value", fieldName);
			}
			// Names that are not identifiers, such as ones holding spaces, need the Item lookup
			// with the name in quotes.
			return String.Format("Fields.Item(\"{0}\").Value", fieldName);
		}

		private static StringCollection GetFieldsForCustomReportItemDataSet(CustomReportItem customReportItem, IServiceProvider serviceProvider)
		{
			var results = new StringCollection();
			var report = GetReportFromServiceProvider(serviceProvider);
			if (report == null)
			{
				return results;
			}
			var reportItemDataSetName = customReportItem.CustomData.DataSetName;
			foreach (DataSet reportDataSet in report.DataSets)
			{
				if (reportDataSet.Name == reportItemDataSetName)
				{
					foreach (Field field in reportDataSet.Fields)
					{
						results.Add(string.Format("={0}", GenerateFieldValueExpression(field.Name)));
					}
					break;
				}
			}
			return results;
		}

		/// <summary>Updates the left margin value in Padding struct using the specified indent and control's Indent value</summary>
		/// <returns>The computed margins of the target control</returns>
		public static Padding UpdateMarginByIndent(Padding margin, ControlInfo controlInfo, int indent)
		{
			int controlIndention = controlInfo.ControlSpacingInfo.Indention;
			// The left margin is replaced, not added to: indent 2 with indention 10 gives a left
			// margin of 20.
			margin.Left = indent * controlIndention;
			return margin;
		}
		/// <summary>Updates the left margin value in Padding struct using the specified indent and control's Indent value</summary>
		/// <returns>The computed margins of the target control</returns>
		[Obsolete("Don't use this method instead use another one with ControlInfo")]
		public static Padding UpdateMarginByIndent(Padding margin, IServiceProvider serviceProvider, int indent)
		{
			// A temporary label is made only to read the indention setting, and it is disposed at
			// once.
			using (var control = new LabelEx(serviceProvider, null))
			{
				int controlIndention = control.ControlInfo.ControlSpacingInfo.Indention;
				margin.Left = indent * controlIndention;
			}
			return margin;
		}

		public static string GetReportItemGroupingName(ReportItem reportItem)
		{
			return reportItem.Name + "_Detail_Group";
		}

		#endregion
	}
}
