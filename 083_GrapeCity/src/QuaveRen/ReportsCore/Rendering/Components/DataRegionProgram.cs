/*
 * Compiles the no-rows text of a data region, on top of everything the report item program
 * compiles for the same definition and data content.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components
{
  internal class DataRegionProgram<T> : ReportItemProgram<T>, IDataRegionProgram<T>, IReportItemProgram<T>, IProgram
    where T : DataRegion
  {
    public EvalFunc<string> NoRows { get; }

    public DataRegionProgram(IProgramServices services, T item, Content dataContent)
      : base(services, item, dataContent)
    {
      // With no NoRows expression, the function simply returns the empty string.
      NoRows = CompileExpression<string>(item.NoRows, string.Empty);
    }
  }
}
