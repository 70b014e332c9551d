/*
 * Links an axis's shape formatting to its `EntryList` model. `Apply` remembers the loaded model
 * and applies its settings. `Create` writes the current format back, either into that remembered
 * model or into a new one, and the format object is built for the owning chart.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    internal class AxisFormat : ChartNodeBase, IConverter<EntryList>
    {
        private readonly ChartAxis axis;
        private EntryList savedModel;
        public AxisFormat(ChartAxis pParent)
        {
            this.axis = pParent;
        }
        public ChartAxis Extension => axis;
        public IChartFormat Format => base.Extension;
        public void Apply(EntryList model, WorkbookContext3 context)
        {
            // The model is kept so that a later `Create` can reuse everything in it except the
            // settings it overwrites.
            this.savedModel = model;
            this.ApplyFormat(model.Settings, context);
        }
        public EntryList Create(WorkbookContext3 context, bool styles = true)
        {
            EntryList model = null;
            if(this.savedModel != null)
            {
                // With `styles` true the saved instance itself is reused and its `Settings` are
                // overwritten. With `styles` false a clone is changed instead, and the saved model
                // stays as loaded.
                model = styles ? this.savedModel : this.savedModel.Clone();
            }
            else
            {
                model = new EntryList();
            }
            model.Settings = this.ExtractFormat(context, styles);
            return model;
        }
        protected override ShapeFormat CreateFormat()
        {
            return new ShapeFormat(this.axis.Owner.Chart, null, null, null, null);
        }
    }
}
