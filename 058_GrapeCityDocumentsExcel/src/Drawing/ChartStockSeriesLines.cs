/*
 * Defines the line formats that belong to data labels. A shared base keeps the loaded EntryList
 * model and maps its Settings to and from the node's shape format. The two subclasses differ only
 * in the parent format they chain to: GridLines builds a format with no parent, and DataLabelLines
 * chains to the chart-wide data-label format. Deleting either one only turns off ShowLeaderLines
 * on the owning label.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    /// <summary>
    /// Represents the format of chart lines
    /// </summary>
    internal abstract class LinesFormatBase : ChartNodeBase, IChartLines, IConverter<EntryList>
    {

        protected DataLabelBase owner;
        private EntryList model;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="data"></param>
        public LinesFormatBase(DataLabelBase data)             
        {
            this.owner = data;

        }
        
        public IChartFormat Format => this.Extension;
        /// <summary>
        /// The default line is the Dark1 theme colour lightened by Brightness 0.65, at 9525 EMU;
        /// with 12700 EMU per point, 9525 / 12700 gives 0.75 pt.
        /// </summary>
        protected override ShapeFormat CreateDefaultFormat()
        {
            var f = base.CreateDefaultFormat();
            f.Line.Color.ObjectThemeColor = ThemeColor.Dark1;
            ((SolidColorFormat)f.Line.Color).Brightness = 0.65;
            f.Line.Weight = FormulaUtil.EmuToPoints(9525L); // 0.75 pt
            return f;
        }

        /// <summary>
        /// Hides the lines
        /// </summary>
        public override void Delete()
        {
            this.owner.ShowLeaderLines = false;
        }

        
        public void Apply(EntryList a, WorkbookContext3 context)
        {            
            this.model = a;
            this.ApplyFormat(a.Settings, context);
        }

        
        /// <summary>
        /// With b true, the stored model is returned and filled in place; with b false, a clone is
        /// filled so the stored model stays unchanged. Settings is recomputed from the current
        /// format in both cases.
        /// </summary>
        public EntryList Create(WorkbookContext3 context, bool b = true)
        {
            EntryList e = null;
            if (this.model != null) {
                e = b ? this.model : this.model.Clone();
            }
            else {
                e = new EntryList();
            }
            e.Settings = this.ExtractFormat(context, b);
            return e;
        }
    }

    /// <summary>
    /// Represents the grid lines of the series data labels
    /// </summary>
    internal class GridLines : LinesFormatBase
    {

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="data"></param>
        public GridLines(SeriesDataLabels data) : base(data)
        {
        }


        protected override ShapeFormat CreateFormat()
        {
            return new ShapeFormat(this.owner.ChartTypeInfo, null, null, null, null);
        }
        
    }


    internal class DataLabelLines : LinesFormatBase
    {

        public DataLabelLines(DataLabel data) : base(data)
        {
        }
        /// <summary>
        /// The parent is the chart-wide data labels' Format3 format, so a single label's leader
        /// lines take any unset properties from there. The cast gives null if that format is not a
        /// ShapeFormat.
        /// </summary>
        protected override ShapeFormat CreateFormat()
        {
            return new ShapeFormat(
              this.owner.ChartTypeInfo,
              this.owner.Chart.DataLabels.Format3.Format as ShapeFormat,
              null, null, null);
        }

    }
}
