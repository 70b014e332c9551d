/*
 * Picks the mapper for a custom report item by its Type string and returns the design-model item
 * that mapper builds; a Calendar item goes to a stub converter instead of a dedicated mapper.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal static class CustomReportItemMapper
    {
        internal static GrapeCity.QuaveRen.Rdl.Json.Design.ReportItem CreateReportItem(CustomReportItem cri)
        {
            // Matching is an exact, case-sensitive string comparison.
            switch (cri.Type)
            {
                case "FormattedText":
                    return FormattedTextMapper.FromCustomReportItem(cri);
                case "Barcode":
                    return BarcodeMapper.ToBarcode(cri);
                case "Calendar":
                    return ReportItemStubConverter.Convert(cri);
                case "InputField":
                    return InputFieldMapper.Convert(cri);
                case "Sparkline":
                    return SparklineMapper.ToSparkline(cri);
                case "Bullet":
                    return BulletMapper.FromCustomReportItem(cri);
                case "BandedList":
                    return BandedListConverter.ToBandedList(cri);
                default:
                    // A null Type also ends up here, because a null string matches no case label.
                    throw new Exception(string.Format("CustomReportItem of type '{0}' is not supported.", cri.Type));
            }
        }
    }
}
