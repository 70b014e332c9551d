using System.Drawing.Design;

using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.ReportsCore;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;
using GrapeCity.QuaveRen.ReportsCore.Definition.Components;

using DdrResources = GrapeCity.QuaveRen.ReportsCore.AssemblyResources.DdrResources;
using Severity = GrapeCity.QuaveRen.Extensibility.Rendering.Severity;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Specifies the Width model element of <see cref="Matrix"/> columns.
    /// </summary>
    public sealed class MatrixColumn
    {
        private Length _width;

        /// <summary>
        /// Defines the width of the column in a <see cref="Matrix"/>.
        /// </summary>
        public Length Width
        {
            get => _width;
            set
            {
                // The check runs before the field is assigned, so a rejected value leaves the
                // previous width in place.
                ValidationUtils.ValidateLength(value);
                _width = value;
            }
        }
    }
}
