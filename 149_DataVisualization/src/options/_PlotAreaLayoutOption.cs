/*
 * Stores plot-area row heights and column widths as text and converts that text into grid sizes.
 * GetSide maps each string, in order, to one tGridValueUnit: empty text becomes Auto, a plain
 * number becomes Pixel, a number followed by a star becomes Star, and anything else becomes Auto.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;
using Newtonsoft.Json;

namespace DataVisualization.options {
    /// <summary>
    /// 绘图区布局设置
    /// </summary>
    public class _PlotAreaLayoutOption : ___Option, IPlotAreaLayoutOption {
        private List<string> ___rowHeights;
        /// <summary>
        /// 行高，长度需要等于_PlotAreaContainerOption的的row的数量
        /// </summary>
        public List<string> rowHeights {
            get { return ___rowHeights; }
            set
            {
                if (___rowHeights == null || (___rowHeights as object) != (value as object)) { ___rowHeights = value; }
            }
        }
        private List<string> ___columnWidths;
        /// <summary>
        /// 列宽，长度需要等于_PlotAreaContainerOption的column的数量
        /// </summary>
        public List<string> columnWidths {
            get { return ___columnWidths; }
            set
            {
                if (___columnWidths == null || (___columnWidths as object) != (value as object)) { ___columnWidths = value; }
            }
        }

        /// <summary>
        /// 初使化数据
        /// </summary>
        public _PlotAreaLayoutOption() {
            this.columnWidths = new List<string>();
            this.rowHeights = new List<string>();
        }

        internal static List<tGridValueUnit> GetSide(List<string> list)
        {
            // Matches digits and dots, optional whitespace, then a star, as in '2*' or '1.5 *'. A
            // lone '*' has no digits, so it falls through to Auto.
            var reg = new Regex(@"^([0-9.]+)\s*\*$");
            List<tGridValueUnit> tooltip = new List<tGridValueUnit>();
            // list must not be null. A null entry inside it is caught by IsNullOrEmpty and becomes
            // Auto.
            foreach(var item in list)
            {
                var pixel = 0.0;
                if (string.IsNullOrEmpty(item))
                {
                    tooltip.Add(new tGridValueUnit { value = 0.0, unit = GridUnitType.Auto });
                }
                else if (double.TryParse(item, out pixel))
                {
                    tooltip.Add(new tGridValueUnit { value = pixel, unit = GridUnitType.Pixel });
                }
                else if (reg.IsMatch(item))
                {
                    // Splitting on a pattern with a capture group returns the captured number
                    // between empty strings, so '2*' gives '', '2', '' and the first non-empty
                    // entry is the number. Text such as '1..2*' matches the pattern but makes
                    // double.Parse throw.
                    string number = reg.Split(item).ToList().Where(i => !string.IsNullOrEmpty(i)).FirstOrDefault();
                    tooltip.Add(new tGridValueUnit { value = double.Parse(number), unit = GridUnitType.Star });
                }
                else
                {
                    tooltip.Add(new tGridValueUnit { value = 0.0, unit = GridUnitType.Auto });
                }
            }
            return tooltip;
        }
    }
}
