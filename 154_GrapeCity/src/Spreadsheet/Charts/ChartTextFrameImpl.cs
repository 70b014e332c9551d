/*
 * Specialises the drawing text frame and text range for chart elements tied to a data label, so
 * that inserting a chart field goes to the data label.
 */
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
  internal sealed class ChartTextFrameImpl: Spreadsheet.Drawing.TextFrameImpl
  {
    private DataLabelImpl _dataLabel;

    public ChartTextFrameImpl(ChartElementShapeWrapper shape,ChartObject chartObject,DataLabelImpl dataLabel): base(shape,chartObject)
    {
      _dataLabel=dataLabel;
    }

    public override ITextRange TextRange => new ChartTextRangeImpl(_shapes,_dataLabel);
  }

  internal sealed class ChartTextRangeImpl: Spreadsheet.Drawing.TextRangeImpl
  {
    private DataLabelImpl _dataLabel;

    public ChartTextRangeImpl(Shape[] shapes,DataLabelImpl dataLabel): base(shapes)
    {
      _dataLabel=dataLabel;
    }

    /// <summary>
    /// Does nothing without a data label. Otherwise the label inserts the field and repaints.
    /// </summary>
    public override void InsertChartField(ChartFieldType fieldType,string formula=null,int position=-1)
    {
      if(_dataLabel != null)
      {
        _dataLabel.InsertChartField(fieldType,formula,position);
        _dataLabel.NotifyUI();
      }
    }
  }
}
