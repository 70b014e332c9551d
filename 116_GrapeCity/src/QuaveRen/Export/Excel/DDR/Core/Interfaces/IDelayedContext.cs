namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces
{
    /// <summary>
    /// Delayed Context interface.
    /// </summary>
    internal interface IDelayedContext
    {
        /// <summary>
        /// Sets the data value, which was delayed until rendering process end.
        /// </summary>
        /// <param name="value">The value to be set.</param>
        void SetValue(object value);
    }
}
