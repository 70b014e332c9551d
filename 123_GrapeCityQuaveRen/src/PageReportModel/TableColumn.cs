using GrapeCity.QuaveRen.Core.Rdl.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// TableColumn defines the width visibility of a column in a table.
    /// </summary>
    public sealed class TableColumn
    {
        /// <summary>
        /// Gets or sets the Visibility.
        /// </summary>
        public Visibility Visibility { get; set; } = new Visibility();

        /// <summary>
        /// Every assigned width goes through ArgumentValidator.ValidateLength. Until set, the field
        /// holds the default Length value.
        /// </summary>
        Length _width;
        /// <summary>
        /// Gets or sets the width of the particular column in Length format.
        /// </summary>
        public Length Width
        {
            get { return _width; }
            set { _width = ArgumentValidator.ValidateLength(value); }
        }

        /// <summary>
        /// Gets or sets a value indicating if column header should be frozen (1-dimensional Table only). 
        /// </summary>
        public bool FixedHeader { get; set; }
        /// <summary>
        /// Gets or sets the AutoWidth conditions.
        /// </summary>
        public AutoWidth AutoWidth { get; set; }
    }
}
