using GrapeCity.QuaveRen.Extensibility.Definition.Components;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents a table column.
    /// </summary>
    public sealed class TablixColumn
	{
        /// <summary>
        /// Holds only values that have passed the Width setter's validation.
        /// </summary>
        private Length _width;

        /// <summary>
        /// Creates a new instance of the TablixColumn class. 
        /// </summary>
        public TablixColumn()
        {

        }

        /// <summary>
        /// The width of column.
        /// </summary>
        public Length Width
        {
            get => _width;
            set
            {
                // Validation runs before the assignment, so a rejected length leaves the previous
                // width in place.
                ValidationUtils.ValidateLength(value);
                _width = value;
            }
        }
    }
}
