/*
 * Chart title wrapper that supplies DefaultText and Index from its Model.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    internal class ChartTitleImpl : ChartTitleBase
    {
        public override string DefaultText => Model.DefaultText;

        public override int Index => Model.DefaultFontSize;
    }
}
