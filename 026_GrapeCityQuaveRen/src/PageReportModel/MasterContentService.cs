using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Linq;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>The class can tell whether some report items should be set up by master or child report.</summary>
	public sealed class MasterContentService : IMasterContentService
	{
		/// <summary>
		/// An expression preceding ContentPlaceHolder name.
		/// </summary>
		/// <example>
		/// =PageExtension.ContentPlaceHolder(&quot;CaptionBody&quot;)
		/// </example>
		private const string ContentPlaceHolderTypeName = "ContentPlaceHolder";

		/// <summary>
		/// Creates an instance of <see cref="MasterContentService"/> class
		/// </summary>
		/// <param name="masterReport">master report</param>
		/// <param name="combinedReport">combined report that originates from master and child reports</param>
		public MasterContentService(Report masterReport, Report combinedReport)
		{
			SetReports(masterReport, combinedReport);
		}

		private void SetReports(Report masterReport, Report combinedReport)
		{
			// Both reports are required, both here and in UpdateReports.
			if (masterReport == null)
				throw new ArgumentNullException("masteReport");
			if (combinedReport == null)
				throw new ArgumentNullException("combinedReport");
			this.masterReport = masterReport;
			this.combinedReport = combinedReport;
		}

		/// <summary>
		/// Updates master and combined report during redefinition of report model
		/// </summary>
		public void UpdateReports(Report masterReport, Report combinedReport)
		{
			SetReports(masterReport, combinedReport);
		}

		/// <summary>
		/// Checks whether a report is master report.
		/// </summary>
		public bool IsMaster
		{
			get { return combinedReport.IsMaster; }
		}

		/// <summary>
		/// Returns master report Id.
		/// </summary>
		public string MasterReport
		{
			get { return combinedReport.MasterReport; }
			set { combinedReport.MasterReport = value; }
		}

		internal bool MasterOwnsPageHeader
		{
			// The master owns the page header only if the report is marked as master and actually
			// defines a page header.
			get { return masterReport.IsMaster && masterReport.PageHeader != null; }
		}

		internal bool MasterOwnsPageFooter
		{
			get { return masterReport.IsMaster && masterReport.PageFooter != null; }
		}

		#region IMasterContentService

		/// <summary>
		/// Verifies whether the master or child report owns a specific report component.
		/// </summary>
		/// <param name="reportComponent">report component</param>
		/// <returns>master or child owner of the report component</returns>
		public ItemOwners GetOwner( IComponent reportComponent )
		{
			if ( reportComponent == null || reportComponent.Site == null ) // this is the moment when component is created or being removed
			{
				Trace.TraceWarning( "IMasterContentService:GetOwner: report doesn't have valid site yet?" );
				return ItemOwners.None;
			}

			// When editing a master report, or a report with no master name, nothing is split
			// between master and child.
			if ( IsMaster || !HasMaster )
				return ItemOwners.None;

			// In a child report, the body always belongs to the master.
			var body = reportComponent as Body;
			if ( body != null )
				return ItemOwners.Master;

			var pageHeaderFooter = reportComponent as PageHeaderFooter;
			if ( pageHeaderFooter != null )
			{
				return IsMasterHeaderFooter( reportComponent as IReportComponent ) ? ItemOwners.Master : ItemOwners.Child;
			}

			// This check must come before the protected-section check. Items inside a
			// ContentPlaceHolder stay editable in the child even though the placeholder sits in a
			// master-owned body or header. Swapping the order would lock them.
			if ( IsInContentPlaceHolder( reportComponent as IReportComponent ) )
				return ItemOwners.Child;

			if ( IsInProtectedSection( reportComponent as IReportComponent ) )
				return ItemOwners.Master;

			return ItemOwners.Child;
		}

		/// <summary>
		/// Verifies whether the master or child report owns a CustomCodeClass.
		/// </summary>
		/// <param name="codeClass">custom code class</param>
		/// <returns>Master, Child or None</returns>
		public ItemOwners GetOwner( CodeClass codeClass )
		{
			// The class name is compared without case and the instance name with case. Both must
			// match for the class to belong to the master.
			if ( !masterReport.IsMaster || codeClass == null )
				return ItemOwners.None;

			foreach ( CodeClass masterCodeClass in masterReport.Classes )
			{
				if ( string.Compare( masterCodeClass.ClassName, codeClass.ClassName, true, CultureInfo.InvariantCulture ) != 0 )
					continue;
				if ( string.Compare( masterCodeClass.InstanceName, codeClass.InstanceName, false, CultureInfo.InvariantCulture ) !=
						0 )
					continue;
				return ItemOwners.Master;
			}
			// child class doesn't exist in master by type or instance name
			return ItemOwners.Child;
		}

		/// <summary>
		/// Verifies whether the master or child report owns a ReportParameter.
		/// </summary>
		/// <param name="reportParameter">report parameter</param>
		/// <returns>Master, Child or None</returns>
		public ItemOwners GetOwner( ReportParameter reportParameter )
		{
			if ( !masterReport.IsMaster || reportParameter == null )
				return ItemOwners.None;
			foreach ( ReportParameter masterReportParameter in masterReport.ReportParameters )
			{
				// Parameter names are compared without case, so "Year" and "YEAR" are treated as
				// the same master parameter.
				if ( string.Compare( masterReportParameter.Name, reportParameter.Name, true, CultureInfo.InvariantCulture ) ==
						0 )
					return ItemOwners.Master;
			}
			return ItemOwners.Child;
		}

		/// <summary>
		/// Verifies whether the master or child report owns a EmbeddedImage.
		/// </summary>
		/// <param name="embeddedImage">embedded image</param>
		/// <returns>Master, Child or None</returns>
		public ItemOwners GetOwner( EmbeddedImage embeddedImage )
		{
			if ( !masterReport.IsMaster || embeddedImage == null )
				return ItemOwners.None;
			foreach ( EmbeddedImage image in masterReport.EmbeddedImages )
			{
				if ( string.Compare( image.Name, embeddedImage.Name, true, CultureInfo.InvariantCulture ) == 0 )
					return ItemOwners.Master;
			}
			return ItemOwners.Child;
		}

		/// <summary>
		/// Verifies whether the master or child report owns a DataSource.
		/// </summary>
		/// <param name="dataSource">datasource</param>
		/// <returns>Master, Child or None</returns>
		public ItemOwners GetOwner( DataSource dataSource )
		{
			if ( !masterReport.IsMaster || dataSource == null )
				return ItemOwners.None;
			foreach ( DataSource source in masterReport.DataSources )
			{
				if ( string.Compare( source.Name, dataSource.Name, true, CultureInfo.InvariantCulture ) == 0 )
					return ItemOwners.Master;
			}
			return ItemOwners.Child;
		}

		/// <summary>
		/// Verifies whether the master or child report owns a dataset, field or data filter.
		/// </summary>
		/// <param name="dataSet">dataset</param>
		/// <returns>Master, Child or None</returns>
		public ItemOwners GetOwner( IDataSet dataSet )
		{
			if ( !masterReport.IsMaster || dataSet == null )
				return ItemOwners.None;
			foreach ( IDataSet masterDataSet in masterReport.DataSets )
			{
				// A dataset named like a master dataset is Master only if all its fields and
				// filters also come from the master. One child-added field or filter gives Master
				// | Child.
				if ( string.Compare( ( (DataSet)masterDataSet ).Name, dataSet.Name, true, CultureInfo.InvariantCulture ) == 0 )
				{
					foreach ( Field field in dataSet.Fields )
					{
						if ( GetOwner( dataSet.Name, field ) == ItemOwners.Child )
							return ItemOwners.Master | ItemOwners.Child;
					}
					foreach ( Filter filter in dataSet.Filters )
					{
						if ( GetOwner( dataSet.Name, filter ) == ItemOwners.Child )
							return ItemOwners.Master | ItemOwners.Child;
					}
					return ItemOwners.Master;
				}
			}
			return ItemOwners.Child;
		}

		/// <summary>
		/// Verifies whether the master or child report owns a style sheet.
		/// </summary>
		/// <param name="embeddedStyleSheet">embedded style sheet</param>
		/// <returns>Master, Child or None</returns>
		public ItemOwners GetOwner( EmbeddedStyleSheet embeddedStyleSheet )
		{
			if ( !masterReport.IsMaster || embeddedStyleSheet == null )
				return ItemOwners.None;
			if ( masterReport.EmbeddedStyleSheets.Any( ss => String.Compare( embeddedStyleSheet.Name, ss.Name, true, CultureInfo.InvariantCulture ) == 0 ) )
				return ItemOwners.Master;
			return ItemOwners.Child;
		}

		/// <summary>
		/// Verifies whether the master or child report owns a field.
		/// </summary>
		/// <param name="dataSetName">name of the dataset</param>
		/// <param name="field">field</param>
		/// <returns>Master, Child or None</returns>
		public ItemOwners GetOwner( string dataSetName, Field field )
		{
			if ( !masterReport.IsMaster || field == null )
				return ItemOwners.None;
			// Ownership is decided against the master dataset with the given name, compared
			// without case.
			DataSet dataSet = GetDataSetByName( dataSetName );
			return dataSet == null ? ItemOwners.Child : GetFieldOwner( dataSet, field );
		}

		private ItemOwners GetFieldOwner( IDataSet dataSet, Field field )
		{
			foreach ( Field masterDataSetfieldMemberField in dataSet.Fields )
			{
				if ( String.Compare( masterDataSetfieldMemberField.Name, field.Name, true, CultureInfo.InvariantCulture ) == 0 )
					return ItemOwners.Master;
			}
			return ItemOwners.Child;
		}

		/// <summary>
		/// Verifies whether the master or child report owns a filter.
		/// </summary>
		/// <param name="dataSetName">name of the dataset</param>
		/// <param name="filter">filter</param>
		/// <returns>Master, Child or None</returns>
		public ItemOwners GetOwner( string dataSetName, Filter filter )
		{
			if ( !masterReport.IsMaster || filter == null )
				return ItemOwners.None;
			DataSet dataSet = GetDataSetByName( dataSetName );
			return dataSet == null ? ItemOwners.Child : GetFilterOwner( dataSet, filter );
		}

		/// <summary>
		/// Verifies whether the master or child report owns a LocalizationResource.
		/// </summary>
		/// <param name="culture">culture that requires localization</param>
		/// <param name="resourceName">resource name</param>
		/// <param name="resourceValue">resource value</param>
		/// <returns>Master, Child or None</returns>
		public ItemOwners GetOwner( string culture, string resourceName, string resourceValue )
		{
			if ( !masterReport.IsMaster )
				return ItemOwners.None;
			
			if ( string.IsNullOrEmpty( culture ) )
				return ItemOwners.None;
			
			if ( string.IsNullOrEmpty( resourceName ) )
				return ItemOwners.None;

			// This indexer adds an empty culture entry to the master if it has none. That makes a
			// Count of zero mean the master never localized this culture.
			var locResources = masterReport.LocalizationResources[culture];

			if ( locResources.Count == 0 )
				return ItemOwners.Child;

			// The master owns the resource only while the child keeps exactly the master's text
			// for that key. Any changed text counts as Child.
			if ( string.Equals( locResources.GetResourceValue( resourceName ), resourceValue,
				StringComparison.InvariantCulture ) )
			{
				return ItemOwners.Master;
			}

			return ItemOwners.Child;
		}

		private ItemOwners GetFilterOwner( IDataSet dataSet, Filter filter )
		{
			foreach ( Filter masterDataSetFilterMemberFilter in dataSet.Filters )
			{
				// A master filter is a candidate when its expression (ignoring case), its operator
				// and its number of values all agree. The first candidate decides: if any value
				// expression differs, the result is Child, and later master filters are not tried.
				if ( string.Compare( masterDataSetFilterMemberFilter.FilterExpression, filter.FilterExpression, true, CultureInfo.InvariantCulture ) !=
						0 )
					continue;
				if ( masterDataSetFilterMemberFilter.Operator != filter.Operator )
					continue;
				if ( filter.FilterValues.Count != masterDataSetFilterMemberFilter.FilterValues.Count )
					continue;
				for ( int j = 0; j < filter.FilterValues.Count; j++ )
				{
					if ( string.Compare( filter.FilterValues[j].Expression,
						masterDataSetFilterMemberFilter.FilterValues[j].Expression, true, CultureInfo.InvariantCulture ) != 0 )
						return ItemOwners.Child;
				}
				return ItemOwners.Master;
			}
			return ItemOwners.Child;
		}

		private DataSet GetDataSetByName( string dataSetName )
		{
			foreach ( DataSet masterDataSet in masterReport.DataSets )
			{
				if ( string.Compare( masterDataSet.Name, dataSetName, true, CultureInfo.InvariantCulture ) == 0 )
					return masterDataSet;
			}
			return null;
		}

		/// <summary>
		/// Verifies whether report property has been updated in child.
		/// </summary>
		/// <param name="propertyName">property name</param>
		/// <param name="propertyValue">property value</param>
		/// <returns>true if updated in child</returns>
		public bool IsUpdatedReportProperty( string propertyName, object propertyValue )
		{
			if ( !masterReport.IsMaster )
				return true;

			string val = propertyValue as string;
			// An empty string or an empty expression counts as not updated in the child.
			if ( val != null && val.Length == 0 ||
					 propertyValue is GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo &&
					 ( (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)propertyValue ).IsEmptyString )
				return false;

			// The property is read from the master by name through reflection. A name the master
			// type lacks counts as not updated.
			PropertyInfo pi = masterReport.GetType().GetProperty( propertyName );
			if ( pi == null )
				return false;

			object masterValue = pi.GetValue( masterReport, new object[ 0 ] );

			// Custom values are compared by their InnerXML text. A missing child value is not an
			// update, and a child value with no master value is an update.
			if ( string.Compare( propertyName, "Custom", false, CultureInfo.InvariantCulture ) == 0 )
			{
				var masterXmlValue = masterValue as Custom;
				var xmlValue = propertyValue as Custom;
				if ( xmlValue == null )
					return false;
				if ( masterXmlValue == null )
					return true;
				return string.Compare( masterXmlValue.InnerXML, xmlValue.InnerXML, false, CultureInfo.InvariantCulture ) != 0;
			}

			// Comparer.DefaultInvariant compares strings with the invariant culture and treats two
			// nulls as equal. For other non-null values it needs an IComparable and throws
			// ArgumentException without one.
			return Comparer.DefaultInvariant.Compare( masterValue, propertyValue ) != 0;
		}

		/// <summary>
		/// Extracts master code and child code from combined code.
		/// </summary>
		/// <param name="combinedCode">combined code</param>
		/// <returns>MasterContentCode object</returns>
		public MasterContentCode GetCode( string combinedCode )
		{
			if ( !masterReport.IsMaster )
				return new MasterContentCode( string.Empty, combinedCode );
			// The combined code is the master code followed by the child code. For example, a
			// 120-character master code with 150 characters of combined code leaves the last 30
			// characters as child code. Equal lengths mean there is no child code.
			if ( combinedCode.Length == masterReport.Code.Length )
				return new MasterContentCode( masterReport.Code, string.Empty );
			return new MasterContentCode( masterReport.Code, combinedCode.Remove( 0, masterReport.Code.Length ) );
		}

		/// <summary>
		/// Returns content of report's collections.
		/// </summary>
		/// <param name="itemName">[CollectionName.PropertyName or PropertyName]*</param>
		/// <returns>collection</returns>
		public ICollection GetMasterContent( string itemName )
		{
			// An empty array is returned instead of null when there is no master, no such
			// property, or the property is not a collection.
			if ( !masterReport.IsMaster )
				return new object[ 0 ];
			PropertyInfo pi = masterReport.GetType().GetProperty( itemName );
			if ( pi == null )
				return new object[ 0 ];

			var collection = pi.GetValue( masterReport, new object[ 0 ] ) as ICollection;
			if ( collection == null )
				return new object[ 0 ];

			return collection;
		}

		#endregion

		#region helpers

		private bool HasMaster
		{
			// A null or empty master name means the report has no master.
			get { return ( MasterReport != null && MasterReport.Length > 0 ); }
		}

		/// <summary>
		/// Walks up the parent chain, so a ContentPlaceHolder at any level above the item counts.
		/// </summary>
		private static bool IsInContentPlaceHolder( IReportComponent reportComponent )
		{
			var placeHolderControl = reportComponent as CustomReportItem;
			if ( placeHolderControl != null )
			{
				if ( placeHolderControl.Type == ContentPlaceHolderTypeName )
					return true;
			}
			if ( reportComponent != null )
				return IsInContentPlaceHolder( reportComponent.Parent );
			return false;
		}

		/// <summary>
		/// Climbs the parents until it reaches the body or a page header/footer. Items under the
		/// body are protected whenever a master is set.
		/// </summary>
		private bool IsInProtectedSection( IReportComponent reportComponent )
		{
			if ( reportComponent == null )
				return false;
			var parent = reportComponent.Parent;
			if ( parent == null )
				return false; // unknown section: not in Header or Footer
			var report = parent as Body;
			if ( report != null )
				return HasMaster;
			var area = parent as PageHeaderFooter;
			if ( area != null )
				return IsMasterHeaderFooter( area );
			return IsInProtectedSection( parent );
		}

		private bool IsMasterHeaderFooter( IReportComponent reportComponent )
		{
			if ( reportComponent == null || reportComponent.Site == null || reportComponent.Parent == null )
			{
				Trace.TraceWarning( "IsMasterHeaderFooter: page section has not been initialized" );
				return false;
			}
			// The master's own sections always count as master. The combined report's sections
			// count only if the master defines that section.
			if ( reportComponent == masterReport.PageHeader || reportComponent == masterReport.PageFooter )
				return true;
			if ( reportComponent == combinedReport.PageHeader )
				return MasterOwnsPageHeader;
			if ( reportComponent == combinedReport.PageFooter )
				return MasterOwnsPageFooter;
			return false;
		}

		#endregion

		private Report masterReport;
		private Report combinedReport;
	}
}
