/*
 * Loads and saves the properties part that accompanies a custom XML item, as raw bytes. Load
 * copies the stream into BinaryData and registers it with AddCustomXmlPropertiesPart. Save is
 * reached from ObjectModelCustomXmlItemPartManager.Save, which passes the tuple's Item2 as the
 * context.
 */
namespace Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers
{
	using Infragistics.Documents.Core;
	using Infragistics.Documents.OfficeOpenXml.Core;
	using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;

	internal sealed class ObjectModelCustomXmlItemPropsPartManager : CustomXmlItemPropsPartManager
	{
		#region Construction

		private ObjectModelCustomXmlItemPropsPartManager() { }

		#endregion Construction

		#region Methods

		#region Public

		public override WorkItem<object> Load()
		{
			BinaryData partInstance = new BinaryData(Infragistics.Documents.Core.Utilities.StreamToArray(this.PartStream));

			this.ExcelDocumentManager.Workbook.AddCustomXmlPropertiesPart(partInstance);

			return WorkItem.FromResult<object>(partInstance);
		}

		/// <summary>
		/// Writes the whole buffer in a single call and returns null, because no work remains
		/// afterwards. A null context, or one that is not BinaryData, writes nothing.
		/// </summary>
		public override WorkItem Save(object context)
		{
			BinaryData propsPartInstance = context as BinaryData;

			if (propsPartInstance == null)
				return null;

			this.PartStream.Write(propsPartInstance.Buffer, 0, propsPartInstance.Buffer.Length);

			return null;
		}

		#endregion Public

		#endregion Methods

		#region Static

		public static readonly ObjectModelCustomXmlItemPropsPartManager Instance = new ObjectModelCustomXmlItemPropsPartManager();

		#endregion Static

		#region Properties

		#region Public

		public ObjectModelExcelDocumentManager ExcelDocumentManager { get { return GetExcelDocumentManager(this); } }

		#endregion Public

		#region Static

		private static ObjectModelExcelDocumentManager GetExcelDocumentManager(PartManagerBase partManager)
		{
			return (ObjectModelExcelDocumentManager)partManager.DocumentManager;
		}

		#endregion Static

		#endregion Properties
	}
}
