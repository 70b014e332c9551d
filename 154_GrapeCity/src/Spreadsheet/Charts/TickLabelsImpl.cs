/*
 * Exposes an axis's tick label settings: font, number format, rotation, orientation and
 * multi-level labels. Values are read from and written to the axis, and each change repaints the
 * chart.
 */
#nullable disable
using GrapeCity.Spreadsheet.Charts.Data;

namespace GrapeCity.Spreadsheet.Charts
{
  using Drawing;
  using GrapeCity.Spreadsheet.Drawing;

  internal class TickLabelsImpl: ITickLabels
  {
    internal TickLabelsImpl(Axis axis,ChartObject chartObject)
    {
      _axis=axis;
      _chartObject=chartObject;
    }

    public IFont Font=>new ChartFontStyleImpl(_chartObject,_axis);

    public string NumberFormat
    {
      get=>_axis.LinkedNumberFormat.FormatCode;
      set
      {
        _axis.SetLinkedNumberFormat(new LinkedNumberFormat(value,false));
        NotifyUI();
      }
    }

    public bool NumberFormatLinked
    {
      get=>_axis.LinkedNumberFormat.SourceLinked;
      set
      {
        // Linking sets the format to General with the source-linked flag, while unlinking keeps
        // the current format code. For a category axis, the first axis data source is then
        // converted to text or to numbers to match.
        _axis.LinkedNumberFormat=value ? new LinkedNumberFormat("General", true):new LinkedNumberFormat(this.NumberFormat,false);

        if(_axis is ICategoryAxis)
        {
          var plotArea=_chartObject.PlotArea;
          var chart=plotArea.GetChartFromAxis(_axis);
          var ads=chart.GetAxisDataSource(plotArea,_axis,0) as AxisDataSource;
          if (ads != null)
          {
            if(value)
              ads.ConvertToText();
            else
              ads.ConvertToNumber();
          }
        }
        NotifyUI();
      }
    }

    public double Orientation
    {
      get
      {
        // Orientation is the stored rotation negated, so setting 30 stores -30.
        return -_axis.TextDocument.BodyProperties.Rotation;
      }
      set
      {
        // NaN stores -1000. Any other value outside -90 to 90 is ignored.
        if(double.IsNaN(value))
        {
          SetRotation(-1000);
          return;
        }
        if(value >= -90 && value <= 90)
        {
          var rotation=-value;
          SetRotation(rotation);
        }
      }
    }

    private void SetRotation(double rotation)
    {
      var axis=_axis;
      axis.TextDocument.BodyProperties.Rotation=rotation;
        axis.OnUpdatedText();
        NotifyUI();
    }

    public TextOrientation TextOrientation
    {
      get
      {
        var rotation=_axis.TextDocument.BodyProperties.Rotation;
        // Only exactly 90 and -90 map to vertical orientations; any other rotation reads as
        // Horizontal. Setting Horizontal stores 0.
        switch(rotation)
        {
          case 90: return TextOrientation.Downward;
          case -90: return TextOrientation.Upward;
          default: return TextOrientation.Horizontal;
        }
      }
      set
      {
        var rotation = 0d;
        switch(value)
        {
          case TextOrientation.Upward:
            rotation=-90;
            break;
          case TextOrientation.Downward:
            rotation=90;
            break;
        }
        SetRotation(rotation);
      }
    }
    public bool MultiLevel
    {
      get=>_axis is CategoryAxis catAxis ? catAxis.MultiLevelLabel : false;
      set
      {
        // Only category axes have multi-level labels. The chart repaints only when the value
        // actually changes.
        if(_axis is CategoryAxis catAxis&&catAxis.MultiLevelLabel!=value)
        {
          catAxis.MultiLevelLabel=value;
          _chartObject.Repaint();
        }
      }
    }

    private void NotifyUI()
    {
      _chartObject.Repaint();
    }

    private Axis _axis;
    private ChartObject _chartObject;
  }
}
