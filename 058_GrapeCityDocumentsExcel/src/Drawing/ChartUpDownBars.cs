/*
 * Formatting node for the up bars or down bars of a chart group. The kind chooses a light or dark
 * default fill with a shared outline. Apply and Create move that format between this node and a
 * TransformHolder model, and Delete clears the group's HasUpDownBars flag whatever the kind.
 */
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel.Drawing
{
  internal class ChartUpDownBars : ChartNodeBase, IConverter<GrapeCity.Documents.Excel.Drawing.OOModels.TransformHolder>
  {
    private readonly ChartGroup group;
    private readonly ChartBarKind kind;
    private GrapeCity.Documents.Excel.Drawing.OOModels.TransformHolder model;

        public ChartUpDownBars(ChartGroup series, ChartBarKind type)
        {
            this.group = series;
            this.kind = type;
        }

        public IChartFormat Extension => base.Extension;

        public ChartGroup Series => this.group;

        protected override ShapeFormat CreateDefaultFormat()
        {
            // Any kind other than UpBars gets the down-bar format.
            if (this.kind == ChartBarKind.UpBars)
                return this.CreateUpBarsFormat();
            return this.CreateDownBarsFormat();
        }

        /// <summary>
        /// Up bars are filled Light1 and down bars Dark1. Both outlines are Dark1 at brightness
        /// 0.35 and 9525 EMU wide, which is 0.75 pt.
        /// </summary>
        private ShapeFormat CreateUpBarsFormat()
        {
            var format = base.CreateDefaultFormat();
            format.Fill.Color.ObjectThemeColor = ThemeColor.Light1;
            format.Line.Color.ObjectThemeColor = ThemeColor.Dark1;
            ((SolidColorFormat)format.Line.Color).Brightness = 0.35;
            format.Line.Weight = FormulaUtil.EmuToPoints(9525L);
            return format;
        }

        private ShapeFormat CreateDownBarsFormat()
        {
            var format = base.CreateDefaultFormat();
            format.Fill.Color.ObjectThemeColor = ThemeColor.Dark1;
            format.Line.Color.ObjectThemeColor = ThemeColor.Dark1;
            ((SolidColorFormat)format.Line.Color).Brightness = 0.35;
            format.Line.Weight = FormulaUtil.EmuToPoints(9525L);
            return format;
        }

        public override void Delete()
        {
            this.group.HasUpDownBars = false;
        }

        /// <summary>
        /// A null model releases the format. Otherwise the model is kept so that Create can reuse
        /// it.
        /// </summary>
        public void Apply(TransformHolder model, WorkbookContext3 seriesContext)
        {
            this.model = model;
            if (model == null)
            {
                this.ReleaseFormat();
            }
            else
            {
                this.ApplyFormat(model.Transform, seriesContext);
            }
        }

        /// <summary>
        /// Returns the stored model itself when copyValueContent is true and a clone when it is
        /// false. The format is always extracted with true.
        /// </summary>
        public TransformHolder Create(WorkbookContext3 seriesContext, bool copyValueContent = true)
        {
            TransformHolder result = null;
            if (this.model != null)
                result = copyValueContent ? this.model : this.model.Clone();
            else
                result = new TransformHolder();
            result.Transform = this.ExtractFormat(seriesContext, true);
            return result;
        }

        /// <summary>
        /// Formats are created against the group's parent chart.
        /// </summary>
        protected override ShapeFormat CreateFormat()
        {
            return new ShapeFormat(this.group.ParentChart, null, null, null, null);
        }
    }
}
