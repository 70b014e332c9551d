/*
 * Builds the ChartLayouts ribbon group and keeps its Add Chart Element submenus in step with the
 * current Chart. AddChartLayoutsGroup creates one owner-drawn button for each name in parallel
 * name and parameter tables, then adds a QuickLayout gallery. Each time a submenu drops down,
 * OnAddChartElementDropDown looks that menu up again by its string names and calls an Update
 * method, which reads the chart and sets check marks or swaps icons. Several of these steps go
 * through GetEffectiveChartType, which resolves an Unspecified chart type from the selection or
 * the first series. The menus and the refresh code find each other only through the string names
 * given here, so both sides must change together.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Spreadsheet.Drawing;
using Charts = GrapeCity.Spreadsheet.Charts;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
  using Font = System.Drawing.Font; // not GrapeCity.Spreadsheet.Font
  public partial class RibbonBar : Control, C1.Win.Ribbon.IC1RibbonHolder
  {
    private void AddChartLayoutsGroup(RibbonTab tab, RibbonResourceManager resources)
    {
      // The names "ChartLayouts" and "AddChartElement" are the keys OnAddChartElementDropDown
      // passes to GetRibbonItem, so renaming either one makes every refresh return early.
      RibbonGroup group5 = new RibbonGroup("ChartLayouts");
      RibbonMenu menu5 = new RibbonMenu("AddChartElement");
      // This handler is hooked to the top-level native drop-down. Each submenu also gets its own
      // DropDown handler inside the loop below.
      menu5.NativeMenu.DropDown += new EventHandler(HandleAddChartElementClick);
      menu5.LargeIcon = true;

      RibbonItemCollection items = menu5.Items;
      // The eleven submenu names, in the order they appear. The index of each name picks its row
      // in menus6 and menuitemsProps.
      string[] menus5 = new[] { "Axes", "AxisTitles", "ChartTitle", "DataLabels", "DataTable"
        , "ErrorBars", "Gridlines", "Legend", "Lines", "Trendline", "UpDownBars" };
      // Row i holds the button names for submenu menus5[i], and menuitemsProps[i][n] becomes the
      // CommandParameter of button names[n]. For example, row 2 (ChartTitle) pairs None,
      // AboveChart and CenteredOverlay with null, false and true. In the Gridlines row, the eight
      // primary and secondary names get tuples and DepthMajor/DepthMinor get plain true/false.
      // Each parameter row needs at least as many entries as its name row, because props[n] is
      // indexed without a bounds check.
      string[][] menus6 = new[] {
            new[] { "PrimaryHorizontal", "PrimaryVertical", "SecondaryHorizontal", "SecondaryVertical", "Depth" },
            new[] { "PrimaryHorizontal", "PrimaryVertical", "SecondaryHorizontal", "SecondaryVertical", "Depth" },
            new[] { "None", "AboveChart", "CenteredOverlay" },
            new[] { "None", "Center", "Left", "Right", "Top", "Bottom", "Above", "Below", "InsideEnd", "InsideBase", "OutsideEnd"
                , "Show", "BestFit", "DataCallout" },
            new[] { "None", "WithLegendKeys", "NoLegendKeys" },
            new[] { "None", "StandardError", "Percentage", "StandardDeviation" },
            new[] { "PrimaryMajorHorizontal", "PrimaryMajorVertical", "PrimaryMinorHorizontal", "PrimaryMinorVertical",
                "SecondaryMajorHorizontal", "SecondaryMajorVertical", "SecondaryMinorHorizontal", "SecondaryMinorVertical",
                "DepthMajor", "DepthMinor" },
            new[] { "None", "Right", "Top", "Left", "Bottom" },
            new[] { "None", "DropLines", "SeriesLines", "HighLowLines", "DropHighLowLines" },
            new[] { "None", "Linear", "Exponential", "LinearForecast", "MovingAverage" },
            new[] { "None", "UpDownBars" }
      };
      // items' parameter for its property of CommandParameter
      object[][] menuitemsProps = new[] {
        new object[] {0, 1, 2, 3, 4},
        new object[] {(Charts.AxisType.Category, Charts.AxisGroup.Primary), (Charts.AxisType.Value, Charts.AxisGroup.Primary)
            , (Charts.AxisType.Category, Charts.AxisGroup.Secondary), (Charts.AxisType.Value, Charts.AxisGroup.Secondary), (Charts.AxisType.Series, Charts.AxisGroup.Primary) },
        new object[] {null, false, true },
        new object[] { null, (Charts.DataLabelPosition.Center, AutoShapeType.Unspecified), (Charts.DataLabelPosition.Left, AutoShapeType.Unspecified), (Charts.DataLabelPosition.Right, AutoShapeType.Unspecified), (Charts.DataLabelPosition.Top, AutoShapeType.Unspecified), (Charts.DataLabelPosition.Bottom, AutoShapeType.Unspecified), (Charts.DataLabelPosition.Top, AutoShapeType.Unspecified), (Charts.DataLabelPosition.Bottom, AutoShapeType.Unspecified), (Charts.DataLabelPosition.InsideEnd, AutoShapeType.Unspecified), (Charts.DataLabelPosition.InsideBase, AutoShapeType.Unspecified), (Charts.DataLabelPosition.OutsideEnd, AutoShapeType.Unspecified), (Charts.DataLabelPosition.Unspecified, AutoShapeType.Unspecified), (Charts.DataLabelPosition.BestFit, AutoShapeType.Unspecified), (Charts.DataLabelPosition.Unspecified, AutoShapeType.WedgeRectCallout) },
        new object[] { 0, 1, 2 },
        new object[] {
            (0, Charts.ErrorBarType.None),
            (5, Charts.ErrorBarType.Percentage),
            (1, Charts.ErrorBarType.StandardDeviation),
            (0, Charts.ErrorBarType.StandardError),
        },
        // primary major horizontal/vertical, primary minor horizontal/vertical
        // secondary major horizontal/vertical, secondary minor horizontal/vertical
        new object[] {
          (hasPrimaryMajor: true, hasPrimaryMinor: true, hasMajor: true),
          (hasPrimaryMajor: true, hasPrimaryMinor: true, hasMajor: false),
          (hasPrimaryMajor: true, hasPrimaryMinor: false, hasMajor: true),
          (hasPrimaryMajor: true, hasPrimaryMinor: false, hasMajor: false),
          (hasPrimaryMajor: false, hasPrimaryMinor: true, hasMajor: true),
          (hasPrimaryMajor: false, hasPrimaryMinor: true, hasMajor: false),
          (hasPrimaryMajor: false, hasPrimaryMinor: false, hasMajor: true),
          (hasPrimaryMajor: false, hasPrimaryMinor: false, hasMajor: false),
          true, false,
        },
        new object[] { Charts.Position.None, Charts.Position.Right, Charts.Position.Top, Charts.Position.Left, Charts.Position.Bottom },
        new object[] {
          (hasDropLines: false, hasSeriesLines: false, hasHighLowLines: false),
          (hasDropLines: false, hasSeriesLines: true, hasHighLowLines: false),
          (hasDropLines: true, hasSeriesLines: false, hasHighLowLines: false),
          (hasDropLines: false, hasSeriesLines: false, hasHighLowLines: true),
          (hasDropLines: false, hasSeriesLines: true, hasHighLowLines: true),
        },
        new object[] { 0, 1, 2, 3, 4 },
        new object[] { 0, 1 }
      };

      // menus5 and menus6 both hold 11 rows, so the index1 < menus6.Length guard passes for every
      // submenu as the tables stand now.
      for (int index1 = 0; index1 < menus5.Length; index1++)
      {
        var menuname5 = menus5[index1];
        // The submenu is named with its entry from menus5. OnAddChartElementDropDown switches on
        // this name, and the Update methods find the submenu through group.Items[name], so the
        // strings must match exactly.
        RibbonMenu menu6 = new RibbonMenu(menuname5);
        if (index1 < menus6.Length)
        {
          // Hooking DropDown on each submenu makes the check states and icons refresh every time
          // it opens, not just once when it is built.
          menu6.DropDown += new EventHandler(OnAddChartElementDropDown);
          var names = menus6[index1];
          var props = menuitemsProps[index1];
          for (int n = 0; n < names.Length; n++)
          {
            // The button name is also its lookup key: the Update methods fetch buttons with
            // menu.Items["..."] using these same strings.
            RibbonButton button35 = new RibbonButton(names[n]);
            button35.OwnerDraw = true;
            // Custom drawing needs both handlers. MeasureGalleryItem fixes the row height and
            // DrawChartElementMenuItem paints the icon and text.
            button35.NativeButton.MeasureItem += new EventHandler<C1.Win.Ribbon.MeasureItemEventArgs>(MeasureGalleryItem);
            button35.NativeButton.DrawItem += new EventHandler<C1.Win.Ribbon.DrawItemEventArgs>(DrawChartElementMenuItem);
            if (props != null)
            {
              // The DataLabels row has 14 parameters for its 14 names. "Above"/"Below" reuse the
              // Top/Bottom positions, and "Show" and "DataCallout" both use Unspecified, told apart
              // only by WedgeRectCallout versus Unspecified.
              button35.CommandParameter = props[n];
            }
            // Buttons can be checked inside the list, which lets the Update methods show the
            // current state through IsChecked.
            button35.SelectableInListItem = true;
            // With CommandName cleared, the click goes to OnChartMenuItemClick, and each button
            // carries its own CommandParameter from menuitemsProps.
            button35.CommandName = null;
            button35.NativeButton.Click += new EventHandler(OnChartMenuItemClick);

            menu6.Items.Add(button35);
          }
          // The submenu is added only after all its buttons exist.
          items.Add(menu6);
        }
      }
      group5.Add(menu5);
      // The QuickLayout gallery starts collapsed, shows three 56x56 items and has no grip. Its
      // contents are handled by OnChartTypeGalleryPopup when it drops down.
      RibbonGallery gallery4 = new RibbonGallery("QuickLayout");
      gallery4.DropDown += new EventHandler(OnChartTypeGalleryPopup);
      gallery4.Expanded = false;
      gallery4.VisibleItems = 3;
      gallery4.GripHandleVisible = false;
      gallery4.LargeIcon = true;
      gallery4.ItemSize = new Size(56, 56);
      group5.Add(gallery4);

      tab.Groups.Add(group5);
    }

    /// <summary>
    /// Every owner-drawn chart-element row gets the same height, IconSize, so icon and row line up.
    /// </summary>
    private void MeasureGalleryItem(object sender, C1.Win.Ribbon.MeasureItemEventArgs e)
    {
      e.ItemHeight = IconSize;
    }

    private void DrawChartElementMenuItem(object sender, C1.Win.Ribbon.DrawItemEventArgs e)
    {
      // A new Font is built from the event font's family, size and style so DrawItemContent gets
      // its own instance. It is disposed right after drawing.
      System.Drawing.Font font = new System.Drawing.Font(e.Font.FontFamily, e.Font.SizeInPoints, e.Font.Style);
      DrawItemContent(e, IconSize, 6, true, false, font, 3);
      font.Dispose();
    }

    private void OnAddChartElementDropDown(object sender, EventArgs e)
    {
      // sender is the submenu that is opening. Its Name, set from menus5 when built, chooses which
      // Update method runs.
      RibbonMenu menu = sender as RibbonMenu;
      // This re-finds the Add Chart Element item on the ChartDesignEnhanced tab. If that item
      // can't be found, nothing is refreshed.
      RibbonMenuItem group = GetRibbonItem<RibbonMenuItem>(RibbonTabType.ChartDesignEnhanced, "ChartLayouts", "AddChartElement");
      if (group == null)
        return;
      var chart = Chart;
      // Here the resolved chart type is used only for the Gridlines case, which needs to tell
      // radar charts apart from the rest.
      var chartType = chart.ChartType;
      if (chartType == Charts.ChartType.Unspecified)
        chartType = GetEffectiveChartType();
      switch (menu.Name)
      {
        case "Axes":
          UpdateAxesMenu(group, chart);
          break;
        case "AxisTitles":
          UpdateAxisTitlesMenu(group, chart);
          break;
        case "ChartTitle":
          UpdateChartTitleMenu(group, chart);
          break;
        case "DataLabels":
          UpdateDataLabelsMenu(group, chart);
          break;
        case "DataTable":
          UpdateDataTableMenu(group, chart);
          break;
        case "ErrorBars":
          UpdateErrorBarsMenu(group, chart);
          break;
        case "Gridlines":
          // The three radar types (Radar, RadarFilled, RadarMarkers) call UpdateGridlineMenu with
          // true. Every other type calls it with false.
          if (chartType != Charts.ChartType.Radar && chartType != Charts.ChartType.RadarFilled && chartType != Charts.ChartType.RadarMarkers)
            UpdateGridlineMenu(group, chart, false);
          else
            UpdateGridlineMenu(group, chart, true);
          break;
        // Submenus with no case here (Lines, Trendline, UpDownBars) open with whatever state their
        // buttons already have.
        case "Legend":
          UpdateLegendMenu(group, chart);
          break;
      }
    }

    private void UpdateAxesMenu(RibbonMenuItem group, Charts.IChart chart)
    {
      // If the chart isn't itself a ChartObject, its Shapes property is cast to one. The cast
      // throws if Shapes is of another type.
      Charts.ChartObject charObj = chart as Charts.ChartObject;
      if (charObj == null) charObj = (Charts.ChartObject)chart.Shapes;
      RibbonMenu menu = (RibbonMenu)group.Items["Axes"].Tag;
      RibbonButton buttonPH = (RibbonButton)menu.Items["PrimaryHorizontal"];
      RibbonButton buttonPV = (RibbonButton)menu.Items["PrimaryVertical"];
      RibbonButton buttonSH = (RibbonButton)menu.Items["SecondaryHorizontal"];
      RibbonButton buttonSV = (RibbonButton)menu.Items["SecondaryVertical"];
      // When SupportsAxisTitles returns true, the axis types are swapped: the vertical buttons
      // read Category axes and the horizontal buttons read Value axes. For example,
      // PrimaryVertical then shows whether the primary Category axis is visible.
      bool reverse = ChartAxisHelper.SupportsAxisTitles(charObj);
      Charts.IAxis axisPV = chart.Axes[reverse ? Charts.AxisType.Category : Charts.AxisType.Value, Charts.AxisGroup.Primary];
      Charts.IAxis axisPH = chart.Axes[reverse ? Charts.AxisType.Value : Charts.AxisType.Category, Charts.AxisGroup.Primary];
      Charts.IAxis axisSV = chart.Axes[reverse ? Charts.AxisType.Category : Charts.AxisType.Value, Charts.AxisGroup.Secondary];
      Charts.IAxis axisSH = chart.Axes[reverse ? Charts.AxisType.Value : Charts.AxisType.Category, Charts.AxisGroup.Secondary];
      // Only visible buttons are updated, so a hidden button keeps its last IsChecked. The Depth
      // button is never set here.
      if (buttonPH.Visible)
        buttonPH.IsChecked = axisPH.Visible;
      if (buttonPV.Visible)
        buttonPV.IsChecked = axisPV.Visible;
      if (buttonSH.Visible)
        buttonSH.IsChecked = axisSH.Visible;
      if (buttonSV.Visible)
        buttonSV.IsChecked = axisSV.Visible;
    }

    private void UpdateAxisTitlesMenu(RibbonMenuItem group, Charts.IChart chart)
    {
      Charts.ChartObject charObj = chart as Charts.ChartObject;
      if (charObj == null) charObj = (Charts.ChartObject)chart.Shapes;
      RibbonMenu menu = (RibbonMenu)group.Items["AxisTitles"].Tag;
      RibbonButton buttonPH = (RibbonButton)menu.Items["PrimaryHorizontal"];
      RibbonButton buttonPV = (RibbonButton)menu.Items["PrimaryVertical"];
      RibbonButton buttonSH = (RibbonButton)menu.Items["SecondaryHorizontal"];
      RibbonButton buttonSV = (RibbonButton)menu.Items["SecondaryVertical"];
      RibbonButton buttonD = (RibbonButton)menu.Items["Depth"];
      // Titles are read only when there is a ChartObject with at least one axis. Otherwise all
      // five buttons keep their earlier check states.
      if (charObj != null && charObj.Chart.Axes.Count > 0)
      {
        // The two flags passed to HasAxisTitle set the buttons apart: (true, false) for the
        // vertical buttons, (false, false) for the horizontal ones, and (true, true) with the
        // primary group for Depth.
        if (buttonPV.Visible)
          buttonPV.IsChecked = ChartAxisHelper.HasAxisTitle(charObj, Charts.AxisGroup.Primary, true, false);
        if (buttonSV.Visible)
          buttonSV.IsChecked = ChartAxisHelper.HasAxisTitle(charObj, Charts.AxisGroup.Secondary, true, false);
        if (buttonPH.Visible)
          buttonPH.IsChecked = ChartAxisHelper.HasAxisTitle(charObj, Charts.AxisGroup.Primary, false, false);
        if (buttonSH.Visible)
          buttonSH.IsChecked = ChartAxisHelper.HasAxisTitle(charObj, Charts.AxisGroup.Secondary, false, false);
        if (buttonD.Visible)
          buttonD.IsChecked = ChartAxisHelper.HasAxisTitle(charObj, Charts.AxisGroup.Primary, true, true);
      }
    }

    private void UpdateChartTitleMenu(RibbonMenuItem group, Charts.IChart chart)
    {
      RibbonMenu menu = (RibbonMenu)group.Items["ChartTitle"].Tag;
      RibbonButton button = (RibbonButton)menu.Items["None"];
      RibbonButton button1 = (RibbonButton)menu.Items["AboveChart"];
      RibbonButton button2 = (RibbonButton)menu.Items["CenteredOverlay"];
      // Exactly one of the three buttons ends up checked. With no title, None is checked. With a
      // title, IncludeInLayout true checks AboveChart and false checks CenteredOverlay.
      if (chart.ChartTitle == null)
      {
        button.IsChecked = true;
        button1.IsChecked = false;
        button2.IsChecked = false;
      }
      else
      {
        button.IsChecked = false;
        var flag4 = !chart.ChartTitle.IncludeInLayout;
        button1.IsChecked = !flag4;
        button2.IsChecked = flag4;
      }
    }

    /// <summary>
    /// Loads a single IconSize-square icon from the named resource and swaps it into the button.
    /// </summary>
    private void SetButtonIcon(RibbonButton button, string resource)
    {
      IconSet sources = new IconSet(null);
      try
      {
        // If the resource can't be loaded, the exception is swallowed before Clear runs, so the
        // button keeps its current icons.
        sources.AddFromResources(resource, new Size[] { new Size(IconSize, IconSize) }, false);
        button.IconSet.Clear();
        button.IconSet.AddAll(sources);
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// Only icons change here; check states are left to UpdateDataLabelMenu at the end. Each branch
    /// swaps only some buttons. A button a branch doesn't touch keeps the icon from whichever call
    /// last set it. For example, Left and Right keep their line-chart icons after the chart changes
    /// to a column chart.
    /// </summary>
    private void UpdateDataLabelsMenu(RibbonMenuItem group, Charts.IChart chart)
    {
      RibbonMenu menu = (RibbonMenu)group.Items["DataLabels"].Tag;
      RibbonMenu menu1 = (RibbonMenu)group.Items["AxisTitles"].Tag;
      RibbonButton buttonA = (RibbonButton)menu.Items["Above"];
      RibbonButton buttonB = (RibbonButton)menu.Items["Below"];
      RibbonButton buttonBF = (RibbonButton)menu.Items["BestFit"];
      RibbonButton buttonC = (RibbonButton)menu.Items["Center"];
      RibbonButton buttonD = (RibbonButton)menu.Items["Show"];
      RibbonButton buttonIB = (RibbonButton)menu.Items["InsideBase"];
      RibbonButton buttonIE = (RibbonButton)menu.Items["InsideEnd"];
      RibbonButton buttonL = (RibbonButton)menu.Items["Left"];
      RibbonButton buttonN = (RibbonButton)menu.Items["None"];
      RibbonButton buttonOE = (RibbonButton)menu.Items["OutsideEnd"];
      RibbonButton buttonR = (RibbonButton)menu.Items["Right"];
      RibbonButton buttonT = (RibbonButton)menu.Items["Top"];
      RibbonButton buttonB2 = (RibbonButton)menu.Items["Bottom"];
      RibbonButton buttonD2 = (RibbonButton)menu1.Items["Depth"];
      RibbonButton buttonDC = (RibbonButton)menu.Items["DataCallout"];
      // The icon variant is chosen from the effective chart type, so a chart whose ChartType is
      // Unspecified is judged by its selected element or its first series.
      var chartType = GetEffectiveChartType();
      switch (chartType)
      {
        case Charts.ChartType.Line3D:
        case Charts.ChartType.Line:
        case Charts.ChartType.LineMarkers:
        case Charts.ChartType.LineMarkersStacked:
        case Charts.ChartType.LineMarkersStacked100:
        case Charts.ChartType.LineStacked:
        case Charts.ChartType.LineStacked100:
        case Charts.ChartType.XYScatter:
        case Charts.ChartType.XYScatterLines:
        case Charts.ChartType.XYScatterLinesNoMarkers:
        case Charts.ChartType.XYScatterSmooth:
        case Charts.ChartType.XYScatterSmoothNoMarkers:
          SetButtonIcon(buttonN, $"{ChartDesignImagePath}.ChartLayouts.AddChartElement.DataLabels" + ".NoneLine.ico");
          SetButtonIcon(buttonL, $"{ChartDesignImagePath}.ChartLayouts.AddChartElement.DataLabels" + ".Left.ico");
          SetButtonIcon(buttonR, $"{ChartDesignImagePath}.ChartLayouts.AddChartElement.DataLabels" + ".Right.ico");
          SetButtonIcon(buttonC, $"{ChartDesignImagePath}.ChartLayouts.AddChartElement.DataLabels" + ".CenterLine.ico");
          SetButtonIcon(buttonDC, $"{ChartDesignImagePath}.ChartLayouts.AddChartElement.DataLabels" + ".DataCalloutLine.ico");
          break;
        case Charts.ChartType.Pie3D:
        case Charts.ChartType.Pie3DExploded:
        case Charts.ChartType.BarOfPie:
        case Charts.ChartType.Pie:
        case Charts.ChartType.PieExploded:
        case Charts.ChartType.PieOfPie:
          SetButtonIcon(buttonC, $"{ChartDesignImagePath}.ChartLayouts.AddChartElement.DataLabels" + ".CenterPie.ico");
          SetButtonIcon(buttonIE, $"{ChartDesignImagePath}.ChartLayouts.AddChartElement.DataLabels" + ".InsideEndPie.ico");
          SetButtonIcon(buttonOE, $"{ChartDesignImagePath}.ChartLayouts.AddChartElement.DataLabels" + ".OutsideEndPie.ico");
          SetButtonIcon(buttonN, $"{ChartDesignImagePath}.ChartLayouts.AddChartElement.DataLabels" + ".NonePie.ico");
          SetButtonIcon(buttonDC, $"{ChartDesignImagePath}.ChartLayouts.AddChartElement.DataLabels" + ".DataCalloutPie.ico");
          break;
        // Doughnut charts swap only the None and DataCallout icons, and reuse the pie artwork.
        case Charts.ChartType.Doughnut:
        case Charts.ChartType.DoughnutExploded:
          SetButtonIcon(buttonN, $"{ChartDesignImagePath}.ChartLayouts.AddChartElement.DataLabels" + ".NonePie.ico");
          SetButtonIcon(buttonDC, $"{ChartDesignImagePath}.ChartLayouts.AddChartElement.DataLabels" + ".DataCalloutPie.ico");
          break;
        case Charts.ChartType.BoxWhisker:
          SetButtonIcon(buttonN, $"{ChartDesignImagePath}.ChartLayouts.AddChartElement.DataLabels" + ".NoneBoxWhisker.ico");
          SetButtonIcon(buttonL, $"{ChartDesignImagePath}.ChartLayouts.AddChartElement.DataLabels" + ".LeftBoxWhisker.ico");
          SetButtonIcon(buttonR, $"{ChartDesignImagePath}.ChartLayouts.AddChartElement.DataLabels" + ".RightBoxWhisker.ico");
          break;
        case Charts.ChartType.Sunburst:
          SetButtonIcon(buttonN, $"{ChartDesignImagePath}.ChartLayouts.AddChartElement.DataLabels" + ".NoneSunburst.ico");
          SetButtonIcon(buttonC, $"{ChartDesignImagePath}.ChartLayouts.AddChartElement.DataLabels" + ".CenterSunburst.ico");
          break;
        default:
          SetButtonIcon(buttonN, $"{ChartDesignImagePath}.ChartLayouts.AddChartElement.DataLabels" + ".None.ico");
          SetButtonIcon(buttonC, $"{ChartDesignImagePath}.ChartLayouts.AddChartElement.DataLabels" + ".Center.ico");
          SetButtonIcon(buttonIE, $"{ChartDesignImagePath}.ChartLayouts.AddChartElement.DataLabels" + ".InsideEnd.ico");
          SetButtonIcon(buttonOE, $"{ChartDesignImagePath}.ChartLayouts.AddChartElement.DataLabels" + ".OutsideEnd.ico");
          SetButtonIcon(buttonDC, $"{ChartDesignImagePath}.ChartLayouts.AddChartElement.DataLabels" + ".DataCallout.ico");
          break;
      }
      // After the icons are set, the menu is handed to UpdateDataLabelMenu.
      UpdateDataLabelMenu(menu);
    }

    private void UpdateDataTableMenu(RibbonMenuItem group, Charts.IChart chart)
    {
      RibbonMenu menu = (RibbonMenu)group.Items["DataTable"].Tag;
      RibbonButton button = (RibbonButton)menu.Items["None"];
      RibbonButton button1 = (RibbonButton)menu.Items["WithLegendKeys"];
      RibbonButton button2 = (RibbonButton)menu.Items["NoLegendKeys"];
      // Exactly one button is checked. With no data table, None is checked. Otherwise
      // ShowLegendKey picks WithLegendKeys when true and NoLegendKeys when false.
      if (chart.DataTable == null)
      {
        button.IsChecked = true;
        button1.IsChecked = button2.IsChecked = false;
      }
      else
      {
        button.IsChecked = false;
        bool flag3 = chart.DataTable.ShowLegendKey;
        button1.IsChecked = flag3;
        button2.IsChecked = !flag3;
      }
    }

    /// <summary>
    /// Only the four icons are changed, to bar, scatter or default artwork. The method sets no
    /// check marks.
    /// </summary>
    private void UpdateErrorBarsMenu(RibbonMenuItem group, Charts.IChart chart)
    {
      RibbonMenu menu = (RibbonMenu)group.Items["ErrorBars"].Tag;
      RibbonButton button = (RibbonButton)menu.Items["None"];
      RibbonButton button1 = (RibbonButton)menu.Items["StandardError"];
      RibbonButton button2 = (RibbonButton)menu.Items["Percentage"];
      RibbonButton button3 = (RibbonButton)menu.Items["StandardDeviation"];
      var type = this.GetEffectiveChartType();
      // Only the three horizontal bar types take the Bar icons. Other bar-like types fall through
      // to the default set.
      if (type == Charts.ChartType.BarClustered || type == Charts.ChartType.BarStacked || type == Charts.ChartType.BarStacked100)
      {
        SetButtonIcon(button, $"{ChartDesignImagePath}.ChartLayouts.AddChartElement.ErrorBars" + ".NoneBar.ico");
        SetButtonIcon(button2, $"{ChartDesignImagePath}.ChartLayouts.AddChartElement.ErrorBars" + ".PercentageBar.ico");
        SetButtonIcon(button3, $"{ChartDesignImagePath}.ChartLayouts.AddChartElement.ErrorBars" + ".StandardDeviationBar.ico");
        SetButtonIcon(button1, $"{ChartDesignImagePath}.ChartLayouts.AddChartElement.ErrorBars" + ".StandardErrorBar.ico");
      }
      else if (type == Charts.ChartType.XYScatter || type == Charts.ChartType.XYScatterLines || type == Charts.ChartType.XYScatterLinesNoMarkers || type == Charts.ChartType.XYScatterSmooth || type == Charts.ChartType.XYScatterSmoothNoMarkers)
      {
        SetButtonIcon(button, $"{ChartDesignImagePath}.ChartLayouts.AddChartElement.ErrorBars" + ".NoneScatter.ico");
        SetButtonIcon(button2, $"{ChartDesignImagePath}.ChartLayouts.AddChartElement.ErrorBars" + ".PercentageScatter.ico");
        SetButtonIcon(button3, $"{ChartDesignImagePath}.ChartLayouts.AddChartElement.ErrorBars" + ".StandardDeviationScatter.ico");
        SetButtonIcon(button1, $"{ChartDesignImagePath}.ChartLayouts.AddChartElement.ErrorBars" + ".StandardErrorScatter.ico");
      }

      else
      {
        SetButtonIcon(button, $"{ChartDesignImagePath}.ChartLayouts.AddChartElement.ErrorBars" + ".None.ico");
        SetButtonIcon(button2, $"{ChartDesignImagePath}.ChartLayouts.AddChartElement.ErrorBars" + ".Percentage.ico");
        SetButtonIcon(button3, $"{ChartDesignImagePath}.ChartLayouts.AddChartElement.ErrorBars" + ".StandardDeviation.ico");
        SetButtonIcon(button1, $"{ChartDesignImagePath}.ChartLayouts.AddChartElement.ErrorBars" + ".StandardError.ico");
      }
    }

    /// <summary>
    /// Returns Chart.ChartType unless it is Unspecified. In that case it tries the selected
    /// element's type first and then falls back to the type of series 0 in chart group 0.
    /// </summary>
    private Charts.ChartType GetEffectiveChartType()
    {
      var chart = Chart;
      Charts.ChartObject charObj = chart as Charts.ChartObject;
      if (charObj == null) charObj = (Charts.ChartObject)chart.Shapes;
      var chartType = chart.ChartType;
      if (chartType == Charts.ChartType.Unspecified)
      {
        // With an element selected, its type wins only when it is not Unspecified. For example, a
        // selected Line series returns Line, while an Unspecified result drops to the first-series
        // fallback.
        if (charObj.SelectedElement != null)
        {
          chartType = charObj.SelectedElement.GetSelectedChartType();
          if (chartType != Charts.ChartType.Unspecified)
            return chartType;
        }
        else
          return chart.ChartGroups[0].Series[0].ChartType;
        return chart.ChartGroups[0].Series[0].ChartType;
      }
      return chartType;
    }
  }
}
