/*
 * Holds the fixed English message texts used by barcode code. IxmeZo.ValidateOptions throws
 * RightToLeftLabelMessage when a right-to-left direction is combined with a caption.
 */
namespace GrapeCity.Documents.DataMatrix
{
  internal static class BarcodeMessages
  {
    public static string OutOfBoundsMessage = "Barcode cannot be drawn within the specified bounds.";
    public static string TextFormatRequiredMessage = "IxmeZo.TextFormat and IxmeZo.TextFormat.Font must be specified.";
    public static string RightToLeftLabelMessage = "Barcode labels are not supported with BarCodeDirection.RightToLeft.";

    public static string PositiveValueMessage = "Value must be positive.";
    public static string ValueRangeMessage = "Value can be 0, or between 2 and 3.";
    public static string NegativeValueMessage = "Value cannot be less than 0.";
  }

}
