/*
 * Services a program can draw on: localization resources, the rendering context and report, a
 * constant expression evaluator, the theme count, and a factory that creates a PageDocument for a
 * named report.
 */
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Document;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components
{
    internal interface IProgramServices
    {
        LocalizationResource LocalizationResources { get; }
        ReportRenderingContext RenderingContext { get; }
        IReport Report { get; }
        IExpressionEvaluatorService ConstEvaluator { get; }
        int ThemeCount { get; }
        PageDocument CreatePageDocument(string reportName);
    }
}
