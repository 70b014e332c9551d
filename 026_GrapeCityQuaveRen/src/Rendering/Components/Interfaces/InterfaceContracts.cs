/*
 * Contracts for the rendering context and its helpers. The context builds styles, programs, report
 * items, actions, subreports and palettes for a data scope. It reaches document maps, formatting
 * and map image lookup through the small interfaces beside it.
 */
using System.Collections.Generic;
using System.Globalization;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using ImageSource = GrapeCity.QuaveRen.PageReportModel.ImageSource;

namespace GrapeCity.QuaveRen.Rendering.Components.Interfaces
{
    // 124's render component ReportItem (enclosing namespace) would hide the model's.
    using ReportItem = GrapeCity.QuaveRen.PageReportModel.ReportItem;
    using Subreport = GrapeCity.QuaveRen.PageReportModel.Subreport;

  public interface ICustomReportItemAdapter
  {
    ICustomReportItem OriginalReportItem { get; }
  }

  public interface IDocumentMapProvider
  {
    DocumentMapNode ResolveNode(IReportItem item);

    DocumentMapNode FindNode(IReportItem item);

    DocumentMapNode DocumentMap { get; }

    /// <summary>
    /// A plain EventHandler, so subscribers receive no map-specific event data.
    /// </summary>
    event System.EventHandler DocumentMapChanged;

    void Reset();
  }

  public interface IFormattingService
  {
    string Format(object value, IStyle style);

    string Format(object value, string formatSpecifier);
  }

  public interface IMapImageLocator
  {
    ImageInfo GetImageInfo(ImageSource imageSource, string mimeType, object value);
  }

  /// <summary>
  /// Combines program services, style evaluator creation and service lookup. GetService, Report and
  /// ConstEvaluator are redeclared with new, so calls made through this interface bind to these
  /// members, and Report gains a setter.
  /// </summary>
  public interface IReportRenderingContext : IProgramServices, IStyleEvaluatorFactory, System.IServiceProvider
  {
    ReportStore ReportStore { get; }

    string ReportInternalName { get; }

    InteractiveStateStore Interactivity { get; }

    GrapeCity.QuaveRen.Rendering.Components.Interactivity.ToggleMap ToggleMap { get; }

    new object GetService(System.Type serviceType);

    new IReport Report { get; set; }

    /// <summary>
    /// The Style overload yields a StyleProgram, with an optional evaluator defaulting to null; the
    /// ReportItem overload below yields the item's program.
    /// </summary>
    StyleProgram GetProgram(Style style, IDataScopeInternal dataScope, IExpressionEvaluatorService expressionEvaluator = null);

    /// <summary>
    /// There are three ways to get an IStyle: from a built StyleProgram plus a data scope, from a
    /// Style plus the item as service provider, or from a Style plus an evaluator.
    /// </summary>
    IStyle CreateStyle(StyleProgram program, IDataScopeInternal dataScope);

    IStyle CreateStyle(Style style, System.IServiceProvider item);

    IStyle CreateStyle(Style style, IExpressionEvaluatorService expressionEvaluator);

    string ReportLanguage { get; }

    new IExpressionEvaluatorService ConstEvaluator { get; }

    IReportRenderingContext RootReportRenderingContext { get; }

    IDocumentMapProvider DocumentMapContext { get; }

    IDocumentMapProvider ParentDocumentMapContext { get; }

    bool IsSubreport { get; }

    IReportItemProgram<ReportItem> GetProgram(ReportItem item, IDataScopeInternal dataScope);

    IEnumerable<IReportItem> CreateReportItems(IEnumerable<ReportItem> items, IDataScopeInternal dataScope);

    IReportItem CreateReportItem(ReportItem item, IDataScopeInternal dataScope);

    ResourceLocator ResourceLocator { get; }

    /// <summary>
    /// The culture parameter is optional and defaults to null.
    /// </summary>
    IReport CreateSubreportReport(Subreport def, IDataScopeInternal dataScope, CultureInfo language = null);

    IAction CreateAction(IReportItem owner, Action action, IDataScopeInternal dataScope, IExpressionEvaluatorService evaluator = null);

    System.Drawing.Color[] CreateColorPalette(string name, CustomPaletteColorsCollection customPalette, IExpressionEvaluatorService expressionEvaluator);

    IReportItem CreateCustomReportItem(CustomReportItem customAdapterReportItemDefinition, IDataScopeInternal dataScope, IReportItemProgram<ReportItem> customAdapterProgram);
  }

  public interface ITocAnchoredItem
  {
    string Anchor { get; }
  }
}
