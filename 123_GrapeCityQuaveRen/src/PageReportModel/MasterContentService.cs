/*
 * Decides whether parts of a combined report belong to its master report, to the child report, or
 * to neither, by checking them against the master report. For report components it walks the
 * Parent chain. The body and the master's page headers and footers belong to the master, as do
 * items in those protected sections. Items under a content placeholder, or outside protected
 * sections, belong to the child. Named parts such as parameters, images, data sources, data sets,
 * fields, filters and style sheets are matched by name, ignoring case, against the master's
 * collections. Both reports are set in the constructor and can be replaced through UpdateReports.
 * The class also splits combined code into master and child parts, and reads master property
 * values by reflection.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	public sealed class MasterContentService : IMasterContentService
	{
		/// <summary>
		/// Report whose collections define what the master owns; most lookups return None unless
		/// its IsMaster is set.
		/// </summary>
		private Report masterReport;
		/// <summary>
		/// Report being edited, holding master and child content together; component ownership and
		/// the MasterReport name are read from it.
		/// </summary>
		private Report combinedReport;
		/// <summary>
		/// Compared with CustomReportItem.Type to spot placeholders whose contents belong to the
		/// child.
		/// </summary>
		private const string ContentPlaceHolderTypeName = "ContentPlaceHolder";

		public MasterContentService(Report masterReport, Report combinedReport)
		{
			SetReports(masterReport, combinedReport);
		}

		/// <summary>
		/// Throws ArgumentNullException before assigning either field, so a null argument leaves
		/// the earlier pair of reports in place.
		/// </summary>
		private void SetReports(Report masterReport, Report combinedReport)
		{
			if (masterReport == null)
				throw new ArgumentNullException(nameof(masterReport));
			if (combinedReport == null)
				throw new ArgumentNullException(nameof(combinedReport));
			this.masterReport = masterReport;
			this.combinedReport = combinedReport;
		}

		public void UpdateReports(Report masterReport, Report combinedReport)
		{
			SetReports(masterReport, combinedReport);
		}

		/// <summary>
		/// Read from the combined report, not the master, unlike the IsMaster checks in the other
		/// GetOwner overloads.
		/// </summary>
		public bool IsMaster
		{
			get
			{
				return combinedReport.IsMaster;
			}
		}

		public string MasterReport
		{
			get
			{
				return combinedReport.MasterReport;
			}
			set
			{
				combinedReport.MasterReport = value;
			}
		}

		/// <summary>
		/// Returns None for null or unsited components, and also when the combined report is itself
		/// a master or names no master. Otherwise Body always maps to Master, and a page header or
		/// footer maps to Master only when IsMasterHeaderFooter accepts it.
		/// </summary>
		public ItemOwners GetOwner(IComponent reportComponent)
		{
			if (reportComponent == null || reportComponent.Site == null)
				return ItemOwners.None;
			if (IsMaster || !HasMaster)
				return ItemOwners.None;
			if (reportComponent is Body)
			{
				return ItemOwners.Master;
			}
			if (reportComponent is PageHeaderFooter)
			{
				return IsMasterHeaderFooter(reportComponent as IReportComponent) ? ItemOwners.Master : ItemOwners.Child;
			}
			// The placeholder check comes first, so a text box placed in a ContentPlaceHolder
			// inside the body counts as Child even though the body is protected.
			return IsInContentPlaceHolder(reportComponent as IReportComponent) || !IsInProtectedSection(reportComponent as IReportComponent)
				? ItemOwners.Child
				: ItemOwners.Master;
		}

		/// <summary>
		/// The class name is compared ignoring case, but the instance name must match case exactly.
		/// </summary>
		public ItemOwners GetOwner(CodeClass codeClass)
		{
			if (!masterReport.IsMaster || codeClass == null)
				return ItemOwners.None;
			foreach (CodeClass masterCodeClass in masterReport.Classes)
			{
				if (string.Compare(masterCodeClass.ClassName, codeClass.ClassName, true, CultureInfo.InvariantCulture) == 0
				 && string.Compare(masterCodeClass.InstanceName, codeClass.InstanceName, false, CultureInfo.InvariantCulture) == 0)
					return ItemOwners.Master;
			}
			return ItemOwners.Child;
		}

		public ItemOwners GetOwner(ReportParameter reportParameter)
		{
			if (!masterReport.IsMaster || reportParameter == null)
				return ItemOwners.None;
			foreach (ReportParameter masterReportParameter in masterReport.ReportParameters)
			{
				if (string.Compare(masterReportParameter.Name, reportParameter.Name, true, CultureInfo.InvariantCulture) == 0)
					return ItemOwners.Master;
			}
			return ItemOwners.Child;
		}

		public ItemOwners GetOwner(EmbeddedImage embeddedImage)
		{
			if (!masterReport.IsMaster || embeddedImage == null)
				return ItemOwners.None;
			foreach (EmbeddedImage masterEmbeddedImage in masterReport.EmbeddedImages)
			{
				if (string.Compare(masterEmbeddedImage.Name, embeddedImage.Name, true, CultureInfo.InvariantCulture) == 0)
					return ItemOwners.Master;
			}
			return ItemOwners.Child;
		}

		public ItemOwners GetOwner(DataSource dataSource)
		{
			if (!masterReport.IsMaster || dataSource == null)
				return ItemOwners.None;
			foreach (DataSource masterDataSource in masterReport.DataSources)
			{
				if (string.Compare(masterDataSource.Name, dataSource.Name, true, CultureInfo.InvariantCulture) == 0)
					return ItemOwners.Master;
			}
			return ItemOwners.Child;
		}

		/// <summary>
		/// A data set whose name matches a master data set is Master. It is Master|Child as soon as
		/// one of its fields or filters has no master match, with fields checked before filters. A
		/// data set with no matching name is Child.
		/// </summary>
		public ItemOwners GetOwner(IDataSet dataSet)
		{
			if (!masterReport.IsMaster || dataSet == null)
				return ItemOwners.None;
			foreach (IDataSet masterDataSet in masterReport.DataSets)
			{
				// Cast to the concrete DataSet to read its Name; this assumes every master data
				// set is a DataSet.
				if (string.Compare(((DataSet)masterDataSet).Name, dataSet.Name, true, CultureInfo.InvariantCulture) == 0)
				{
					foreach (Field newField in dataSet.Fields)
					{
						if (GetOwner(dataSet.Name, newField) == ItemOwners.Child)
							return ItemOwners.Master | ItemOwners.Child;						
					}
					foreach (Filter newFilter in dataSet.Filters)
					{
						if (GetOwner(dataSet.Name, newFilter) == ItemOwners.Child)
							return ItemOwners.Master | ItemOwners.Child;						
					}
					return ItemOwners.Master;
				}
			}
			return ItemOwners.Child;
		}

		public ItemOwners GetOwner(EmbeddedStyleSheet embeddedStyleSheet)
		{
			if (!masterReport.IsMaster || embeddedStyleSheet == null)
				return ItemOwners.None;

			return masterReport.EmbeddedStyleSheets.Any(ss => string.Compare(embeddedStyleSheet.Name, ss.Name, true, CultureInfo.InvariantCulture) == 0)
				? ItemOwners.Master
				: ItemOwners.Child;
		}

		/// <summary>
		/// If no master data set has this name, the field is owned by the child.
		/// </summary>
		public ItemOwners GetOwner(string dataSetName, Field field)
		{
			// Filters and fields both find the master data set by name through GetDataSetByName,
			// so the dataSetName casing does not matter.
			if (!masterReport.IsMaster || field == null)
				return ItemOwners.None;
			var masterDataSet = GetDataSetByName(dataSetName);
			return masterDataSet == null ? ItemOwners.Child : GetFieldOwner(masterDataSet, field);
		}

		private ItemOwners GetFieldOwner(IDataSet dataSet, Field field)
		{
			foreach (Field masterField in dataSet.Fields)
			{
				if (string.Compare(masterField.Name, field.Name, true, CultureInfo.InvariantCulture) == 0)
					return ItemOwners.Master;
			}
			return ItemOwners.Child;
		}

		public ItemOwners GetOwner(string dataSetName, Filter filter)
		{
			if (!masterReport.IsMaster || filter == null)
				return ItemOwners.None;
			var masterDataSet = GetDataSetByName(dataSetName);
			return masterDataSet == null ? ItemOwners.Child : GetFilterOwner(masterDataSet, filter);
		}

		/// <summary>
		/// Returns None when either key is null or empty. Returns Child when the master has no
		/// resources for the culture. Returns Master only when the master's value for the name
		/// equals resourceValue exactly, compared case-sensitively and culture-invariantly.
		/// </summary>
		public ItemOwners GetOwner(string culture, string resourceName, string resourceValue)
		{
			if (!masterReport.IsMaster)
				return ItemOwners.None;
			if (string.IsNullOrEmpty(culture) || string.IsNullOrEmpty(resourceName))
				return ItemOwners.None;
			var localizationResource = masterReport.LocalizationResources[culture];
			if (localizationResource.Count == 0)
				return ItemOwners.Child;
			if (string.Equals(localizationResource.GetResourceValue(resourceName), resourceValue, StringComparison.InvariantCulture))
				return ItemOwners.Master;
			return ItemOwners.Child;
		}

		/// <summary>
		/// Takes the first master filter with the same expression, ignoring case, the same operator
		/// and the same number of values. Its values are then compared pairwise by index. A
		/// mismatch returns Child at once, without trying later master filters.
		/// </summary>
		private ItemOwners GetFilterOwner(IDataSet dataSet, Filter filter)
		{
			foreach (Filter masterFilter in dataSet.Filters)
			{
				if (string.Compare(masterFilter.FilterExpression, filter.FilterExpression, true, CultureInfo.InvariantCulture) == 0)
					if (masterFilter.Operator == filter.Operator && filter.FilterValues.Count == masterFilter.FilterValues.Count)
					{
						for (int i = 0; i < filter.FilterValues.Count; i++)
						{
							if (string.Compare(filter.FilterValues[i].Expression, masterFilter.FilterValues[i].Expression, true, CultureInfo.InvariantCulture) != 0)
								return ItemOwners.Child;
						}
						return ItemOwners.Master;
					}
			}
			return ItemOwners.Child;
		}

		private DataSet GetDataSetByName(string dataSetName)
		{
			foreach (DataSet masterDataSet in masterReport.DataSets)
			{
				if (string.Compare(masterDataSet.Name, dataSetName, true, CultureInfo.InvariantCulture) == 0)
					return masterDataSet;
			}
			return null;
		}

		/// <summary>
		/// Always true when the master report is not a master. An empty string or an empty-string
		/// expression counts as not updated, and so does a name that is not a public property of
		/// the report. For "Custom", a null child value is false, a null master value is true, and
		/// otherwise the InnerXML text is compared. Other values go through
		/// Comparer.DefaultInvariant, which throws when neither value is IComparable.
		/// </summary>
		public bool IsUpdatedReportProperty(string propertyName, object propertyValue)
		{
			if (!masterReport.IsMaster)
				return true;
			if (propertyValue is string && ((string)propertyValue).Length == 0)
				return false;
			if (propertyValue is ExpressionInfo && ((ExpressionInfo)propertyValue).IsEmptyString)
				return false;
			PropertyInfo propertyInfo = masterReport.GetType().GetProperty(propertyName);
			if (propertyInfo == null)
				return false;
			object propertyValueCompared = propertyInfo.GetValue(masterReport, new object[] { });
			if (string.Compare(propertyName, "Custom", false, CultureInfo.InvariantCulture) == 0)
			{
				var xCustomMasterParameters = propertyValueCompared as Custom;
				var xCustomChildParameters = propertyValue as Custom;
				if (xCustomChildParameters == null)
					return false;
				if (xCustomMasterParameters == null)
					return true;
				return string.Compare(xCustomMasterParameters.InnerXML, xCustomChildParameters.InnerXML, false, CultureInfo.InvariantCulture) != 0;
			}
			else
			{
				IComparer comparer = Comparer.DefaultInvariant;
				return (comparer.Compare(propertyValueCompared, propertyValue) != 0);
			}
		}

		/// <summary>
		/// Treats the combined code as the master code followed by the child code. For example,
		/// master "AB" with combined "ABCD" gives master "AB" and child "CD". When the lengths are
		/// equal the child part is empty. When there is no master, all the code belongs to the
		/// child.
		/// </summary>
		public MasterContentCode GetCode(string combinedCode)
		{
			if (!masterReport.IsMaster)
			{
				return new MasterContentCode(string.Empty, combinedCode);
			}
			return combinedCode.Length == masterReport.Code.Length ? new MasterContentCode(masterReport.Code, string.Empty) : new MasterContentCode(masterReport.Code, combinedCode.Remove(0, masterReport.Code.Length));
		}

		/// <summary>
		/// Looks up a public report property by its name. Any missing property, non-collection
		/// value or non-master report gives an empty array rather than null.
		/// </summary>
		public ICollection GetMasterContent(string itemName)
		{
			if (!masterReport.IsMaster)
			{
				return new object[] { };
			}
			PropertyInfo propertyInfo = masterReport.GetType().GetProperty(itemName);
			if (propertyInfo == null)
				return new object[] { };
			ICollection propertyValueCompared = propertyInfo.GetValue(masterReport, new object[] { }) as ICollection;
			if (propertyValueCompared == null)
				return new object[] { };
			return propertyValueCompared;
		}

		/// <summary>
		/// True only when the combined report names a master, by a non-empty MasterReport string.
		/// </summary>
		private bool HasMaster
		{
			get
			{
				return MasterReport != null && MasterReport.Length > 0;
			}
		}

		/// <summary>
		/// Tests the component itself, then each ancestor up to the root; only a CustomReportItem
		/// whose Type is exactly "ContentPlaceHolder" counts.
		/// </summary>
		private static bool IsInContentPlaceHolder(IReportComponent reportComponent)
		{
			var crtpComponent = reportComponent as CustomReportItem;
			if (crtpComponent != null && crtpComponent.Type == ContentPlaceHolderTypeName)
				return true;
			return reportComponent != null ? IsInContentPlaceHolder(reportComponent.Parent) : false;
		}

		/// <summary>
		/// Starts from the parent and walks upward. Reaching the body means protected whenever a
		/// master is named. Reaching a page header or footer defers to IsMasterHeaderFooter.
		/// Reaching the root without either gives false.
		/// </summary>
		private bool IsInProtectedSection(IReportComponent reportComponent)
		{
			if (reportComponent == null || reportComponent.Parent == null)
				return false;
			var parent = reportComponent.Parent;
			if (parent is Body)
			{
				return HasMaster;
			}
			if (parent is PageHeaderFooter)
			{
				return IsMasterHeaderFooter(parent);
			}
			return IsInProtectedSection(parent);
		}

		/// <summary>
		/// First accepts an exact reference match with a header or footer of the master report or
		/// of its sections. Failing that, it finds the section index i in the combined report and
		/// asks whether the master has a header or footer at that index. If the master has no
		/// section i, or is not a master, it uses the master's report-level header or footer. For
		/// example, the footer of combined section 1, with a master that has one section, checks
		/// masterReport.PageFooter.
		/// </summary>
		private bool IsMasterHeaderFooter(IReportComponent reportComponent)
		{
			if (reportComponent?.Site == null || reportComponent.Parent == null)
				return false;

			if (reportComponent == masterReport.PageHeader
				|| reportComponent == masterReport.PageFooter
				|| masterReport.ReportSections.Any(rs=>rs.Page.PageHeader == reportComponent || rs.Page.PageFooter == reportComponent))
				return true;

			if (combinedReport.ReportSections.Count > 0)
			{
				for (var i = 0; i < combinedReport.ReportSections.Count; i++)
				{
					var reportSection = combinedReport.ReportSections[i];
					if (reportComponent == reportSection.Page.PageHeader)
					{
						return masterReport.IsMaster && masterReport.ReportSections.Count > i ? masterReport.ReportSections[i].Page.PageHeader != null : masterReport.PageHeader != null;
					}
					if (reportComponent == reportSection.Page.PageFooter)
					{
						return masterReport.IsMaster && masterReport.ReportSections.Count > i ? masterReport.ReportSections[i].Page.PageFooter != null : masterReport.PageFooter != null;
					}
				}
			}
			return false;
		}

	}
}
