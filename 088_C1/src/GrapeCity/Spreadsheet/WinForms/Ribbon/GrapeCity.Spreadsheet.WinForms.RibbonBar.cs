/*
 * Builds parts of the chart design ribbon and works out the chart type to show. It makes numbered
 * quick-layout gallery items with icons from embedded resources, and it refreshes the
 * add-chart-element menu for the current chart. GetEffectiveChartType first uses the chart's own
 * type, then a type shared by all series, then a hit test on the chart object. Pie-related types
 * from the hit test come back as Unspecified.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.Ribbon;
using GrapeCity.Common;
using GrapeCity.Spreadsheet.Charts;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
	public partial class RibbonBar
    {
        private List<RibbonGalleryItem> CreateLayoutGalleryItems(string layout, int count, string cmdPrefix = null)
        {
            var list = new List<RibbonGalleryItem>();
            for (var i = 0; i < count; i++)
            {
                // Numbering is one-based. For example, layout "Layout" with i = 0 gives the
                // resource name "Layout1" and the command "Layout1", or cmdPrefix + "1" when a
                // prefix is given.
                var resID = layout + (i + 1);
                RibbonGalleryItem item =
                    new RibbonGalleryItem((cmdPrefix ?? layout) + (i + 1));

                IconSet iconSet = new IconSet(null);
                // If the icon fails to load, the exception is swallowed, so the item is still
                // added, just without its icon.
                try
                {
                    iconSet.AddFromResources(String.Format("{0}.ChartLayouts.QuickLayout.{1}.{2}.ico", ChartDesignImagePath,
                                                layout, resID),
                                     new Size[]{new Size(48,48)}, false);
                    item.IconSet.AddAll(iconSet);
                }
                catch (Exception)
                {
                }

                // The one-based layout number matches the suffix in the item's name and is what
                // OnLayoutItemClick receives through the item.
                item.CommandParameter = i + 1;
                item.Click += OnLayoutItemClick;
                list.Add(item);
            }
            return list;
        }

        private void HandleAddChartElementClick(object sender, EventArgs e)
        {
            var gallery = this.GetRibbonItem<RibbonMenuItem>(RibbonTabType.ChartDesignEnhanced, "ChartLayouts", "AddChartElement");
            // Nothing happens if the menu is not found or there is no current chart.
            if (gallery == null)
                return;
            var chart = Chart;
            if (chart != null)
            {
                // BeginUpdate and EndUpdate wrap the command reset so the menu's items are updated
                // as one batch.
                gallery.Items.BeginUpdate();
                ResetAddChartElementCommand(chart);

                gallery.Items.EndUpdate();
            }
        }

        private static ChartType GetEffectiveChartType(IChart chart)
        {
            // Further work happens only when the chart's type is Unspecified and it has at least
            // one series. Otherwise the chart's own type is returned as is.
            if (chart.ChartType == ChartType.Unspecified && chart.Series.Count > 0)
            {
                ChartType type = chart.Series[0].ChartType;

                // A type shared by all series wins. For example, three Line series give Line,
                // while a Line and a Bar leave the type Unspecified.
                for (int i = 1, n = chart.Series.Count; i < n; i++)
                {
                    if (chart.Series[i].ChartType != type)
                    {
                        type = ChartType.Unspecified;
                        break;
                    }
                }

                if (type != ChartType.Unspecified)
                {
                    return type;
                }

                // The hit test uses the chart itself, or else its Shapes, when either is a
                // ChartObject.
                var dObj = chart as ChartObject ?? chart.Shapes as ChartObject;
                var htr = ChartHitTestResult.FromElement(dObj);
                if (htr != null)
                {
                    var htrType = htr.Type;
                    switch (htrType)
                    {
                        case ChartHitTestType.DataLabel:
                            // 数据点标签命中的是图表类型。
                            return chart.Series[0].ChartType;
                        default:
                            type = htr.GetSelectedChartType();
                            // A pie-related type from the hit test is reported as Unspecified
                            // instead of being returned.
                            if (IsSpecialChartType(type))
                            {
                                return ChartType.Unspecified;
                            }

                            return type;
                    }
                }
            }

            return chart.ChartType;
        }

        /// <summary>
        /// 判断是否为饼图相关图表类型。
        /// </summary>
        private static bool IsSpecialChartType(ChartType type)
        {
            return type == ChartType.Pie ||
                   type == ChartType.Pie3D ||
                   type == ChartType.Doughnut ||
                   type == ChartType.PieOfPie ||
                   type == ChartType.Pie3DExploded ||
                   type == ChartType.DoughnutExploded ||
                   type == ChartType.PieExploded ||
                   type == ChartType.DoughnutExploded ||
                   type == ChartType.BarOfPie;
        }
    }
}
