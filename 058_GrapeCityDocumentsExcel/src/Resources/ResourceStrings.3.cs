/*
 * Maps named static accessors onto fixed resource keys, so callers can fetch a localized message
 * or label by method rather than by a raw string key. Each named accessor passes one hard-coded
 * key and the caller's CultureInfo to provider.GetStringInCulture and returns the result
 * unchanged. None of them caches, formats or validates anything. The last two methods take the key
 * from the caller instead: one looks it up through provider.GetString with no culture, the other
 * through GetStringInCulture with the given culture. Every method reads the same static provider
 * and keeps no state of its own, so calls can come in any order.
 */
using System.Globalization;

namespace GrapeCity.Documents.Excel.Resources
{
    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal static partial class ResourceStrings
    {
        /// <summary>
        /// The method name drops the underscores but also changes casing: the key spells CF in
        /// capitals. Lookups match the exact key text, so renaming the method is harmless, but
        /// editing the string literal would point it at a different resource.
        /// </summary>
        public static string ExceptionWrongTypeCfFromJson(CultureInfo culture)
        {
            return provider.GetStringInCulture("Exception_WrongType_CF_FromJson", culture);
        }

        /// <summary>
        /// This is the first of three parallel watermark families with the same four endings:
        /// EvaluationLicense, EvaluationLicenseExpired, NoLicense and ProductLicenseExpired. The
        /// prefixes are ImageWatermark_, PDFWatermark_ and Watermark_. Each family has its own
        /// keys, so text changed for one output kind does not carry over to the other two.
        /// </summary>
        public static string ImageWatermarkEvaluationLicense(CultureInfo culture)
        {
            return provider.GetStringInCulture("ImageWatermark_EvaluationLicense", culture);
        }

        public static string ImageWatermarkEvaluationLicenseExpired(CultureInfo culture)
        {
            return provider.GetStringInCulture("ImageWatermark_EvaluationLicenseExpired", culture);
        }

        public static string ImageWatermarkNoLicense(CultureInfo culture)
        {
            return provider.GetStringInCulture("ImageWatermark_NoLicense", culture);
        }

        public static string ImageWatermarkProductLicenseExpired(CultureInfo culture)
        {
            return provider.GetStringInCulture("ImageWatermark_ProductLicenseExpired", culture);
        }

        /// <summary>
        /// This is the only License_ key here; the other license-related texts live under the
        /// watermark prefixes.
        /// </summary>
        public static string LicenseNoLicenseOpenSaveCountError(CultureInfo culture)
        {
            return provider.GetStringInCulture("License_NoLicenseOpenSaveCountError", culture);
        }

        /// <summary>
        /// The Outline_GrandTotal_ group has eleven keys, one per aggregate: Average, Count,
        /// CountNums, Max, Min, Product, StdDev, StdDevp, Sum, Var and Varp. Outline_Subtotal_
        /// below uses the same eleven suffixes, so adding an aggregate means adding an accessor to
        /// both groups.
        /// </summary>
        public static string OutlineGrandTotalAverage(CultureInfo culture)
        {
            return provider.GetStringInCulture("Outline_GrandTotal_Average", culture);
        }

        public static string OutlineGrandTotalCount(CultureInfo culture)
        {
            return provider.GetStringInCulture("Outline_GrandTotal_Count", culture);
        }

        /// <summary>
        /// The suffix here is CountNums, while the matching pivot key is Pivot_Fun_CountNumbers.
        /// The two spellings are not interchangeable, because each string must equal its resource
        /// key exactly.
        /// </summary>
        public static string OutlineGrandTotalCountNums(CultureInfo culture)
        {
            return provider.GetStringInCulture("Outline_GrandTotal_CountNums", culture);
        }

        public static string OutlineGrandTotalMax(CultureInfo culture)
        {
            return provider.GetStringInCulture("Outline_GrandTotal_Max", culture);
        }

        public static string OutlineGrandTotalMin(CultureInfo culture)
        {
            return provider.GetStringInCulture("Outline_GrandTotal_Min", culture);
        }

        public static string OutlineGrandTotalProduct(CultureInfo culture)
        {
            return provider.GetStringInCulture("Outline_GrandTotal_Product", culture);
        }

        public static string OutlineGrandTotalStdDev(CultureInfo culture)
        {
            return provider.GetStringInCulture("Outline_GrandTotal_StdDev", culture);
        }

        public static string OutlineGrandTotalStdDevp(CultureInfo culture)
        {
            return provider.GetStringInCulture("Outline_GrandTotal_StdDevp", culture);
        }

        public static string OutlineGrandTotalSum(CultureInfo culture)
        {
            return provider.GetStringInCulture("Outline_GrandTotal_Sum", culture);
        }

        public static string OutlineGrandTotalVar(CultureInfo culture)
        {
            return provider.GetStringInCulture("Outline_GrandTotal_Var", culture);
        }

        public static string OutlineGrandTotalVarp(CultureInfo culture)
        {
            return provider.GetStringInCulture("Outline_GrandTotal_Varp", culture);
        }

        /// <summary>
        /// This starts the Subtotal counterpart of the GrandTotal group above. Its suffixes
        /// correspond one to one, for example Outline_Subtotal_Sum against Outline_GrandTotal_Sum.
        /// </summary>
        public static string OutlineSubtotalAverage(CultureInfo culture)
        {
            return provider.GetStringInCulture("Outline_Subtotal_Average", culture);
        }

        public static string OutlineSubtotalCount(CultureInfo culture)
        {
            return provider.GetStringInCulture("Outline_Subtotal_Count", culture);
        }

        public static string OutlineSubtotalCountNums(CultureInfo culture)
        {
            return provider.GetStringInCulture("Outline_Subtotal_CountNums", culture);
        }

        public static string OutlineSubtotalMax(CultureInfo culture)
        {
            return provider.GetStringInCulture("Outline_Subtotal_Max", culture);
        }

        public static string OutlineSubtotalMin(CultureInfo culture)
        {
            return provider.GetStringInCulture("Outline_Subtotal_Min", culture);
        }

        public static string OutlineSubtotalProduct(CultureInfo culture)
        {
            return provider.GetStringInCulture("Outline_Subtotal_Product", culture);
        }

        public static string OutlineSubtotalStdDev(CultureInfo culture)
        {
            return provider.GetStringInCulture("Outline_Subtotal_StdDev", culture);
        }

        public static string OutlineSubtotalStdDevp(CultureInfo culture)
        {
            return provider.GetStringInCulture("Outline_Subtotal_StdDevp", culture);
        }

        public static string OutlineSubtotalSum(CultureInfo culture)
        {
            return provider.GetStringInCulture("Outline_Subtotal_Sum", culture);
        }

        public static string OutlineSubtotalVar(CultureInfo culture)
        {
            return provider.GetStringInCulture("Outline_Subtotal_Var", culture);
        }

        public static string OutlineSubtotalVarp(CultureInfo culture)
        {
            return provider.GetStringInCulture("Outline_Subtotal_Varp", culture);
        }

        /// <summary>
        /// The key prefix is PDFWatermark_ in capitals, while the method names use Pdf. The literal
        /// must keep the capitalized form to match the resource entry.
        /// </summary>
        public static string PdfWatermarkEvaluationLicense(CultureInfo culture)
        {
            return provider.GetStringInCulture("PDFWatermark_EvaluationLicense", culture);
        }

        public static string PdfWatermarkEvaluationLicenseExpired(CultureInfo culture)
        {
            return provider.GetStringInCulture("PDFWatermark_EvaluationLicenseExpired", culture);
        }

        public static string PdfWatermarkNoLicense(CultureInfo culture)
        {
            return provider.GetStringInCulture("PDFWatermark_NoLicense", culture);
        }

        public static string PdfWatermarkProductLicenseExpired(CultureInfo culture)
        {
            return provider.GetStringInCulture("PDFWatermark_ProductLicenseExpired", culture);
        }

        /// <summary>
        /// The Pivot_ keys from here through Pivot_Values are mostly labels rather than exception
        /// texts, apart from entries such as CircularReference, FieldNameExist and
        /// FormulaNotSupport.
        /// </summary>
        public static string PivotBlank(CultureInfo culture)
        {
            return provider.GetStringInCulture("Pivot_Blank", culture);
        }

        public static string PivotCircularReference(CultureInfo culture)
        {
            return provider.GetStringInCulture("Pivot_CircularReference", culture);
        }

        public static string PivotColumnLabels(CultureInfo culture)
        {
            return provider.GetStringInCulture("Pivot_ColumnLabels", culture);
        }

        public static string PivotFieldNameExist(CultureInfo culture)
        {
            return provider.GetStringInCulture("Pivot_FieldNameExist", culture);
        }

        public static string PivotFormulaNotSupport(CultureInfo culture)
        {
            return provider.GetStringInCulture("Pivot_FormulaNotSupport", culture);
        }

        /// <summary>
        /// The Pivot_Fun_ group holds eleven aggregate keys that parallel the two Outline_ groups.
        /// The differences are the CountNumbers suffix and the fact that this group has no
        /// GrandTotal or Subtotal segment.
        /// </summary>
        public static string PivotFunAverage(CultureInfo culture)
        {
            return provider.GetStringInCulture("Pivot_Fun_Average", culture);
        }

        public static string PivotFunCount(CultureInfo culture)
        {
            return provider.GetStringInCulture("Pivot_Fun_Count", culture);
        }

        public static string PivotFunCountNumbers(CultureInfo culture)
        {
            return provider.GetStringInCulture("Pivot_Fun_CountNumbers", culture);
        }

        public static string PivotFunMax(CultureInfo culture)
        {
            return provider.GetStringInCulture("Pivot_Fun_Max", culture);
        }

        public static string PivotFunMin(CultureInfo culture)
        {
            return provider.GetStringInCulture("Pivot_Fun_Min", culture);
        }

        public static string PivotFunProduct(CultureInfo culture)
        {
            return provider.GetStringInCulture("Pivot_Fun_Product", culture);
        }

        public static string PivotFunStdDev(CultureInfo culture)
        {
            return provider.GetStringInCulture("Pivot_Fun_StdDev", culture);
        }

        public static string PivotFunStdDevp(CultureInfo culture)
        {
            return provider.GetStringInCulture("Pivot_Fun_StdDevp", culture);
        }

        public static string PivotFunSum(CultureInfo culture)
        {
            return provider.GetStringInCulture("Pivot_Fun_Sum", culture);
        }

        public static string PivotFunVar(CultureInfo culture)
        {
            return provider.GetStringInCulture("Pivot_Fun_Var", culture);
        }

        public static string PivotFunVarp(CultureInfo culture)
        {
            return provider.GetStringInCulture("Pivot_Fun_Varp", culture);
        }

        /// <summary>
        /// This key is Pivot_FunOfFieldName, with no underscore after Fun. It is therefore not part
        /// of the Pivot_Fun_ group even though it sits directly after that group's Varp entry.
        /// </summary>
        public static string PivotFunOfFieldName(CultureInfo culture)
        {
            return provider.GetStringInCulture("Pivot_FunOfFieldName", culture);
        }

        public static string PivotGrandTotal(CultureInfo culture)
        {
            return provider.GetStringInCulture("Pivot_GrandTotal", culture);
        }

        /// <summary>
        /// The three Pivot_Item keys (DataFieldName, Fun and FunOfFieldName) plus Pivot_ItemTotal
        /// form their own set. They are separate from Pivot_FunOfFieldName and
        /// Pivot_TotalDataFieldName, so each variant can carry different text.
        /// </summary>
        public static string PivotItemDataFieldName(CultureInfo culture)
        {
            return provider.GetStringInCulture("Pivot_ItemDataFieldName", culture);
        }

        public static string PivotItemFun(CultureInfo culture)
        {
            return provider.GetStringInCulture("Pivot_ItemFun", culture);
        }

        public static string PivotItemFunOfFieldName(CultureInfo culture)
        {
            return provider.GetStringInCulture("Pivot_ItemFunOfFieldName", culture);
        }

        public static string PivotItemTotal(CultureInfo culture)
        {
            return provider.GetStringInCulture("Pivot_ItemTotal", culture);
        }

        public static string PivotRowLabels(CultureInfo culture)
        {
            return provider.GetStringInCulture("Pivot_RowLabels", culture);
        }

        public static string PivotTotalDataFieldName(CultureInfo culture)
        {
            return provider.GetStringInCulture("Pivot_TotalDataFieldName", culture);
        }

        public static string PivotValues(CultureInfo culture)
        {
            return provider.GetStringInCulture("Pivot_Values", culture);
        }

        /// <summary>
        /// Apart from the named method, nothing in this call ties the key to shapes or ranges; the
        /// accessor only returns whatever text is stored under Shape_RangeNotInSameSheet.
        /// </summary>
        public static string ShapeRangeNotInSameSheet(CultureInfo culture)
        {
            return provider.GetStringInCulture("Shape_RangeNotInSameSheet", culture);
        }

        /// <summary>
        /// These two ShowValueAs_ keys differ only in their last word, BaseField versus BaseItem,
        /// so calling the wrong accessor would compile and simply return the other message.
        /// </summary>
        public static string ShowValueAsNotSupportSetBaseField(CultureInfo culture)
        {
            return provider.GetStringInCulture("ShowValueAs_NotSupportSetBaseField", culture);
        }

        public static string ShowValueAsNotSupportSetBaseItem(CultureInfo culture)
        {
            return provider.GetStringInCulture("ShowValueAs_NotSupportSetBaseItem", culture);
        }

        /// <summary>
        /// The Signature_ and SignatureLine_ prefixes are distinct key families, so
        /// SignatureLineSigner reads SignatureLine_Signer and not a Signature_ entry.
        /// </summary>
        public static string SignatureAttemptsToDeleteNotSigned(CultureInfo culture)
        {
            return provider.GetStringInCulture("Signature_AttemptsToDeleteNotSigned", culture);
        }

        public static string SignatureCannotCountersignInDigitalSignatureOnlyMode(CultureInfo culture)
        {
            return provider.GetStringInCulture("Signature_CannotCountersignInDigitalSignatureOnlyMode", culture);
        }

        public static string SignatureUnableToAddSignatureLine(CultureInfo culture)
        {
            return provider.GetStringInCulture("Signature_UnableToAddSignatureLine", culture);
        }

        public static string SignatureLineInvalidSignature(CultureInfo culture)
        {
            return provider.GetStringInCulture("SignatureLine_InvalidSignature", culture);
        }

        public static string SignatureLineRecoverableSignature(CultureInfo culture)
        {
            return provider.GetStringInCulture("SignatureLine_RecoverableSignature", culture);
        }

        public static string SignatureLineSigner(CultureInfo culture)
        {
            return provider.GetStringInCulture("SignatureLine_Signer", culture);
        }

        public static string SlicerEmptyItem(CultureInfo culture)
        {
            return provider.GetStringInCulture("Slicer_EmptyItem", culture);
        }

        /// <summary>
        /// Unlike almost every other accessor, this key has no prefix and no underscores. It is
        /// identical to the method name, and that includes the spelling Offseted.
        /// </summary>
        public static string TheOffsetedRangeExceedOutOfTheWorksheetBoundary(CultureInfo culture)
        {
            return provider.GetStringInCulture("TheOffsetedRangeExceedOutOfTheWorksheetBoundary", culture);
        }

        public static string WatermarkEvaluationLicense(CultureInfo culture)
        {
            return provider.GetStringInCulture("Watermark_EvaluationLicense", culture);
        }

        public static string WatermarkEvaluationLicenseExpired(CultureInfo culture)
        {
            return provider.GetStringInCulture("Watermark_EvaluationLicenseExpired", culture);
        }

        public static string WatermarkNoLicense(CultureInfo culture)
        {
            return provider.GetStringInCulture("Watermark_NoLicense", culture);
        }

        /// <summary>
        /// The key has an extra segment, Watermark_NoLicense_ExceedSaveNumber, which the method
        /// name does not mirror. Watermark_NoLicense above and this key are therefore two separate
        /// entries.
        /// </summary>
        public static string WatermarkNoLicenseExceedSaveNumber(CultureInfo culture)
        {
            return provider.GetStringInCulture("Watermark_NoLicense_ExceedSaveNumber", culture);
        }

        public static string WatermarkProductLicenseExpired(CultureInfo culture)
        {
            return provider.GetStringInCulture("Watermark_ProductLicenseExpired", culture);
        }

        /// <summary>
        /// This key sits in the Watermark_ family but is not one of the four license-state keys
        /// shared with the Image and PDF prefixes.
        /// </summary>
        public static string WatermarkWorksheetName(CultureInfo culture)
        {
            return provider.GetStringInCulture("Watermark_WorksheetName", culture);
        }

        /// <summary>
        /// The key Word_At suggests a single fragment that callers combine with other text; this
        /// accessor only returns the stored string and does no joining itself.
        /// </summary>
        public static string WordAt(CultureInfo culture)
        {
            return provider.GetStringInCulture("Word_At", culture);
        }

        /// <summary>
        /// The three WorkbookReference_ keys cover separate conditions: FileUriNotSupported,
        /// UriNoFileName and UriNoHost. Each condition gets its own accessor rather than a shared
        /// key with an argument.
        /// </summary>
        public static string WorkbookReferenceFileUriNotSupported(CultureInfo culture)
        {
            return provider.GetStringInCulture("WorkbookReference_FileUriNotSupported", culture);
        }

        public static string WorkbookReferenceUriNoFileName(CultureInfo culture)
        {
            return provider.GetStringInCulture("WorkbookReference_UriNoFileName", culture);
        }

        public static string WorkbookReferenceUriNoHost(CultureInfo culture)
        {
            return provider.GetStringInCulture("WorkbookReference_UriNoHost", culture);
        }

        /// <summary>
        /// This accessor follows the same fixed-key pattern as the others. Its place after the W
        /// entries rather than beside the other Exception_ key has no effect on lookup.
        /// </summary>
        public static string ExceptionInvalidDataField(CultureInfo culture)
        {
            return provider.GetStringInCulture("Exception_InvalidDataField", culture);
        }

        /// <summary>
        /// Looks up a key chosen at run time, for example one built from a string. It is the only
        /// method here that passes no CultureInfo, so which culture applies is left entirely to
        /// provider.GetString. Callers get no compile-time check that the name exists.
        /// </summary>
        public static string GetResourceByKey(string name)
        {
            return provider.GetString(name);
        }

        /// <summary>
        /// This is the general form of every named accessor above. For example, PivotGrandTotal(c)
        /// and GetResourceByKeyForCulture("Pivot_GrandTotal", c) make the identical provider call.
        /// A typo in the name passed here compiles but reaches the provider as a different key.
        /// </summary>
        public static string GetResourceByKeyForCulture(string name, CultureInfo culture)
        {
            return provider.GetStringInCulture(name, culture);
        }
    }
}
