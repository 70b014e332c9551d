/*
 * Moves the workbook's external connections part between the package and the workbook as opaque
 * round-trip data. Load reads the part through RoundTripDataPartManager and stores the result in
 * Workbook.ExternalConnectionsCache. Save writes that same cache back, so the part can be carried
 * through a load and save without being interpreted. Callers use the shared Instance, since the
 * constructor is private.
 */
namespace Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers
{
	using Infragistics.Documents.Core;
	using Infragistics.Documents.OfficeOpenXml.Core;
	using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;
	using Infragistics.Documents.OfficeOpenXml.Excel.PartManagers;

	internal sealed class ObjectModelConnectionsPartManager : ConnectionsPartManager
	{
		#region Construction

		private ObjectModelConnectionsPartManager() { }

		#endregion Construction

		#region Methods

		#region Public

		/// <summary>
		/// Assigning the cache matters as much as returning the data: it is what lets a later Save
		/// on the same workbook find the connections data.
		/// </summary>
		public override WorkItem<object> Load()
		{
			RoundTripControlData data = PartManagers.RoundTripDataPartManager.Load(this.ExcelDocumentManager, this.PartStream, this.ContentType);
			this.ExcelDocumentManager.Workbook.ExternalConnectionsCache = data;

			return WorkItem.FromResult<object>(data);
		}

		/// <summary>
		/// The context argument is ignored. When nothing was loaded and the cache is null, no work
		/// item is returned and nothing is written.
		/// </summary>
		public override WorkItem Save(object context)
		{
			RoundTripControlData data = this.ExcelDocumentManager.Workbook.ExternalConnectionsCache;

			return data == null ? null :
				PartManagers.RoundTripDataPartManager.Save(data, this.ExcelDocumentManager, this.PartStream, false);
		}

		#endregion Public

		#endregion Methods

		#region Static

		public static readonly ObjectModelConnectionsPartManager Instance = new ObjectModelConnectionsPartManager();

		#endregion Static

		#region Properties

		#region Public

		public ObjectModelExcelDocumentManager ExcelDocumentManager { get { return GetExcelDocumentManager(this); } }

		#endregion Public

		/// <summary>
		/// The cast throws InvalidCastException if the part's DocumentManager is not an
		/// ObjectModelExcelDocumentManager.
		/// </summary>
		private static ObjectModelExcelDocumentManager GetExcelDocumentManager(PartManagerBase partManager)
		{
			return (ObjectModelExcelDocumentManager)partManager.DocumentManager;
		}

		#endregion Properties
	}
}
