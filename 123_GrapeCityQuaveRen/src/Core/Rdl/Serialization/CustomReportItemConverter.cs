/*
 * Picks the design-side converter for a CustomReportItem by its Type string. Each supported name
 * is matched exactly, and every other value ends in an exception.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel;
using static GrapeCity.QuaveRen.Rdl.Json.Design;

// ReSharper disable once CheckNamespace
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal static class CustomReportItemConverter
    {
        internal static GrapeCity.QuaveRen.Rdl.Json.Design.ReportItem ToReportItem(CustomReportItem arg)
        {
            switch (arg.Type)
            {
                // The names here are the same ones the opposite conversions store in Type through
                // GetCustomReportItemRomType. Calendar is the only one that goes through the
                // general ReportItemConverter.
                case "BandedList": return BandedListConverter.ToBandedList(arg);
                case "Barcode": return BarcodeMapper.ToBarcode(arg);
                case "Bullet": return BulletConverter.ToBullet(arg);
                case "Calendar": return ReportItemConverter.Convert(arg);
                case "FormattedText": return FormattedTextConverter.ToFormattedText(arg);
                case "InputField": return InputFieldConverter.Convert(arg);
                case "Sparkline": return SparklineConverter.ToSparkline(arg);
                case "ContentPlaceHolder": return ContentPlaceHolderConverter.Convert(arg);
            }

            // Reached for any type not matched above, including a null Type; the message carries
            // the offending type name.
            throw new Exception($"CustomReportItem of type '{arg.Type}' is not supported.");
        }
    }
}
