/*
 * Contracts for data scopes, style sheets and text drawing, plus an image alignment enum and a
 * delegate that resolves credentials.
 */
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.BI.Data.DataProviders;
using GrapeCity.Enterprise.Data.DataEngine;

namespace GrapeCity.QuaveRen.Rendering
{
  /// <summary>
  /// Joins a data scope with expression evaluation, and adds access to the underlying data tree
  /// scope, to field values by index and to named regions.
  /// </summary>
  public interface IDataScopeInternal : IDataScope, IExpressionEvaluatorService
  {
    DataTree<object>.Scope Scope { get; }

    DataDefinitions.Content DataContent { get; }

    object GetFieldValue(int index);

    IEvaluationContext EvaluationContext { get; }

    IDataScopeInternal GetRegion(string name);
  }

  public interface IStyleSheetService
  {
    StyleSheet StyleSheet { get; }

    Style GetStyle(string styleName);

    Style GetStyle(int level);
  }

  internal interface ITextDrawingCanvas
  {
    void DrawString(string value, FontInfo font, System.Drawing.Color foreColor, System.Drawing.RectangleF layoutRectangle, StringFormatEx format);
  }

  internal enum ImageAlignment
  {
    Default,
    Center,
    Right,
    Middle,
    Bottom
  }

  /// <summary>
  /// Given a data source and a report name, returns the login credentials to use.
  /// </summary>
  public delegate LoginPasswordCredentials ResolveCredentials(DataSource dataSource, string reportName);
}
