/*
 * Report exposing its parameter list and a Refresh call.
 */
namespace GrapeCity.Viewer.Common.Model
{
    using System.Collections.Generic;

    public interface IParameterizedReport
    {
        IList<IReportParameter> Parameters { get; }
        void Refresh();
    }
}
