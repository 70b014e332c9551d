using System.Collections.Generic;

namespace GrapeCity.Viewer.Common.Model
{
    /// <summary>
    /// Interface of a parameterized report (i.e. an QuaveRen instance
    /// that can provide us with a parameters list).
    /// </summary>
    public interface IParameterizedReport
    {
        /// <summary>
        /// The list of parameters for this report.
        /// </summary>
        IList<IReportParameter> Parameters { get; }

        /// <summary>
        /// Refreshes the parameter definitions from the report instance.
        /// </summary>
        void Refresh();
    }

}
