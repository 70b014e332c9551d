/*
 * Handles a control properties part as opaque round-trip data. Load reads the part with
 * RoundTripDataPartManager and returns the result only as the work item's value, without storing
 * it on the workbook. Save writes whatever RoundTripControlData the caller passes as context, so
 * the caller has to keep the loaded data and supply it again.
 */
namespace Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers
{
	using Infragistics.Documents.Core;
	using Infragistics.Documents.OfficeOpenXml.Core;
	using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;
	using Infragistics.Documents.OfficeOpenXml.Excel.PartManagers;

	internal sealed class ObjectModelCtrlPropPartManager : CtrlPropPartManager
	{
		#region Construction

		private ObjectModelCtrlPropPartManager() { }

		#endregion Construction

		#region Methods

		#region Public

		public override WorkItem<object> Load()
		{
			RoundTripControlData data = PartManagers.RoundTripDataPartManager.Load(this.ExcelDocumentManager, this.PartStream, this.ContentType);

			return WorkItem.FromResult<object>(data);
		}

		/// <summary>
		/// A null context, or a context of any other type, produces no work item and no output.
		/// </summary>
		public override WorkItem Save(object context)
		{
			RoundTripControlData data = context as RoundTripControlData;

			return data == null ? null :
				PartManagers.RoundTripDataPartManager.Save(data, this.ExcelDocumentManager, this.PartStream, false);
		}

		#endregion Public

		#endregion Methods

		#region Static

		public static readonly ObjectModelCtrlPropPartManager Instance = new ObjectModelCtrlPropPartManager();

		#endregion Static

		#region Properties

		#region Public

		public ObjectModelExcelDocumentManager ExcelDocumentManager { get { return GetExcelDocumentManager(this); } }

		#endregion Public

		private static ObjectModelExcelDocumentManager GetExcelDocumentManager(PartManagerBase partManager)
		{
			return (ObjectModelExcelDocumentManager)partManager.DocumentManager;
		}

		#endregion Properties
	}
}
