/*
 * Typed collection of matrix rows that only code in the same assembly can create.
 */
using System;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <include file="Documentation/doc.xml" path="doc/elements[@name='MatrixRowCollection']/*" />
    [Serializable]
    public sealed class MatrixRowCollection : ItemCollection<MatrixRow>
    {
        internal MatrixRowCollection() : base() { }
    }
}
