using System;

namespace GrapeCity.QuaveRen.Aspnet.Designer
{
    /// <summary>
    /// Custom exception to throw if report was not found by the specified path.
    /// </summary>
    public class ReportNotFoundException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReportNotFoundException"/> class.
        /// </summary>
        public ReportNotFoundException()
        {
        }
    }
}
