/*
 * Contracts by which report items are built and evaluated. A factory turns model items into render
 * items, and each item's program exposes its definition, evaluators and sizes. Program services
 * reach shared report resources, and the input field interfaces describe form fields.
 */
using System;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using TargetDeviceKind = GrapeCity.QuaveRen.PageReportModel.TargetDeviceKind;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components;

namespace GrapeCity.QuaveRen.Rendering.Components
{
  public enum CheckStyle
  {
    Check,
    Circle,
    Cross,
    Diamond,
    Square,
    Star
  }

  /// <summary>
  /// Restates IInputField's own bases alongside it; both input field interfaces share IInputField's
  /// ReadOnly, Required, FieldName and Type.
  /// </summary>
  public interface IInputCheckBoxField : IInputField, IReportItem, IRenderComponent, IServiceProvider, IDocumentMapItem
  {
    bool Checked { get; }

    CheckStyle CheckStyle { get; }
  }

  public interface IInputField : IReportItem, IRenderComponent, IServiceProvider, IDocumentMapItem
  {
    bool ReadOnly { get; }

    bool Required { get; }

    string FieldName { get; }

    InputType Type { get; }
  }

  public interface IInputTextField : IInputField, IReportItem, IRenderComponent, IServiceProvider, IDocumentMapItem
  {
    object Value { get; }

    string ContentValue { get; }

    bool Multiline { get; }

    bool Password { get; }

    bool SpellCheck { get; }

    int MaxLength { get; }
  }

  public interface IProgram
  {
    IReportRenderingContext RenderingContext { get; }

    IReport Report { get; }

    bool IsStatic { get; }
  }

  public interface IProgramServices
  {
    LocalizationResource LocalizationResources { get; }

    IReportRenderingContext RenderingContext { get; }

    IReport Report { get; }

    IExpressionEvaluatorService ConstEvaluator { get; }

    int ThemeCount { get; }

    IStyleSheetService StyleSheetService { get; }

    /// <summary>The services of the report that holds this one as a subreport; null for the main report.</summary>
    IProgramServices Parent { get; }
  }

  public interface IRenderReportItemFactory
  {
    /// <summary>
    /// Builds a render item from a model item within the current data scope; CreateCustomReportItem
    /// also takes the program already built for the item.
    /// </summary>
    IReportItem Create(IReportRenderingContext reportRenderingContext, PageReportModel.ReportItem rdlItem, IDataScopeInternal currentDataContext);

    IReportItem CreateCustomReportItem(IReportRenderingContext context, CustomReportItem definition, IDataScopeInternal dataContext, IReportItemProgram<PageReportModel.ReportItem> program);
  }

  /// <summary>
  /// Covariant in T, so a program whose Definition is a more derived reference type can be passed
  /// where IReportItemProgram&lt;PageReportModel.ReportItem&gt; is expected, as
  /// CreateCustomReportItem's parameter is.
  /// </summary>
  public interface IReportItemProgram<out T> : IProgram
  {
    T Definition { get; }

    EvalFunc<string> Bookmark { get; }

    EvalFunc<string> ToolTip { get; }

    EvalFunc<string> Label { get; }

    EvalFunc<bool> Hidden { get; }

    StyleProgram Style { get; }

    ActionProgram Action { get; }

    bool RequiresRenderingServices { get; }

    bool IsDynamicallyHidden { get; }

    bool IsDelayedHidden { get; }

    Length Width { get; }

    Length Height { get; }

    TargetDeviceKind TargetDevice { get; }

    IProgramServices Services { get; }
  }

  public interface IStyleEvaluatorFactory
  {
    IStyle CreateStyleEvaluator(Style style, IExpressionEvaluatorService expressionEvaluatorService);
  }

  public enum InputType
  {
    Text,
    CheckBox
  }

  /// <summary>
  /// Power-of-two flags that combine: for example, Left | Width is 5, and all five together are 31.
  /// </summary>
  [Flags]
  internal enum OverridableProperties
  {
    Left = 1,
    Top = 2,
    Width = 4,
    Height = 8,
    Action = 16
  }
}
