/*
 * Turns a page report matrix into a data-engine Tablix with corner content, column and row member
 * hierarchies, and rows of cells. The column and row hierarchies are built first, and while doing
 * so Members fills two dictionaries that map each matrix member to its Context.
 * CreateCellsContexts then reads both dictionaries, so it must run after them. The resulting
 * per-cell contexts drive the building of each body cell.
 */
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.PageReportModel;
using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using System.Collections.Generic;
using System.Linq;
using Definitions = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;

namespace GrapeCity.QuaveRen.ReportsCore.DataBuilder
{
    using static ReportBuilder;
    static partial class ReportBuilder
    {
        static partial class Matrix
        {
            public static Region Build(Context ctx, PageReportModel.Matrix matrix)
            {
                var matrixDef = MatrixMember.GetMatrixDef(matrix, ctx.Report);

                var corner = GetItems(matrix.Corner).ToArray();

                var cornerFields = Concat(Fields((ReportItem)matrix), Fields(matrix.NoRows), Fields(corner)).Uniq();

                // Both hierarchies and the corner share this unnamed child context; the corner's
                // toggles and sorts are registered on it before the corner regions are built.
                var groupCtx = ctx.MakeChildContext(string.Empty);
                groupCtx.RegisterToggleAndSort(corner);
                // The corner becomes Content.Empty only when it has no fields and no Corner; a
                // Corner with no fields still gets regions.
                var matrixCorner = (cornerFields.Length == 0 && matrix.Corner == null) ? Definitions.Content.Empty
                    : new Definitions.Content(cornerFields, Regions(groupCtx, corner, false, true));

                // Keys are compared with MatrixMember.EqualityComparer rather than reference
                // equality.
                var columnGroupings = new Dictionary<MatrixMember, Context>(MatrixMember.EqualityComparer);
                var rowGroupings = new Dictionary<MatrixMember, Context>(MatrixMember.EqualityComparer);
                var columnsMember = Members(groupCtx, matrixDef.ColumnHierarchy, columnGroupings)
                    .ToArray();
                var rowMembers = Members(groupCtx, matrixDef.RowHierarchy, rowGroupings)
                    .ToArray();

                var cellCtxs = CreateCellsContexts(rowGroupings, columnGroupings, matrixDef);

                var tablixRows = matrixDef.Body.Rows
                    .Select(row => new Definitions.TablixRow(row.MatrixCells.Select(cell => Cell(cellCtxs[cell], cell))))
                    .ToArray();
                return new Definitions.Tablix(matrix.Name,
                    Filters(matrix.Filters),
                    columnsMember, rowMembers,
                    matrixCorner,
                    tablixRows);
            }
        }
    }
}
