/*
 * Provides one shared rounding radius whose default and four corner values all return
 * Length.Empty.
 */
#nullable disable
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
  internal sealed class EmptyRoundingRadius : IRoundingRadius
  {
    /// <summary>
    /// The class holds no state, so a single instance serves every caller.
    /// </summary>
    public static readonly IRoundingRadius Instance = (IRoundingRadius) new EmptyRoundingRadius();

    public PageReportModel.Length Default => PageReportModel.Length.Empty;

    public PageReportModel.Length TopLeft => PageReportModel.Length.Empty;

    public PageReportModel.Length TopRight => PageReportModel.Length.Empty;

    public PageReportModel.Length BottomLeft => PageReportModel.Length.Empty;

    public PageReportModel.Length BottomRight => PageReportModel.Length.Empty;
  }
}
