/*
 * Manages report parameters. It holds the parameters provider and the evaluation context and keeps
 * a settable flag for changed query parameters. It offers a check of query parameters and a
 * refresh of parameter data.
 */
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.Extensibility.Data;
using GrapeCity.QuaveRen.Rendering.Handlers;
using GrapeCity.QuaveRen.ReportsCore.Rendering;
using GrapeCity.QuaveRen.ReportsCore.ReportObjectModel;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.ReportParameters
{
    internal interface IReportParametersManager
    {
        IReportParametersProvider ParametersProvider { get; }
        bool IsQueryParametersChanged { get; set; }
        IEvaluationContext EvaluationContext { get; }
        void ValidateQueryParameters();
        void RefreshParameterData();
    }
}
