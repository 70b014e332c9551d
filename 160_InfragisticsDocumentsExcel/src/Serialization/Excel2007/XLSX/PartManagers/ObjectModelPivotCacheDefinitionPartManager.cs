/*
 * Keeps a pivot cache definition part as round-trip data instead of modeling it. Load hands the
 * part stream and content type to RoundTripDataPartManager and returns the result as an already
 * completed work item. Save passes a RoundTripControlData context back to the same helper, which
 * writes it to the part stream. The XML writing path through SaveCore is not supported.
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
    internal sealed class ObjectModelPivotCacheDefinitionPartManager : PivotCacheDefinitionPartManager
    {
        #region Constructor

        private ObjectModelPivotCacheDefinitionPartManager()
        {
        }

        #endregion // Constructor

        #region Other Methods

        public override Core.WorkItem<object> Load()
        {
            return WorkItem.FromResult<object>( RoundTripDataPartManager.Load( this.ExcelDocumentManager, this.PartStream, this.ContentType ) );
        }

        /// <summary>
        /// A context that is not RoundTripControlData writes nothing and returns null.
        /// </summary>
        public override Core.WorkItem Save(object context)
        {
            RoundTripControlData data = context as RoundTripControlData;
            if ( data == null )
                return null;

            return RoundTripDataPartManager.Save( data, this.ExcelDocumentManager, this.PartStream, false );
        }

        protected override Core.WorkItem SaveCore(object context)
        {
            // Saving goes through Save; a call to SaveCore throws NotSupportedException.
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

        public static readonly ObjectModelPivotCacheDefinitionPartManager Instance = new ObjectModelPivotCacheDefinitionPartManager();

        #endregion //Singleton
    }
}
