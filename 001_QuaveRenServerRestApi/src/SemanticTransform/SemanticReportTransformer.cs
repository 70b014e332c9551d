/*
 * Rewrites a page report so that it reads from a semantic model. All existing data sources are
 * replaced by one semantic data source built from the model id and version, and the report's
 * expressions are passed through delegates held on a TransformContext. Those delegates and the
 * Commit step are not set here; the initContext callback, which runs in every TransformContext
 * constructor, is expected to fill them in. The walk handles report parameters first, then the
 * body tree, and opens a child context for each parameter dataset and each data region, committing
 * that context when its part is done. The root context commits last, after the InArray helper is
 * appended to the report code.
 */
namespace QuaveRen.Server.RestApi.SemanticTransform {
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using QuaveRen.DataModel.SemanticModeling.Definition;
  using GrapeCity.Enterprise.Data.DataEngine.Expressions;
  using GrapeCity.Enterprise.Data.Expressions;
  using GrapeCity.QuaveRen;
  using GrapeCity.QuaveRen.PageReportModel;
  using GrapeCity.QuaveRen.ReportsCore.Tools.ReportUpgrade;
  using GrapeCity.QuaveRen.Rdl.Tools.ReportUpgrade;
  using DataSource = GrapeCity.QuaveRen.PageReportModel.DataSource;
  using Grouping = GrapeCity.QuaveRen.PageReportModel.Grouping;

  internal static class SemanticReportTransformer {
    /// <summary>
    /// Carries the state for one scope of the walk: the whole report, one report-parameter dataset,
    /// or one data region. Report, ModelInfo, InitContext and the UpdatedDataSets list are handed
    /// from parent to child by reference, so every context of one run adds to the same list. No
    /// constructor assigns ProcessExpr, ProcessGroupExpr or Commit, and the walk invokes them
    /// without a null check, so InitContext must set them or the first call throws
    /// NullReferenceException.
    /// </summary>
    public class TransformContext {
      public readonly Report Report;
      public readonly string ReportParameterDataSetName;
      public readonly List<DataSet> UpdatedDataSets;
      public readonly ModelInfo ModelInfo;
      public readonly DataRegion Region;
      public readonly Action<TransformContext> InitContext;
      public Func<ExpressionInfo, ExpressionInfo> ProcessExpr;
      public Func<ExpressionInfo, ExpressionInfo> ProcessGroupExpr;
      public System.Action Commit;

      /// <summary>
      /// Root constructor. Region and ReportParameterDataSetName stay null, which is what sets this
      /// scope apart from the two child kinds. InitContext runs last, after every field it may read
      /// has been set.
      /// </summary>
      public TransformContext(Report report, ModelInfo modelInfo, Action<TransformContext> initContext) {
        this.Report = report;
        this.ModelInfo = modelInfo;
        this.UpdatedDataSets = new List<DataSet>();
        this.InitContext = initContext;
        this.InitContext(this);
      }

      /// <summary>
      /// Child scope for one data region. Region is assigned before InitContext runs, so the
      /// callback can see which region it is configuring; ReportParameterDataSetName stays null.
      /// </summary>
      public TransformContext(TransformContext parent, DataRegion dataRegion) {
        this.Report = parent.Report;
        this.ModelInfo = parent.ModelInfo;
        this.UpdatedDataSets = parent.UpdatedDataSets;
        this.InitContext = parent.InitContext;
        Region = dataRegion;
        this.InitContext(this);
      }

      /// <summary>
      /// Child scope for a dataset named by a report parameter; here Region stays null.
      /// </summary>
      public TransformContext(TransformContext parent, string reportParameterDataSetName) {
        this.Report = parent.Report;
        this.ModelInfo = parent.ModelInfo;
        this.UpdatedDataSets = parent.UpdatedDataSets;
        this.InitContext = parent.InitContext;
        ReportParameterDataSetName = reportParameterDataSetName;
        this.InitContext(this);
      }
    }

    private const string NewSemanticDataProvider = "NewSemanticDP";
    private const string SemanticDataSourceName = "DataSource";

    /// <summary>
    /// Visual Basic helper appended to the report's custom code. InArray returns True when obj
    /// equals one of the remaining arguments, checked with Array.IndexOf. The leading blank lines
    /// keep it apart from any code the report already has.
    /// </summary>
    private const string InArrayFunction = "\r\n\r\nFunction InArray(ByVal obj As Object, ParamArray arr() As Object) As Boolean\r\n\tReturn Array.IndexOf(arr, obj) <> -1\r\nEnd Function";

    /// <summary>
    /// Entry point. ReportItemsTransformer runs on the report first; then the semantic transform
    /// runs with InitToDesignerModel as the callback that configures each context. The report is
    /// changed in place and nothing is returned.
    /// </summary>
    public static void UpgradeSemanticReport(PageReport pageReport, SemanticModel model, string modelId, int modelVersion) {
      ReportItemsTransformer.Transform(pageReport.Report);
      var modelInfo = new ModelInfo { Model = model, Id = modelId, Version = modelVersion };
      Transform(pageReport.Report, modelInfo, SemanticExpressionTransformer.InitToDesignerModel);
    }

    /// <summary>
    /// Building the root context runs initContext once for it before the walk starts.
    /// </summary>
    private static void Transform(Report report, ModelInfo modelInfo, Action<TransformContext> initContext) {
      var ctx = new TransformContext(report, modelInfo, initContext);
      ProcessReport(report, ctx);
    }

    private static void ProcessReport(Report report, TransformContext ctx) {
      var modelId = ctx.ModelInfo.Id;
      var version = ctx.ModelInfo.Version;
      // The connect string names the model by id and version; for modelId "sales" and version 3 it
      // is "Initial Catalog=sales;Version=3;".
      var dp = new DataSource {
        Name = SemanticDataSourceName,
        ConnectionProperties = {
          ConnectString = $"Initial Catalog={modelId};Version={version};",
          DataProvider = NewSemanticDataProvider
        }
      };

      // Clear followed by Add leaves the report with exactly one data source, named by
      // SemanticDataSourceName.
      report.DataSources.Clear();
      report.DataSources.Add(dp);

      // Parameters are handled before the body, so their dataset contexts commit before any data
      // region's context does.
      ProcessReportParameters(report.ReportParameters, ctx);
      ProcessReportItemContainer(report.Body, ctx);

      // Appended after the body walk; if Code was null, string concatenation leaves just the
      // function text.
      report.Code += InArrayFunction;

      // The root context commits last, after every child context of the run has committed.
      ctx.Commit();
    }

    /// <summary>
    /// Both DefaultValue and ValidValues can point at a dataset, and each non-empty dataset name
    /// gets its own context. When a parameter's two references name the same dataset, that name
    /// gets two contexts and two commits.
    /// </summary>
    private static void ProcessReportParameters(ReportParameterCollection reportParameters, TransformContext ctx) {
      foreach (var reportParameter in reportParameters) {
        if (reportParameter.DefaultValue?.DataSetReference != null && !string.IsNullOrEmpty(reportParameter.DefaultValue.DataSetReference.DataSetName)) {
          ProcessReportParameter(reportParameter.DefaultValue.DataSetReference.DataSetName, ctx);
        }

        if (reportParameter.ValidValues?.DataSetReference != null && !string.IsNullOrEmpty(reportParameter.ValidValues.DataSetReference.DataSetName)) {
          ProcessReportParameter(reportParameter.ValidValues.DataSetReference.DataSetName, ctx);
        }
      }
    }

    /// <summary>
    /// Reassigning ctx changes only the local variable; the caller's context is untouched. No
    /// expression is processed here: building the context runs InitContext for the dataset, and
    /// Commit completes it.
    /// </summary>
    private static void ProcessReportParameter(string reportParameterDataSetName, TransformContext ctx) {
      ctx = new TransformContext(ctx, reportParameterDataSetName);
      ctx.Commit();
    }

    /// <summary>
    /// Only components that are ReportItem instances are visited; other component types are
    /// skipped. ProcessReportItem gives each data region among them its own context.
    /// </summary>
    private static void ProcessReportItemContainer(IReportComponentContainer container, TransformContext ctx) {
      foreach (var child in container.Components) {
        if (child is ReportItem r) {
          ProcessReportItem(r, ctx);
        }
      }
    }

    /// <summary>
    /// A data region opens a child context bound to itself. Everything beneath it, nested
    /// non-region items included, uses that context, while a nested data region opens a further
    /// context derived from it. Commit runs only after the whole region subtree is processed. Items
    /// that are not data regions keep the context they were given.
    /// </summary>
    private static void ProcessReportItem<T>(T reportItem, TransformContext ctx) where T : ReportItem {
      if (reportItem is DataRegion dr) {
        ctx = new TransformContext(ctx, dr);

        ProcessReportItemType(dr, ctx);

        ctx.Commit();

        return;
      }

      ProcessReportItemType(reportItem, ctx);
    }

    private static void ProcessReportItemType<T>(T reportItem, TransformContext ctx)
      where T : ReportItem
    {
      // Cases are tried top to bottom, so an item matching more than one pattern takes the first.
      // Items that match none get only the common ReportItem properties.
      switch (reportItem) {
        case List l:
          ProcessList(l, ctx);
          break;
        case Chart c:
          ProcessChart(c, ctx);
          break;
        case Tablix tablix:
          ProcessTablix(tablix, ctx);
          break;
        case TextBox textBox:
          ProcessTextbox(textBox, ctx);
          break;
        case Image image:
          ProcessImage(image, ctx);
          break;
        default:
          ProcessReportItemBase(reportItem, ctx);
          break;
      }
    }

    /// <summary>
    /// Each style expression is replaced by what ProcessExpr returns. Style, BorderStyle,
    /// BorderColor, BorderWidth and BackgroundImage are dereferenced without a check, so all of
    /// them must be non-null.
    /// </summary>
    private static void ProcessStyle(Style style, TransformContext ctx) {
      style.BackgroundColor = ctx.ProcessExpr(style.BackgroundColor);
      style.BackgroundGradientType = ctx.ProcessExpr(style.BackgroundGradientType);
      style.BackgroundGradientEndColor = ctx.ProcessExpr(style.BackgroundGradientEndColor);
      style.FontStyle = ctx.ProcessExpr(style.FontStyle);
      style.FontFamily = ctx.ProcessExpr(style.FontFamily);
      style.FontSize = ctx.ProcessExpr(style.FontSize);
      style.FontWeight = ctx.ProcessExpr(style.FontWeight);
      style.Format = ctx.ProcessExpr(style.Format);
      style.TextDecoration = ctx.ProcessExpr(style.TextDecoration);
      style.TextAlign = ctx.ProcessExpr(style.TextAlign);
      style.VerticalAlign = ctx.ProcessExpr(style.VerticalAlign);
      style.Color = ctx.ProcessExpr(style.Color);
      style.PaddingLeft = ctx.ProcessExpr(style.PaddingLeft);
      style.PaddingRight = ctx.ProcessExpr(style.PaddingRight);
      style.PaddingTop = ctx.ProcessExpr(style.PaddingTop);
      style.PaddingBottom = ctx.ProcessExpr(style.PaddingBottom);
      style.LineHeight = ctx.ProcessExpr(style.LineHeight);
      style.Direction = ctx.ProcessExpr(style.Direction);
      style.WrapMode = ctx.ProcessExpr(style.WrapMode);
      style.WritingMode = ctx.ProcessExpr(style.WritingMode);
      style.Language = ctx.ProcessExpr(style.Language);
      style.UnicodeBiDi = ctx.ProcessExpr(style.UnicodeBiDi);
      style.Calendar = ctx.ProcessExpr(style.Calendar);
      style.NumeralLanguage = ctx.ProcessExpr(style.NumeralLanguage);
      style.NumeralVariant = ctx.ProcessExpr(style.NumeralVariant);

      // Border Styles
      style.BorderStyle.Default = ctx.ProcessExpr(style.BorderStyle.Default);
      style.BorderStyle.Left = ctx.ProcessExpr(style.BorderStyle.Left);
      style.BorderStyle.Right = ctx.ProcessExpr(style.BorderStyle.Right);
      style.BorderStyle.Top = ctx.ProcessExpr(style.BorderStyle.Top);
      style.BorderStyle.Bottom = ctx.ProcessExpr(style.BorderStyle.Bottom);

      // Border Colors
      style.BorderColor.Default = ctx.ProcessExpr(style.BorderColor.Default);
      style.BorderColor.Left = ctx.ProcessExpr(style.BorderColor.Left);
      style.BorderColor.Right = ctx.ProcessExpr(style.BorderColor.Right);
      style.BorderColor.Top = ctx.ProcessExpr(style.BorderColor.Top);
      style.BorderColor.Bottom = ctx.ProcessExpr(style.BorderColor.Bottom);

      // Border Widths
      style.BorderWidth.Default = ctx.ProcessExpr(style.BorderWidth.Default);
      style.BorderWidth.Left = ctx.ProcessExpr(style.BorderWidth.Left);
      style.BorderWidth.Right = ctx.ProcessExpr(style.BorderWidth.Right);
      style.BorderWidth.Top = ctx.ProcessExpr(style.BorderWidth.Top);
      style.BorderWidth.Bottom = ctx.ProcessExpr(style.BorderWidth.Bottom);

      // Background Image
      style.BackgroundImage.Value = ctx.ProcessExpr(style.BackgroundImage.Value);
      style.BackgroundImage.MIMEType = ctx.ProcessExpr(style.BackgroundImage.MIMEType);
      style.BackgroundImage.BackgroundRepeat = ctx.ProcessExpr(style.BackgroundImage.BackgroundRepeat);

      style.TextJustify = ctx.ProcessExpr(style.TextJustify);
      style.LineSpacing = ctx.ProcessExpr(style.LineSpacing);
      style.CharacterSpacing = ctx.ProcessExpr(style.CharacterSpacing);
      style.HeadingLevel = ctx.ProcessExpr(style.HeadingLevel);
      style.ShrinkToFit = ctx.ProcessExpr(style.ShrinkToFit);
      style.Angle = ctx.ProcessExpr(style.Angle);
      style.NumberingStyle = ctx.ProcessExpr(style.NumberingStyle);
      style.MaxLevel = ctx.ProcessExpr(style.MaxLevel);
      style.LabelExpression = ctx.ProcessExpr(style.LabelExpression);
      style.LeadingChar = ctx.ProcessExpr(style.LeadingChar);
      style.TextIndent = ctx.ProcessExpr(style.TextIndent);
      style.BackgroundHatchType = ctx.ProcessExpr(style.BackgroundHatchType);
      style.ShadowOffset = ctx.ProcessExpr(style.ShadowOffset);
      style.StyleName = ctx.ProcessExpr(style.StyleName);
    }

    /// <summary>
    /// The action itself is not null-checked, but Drillthrough is. Each drillthrough parameter has
    /// its Value and Omit rewritten in place.
    /// </summary>
    private static void ProcessAction(GrapeCity.QuaveRen.PageReportModel.Action action, TransformContext ctx) {
      action.BookmarkLink = ctx.ProcessExpr(action.BookmarkLink);
      action.Hyperlink = ctx.ProcessExpr(action.Hyperlink);

      var drillthrough = action.Drillthrough;
      if (drillthrough != null) {
        drillthrough.ReportName = ctx.ProcessExpr(drillthrough.ReportName);
        drillthrough.Parameters.ForEach(
          delegate (Parameter p) {
            p.Value = ctx.ProcessExpr(p.Value);
            p.Omit = ctx.ProcessExpr(p.Omit);
          }
        );
      }
    }

    /// <summary>
    /// Group expressions go through ProcessGroupExpr rather than ProcessExpr, so the context can
    /// treat grouping keys apart from other expressions. Each one is replaced by index in the
    /// existing collection and keeps its position. A null grouping is a no-op.
    /// </summary>
    private static void ProcessGrouping(Grouping grouping, TransformContext ctx) {
      if (grouping == null) return;

      grouping.Label = ctx.ProcessExpr(grouping.Label);
      grouping.Parent = ctx.ProcessExpr(grouping.Parent);
      grouping.PageName = ctx.ProcessExpr(grouping.PageName);

      for (var i = 0; i < grouping.GroupExpressions.Count; i++) {
        grouping.GroupExpressions[i] = ctx.ProcessGroupExpr(grouping.GroupExpressions[i]);
      }

      ProcessFilters(grouping.Filters, ctx);
    }

    private static void ProcessVisibility(Visibility visibility, TransformContext ctx) {
      if (visibility == null) return;

      visibility.Hidden = ctx.ProcessExpr(visibility.Hidden);
    }

    private static void ProcessSorting(SortByCollection sorting, TransformContext ctx) {
      if (sorting == null) return;

      sorting.ForEach(delegate (SortBy s) {
        s.SortExpression = ctx.ProcessExpr(s.SortExpression);
      });
    }

    /// <summary>
    /// The return inside the delegate ends only that delegate call. A filter without values still
    /// has its expression rewritten, and its values are otherwise replaced by index.
    /// </summary>
    private static void ProcessFilters(IList<Filter> filters, TransformContext ctx) {
      if (filters == null) return;

      QuaveRen.Server.CommonExtensions.ForEach(filters, delegate (Filter f) {
        f.FilterExpression = ctx.ProcessExpr(f.FilterExpression);
        var fValues = f.FilterValues;

        if (fValues == null) {
          return;
        }

        for (var i = 0; i < fValues.Count; i++) {
          fValues[i] = ctx.ProcessExpr(fValues[i]);
        }
      });
    }

    /// <summary>
    /// Handles the properties every report item has, and each item-specific method calls it first.
    /// A null item is ignored, but Action and Style are passed on without a check.
    /// </summary>
    private static void ProcessReportItemBase(ReportItem item, TransformContext ctx) {
      if (item == null) return;

      ProcessAction(item.Action, ctx);
      ProcessStyle(item.Style, ctx);

      item.ToolTip = ctx.ProcessExpr(item.ToolTip);
      item.Label = ctx.ProcessExpr(item.Label);
      item.Bookmark = ctx.ProcessExpr(item.Bookmark);

      ProcessVisibility(item.Visibility, ctx);
    }

    /// <summary>
    /// Adds the data-region parts, the NoRows text and the region's filters; a null region is
    /// ignored.
    /// </summary>
    private static void ProcessDataRegionBase(DataRegion dataRegion, TransformContext ctx) {
      if (dataRegion == null) return;

      dataRegion.NoRows = ctx.ProcessExpr(dataRegion.NoRows);

      ProcessFilters(dataRegion.Filters, ctx);
    }

    private static void ProcessTextbox(TextBox tb, TransformContext ctx) {
      ProcessReportItemBase(tb, ctx);

      tb.Value = ctx.ProcessExpr(tb.Value);
    }

    /// <summary>
    /// Besides the base properties, the image's alignment, MIME type and source value are
    /// rewritten.
    /// </summary>
    private static void ProcessImage(Image image, TransformContext ctx) {
      ProcessReportItemBase(image, ctx);

      image.HorizontalAlignment = ctx.ProcessExpr(image.HorizontalAlignment);
      image.MIMEType = ctx.ProcessExpr(image.MIMEType);
      image.Value = ctx.ProcessExpr(image.Value);
      image.VerticalAlignment = ctx.ProcessExpr(image.VerticalAlignment);
    }

    /// <summary>
    /// A list is both a data region and a container. Its own properties, sorting and grouping come
    /// first, then its child items, which share the list's context.
    /// </summary>
    private static void ProcessList(List list, TransformContext ctx) {
      ProcessReportItemBase(list, ctx);
      ProcessDataRegionBase(list, ctx);
      ProcessSorting(list.Sorting, ctx);
      ProcessGrouping(list.Grouping, ctx);

      ProcessReportItemContainer(list, ctx);
    }

    private static void ProcessChartTitle(Title title, TransformContext ctx) {
      title.Caption = ctx.ProcessExpr(title.Caption);
      ProcessStyle(title.Style, ctx);
    }

    /// <summary>
    /// Processes the axis title, the axis style and both grid-line styles; none of these
    /// sub-objects is null-checked.
    /// </summary>
    private static void ProcessChartAxis(ValueCategoryAxis axis, TransformContext ctx) {
      ProcessChartTitle(axis.Axis.Title, ctx);
      ProcessStyle(axis.Axis.Style, ctx);
      ProcessStyle(axis.Axis.MajorGridLines.Style, ctx);
      ProcessStyle(axis.Axis.MinorGridLines.Style, ctx);
    }

    /// <summary>
    /// Chart parts are processed in a fixed order: base and region properties, title, legend and
    /// plot-area styles, both axes, the reference line, palette colors, every data point of every
    /// series, and last the category and series groupings. Only the two grouping collections are
    /// null-checked.
    /// </summary>
    private static void ProcessChart(Chart chart, TransformContext ctx) {
      ProcessReportItemBase(chart, ctx);
      ProcessDataRegionBase(chart, ctx);
      ProcessChartTitle(chart.Title, ctx);

      ProcessStyle(chart.Legend.Style, ctx);
      ProcessStyle(chart.PlotArea.Style, ctx);

      ProcessChartAxis(chart.CategoryAxis, ctx);
      ProcessChartAxis(chart.ValueAxis, ctx);

      chart.ReferenceLine.Value = ctx.ProcessExpr(chart.ReferenceLine.Value);
      ProcessStyle(chart.ReferenceLine.Style, ctx);

      // Palette colors are replaced by index, so their order is kept.
      for (var i = 0; i < chart.ChartCustomPaletteColors.Count; i++) {
        chart.ChartCustomPaletteColors[i] = ctx.ProcessExpr(chart.ChartCustomPaletteColors[i]);
      }

      // For each data point, the three styles, the action, the label value and every DataValue
      // name and value are rewritten.
      chart.ChartData.ForEach(
        delegate (ChartSeries c) {
          c.DataPoints.ForEach(
            delegate (DataPoint dp) {
              ProcessStyle(dp.Style, ctx);
              ProcessStyle(dp.DataLabel.Style, ctx);
              ProcessStyle(dp.Marker.Style, ctx);
              ProcessAction(dp.Action, ctx);

              dp.DataLabel.Value = ctx.ProcessExpr(dp.DataLabel.Value);
              dp.DataValues.ForEach(delegate (DataValue dv) {
                dv.Name = ctx.ProcessExpr(dv.Name);
                dv.Value = ctx.ProcessExpr(dv.Value);
              });
            }
          );
        }
      );

      // Each dynamic category or series level has its sorting, grouping and label rewritten.
      if (chart.CategoryGroupings != null) {
        chart.CategoryGroupings.ForEach(delegate (CategoryGrouping cg) {
          ProcessSorting(cg.DynamicCategories.Sorting, ctx);
          ProcessGrouping(cg.DynamicCategories.Grouping, ctx);
          cg.DynamicCategories.Label = ctx.ProcessExpr(cg.DynamicCategories.Label);
        });
      }

      if (chart.SeriesGroupings != null) {
        chart.SeriesGroupings.ForEach(delegate (SeriesGrouping sg) {
          ProcessSorting(sg.DynamicSeries.Sorting, ctx);
          ProcessGrouping(sg.DynamicSeries.Grouping, ctx);
          sg.DynamicSeries.Label = ctx.ProcessExpr(sg.DynamicSeries.Label);
        });
      }
    }

    /// <summary>
    /// Recurses through nested TablixMembers, so every level of the hierarchy is visited depth
    /// first. A member's own sorting, visibility and grouping are handled before its children.
    /// </summary>
    private static void ProcessTablixMember(TablixMember tm, TransformContext ctx) {
      ProcessSorting(tm.Sorting, ctx);
      ProcessVisibility(tm.Visibility, ctx);
      ProcessGrouping(tm.Grouping, ctx);

      if (tm.TablixMembers != null) {
        tm.TablixMembers.ForEach(
          delegate (TablixMember ctm) {
            ProcessTablixMember(ctm, ctx);
          }
        );
      }
    }

    private static void ProcessTablix(Tablix tablix, TransformContext ctx) {
      ProcessReportItemBase(tablix, ctx);
      ProcessDataRegionBase(tablix, ctx);

      ProcessSorting(tablix.Sorting, ctx);

      // Row members come before column members. Concat only chains the two lists lazily, and each
      // top-level member then recurses into its own children.
      var members = tablix.TablixRowHierarchy.TablixMembers.Concat(tablix.TablixColumnHierarchy.TablixMembers);
      members.ForEach(delegate (TablixMember tm) {
        ProcessTablixMember(tm, ctx);
      });

      // The tablix's components are visited last, and a data region among them opens its own child
      // context.
      ProcessReportItemContainer(tablix, ctx);
    }
    
  }
}
