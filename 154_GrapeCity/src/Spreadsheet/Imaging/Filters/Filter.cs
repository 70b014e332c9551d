namespace GrapeCity.Spreadsheet.Imaging.Filters
{
    /// <summary>
    /// Represents class of filter, which contains properties of filter. 
    /// <see cref="BrightnessContrastFilter"/>,<see cref="GrayscaleFilter"/>,<see cref="ColorSubstitutionFilter"/>
    /// </summary>
    public abstract class Filter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Filter"/>.
        /// </summary>
        protected Filter()
        {
        }
    }
}
