/*
 * Keeps a worksheet column's cell format in step with the column block that the worksheet holds
 * for that column's index. The block is the store: reads fetch it afresh, and writes go back into
 * it. Each write is wrapped by the column's before and after change hooks.
 */
namespace Infragistics.Documents.Excel
{
    using System.Runtime.CompilerServices;

    internal sealed class WorksheetColumnOwnedFormatProxy : WorksheetCellFormatProxy
    {
        public WorksheetColumnOwnedFormatProxy(GenericCachedCollectionEx<WorksheetCellFormatData> collection, WorksheetColumn column) : base(column.Worksheet.GetColumnBlock(column.IndexInternal).CellFormat, collection, column)
        {
        }

        /// <summary>
        /// The edited format goes into the column's current block first. OnAfterColumnChange may
        /// then return a different block, so element is reloaded from it. Measured row heights are
        /// marked dirty after every column format change.
        /// </summary>
        public override void AfterSet(GenericCachedCollection<WorksheetCellFormatData> collection)
        {
            base.AfterSet(collection);
            this.GetColumnBlock().CellFormat = this.element;
            WorksheetColumnBlock block = ((WorksheetColumn) base.Owner).OnAfterColumnChange();
            this.element = block.CellFormat;
            ((WorksheetColumn) base.Owner).Worksheet.DirtyMeasuredRowHeight();
        }

        /// <summary>
        /// Order matters: element must come from the block returned by OnBeforeColumnChange before
        /// base.BeforeSet runs. Whatever base leaves in element is then stored back into that same
        /// block.
        /// </summary>
        public override GenericCachedCollection<WorksheetCellFormatData> BeforeSet(bool willModifyElement)
        {
            WorksheetColumnBlock block = ((WorksheetColumn) base.Owner).OnBeforeColumnChange();
            this.element = block.CellFormat;
            GenericCachedCollection<WorksheetCellFormatData> expressionInfo = base.BeforeSet(willModifyElement);
            block.CellFormat = this.element;
            return expressionInfo;
        }

        protected override ChangeInfo[] ChangeInfos =>
            _ChangeInfos;

        protected internal override ExcelChangeAction ChangeType =>
            ExcelChangeAction.ColumnFormat;

        /// <summary>
        /// Re-reads the block on each access, so the value matches whichever block now covers the
        /// column.
        /// </summary>
        public override WorksheetCellFormatData Element
        {
            get
            {
                this.element = this.GetColumnBlock().CellFormat;
                return this.element;
            }
        }

        protected internal override Worksheet Worksheet
        {
            get
            {
                WorksheetColumn owner = base.Owner as WorksheetColumn;
                return ((owner == null) ? null : owner.Worksheet);
            }
        }

        private WorksheetColumnBlock GetColumnBlock()
        {
            WorksheetColumn column = (WorksheetColumn) base.Owner;
            return column.Worksheet.GetColumnBlock(column.IndexInternal);
        }

        /// <summary>
        /// Built once and shared by every instance, since its inputs are constants.
        /// </summary>
        private static readonly ChangeInfo[] _ChangeInfos = WorksheetCellFormatProxy.CreateChangeInfos(ExcelChangeAction.ColumnFormat, WorksheetPermissions.FormatColumns);
    }
}
