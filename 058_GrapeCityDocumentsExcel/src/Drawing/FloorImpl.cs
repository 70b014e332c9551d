/*
 * Wraps a ThicknessFormat as the chart floor, passing Format and Thickness through and wrapping
 * the model's Context as the parent chart.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    internal class FloorImpl : ExtensionFactory, IFloor
    {
        ThicknessFormat FloorObj => owner as ThicknessFormat;

        public IChartFormat Format => FloorObj.Extension;

        public IChart Parent => GetOrCreateExtension<ChartImpl>(FloorObj.Context);

        public int Thickness
        {
            get => FloorObj.Thickness;
            set => FloorObj.Thickness = value;
        }
    }
}
