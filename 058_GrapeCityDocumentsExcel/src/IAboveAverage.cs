/*
 * Defines an above- or below-average conditional format rule: the cells it covers, the borders,
 * font, fill and number format it applies, its priority among rules, the stop flag, deletion, and
 * JSON round-tripping.
 */
using System;

namespace GrapeCity.Documents.Excel
{
  public interface IAboveAverage
  {
    AboveBelow AboveBelow { get; set; }

    IRange AppliesTo { get; set; }

    IBorders Borders { get; }

    void Delete();

    IFont Font { get; }

    IInterior Interior { get; }

    string NumberFormat { get; set; }

    int NumStdDev { get; set; }

    int Priority { get; set; }

    bool StopIfTrue { get; set; }

    void SetFirstPriority();

    void SetLastPriority();

    FormatConditionType Type { get; }

    void FromJson(string json);

    string ToJson();
  }
}
