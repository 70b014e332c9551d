/*
 * Builds the ribbon's chart-style gallery and keeps the chart ribbon in step with the selected
 * chart. PopulateChartStyles picks a list of preset style numbers from the chart's type, and a
 * shorter list when there is more than one series. AddStyleItems turns each number into a gallery
 * item whose thumbnail RenderStyleThumbnail draws by applying that preset to the first chart on a
 * separate RalraNo's active sheet, such as the copy CreateChartCopySpread builds.
 * ApplyChartStyleCommand applies a chosen number to the live chart through the command manager.
 * The remaining methods enable ribbon groups, turn an undo reset into a row/column switch, lock or
 * delete the active shape and choose the right-click menu.
 */
#nullable disable
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Win;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
  // inside the namespace: 151's global Command would hide the spreadsheet's at file level
  using GrapeCity.Spreadsheet.Commands;

  public partial class RibbonBar : Control, C1.Win.Ribbon.IC1RibbonHolder
  {
    /// <summary>
    /// The array's order is the gallery's order, and the chart passed as dst is the one each preset
    /// is rendered on. Types with no multiple-series branch get the same list whatever their series
    /// count, and types no case names fall to the default list.
    /// </summary>
    private void PopulateChartStyles(IChart chart, RalraNo dst, RibbonGallery stylesGallery)
    {
      // Zero or one series counts as single, so only two or more series pick the shorter lists
      // below.
      bool multipleSeries = chart.Series.Count > 1;
      int[] preSetIndexes;
      switch (chart.ChartType)
      {
        case ChartType.ColumnClustered:
          preSetIndexes = new int[16]
          {
            201,
            202,
            203,
            204,
            205,
            206,
            207,
            208,
            209,
            210,
            211,
            212,
            213,
            214,
            215,
            340
          };
          // With two or more series this list is the one above without 204 and 214, leaving 14
          // items.
          if (multipleSeries)
          {
            preSetIndexes = new int[14]
            {
              201,
              202,
              203,
              205,
              206,
              207,
              208,
              209,
              210,
              211,
              212,
              213,
              215,
              340
            };
            break;
          }
          break;
        // Both stacked column types share the eleven numbers also used for the stacked bar types
        // further down.
        case ChartType.ColumnStacked:
        case ChartType.ColumnStacked100:
          preSetIndexes = new int[11]
          {
            297,
            298,
            299,
            300,
            301,
            302,
            303,
            304,
            305,
            306,
            348
          };
          break;
        case ChartType.Column3DClustered:
          preSetIndexes = new int[12]
          {
            286,
            287,
            288,
            289,
            290,
            291,
            292,
            293,
            294,
            295,
            296,
            347
          };
          // The multiple-series list drops 295, leaving 11 items.
          if (multipleSeries)
          {
            preSetIndexes = new int[11]
            {
              286,
              287,
              288,
              289,
              290,
              291,
              292,
              293,
              294,
              296,
              347
            };
            break;
          }
          break;
        // The 3D, cone, cylinder and pyramid column types use the same two lists as
        // Column3DClustered.
        case ChartType.Column3D:
        case ChartType.ConeCol:
        case ChartType.ConeColClustered:
        case ChartType.CylinderCol:
        case ChartType.CylinderColClustered:
        case ChartType.PyramidCol:
        case ChartType.PyramidColClustered:
          preSetIndexes = new int[12]
          {
            286,
            287,
            288,
            289,
            290,
            291,
            292,
            293,
            294,
            295,
            296,
            347
          };
          if (multipleSeries)
          {
            preSetIndexes = new int[11]
            {
              286,
              287,
              288,
              289,
              290,
              291,
              292,
              293,
              294,
              296,
              347
            };
            break;
          }
          break;
        // The cylinder stacked bar types sit in this column group, and they get the same eight
        // numbers as the 3D stacked bar group further down.
        case ChartType.Column3DStacked:
        case ChartType.Column3DStacked100:
        case ChartType.ConeColStacked:
        case ChartType.ConeColStacked100:
        case ChartType.CylinderBarStacked:
        case ChartType.CylinderBarStacked100:
        case ChartType.CylinderColStacked:
        case ChartType.CylinderColStacked100:
        case ChartType.PyramidColStacked:
        case ChartType.PyramidColStacked100:
          preSetIndexes = new int[8]
          {
            286,
            299,
            310,
            289,
            290,
            294,
            296,
            347
          };
          break;
        case ChartType.Line:
        case ChartType.LineMarkers:
        case ChartType.LineMarkersStacked:
        case ChartType.LineMarkersStacked100:
        case ChartType.LineStacked:
        case ChartType.LineStacked100:
          preSetIndexes = new int[15]
          {
            227,
            228,
            229,
            230,
            231,
            232,
            233,
            234,
            235,
            236,
            237,
            238,
            239,
            332,
            342
          };
          // With two or more series, 229 and 238 are dropped from the line list, leaving 13 items.
          if (multipleSeries)
          {
            preSetIndexes = new int[13]
            {
              227,
              228,
              230,
              231,
              232,
              233,
              234,
              235,
              236,
              237,
              239,
              332,
              342
            };
            break;
          }
          break;
        // Line3D shares these four numbers, in the same order, with the surface types further
        // down.
        case ChartType.Line3D:
          preSetIndexes = new int[4]
          {
            307,
            311,
            308,
            309
          };
          break;
        case ChartType.Pie:
        case ChartType.PieExploded:
          preSetIndexes = new int[12]
          {
            251,
            252,
            253,
            254,
            255,
            256,
            257,
            258,
            259,
            260,
            261,
            344
          };
          break;
        case ChartType.Pie3D:
        case ChartType.Pie3DExploded:
          preSetIndexes = new int[10]
          {
            262,
            263,
            264,
            265,
            266,
            267,
            268,
            259,
            261,
            345
          };
          break;
        case ChartType.BarOfPie:
        case ChartType.PieOfPie:
          preSetIndexes = new int[12]
          {
            333,
            252,
            334,
            335,
            336,
            337,
            338,
            258,
            259,
            260,
            261,
            344
          };
          break;
        case ChartType.Doughnut:
        case ChartType.DoughnutExploded:
          preSetIndexes = new int[10]
          {
            251,
            252,
            253,
            254,
            255,
            256,
            257,
            258,
            260,
            261
          };
          // Doughnut charts with two or more series lose 260, leaving 9 items.
          if (multipleSeries)
          {
            preSetIndexes = new int[9]
            {
              251,
              252,
              253,
              254,
              255,
              256,
              257,
              258,
              261
            };
            break;
          }
          break;
        case ChartType.BarClustered:
          preSetIndexes = new int[13]
          {
            216,
            217,
            218,
            219,
            220,
            221,
            222,
            223,
            224,
            225,
            339,
            226,
            341
          };
          // With two or more series, 226 is dropped, while 339 and 341 keep their places.
          if (multipleSeries)
          {
            preSetIndexes = new int[12]
            {
              216,
              217,
              218,
              219,
              220,
              221,
              222,
              223,
              224,
              225,
              339,
              341
            };
            break;
          }
          break;
        case ChartType.BarStacked:
        case ChartType.BarStacked100:
          preSetIndexes = new int[11]
          {
            297,
            298,
            299,
            300,
            301,
            302,
            303,
            304,
            305,
            306,
            348
          };
          break;
        case ChartType.Bar3DClustered:
        case ChartType.ConeBarClustered:
        case ChartType.CylinderBarClustered:
        case ChartType.PyramidBarClustered:
          preSetIndexes = new int[12]
          {
            286,
            287,
            288,
            289,
            290,
            291,
            292,
            349,
            294,
            295,
            296,
            347
          };
          // These bar lists match the 3D column lists except that 349 stands where the column
          // lists have 293. The multiple-series list drops 295.
          if (multipleSeries)
          {
            preSetIndexes = new int[11]
            {
              286,
              287,
              288,
              289,
              290,
              291,
              292,
              349,
              294,
              296,
              347
            };
            break;
          }
          break;
        case ChartType.Bar3DStacked:
        case ChartType.Bar3DStacked100:
        case ChartType.ConeBarStacked:
        case ChartType.ConeBarStacked100:
        case ChartType.PyramidBarStacked:
        case ChartType.PyramidBarStacked100:
          preSetIndexes = new int[8]
          {
            286,
            299,
            310,
            289,
            290,
            294,
            296,
            347
          };
          break;
        case ChartType.Area:
        case ChartType.AreaStacked:
        case ChartType.AreaStacked100:
          preSetIndexes = new int[11]
          {
            276,
            277,
            278,
            279,
            280,
            281,
            282,
            283,
            284,
            285,
            346
          };
          // With two or more series, 285 is dropped from the area list.
          if (multipleSeries)
          {
            preSetIndexes = new int[10]
            {
              276,
              277,
              278,
              279,
              280,
              281,
              282,
              283,
              284,
              346
            };
            break;
          }
          break;
        case ChartType.Area3D:
        case ChartType.Area3DStacked:
        case ChartType.Area3DStacked100:
          preSetIndexes = new int[10]
          {
            276,
            312,
            313,
            314,
            280,
            281,
            282,
            315,
            316,
            350
          };
          // With two or more series, 316 is dropped from the 3D area list.
          if (multipleSeries)
          {
            preSetIndexes = new int[9]
            {
              276,
              312,
              313,
              314,
              280,
              281,
              282,
              315,
              350
            };
            break;
          }
          break;
        case ChartType.XYScatter:
        case ChartType.XYScatterLines:
        case ChartType.XYScatterLinesNoMarkers:
        case ChartType.XYScatterSmooth:
        case ChartType.XYScatterSmoothNoMarkers:
          preSetIndexes = new int[12]
          {
            240,
            241,
            242,
            243,
            244,
            245,
            246,
            247,
            248,
            249,
            250,
            343
          };
          // With two or more series, 247 is dropped from the scatter list.
          if (multipleSeries)
          {
            preSetIndexes = new int[11]
            {
              240,
              241,
              242,
              243,
              244,
              245,
              246,
              248,
              249,
              250,
              343
            };
            break;
          }
          break;
        case ChartType.Bubble:
          preSetIndexes = new int[11]
          {
            269,
            270,
            271,
            272,
            246,
            242,
            273,
            248,
            274,
            275,
            343
          };
          // With two or more series, 275 is dropped from the bubble list.
          if (multipleSeries)
          {
            preSetIndexes = new int[10]
            {
              269,
              270,
              271,
              272,
              246,
              242,
              273,
              248,
              274,
              343
            };
            break;
          }
          break;
        case ChartType.Bubble3DEffect:
          preSetIndexes = new int[9]
          {
            269,
            270,
            272,
            246,
            242,
            273,
            248,
            275,
            343
          };
          // With two or more series, 275 is dropped here too, leaving 8 items.
          if (multipleSeries)
          {
            preSetIndexes = new int[8]
            {
              269,
              270,
              272,
              246,
              242,
              273,
              248,
              343
            };
            break;
          }
          break;
        case ChartType.StockHLC:
        case ChartType.StockOHLC:
        case ChartType.StockVHLC:
        case ChartType.StockVOHLC:
          preSetIndexes = new int[11]
          {
            322,
            323,
            324,
            325,
            326,
            327,
            328,
            329,
            330,
            331,
            352
          };
          break;
        case ChartType.Surface:
        case ChartType.SurfaceTopView:
        case ChartType.SurfaceTopViewWireframe:
        case ChartType.SurfaceWireframe:
          preSetIndexes = new int[4]
          {
            307,
            311,
            308,
            309
          };
          break;
        case ChartType.Radar:
        case ChartType.RadarFilled:
        case ChartType.RadarMarkers:
          preSetIndexes = new int[8]
          {
            317,
            318,
            206,
            319,
            320,
            207,
            321,
            351
          };
          break;
        case ChartType.Treemap:
          preSetIndexes = new int[9]
          {
            410,
            411,
            412,
            413,
            414,
            415,
            416,
            417,
            418
          };
          break;
        case ChartType.Sunburst:
          preSetIndexes = new int[8]
          {
            381,
            382,
            383,
            384,
            385,
            386,
            387,
            388
          };
          break;
        case ChartType.Histogram:
        case ChartType.Pareto:
          preSetIndexes = new int[6]
          {
            366,
            367,
            368,
            369,
            370,
            371
          };
          break;
        case ChartType.BoxWhisker:
          preSetIndexes = new int[6]
          {
            406,
            407,
            408,
            409,
            373,
            374
          };
          break;
        case ChartType.Waterfall:
          preSetIndexes = new int[8]
          {
            395,
            396,
            397,
            398,
            399,
            400,
            372,
            389
          };
          break;
        case ChartType.Funnel:
          preSetIndexes = new int[9]
          {
            419,
            423,
            424,
            425,
            426,
            427,
            428,
            429,
            430
          };
          break;
        // Any chart type not named above gets this list, which mixes numbers from the stock and
        // bar lists.
        default:
          preSetIndexes = new int[8]
          {
            322,
            323,
            325,
            326,
            221,
            328,
            225,
            352
          };
          break;
      }
      this.AddStyleItems(dst, stylesGallery, preSetIndexes);
    }

    /// <summary>
    /// Appends one item per preset, in array order, to whatever items the gallery already holds; it
    /// does not clear them first. An item whose thumbnail fails is still added with its tooltip and
    /// parameter, only without an icon.
    /// </summary>
    private void AddStyleItems(RalraNo chartStyle, RibbonGallery stylesGallery, int[] preSetIndexes)
    {
      global::RibbonResourceManager resources = CreateRibbonResources();
      RibbonGalleryItemCollection items = stylesGallery.Items;
      Size itemSize = stylesGallery.ItemSize;
      for (int index = 0; index < preSetIndexes.Length; ++index)
      {
        RibbonGalleryItem dropDownGalleryItem = new RibbonGalleryItem();
        // The tooltip numbers items by position, not by preset: the third ColumnClustered item
        // shows 3 while it carries preset 203.
        dropDownGalleryItem.ToolTip = string.Format(resources.GetString("ChartDesign.ChartStyles.QuickStyles.Style.Text"), (object) (index + 1));
        Icon icon = this.RenderStyleThumbnail(chartStyle, itemSize, preSetIndexes[index], stylesGallery.ItemSpacing);
        if (icon != null)
          dropDownGalleryItem.IconSet.Add(icon);
        // The preset number is boxed here, and ApplyChartStyleCommand casts its parameter back to
        // int.
        dropDownGalleryItem.CommandParameter = (object) preSetIndexes[index];
        items.Add(dropDownGalleryItem);
      }
    }

    /// <summary>
    /// Copies the chart into a new workbook with a command, attaches that workbook to a new RalraNo
    /// and strips the grid down to just the chart. It returns null when the copy command fails, or
    /// when the copy holds no chart objects, in which case the command is undone first.
    /// </summary>
    private RalraNo CreateChartCopySpread(RalraNo src, IChart chart)
    {
      IWorkbook workbook1 = src.AsWorkbook();
      RalraNo ralraNo = new RalraNo(LegacyBehaviors.ChartTab);
      ralraNo.Width = src.Width;
      ralraNo.Height = src.Height;
      ralraNo.Features.EnhancedShapeEngine = true;
      ralraNo.Features.EnhancedChartEngine = true;
      // When the chart is not itself a ChartObject, its Shapes value is cast to one; the same
      // pattern appears in ApplyChartStyleCommand and OnChartUndoAction.
      ChartObject chart1 = chart as ChartObject;
      if (chart1 == null)
        chart1 = (ChartObject) chart.Shapes;
      Command command = ChartCommand.CopyToNewWorkbook(((Workbook) src.AsWorkbook()).WorkbookSet, (IChart) chart1);
      // The command runs directly against the source workbook, and its CustomData carries the new
      // workbook that receives the copy.
      CommandResult commandResult = command.Execute((Workbook) src.AsWorkbook());
      if (!commandResult.Success)
        return (RalraNo) null;
      IWorkbook customData = (IWorkbook) commandResult.CustomData;
      IWorksheet activeSheet = customData.ActiveSheet;
      IWorksheetView view = activeSheet.View;
      ralraNo.Attach(customData);
      // The two engine features are set again after Attach, matching the values set before it.
      ralraNo.Features.EnhancedShapeEngine = true;
      ralraNo.Features.EnhancedChartEngine = true;
      SheetView activeSheet1 = ralraNo.ActiveSheet;
      // Headers and footers are hidden on both the workbook's sheet and the grid's SheetView.
      // Gridlines are turned off both through the grid lines and through the view.
      activeSheet.ColumnHeader.Visible = false;
      activeSheet.RowHeader.Visible = false;
      activeSheet.ColumnFooter.Visible = false;
      activeSheet1.ColumnHeader.Visible = false;
      activeSheet1.RowHeader.Visible = false;
      activeSheet1.ColumnFooter.Visible = false;
      activeSheet1.HorizontalGridLine = new GridLine(GridLineType.None);
      activeSheet1.VerticalGridLine = new GridLine(GridLineType.None);
      activeSheet1.GrayAreaBackColor = System.Drawing.Color.White;
      customData.ShowSheetTabs = false;
      ralraNo.BackColor = System.Drawing.Color.FromArgb(245, 245, 245);
      ralraNo.HorizontalScrollBarPolicy = ScrollBarPolicy.Never;
      ralraNo.VerticalScrollBarPolicy = ScrollBarPolicy.Never;
      ralraNo.TabStripPolicy = TabStripPolicy.Never;
      ralraNo.BorderStyle = BorderStyle.None;
      ralraNo.SelectionBlockOptions = SelectionBlockOptions.None;
      ralraNo.AllowDragDrop = false;
      ralraNo.AllowDragFill = false;
      activeSheet.ColumnFooter.Visible = false;
      activeSheet.ColumnHeader.Visible = false;
      activeSheet.RowHeader.Visible = false;
      view.DisplayGridlines = false;
      view.FreezePanes = false;
      view.SplitRow = 0;
      view.SplitColumn = 0;
      IWorkbook workbook2 = ralraNo.AsWorkbook();
      // The source workbook's theme is applied so that theme colours in the copy resolve as they
      // do in the original.
      workbook2.ApplyTheme(workbook1.Theme);
      // A copy with no chart would leave RenderStyleThumbnail nothing to read at ChartObjects[0],
      // so the copy command is undone without adding to any undo list.
      if (activeSheet.ChartObjects == null || activeSheet.ChartObjects.Count == 0)
      {
        command.Undo(false);
        return (RalraNo) null;
      }
      return ralraNo;
    }

    /// <summary>
    /// Applies the preset to the first chart on chartStyle's active sheet, so each call restyles
    /// that same chart. It then sizes the shape to the live chart's proportions and copies it as a
    /// bitmap. Any exception returns null, which leaves that gallery item without an icon.
    /// </summary>
    private Icon RenderStyleThumbnail(RalraNo chartStyle, Size previewSize, int preSetIndex, Size itemSpacing)
    {
      try
      {
        IWorkbook workbook = chartStyle.AsWorkbook();
        IWorksheet activeSheet = workbook.ActiveSheet;
        IChartObject chartObject = activeSheet.ChartObjects[0];
        chartObject.PrintObject = true;
        ChartCommand chartCommand = ChartCommand.ApplyChartStyle(chartObject.Chart, preSetIndex);
        // IsUIAction is cleared because the command restyles the preview copy, not a chart the
        // user picked.
        chartCommand.IsUIAction = false;
        if (!((Command) chartCommand).Execute((Workbook) chartStyle.AsWorkbook()).Success)
          return (Icon) null;
        ChartType chartType = chartObject.Chart.ChartType;
        // For chart type values below 73, or equal to 80, the chart area's border is set to 4
        // times scaleFactor, rounded away from zero. For example, a factor of 1.25 gives 5 and a
        // factor of 1.125 gives 4.5, which rounds to 5.
        if ((int) chartType < 73 || (int) chartType == 80)
          chartObject.Chart.ChartArea.Format.Line.Weight = (double) (int) Math.Round((double) (4f * this.scaleFactor), MidpointRounding.AwayFromZero);
        GrapeCity.Spreadsheet.Drawing.Shape shape = (GrapeCity.Spreadsheet.Drawing.Shape) activeSheet.Shapes[0];
        // The proportions come from the live chart (this.Chart), not the copy. On a chart sheet,
        // which is an IWorksheet, the first chart object of that sheet is used.
        IChart chart = this.Chart;
        ChartObject chart1;
        if (chart is IWorksheet worksheet)
          chart1 = worksheet.ChartObjects[0] as ChartObject;
        else
          chart1 = chart as ChartObject;
        double width1 = chart1.Width;
        double height1 = chart1.Height;
        // This is the chart's width-to-height ratio, so a 400 by 300 chart gives 1.333.
        double width2 = width1 / height1;
        double width3;
        double height2;
        // A portrait chart fills the preview's height; a landscape or square chart fills its
        // width. A 400 by 300 chart in a 64 by 48 preview gives 64 by 48.
        if (width1 < height1)
        {
          height2 = (double) previewSize.Height;
          width3 = height2 * width2;
        }
        else
        {
          width3 = (double) previewSize.Width;
          height2 = width3 / width2;
        }
        // The zoom is the preview height over the chart height, clamped to the range 0.1 to 1. A
        // 300-high chart gives 48/300 = 0.16, so the shape becomes 400 by 300. A 900-high chart
        // gives 0.053, which clamps to 0.1, so the shape becomes 640 by 480.
        double num = Math.Min(1.0, Math.Max(0.1, height2 / height1));
        chartStyle.ZoomFactor = (float) num;
        shape.Width = width3 / num;
        shape.Height = height2 / num;
        // The shape's own worksheet drawing is used when it has one; otherwise the active
        // worksheet's drawing is used.
        GrapeCity.Drawing.ImageBrush brush = shape.CopyPicture(GrapeCity.Spreadsheet.Drawing.CopyPictureFormat.Bitmap, shape.WorksheetDrawing ?? ((Worksheet) activeSheet).Drawing).ToBrush();
        if (brush.Data == null)
          return (Icon) null;
        System.Drawing.Image picture = System.Drawing.Image.FromStream(brush.Data);
        // Spacing is taken from both sides: a 64 by 48 preview with 2 by 2 spacing leaves a 60 by
        // 44 image.
        Bitmap image = this.FitImageToBitmap(picture, previewSize.Width - itemSpacing.Width * 2, previewSize.Height - itemSpacing.Height * 2);
        return Icon.FromBitmap(previewSize, System.Drawing.Color.Empty, image, C1.Framework.Stretch.None);
      }
      catch
      {
        return (Icon) null;
      }
    }

    /// <summary>
    /// Scales the image by the smaller of the two ratios so that it fits whole, then centres it on
    /// a white 32-bit canvas that the caller owns. For example, a 400 by 300 image in 60 by 44
    /// scales by 0.1467 to 58.67 by 44, drawn at x 0.67, y 0.
    /// </summary>
    private Bitmap FitImageToBitmap(System.Drawing.Image image, int width, int height)
    {
      Bitmap canvasImage = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
      using (Graphics graphics = Graphics.FromImage((System.Drawing.Image) canvasImage))
      {
        float val1_1 = (float) width / (float) image.Width;
        float val1_2 = (float) height / (float) image.Height;
        float num1 = Math.Min(val1_1, val1_2);
        float num2 = (float) image.Width * num1;
        float num3 = (float) image.Height * num1;
        float x = ((float) width - num2) / 2f;
        float y = ((float) height - num3) / 2f;
        graphics.Clear(System.Drawing.Color.White);
        graphics.DrawImage(image, new RectangleF(x, y, num2, num3), new RectangleF(0.0f, 0.0f, (float) image.Width, (float) image.Height), GraphicsUnit.Pixel);
      }
      return canvasImage;
    }

    /// <summary>
    /// The parameter must be a boxed int, such as a gallery item's CommandParameter, or the cast
    /// throws. The style is applied through the workbook set's command manager on the live chart,
    /// and the result reports whether the command succeeded.
    /// </summary>
    private bool ApplyChartStyleCommand(BuiltInCommands id, object parameter)
    {
      IChart chart = this.Chart;
      ChartObject chart1 = chart as ChartObject;
      if (chart1 == null)
        chart1 = (ChartObject) chart.Shapes;
      Command command = ChartCommand.ApplyChartStyle((IChart) chart1, (int) parameter);
      IWorkbook workbook = this.Spread.AsWorkbook();
      return workbook.WorkbookSet.CommandManager.Execute(command, (Workbook) workbook, true).Success;
    }

    private void AddEnhancedChartDataGroup(RibbonTab tab, global::RibbonResourceManager res)
    {
      RibbonGroup ribbonGroup = new RibbonGroup("Data");
      // UpdateChartRibbonState finds this group by the name "Data", and UpdateSwitchRowColumnState
      // finds the button by "SwitchRowColumn", so neither name can change on its own.
      ribbonGroup.Items.Add((RibbonItem) new RibbonButton("SwitchRowColumn")
      {
        CommandName = "SwitchChartRowColumn"
      });
      tab.Groups.Add(ribbonGroup);
    }

    /// <summary>
    /// The button is disabled for chart type values 73 through 79 inclusive and enabled for every
    /// other type. When the group has no such button, nothing changes.
    /// </summary>
    private void UpdateSwitchRowColumnState(global::RibbonGroup2 group, IChart chart)
    {
      global::ButtonControl ribbonButton = group.Items["SwitchRowColumn"] as global::ButtonControl;
      ChartType chartType = chart.ChartType;
      int num = (int) chartType;
      if (num >= 73 && num <= 79 && ribbonButton != null)
        ribbonButton.Enabled = false;
      else if (ribbonButton != null)
        ribbonButton.Enabled = true;
    }

    private void AddTypeGroup2(RibbonTab changeChartType, global::RibbonResourceManager res)
    {
      RibbonGroup ribbonGroup = new RibbonGroup("Type");
      ribbonGroup.Items.Add((RibbonItem) new RibbonButton("ChangeChartType"));
      changeChartType.Groups.Add(ribbonGroup);
    }

    /// <summary>
    /// Does nothing when no chart is selected. Each group is updated only if the tab holds a group
    /// of that name, and the layout and style groups are told whether any series is visible.
    /// </summary>
    private void UpdateChartRibbonState(GrapeCity.Spreadsheet.UI.StateEventArgs eventArgs, global::RibbonTabItem ribbonTab)
    {
      IChart chart = this.Chart;
      if (chart == null)
        return;
      bool flag = RibbonBar.HasVisibleSeries(chart);
      int index;
      if ((index = ribbonTab.Groups.IndexOf("ChartLayouts")) != -1)
        this.UpdateChartLayoutsGroup(ribbonTab.Groups[index], flag);
      if ((index = ribbonTab.Groups.IndexOf("ChartStyles")) != -1)
        this.UpdateChartStylesGroup(ribbonTab.Groups[index], flag);
      if ((index = ribbonTab.Groups.IndexOf("Data")) == -1)
        return;
      this.UpdateSwitchRowColumnState(ribbonTab.Groups[index], chart);
    }

    /// <summary>
    /// Returns true at the first visible series; a chart with no series, or with only hidden
    /// series, gives false.
    /// </summary>
    private static bool HasVisibleSeries(IChart chart)
    {
      ISeriesCollection series = chart.Series;
      int index = 0;
      for (int count = series.Count; index < count; ++index)
      {
        if (series[index].Visible)
          return true;
      }
      return false;
    }

    /// <summary>
    /// Only Reset is handled: it switches the chart's rows and columns through the spread's
    /// UndoManager, so the switch can itself be undone. Other action types do nothing.
    /// </summary>
    private void OnChartUndoAction(FarPoint.Win.Spread.Chart.SpreadChartUndoAction.ActionType actionType)
    {
      RalraNo spread = this.Spread;
      IChart chart = this.Chart;
      ChartObject chart1 = chart as ChartObject;
      if (chart1 == null)
        chart1 = (ChartObject) chart.Shapes;
      switch (actionType)
      {
        case FarPoint.Win.Spread.Chart.SpreadChartUndoAction.ActionType.Reset:
          Command command = ChartCommand.SwitchRowColumn((IChart) chart1);
          spread.UndoManager.Execute(command);
          break;
      }
    }

    /// <summary>
    /// True only when both the control's RichClipboard feature and CanMergeCells are set.
    /// </summary>
    private bool IsLoaded => this.spreadControl.Features.RichClipboard && this.CanMergeCells;

    /// <summary>
    /// Flips Locked on the active windowless object taken as a PSShape, and reports the command as
    /// handled in every case.
    /// </summary>
    private bool ToggleShapeLock(BuiltInCommands id, object parameter)
    {
      FarPoint.Win.Spread.DrawingSpace.PSShape activeWindowlessObject = this.Spread.ActiveWindowlessObject as FarPoint.Win.Spread.DrawingSpace.PSShape;
      activeWindowlessObject.Locked = !activeWindowlessObject.Locked;
      return true;
    }

    /// <summary>
    /// Asks first, with No as the default button, and returns false for any answer but Yes. The
    /// shape loses its parent control before it leaves the active sheet's drawing container; then
    /// it stops being the active object and the grid repaints.
    /// </summary>
    private bool DeleteSelectedShape(BuiltInCommands id, object parameter)
    {
      System.Resources.ResourceManager resourceManager = GetResourceManager();
      if (MessageBox.Show(resourceManager.GetString("DeleteShapePrompt"), this.Spread.MessageBoxCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
        return false;
      FarPoint.Win.Spread.DrawingSpace.PSShape worklessObject = this.Spread.ActiveWindowlessObject as FarPoint.Win.Spread.DrawingSpace.PSShape;
      worklessObject.Parent = (Control) null;
      this.ActiveSheetView.DrawingContainer.ContainedObjects.Remove((object) worklessObject);
      this.Spread.ActiveWindowlessObject = (FarPoint.Win.ElementWindowless) null;
      this.Spread.Invalidate();
      return true;
    }

    private void OnBeforeRightClick(object sender, BeforeRightClickEventArgs e)
    {
      Worksheet activeWorksheet = this.ActiveWorksheet;
      // A menu already set by another handler is kept, and nothing happens without an active
      // worksheet.
      if (activeWorksheet == null || e.ContextMenuStrip != null)
        return;
      ContextMenuType contextMenuType = e.ContextMenuType;
      if (this.ShouldShowContextMenu(this.Spread, contextMenuType, (System.Windows.Forms.MouseEventArgs) e))
      {
        e.ContextMenuStrip = (System.Windows.Forms.ContextMenuStrip) this.spreadContextMenu;
        e.ContextMenuType = contextMenuType;
      }
      // Only a chart menu that is still the general spread menu is replaced by the chart menu.
      if (e.ContextMenuType != ContextMenuType.Chart || e.ContextMenuStrip != this.spreadContextMenu)
        return;
      // The chart menu is built once, with no chart, and is then reattached to whichever chart was
      // right-clicked.
      if (this.contextMenu == null)
        this.contextMenu = (FarPoint.Win.Spread.Controls.ContextMenuStripEx) new FarPoint.Win.Spread.Chart.SpreadChartContextMenuStrip((FarPoint.Win.Spread.Chart.SpreadChart) null, this.spreadControl.ActiveSkin.ContextMenuRenderer);
      // The sender is either the SpreadChart itself or a graphic frame whose chart object carries
      // one as its AssociatedObject. When neither applies, the general menu stays.
      FarPoint.Win.Spread.Chart.SpreadChart associatedObject = sender as FarPoint.Win.Spread.Chart.SpreadChart;
      if (associatedObject == null && sender is GrapeCity.Spreadsheet.Drawing.GraphicFrame shape && shape.GraphicObject is ChartObject graphicObject)
        associatedObject = graphicObject.AssociatedObject as FarPoint.Win.Spread.Chart.SpreadChart;
      if (associatedObject == null)
        return;
      ((FarPoint.Win.Spread.Chart.SpreadChartContextMenuStrip) this.contextMenu).Attach(associatedObject);
      e.ContextMenuStrip = (System.Windows.Forms.ContextMenuStrip) this.contextMenu;
    }

    /// <summary>
    /// Shape and picture menus show only when the point hits a drawing object. Chart and view menus
    /// run the hit test but show whatever it returns. Column header menus never show, and every
    /// other type shows.
    /// </summary>
    internal bool ShouldShowContextMenu(
      RalraNo sheetView,
      ContextMenuType contextMenuType,
      MouseEventArgs mouseEventArgs)
    {
      switch (contextMenuType)
      {
        case ContextMenuType.ShapeShape:
        case ContextMenuType.ShapePicture:
          if (!this.HitTestDrawingObject(sheetView, mouseEventArgs.X, mouseEventArgs.Y))
            return false;
          break;
        case ContextMenuType.ChartTab:
        case ContextMenuType.ChartShape:
        case ContextMenuType.View:
          this.HitTestDrawingObject(sheetView, mouseEventArgs.X, mouseEventArgs.Y);
          break;
        case ContextMenuType.ColumnHeader:
          return false;
      }
      return true;
    }
  }
}
