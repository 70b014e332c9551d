using System.Collections.Generic;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
	using Resources = GrapeCity.QuaveRen.Rdl.AssemblyResources.Resources;

    /// <summary>
    /// Defines the contents of the upper-left corner of a matrix.
    /// </summary>
    /// <remarks>
    /// A corner appears on a matrix in the location above the row header and left of the column header.
    /// Corners always contain one rectangle. To create a corner with more than one item, place a rectangle
    /// around the other items and place the other items inside the rectangle.
    /// </remarks>
    [ToolboxItem(false)]
    public sealed class Corner : ReportComponentContainer, IValidateable
    {
        #region IValidateable
        /// <summary>
        /// Validate the object.
        /// </summary>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            // A null context is rejected even though this check does not use it.
            if (context == null)
                throw new System.ArgumentNullException("context");

            var errors = new List<ValidationEntry>();

            // A corner may contain at most one item.
            if (ReportItems.Count > 1)
            {
                string message = Resources.InvalidMatrixCornerReportItems;
                errors.Add(new ValidationEntry(Severity.Error, message, new System.InvalidOperationException(message), this));
            }

            return errors.ToArray();
        }
        #endregion
    }
}
