using System;
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;
using GrapeCity.QuaveRen.ReportsCore.Design.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents the items that are part of a cell in the <see cref="Matrix"/>.
    /// </summary>
    [Serializable]
    public sealed class MatrixCellCollection : ItemCollection<MatrixCell>
    {
        /// <summary>
        /// The internal constructor means only this assembly can create the collection, normally as
        /// part of its owning Matrix.
        /// </summary>
        internal MatrixCellCollection() { }
    }
}
