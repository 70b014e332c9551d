/*
 * Typed collection of matrix cells that only code in the same assembly can create.
 */
using System;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <include file="Documentation/doc.xml" path="doc/elements[@name='MatrixCellCollection']/*" />
    [Serializable]
    public sealed class MatrixCellCollection : ItemCollection<MatrixCell>
    {
        internal MatrixCellCollection() : base() { }
    }
}
