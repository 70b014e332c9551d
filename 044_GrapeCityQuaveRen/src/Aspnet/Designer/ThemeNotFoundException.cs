using System;

namespace GrapeCity.QuaveRen.Aspnet.Designer
{
    /// <summary>
    /// Custom exception to throw if theme was not found by the specified path.
    /// </summary>
    public class ThemeNotFoundException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ThemeNotFoundException"/> class.
        /// </summary>
        public ThemeNotFoundException()
        {
        }
    }
}
