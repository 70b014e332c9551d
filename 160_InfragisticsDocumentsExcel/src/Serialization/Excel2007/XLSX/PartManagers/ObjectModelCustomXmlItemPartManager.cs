/*
 * Loads and saves custom XML item parts as raw bytes, each paired with its properties part. Load
 * copies the part stream into BinaryData and registers it on the workbook with AddCustomXmlPart.
 * Save receives the item bytes and the properties bytes together and writes both parts.
 */
namespace Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers
{
	using System;

	using Infragistics.Documents.Core;
	using Infragistics.Documents.OfficeOpenXml.Core;
	using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;

	internal sealed class ObjectModelCustomXmlItemPartManager : CustomXmlItemPartManager
	{
		#region Construction

		private ObjectModelCustomXmlItemPartManager() { }

		#endregion Construction

		#region Methods

		#region Public

		public override WorkItem<object> Load()
		{
			BinaryData data = new BinaryData(Infragistics.Documents.Core.Utilities.StreamToArray(this.PartStream));

			this.ExcelDocumentManager.Workbook.AddCustomXmlPart(data);

			return WorkItem.FromResult<object>(data);
		}

		/// <summary>
		/// The context must be a Tuple whose Item1 holds the item bytes and Item2 the properties
		/// bytes; any other context writes nothing. The properties part is created first through
		/// ObjectModelCustomXmlItemPropsPartManager with Item2 as its context. Writing Item1 to
		/// this part's stream is then chained onto that work item with Then.
		/// </summary>
		public override WorkItem Save(object context)
		{
			var pair = context as Tuple<BinaryData, BinaryData>;

			if (pair == null)
				return null;

			return this.DocumentManager.CreatePart(ObjectModelCustomXmlItemPropsPartManager.Instance, pair.Item2)
					.Then(() =>
						{
							BinaryData data = pair.Item1;

							this.PartStream.Write(data.Buffer, 0, data.Buffer.Length);
						});
		}

		#endregion Public

		#endregion Methods

		#region Static

		public static readonly ObjectModelCustomXmlItemPartManager Instance = new ObjectModelCustomXmlItemPartManager();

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
