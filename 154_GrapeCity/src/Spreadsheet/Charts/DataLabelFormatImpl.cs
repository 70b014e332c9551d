/*
 * A data label format whose text frame is a ChartTextFrameImpl bound to the label, so chart fields
 * can be inserted through its text range.
 */
namespace GrapeCity.Spreadsheet.Charts
{
    using Drawing;
    using GrapeCity.Spreadsheet.Drawing;

    internal class DataLabelFormatImpl: ChartFormatImpl
    {
        public DataLabelFormatImpl(DataLabelImpl dataLabel,ChartObject chartObject): base(dataLabel,chartObject)
        {
            _dataLabel=dataLabel;
        }

        private DataLabelImpl _dataLabel;

        public override ITextFrame TextFrame => new ChartTextFrameImpl(new ChartElementShapeWrapper(_dataLabel,_chartObject),_chartObject,_dataLabel);
    }
}
