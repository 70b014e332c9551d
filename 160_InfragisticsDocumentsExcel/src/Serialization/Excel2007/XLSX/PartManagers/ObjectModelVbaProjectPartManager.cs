namespace Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers
{
	using Infragistics.Documents.Core;
	using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;

	/// <summary>
	/// Contains logic necessary to read and write the vba project part within the XLSX file format.
	/// </summary>
	internal sealed class ObjectModelVbaProjectPartManager : VbaProjectPartManager
	{


        #region Static Members

        #region Instance

        /// <summary>
        /// Singleton instance of the <see cref="ObjectModelVbaProjectPartManager"/> class.
        /// </summary>
        public static readonly ObjectModelVbaProjectPartManager Instance = new ObjectModelVbaProjectPartManager();
        #endregion Instance

        #endregion // Static Members

        #region Constructors

        /// <summary>
        /// Private so that the shared Instance is the only object of this class.
        /// </summary>
        private ObjectModelVbaProjectPartManager()
		{
		}
        #endregion // Constructors

        #region Base class overrides

        #region AfterRead_Load

        #region Load
        /// <summary>
        /// Keeps the whole VBA project part as raw bytes on the workbook so it can be written back
        /// unchanged. The stored data is also the result of this work item.
        /// </summary>
        public override WorkItem<object> Load()
		{
			Workbook workbook = this.ExcelDocumentManager.Workbook;
			// Since MSOffice can have different variations we want to roundtrip it. This will 
			// keep the original unknown binary file and if we save out the file we'll just
			// write it back out.
			//
			workbook.VBAData2007 = new BinaryData(Utilities.StreamToArray(this.PartStream));
			return WorkItem.FromResult<object>(workbook.VBAData2007);
		}
		#endregion //Load
		#endregion // AfterRead_Load

		#region BeforeWrite_Save

		#region Save
		/// <summary>
		/// Writes the bytes stored by Load back out as they are. VBAData2007 must have been set, or
		/// there is no buffer to write.
		/// </summary>
		public override WorkItem Save(object context)
		{
			Workbook workbook = this.ExcelDocumentManager.Workbook;

			this.PartStream.Write(workbook.VBAData2007.Buffer, 0, workbook.VBAData2007.Buffer.Length);
			// Returns null because the write completes in this method.
			return null;
		}
		#endregion //Save
		#endregion // BeforeWrite_Save
		#endregion // Base class overrides

		#region Properties

		#region ExcelDocumentManager

		/// <summary>
		/// Returns the <see cref="ObjectModelExcelDocumentManager"/>.
		/// </summary>
		public ObjectModelExcelDocumentManager ExcelDocumentManager
		{
			get { return GetExcelDocumentManager(this); }
		}
		#endregion //ExcelDocumentManager
		#endregion // Properties

		#region Methods

		#region Private Static Methods

        #region GetExcelDocumentManager

        private static ObjectModelExcelDocumentManager GetExcelDocumentManager(PartManagerBase partManager)
		{
			return (ObjectModelExcelDocumentManager)partManager.DocumentManager;
		}
        #endregion //GetExcelDocumentManager
        #endregion // Private Static Methods
        #endregion // Methods
	}
}
