/*
 * Chooses the converter for a CustomReportItem from its Type string and returns the matching
 * design item.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Json.Design;
using JsonDesign = GrapeCity.QuaveRen.Rdl.Json.Design;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
  internal static class ReportItemConverter2
  {
    internal static JsonDesign.ReportItem ToReportItem(CustomReportItem cri)
    {
      // Matching is exact and case-sensitive, so "bullet" would not select BulletConverter.
      switch (cri.Type)
      {
        case "FormattedText":
          return FormattedTextConverter.ToFormattedText(cri);
        case "InputField":
          return InputFieldConverter.Convert(cri);
        case "Barcode":
          return BarcodeMapper.ToBarcode(cri);
        case "Calendar":
          return CalendarConverter.Convert((PageReportModel.ReportItem) cri);
        case "BandedList":
          return BandedListMapper.ToBandedList(cri);
        case "Bullet":
          return BulletConverter.ToBullet(cri);
        case "Sparkline":
          return SparklineConverter.ToSparkline(cri);
      }
      // Any type not listed, including null, ends in a generic exception whose message names the
      // type.
      throw new System.Exception(string.Format("CustomReportItem of type '{0}' is not supported.", (object) cri.Type));
    }
  }
}
