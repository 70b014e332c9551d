/*
 * Data bar conditional format: the covered range, axis color and position, bar border, color, fill
 * and direction, minimum and maximum points, negative-bar styling, percent limits, priority,
 * deletion, and JSON round-tripping.
 */
using System;

namespace GrapeCity.Documents.Excel
{
  public interface IDataBar
  {
    IRange AppliesTo { get; set; }

    IFormatColor AxisColor { get; }

    DataBarAxisPosition AxisPosition { get; set; }

    IDataBarBorder BarBorder { get; }

    IFormatColor BarColor { get; }

    DataBarFillType BarFillType { get; set; }

    DataBarDirection Direction { get; set; }

    IConditionValue MaxPoint { get; }

    IConditionValue MinPoint { get; }

    INegativeBarFormat NegativeBarFormat { get; }

    /// <summary>
    /// PercentMax and PercentMin are plain integers, kept apart from the MaxPoint and MinPoint
    /// condition values.
    /// </summary>
    int PercentMax { get; set; }

    int PercentMin { get; set; }

    int Priority { get; set; }

    bool ShowValue { get; set; }

    bool StopIfTrue { get; }

    FormatConditionType Type { get; }

    void Delete();

    void SetFirstPriority();

    void SetLastPriority();

    void FromJson(string json);

    string ToJson();
  }
}
