/*
 * Keeps a pivot cache records part as opaque bytes. Load copies the part stream into a BinaryData,
 * and Save writes that buffer back to the part stream unchanged, so the records round-trip without
 * being parsed. SaveCore throws NotSupportedException, so Save is the only save path.
 */
using System;
using Infragistics.Documents.Excel;
using Infragistics.Documents.Excel.FormulaUtilities;
using Infragistics.Documents.OfficeOpenXml.Excel;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;
using Infragistics.Documents.OfficeOpenXml.Core;
using Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions;
using Infragistics.Documents.OfficeOpenXml.Excel.PartManagers;
using Infragistics.Documents.Core;

namespace Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers
{
    internal sealed class ObjectModelPivotCacheRecordsPartManager : PivotCacheRecordsPartManager
    {
        #region Constructor

        private ObjectModelPivotCacheRecordsPartManager()
        {
        }

        #endregion // Constructor

        #region Other Methods

        public override Core.WorkItem<object> Load()
        {
            byte[] content = Core.Utilities.StreamToArray(this.PartStream);
            return WorkItem.FromResult<object>(new BinaryData(content));
        }

        public override Core.WorkItem Save(object context)
        {
            BinaryData data = context as BinaryData;
            // A context other than BinaryData writes nothing and returns null.
            if ( data == null )
                return null;

            // Writes the whole buffer in one call; returning null means no further work item.
            this.PartStream.Write(data.Buffer, 0, data.Buffer.Length);

            return null;
        }

        protected override Core.WorkItem SaveCore(object context)
        {
            throw new NotSupportedException();
        }

        #endregion // Other Methods

        #region Properties

        public ObjectModelExcelDocumentManager ExcelDocumentManager
        {
            get
            {
                return GetExcelDocumentManager(this);
            }
        }

        private static ObjectModelExcelDocumentManager GetExcelDocumentManager(PartManagerBase partManager)
        {
            return (ObjectModelExcelDocumentManager)partManager.DocumentManager;
        }

        #endregion // Properties

        #region Singleton

        public static readonly ObjectModelPivotCacheRecordsPartManager Instance = new ObjectModelPivotCacheRecordsPartManager();

        #endregion //Singleton
    }
}
