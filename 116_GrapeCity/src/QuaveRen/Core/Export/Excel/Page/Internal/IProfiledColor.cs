using System;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    /// <summary>
    /// ICC profile wrapper.
    /// </summary>
    internal interface IProfiledColor
    {
        /// <summary>
        /// Colour paired with the location of the profile it is read against.
        /// </summary>
        IColor Color { get; set; }
        Uri Profile { get; set; }
    }
}
