using System;
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;
using GrapeCity.QuaveRen.ReportsCore.Design.Serialization;
namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents the rows in the <see cref="Matrix"/> column, row, and cell definitions.
    /// </summary>
    [Serializable]
    public sealed class MatrixRowCollection : ItemCollection<MatrixRow>
    {
        /// <summary>
        /// The internal constructor keeps creation inside this assembly, so row lists come from
        /// their owning Matrix.
        /// </summary>
        internal MatrixRowCollection() { }
    }
}
