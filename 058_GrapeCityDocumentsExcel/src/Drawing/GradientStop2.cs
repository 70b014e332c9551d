/*
 * One gradient stop: a solid color plus a position, converted to and from a single ChartTrendline
 * model that carries both.
 */
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel.Drawing
{
    internal class GradientStop2 : IGradientStop, IConverter<ChartTrendline>
    {
        private SolidColorFormat _color;
        private readonly IShapeInfo _shapeInfo;
        private double _position;

        public GradientStop2(IShapeInfo shapeInfo)
        {
            _shapeInfo = shapeInfo;
            _color = new SolidColorFormat(_shapeInfo, null);
        }

        public IColorFormat Color
        {
            get => _color;
            internal set => _color = value as SolidColorFormat;
        }

        public double Position
        {
            get => _position;
            set => _position = value;
        }

        public double Transparency
        {
            // Transparency is kept on the color, not on the stop.
            get => _color.Transparency;
            set => _color.Transparency = value;
        }

        public void Apply(ChartTrendline model, WorkbookContext3 context)
        {
            // The model stores the position scaled by 100000, so 50000 reads back as 0.5; the
            // color then reads the same model.
            Position = model.Layout.Value / 100000d;
            _color.Apply(model, context);
        }

        public ChartTrendline Create(WorkbookContext3 context, bool useCached = true)
        {
            ChartTrendline model = ((IConverter<ChartTrendline>)_color).Create(context, useCached);
            // Written after the color builds the model; the cast truncates, so 0.333333 becomes
            // 33333.
            model.Layout.Value = (int)(Position * 100000d);
            return model;
        }
    }
}
