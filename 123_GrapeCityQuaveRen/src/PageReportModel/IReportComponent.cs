using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// A part of a report definition that has a place in the tree of the report's components.
	/// </summary>
	public interface IReportComponent : IComponent
	{
		/// <summary>The container that holds the component.</summary>
		IReportComponentContainer Parent { get; set; }
	}

	/// <summary>
	/// A component that holds other report components.
	/// </summary>
	public interface IReportComponentContainer : IReportComponent
	{
		/// <summary>The components held directly.</summary>
		ReportComponentCollection Components { get; }
	}

	/// <summary>
	/// A part of a report definition that holds report items (body, page sections, rectangles, lists...).
	/// </summary>
	public interface IRdlContainer : IReportComponentContainer
	{
		ReportItemCollection ReportItems { get; }

		/// <summary>Puts the report items in the order they are written in.</summary>
		void SortReportItems();
	}

	internal delegate void CollectionItemAddedHandler<T>(object sender, ItemChangeArgs<T> e);

	/// <summary>
	/// A data set of a report: a query's fields, filtered.
	/// </summary>
	public interface IDataSet : IReportComponent, IValidateable
	{
		string Name { get; set; }

		FieldCollection Fields { get; }

		IList<Filter> Filters { get; }

		Query Query { get; set; }

		SharedDataSet SharedDataSet { get; set; }

		CaseSensitivity CaseSensitivity { get; set; }

		string Collation { get; set; }

		AccentSensitivity AccentSensitivity { get; set; }

		KanatypeSensitivity KanatypeSensitivity { get; set; }

		WidthSensitivity WidthSensitivity { get; set; }
	}

	/// <summary>
	/// Tells which parts of a report come from its master report.
	/// </summary>
	public interface IMasterContentService
	{
		bool IsMaster { get; }

		string MasterReport { get; set; }

		void UpdateReports(Report masterReport, Report combinedReport);

		ItemOwners GetOwner(IComponent reportComponent);

		ItemOwners GetOwner(CodeClass codeClass);

		ItemOwners GetOwner(ReportParameter reportParameter);

		ItemOwners GetOwner(EmbeddedImage embeddedImage);

		ItemOwners GetOwner(DataSource dataSource);

		ItemOwners GetOwner(IDataSet dataSet);

		ItemOwners GetOwner(EmbeddedStyleSheet embeddedStyleSheet);

		ItemOwners GetOwner(string dataSetName, Field field);

		ItemOwners GetOwner(string dataSetName, Filter filter);

		ItemOwners GetOwner(string culture, string resourceName, string resourceValue);

		bool IsUpdatedReportProperty(string propertyName, object propertyValue);

		MasterContentCode GetCode(string combinedCode);

		ICollection GetMasterContent(string itemName);
	}
}
