/*
 * Compiles the parts every report item shares: bookmark, tooltip, label and hidden state, along
 * with its style and action programs. The style's and action's IsStatic and
 * RequiresRenderingServices flags are folded into the item's own. At construction it also decides
 * whether the item's visibility can vary at render time and resolves its width and height.
 * Undefined sizes are filled in from the parent chain or the report's page dimensions.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensions;
using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components
{
  internal class ReportItemProgram<T> :
    ProgramBase,
    IReportItemProgram<T>,
    IProgram
    where T : ReportItem
  {
    public T Definition { get; }

    public EvalFunc<string> Bookmark { get; }

    public EvalFunc<string> ToolTip { get; }

    public EvalFunc<string> Label { get; }

    public EvalFunc<bool> Hidden { get; }

    public StyleProgram Style { get; }

    public ActionProgram Action { get; }

    public Length Width { get; }

    public Length Height { get; }

    public bool IsHostedInFixedPage { get; }

    public bool IsDelayedHidden { get; private set; }

    public bool IsDynamicallyHidden { get; private set; }

    public TargetDeviceKind TargetDevice { get; }

    public ReportItemProgram(
      IProgramServices services,
      T item,
      Content dataContent,
      StyleProgram style = null)
      : base(services, dataContent)
    {
      Definition = item;
      Bookmark = CompileExpression<string>(item.Bookmark, string.Empty);
      ToolTip = CompileExpression<string>(item.ToolTip, string.Empty);
      Label = CompileExpression<string>(item.Label, string.Empty);
      ExpressionInfo hidden = item.Visibility?.Hidden;
      Hidden = CompileExpression<bool>(hidden, false);
      // Checked on the raw hidden expression, which is null when the item has no visibility.
      IsDelayedHidden = ExpressionHelperReports.IsDelayedContentExpression(hidden);
      IsDynamicallyHidden = EvalDynamicallyHidden(item);
      TargetDevice = RomUtils.GetTargetDevice((ReportItem) item);
      // A supplied style wins; MakeStyle can return null, so Style may be null.
      Style = style ?? MakeStyle(item.Style, dataContent, item is Line);
      Action = item.Action.IsEmpty() ? null : new ActionProgram(this, item.Action);
      // Only raises the item's flags, never lowers them, so a dynamic style or action makes the
      // whole item dynamic.
      if (Style != null)
      {
        if (!Style.IsStatic)
          IsStatic = false;
        if (Style.RequiresRenderingServices)
          RequiresRenderingServices = true;
      }
      if (Action != null && !Action.IsStatic)
        IsStatic = false;
      // Only a direct Page parent counts.
      IsHostedInFixedPage = item.Parent is Page;
      Width = GetWidth((ReportItem) item, services.Report);
      Height = GetHeight((ReportItem) item, services.Report);
    }

    public StyleProgram MakeStyle(Style itemStyle, Content dataContent, bool isLine = false)
    {
      StyleProgram styleProgram = (StyleProgram) null;
      IStyleSheetService service = Services.Report.GetService<IStyleSheetService>();
      // A dynamic style name skips building a style program, leaving null; without a style sheet
      // service the item style is merged with null.
      if (service == null || !service.StyleHasDynamicStyleName(itemStyle))
      {
        // External style expressions are resolved with the constant evaluator and turned into
        // text.
        Func<ExpressionInfo, string> func = x => Services.ConstEvaluator.Evaluate(x).ToString();
        Style style1 = service != null ? service.GetExternalStyle(ref itemStyle, func, true, isLine) : (Style) null;
        Style style2 = GrapeCity.QuaveRen.PageReportModel.Style.Merge(itemStyle, style1);
        styleProgram = new StyleProgram(Services, style2, dataContent);
      }
      return styleProgram;
    }

    /// <summary>
    /// A non-constant hidden expression makes the item dynamic; otherwise the nearest ReportItem
    /// ancestor decides, and non-item containers in between are skipped.
    /// </summary>
    private static bool EvalDynamicallyHidden(ReportItem item)
    {
      if (item.Visibility != null && item.Visibility.Hidden != null && !item.Visibility.Hidden.IsConstant)
        return true;
      for (IReportComponentContainer parent = item.Parent; parent != null; parent = parent.Parent)
      {
        if (parent is ReportItem item1)
          return EvalDynamicallyHidden(item1);
      }
      return false;
    }

    /// <summary>
    /// Example: an undefined width at Left 1in in the body of an 8.5in report gives 7.5in; a
    /// FixedPage there also loses both side margins. Lines get zero, and nested items take the
    /// parent's resolved width minus their Left.
    /// </summary>
    private static Length GetWidth(ReportItem item, IReport report)
    {
      Length length1 = item.Width;
      if (!length1.IsUndefined)
        return length1;
      length1 = Length.Zero;
      if (item is Line)
        return length1;
      if (item.Parent is Body || item.Parent is PageHeaderFooter)
      {
        length1 = report.Width - item.Left;
        if (item is FixedPage)
          length1 -= report.LeftMargin + report.RightMargin;
      }
      else
      {
        // Any other parent returns the width unchanged, still undefined.
        if (!(item.Parent is ReportItem parent))
          return item.Width;
        length1 = GetWidth(parent, report) - item.Left;
      }
      return length1;
    }

    /// <summary>
    /// Mirrors GetWidth vertically, starting from the body height and subtracting top and bottom
    /// margins for a FixedPage.
    /// </summary>
    private static Length GetHeight(ReportItem item, IReport report)
    {
      Length length1 = item.Height;
      if (!length1.IsUndefined)
        return length1;
      length1 = Length.Zero;
      if (item is Line)
        return length1;
      if (item.Parent is Body || item.Parent is PageHeaderFooter)
      {
        length1 = report.Body.Height - item.Top;
        if (item is FixedPage)
          length1 -= report.TopMargin + report.BottomMargin;
      }
      else
      {
        if (!(item.Parent is ReportItem parent))
          return item.Height;
        length1 = GetHeight(parent, report) - item.Top;
      }
      return length1;
    }
  }
}
