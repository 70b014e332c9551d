using System.Globalization;

namespace GrapeCity.Documents.Excel.Resources
{
    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal static partial class ResourceStrings
    {
        /// <summary>
        /// Each parameterless property below reads its text from the provider in the current
        /// language and is evaluated again on every access, so a later change of language shows in
        /// later reads. Its culture-taking counterpart further down uses the same key string. Both
        /// must be kept in step when a key is renamed in the resource data.
        /// </summary>
        public static string ExceptionWriteReservedByInvalid2 => provider.GetString("Exception_WriteReservedByInvalid");

        /// <summary>
        /// The key mixes the upper-case "CF" with underscores. The method form spells the member
        /// name differently, but both must pass this exact key.
        /// </summary>
        public static string ExceptionWrongTypeCFFromJson => provider.GetString("Exception_WrongType_CF_FromJson");

        public static string ImageWatermarkEvaluationLicense2 => provider.GetString("ImageWatermark_EvaluationLicense");

        public static string ImageWatermarkEvaluationLicenseExpired2 => provider.GetString("ImageWatermark_EvaluationLicenseExpired");

        public static string ImageWatermarkNoLicense2 => provider.GetString("ImageWatermark_NoLicense");

        public static string ImageWatermarkProductLicenseExpired2 => provider.GetString("ImageWatermark_ProductLicenseExpired");

        /// <summary>
        /// Reports that the open or save count allowed without a licence has been used up. The same
        /// key is read in a chosen culture by LicenseNoLicenseOpenSaveCountError.
        /// </summary>
        public static string LicenseNoLicenseOpenSaveCountError2 => provider.GetString("License_NoLicenseOpenSaveCountError");

        /// <summary>
        /// The Outline_GrandTotal_* keys form one set per summary function: Average, Count,
        /// CountNums, Max, Min, Product, StdDev, StdDevp, Sum, Var and Varp. Adding a function to
        /// one set needs the matching key in the subtotal set and in the Pivot_Fun_* set too, or
        /// that caption will be missing for the new function.
        /// </summary>
        public static string OutlineGrandTotalAverage2 => provider.GetString("Outline_GrandTotal_Average");

        public static string OutlineGrandTotalCount2 => provider.GetString("Outline_GrandTotal_Count");

        public static string OutlineGrandTotalCountNums2 => provider.GetString("Outline_GrandTotal_CountNums");

        public static string OutlineGrandTotalMax2 => provider.GetString("Outline_GrandTotal_Max");

        public static string OutlineGrandTotalMin2 => provider.GetString("Outline_GrandTotal_Min");

        public static string OutlineGrandTotalProduct2 => provider.GetString("Outline_GrandTotal_Product");

        public static string OutlineGrandTotalStdDev2 => provider.GetString("Outline_GrandTotal_StdDev");

        public static string OutlineGrandTotalStdDevp2 => provider.GetString("Outline_GrandTotal_StdDevp");

        public static string OutlineGrandTotalSum2 => provider.GetString("Outline_GrandTotal_Sum");

        public static string OutlineGrandTotalVar2 => provider.GetString("Outline_GrandTotal_Var");

        public static string OutlineGrandTotalVarp2 => provider.GetString("Outline_GrandTotal_Varp");

        /// <summary>
        /// The Outline_Subtotal_* keys mirror the grand total set above, function for function.
        /// </summary>
        public static string OutlineSubtotalAverage2 => provider.GetString("Outline_Subtotal_Average");

        public static string OutlineSubtotalCount2 => provider.GetString("Outline_Subtotal_Count");

        public static string OutlineSubtotalCountNums2 => provider.GetString("Outline_Subtotal_CountNums");

        public static string OutlineSubtotalMax2 => provider.GetString("Outline_Subtotal_Max");

        public static string OutlineSubtotalMin2 => provider.GetString("Outline_Subtotal_Min");

        public static string OutlineSubtotalProduct2 => provider.GetString("Outline_Subtotal_Product");

        public static string OutlineSubtotalStdDev2 => provider.GetString("Outline_Subtotal_StdDev");

        public static string OutlineSubtotalStdDevp2 => provider.GetString("Outline_Subtotal_StdDevp");

        public static string OutlineSubtotalSum2 => provider.GetString("Outline_Subtotal_Sum");

        public static string OutlineSubtotalVar2 => provider.GetString("Outline_Subtotal_Var");

        public static string OutlineSubtotalVarp2 => provider.GetString("Outline_Subtotal_Varp");

        /// <summary>
        /// These keys start with the upper-case "PDF" while the member names use "Pdf". Lookups go
        /// by the key string, so the member spelling does not matter but the key spelling does.
        /// </summary>
        public static string PdfWatermarkEvaluationLicense2 => provider.GetString("PDFWatermark_EvaluationLicense");

        public static string PdfWatermarkEvaluationLicenseExpired2 => provider.GetString("PDFWatermark_EvaluationLicenseExpired");

        public static string PdfWatermarkNoLicense2 => provider.GetString("PDFWatermark_NoLicense");

        public static string PdfWatermarkProductLicenseExpired2 => provider.GetString("PDFWatermark_ProductLicenseExpired");

        public static string PivotBlank2 => provider.GetString("Pivot_Blank");

        public static string PivotCircularReference2 => provider.GetString("Pivot_CircularReference");

        public static string PivotColumnLabels2 => provider.GetString("Pivot_ColumnLabels");

        public static string PivotFieldNameExist2 => provider.GetString("Pivot_FieldNameExist");

        public static string PivotFormulaNotSupport2 => provider.GetString("Pivot_FormulaNotSupport");

        /// <summary>
        /// The Pivot_Fun_* keys give the function names used in pivot captions. The
        /// count-of-numbers entry here is keyed "CountNumbers", not "CountNums" as in the outline
        /// sets.
        /// </summary>
        public static string PivotFunAverage2 => provider.GetString("Pivot_Fun_Average");

        public static string PivotFunCount2 => provider.GetString("Pivot_Fun_Count");

        public static string PivotFunCountNumbers2 => provider.GetString("Pivot_Fun_CountNumbers");

        public static string PivotFunMax2 => provider.GetString("Pivot_Fun_Max");

        public static string PivotFunMin2 => provider.GetString("Pivot_Fun_Min");

        public static string PivotFunProduct2 => provider.GetString("Pivot_Fun_Product");

        public static string PivotFunStdDev2 => provider.GetString("Pivot_Fun_StdDev");

        public static string PivotFunStdDevp2 => provider.GetString("Pivot_Fun_StdDevp");

        public static string PivotFunSum2 => provider.GetString("Pivot_Fun_Sum");

        public static string PivotFunVar2 => provider.GetString("Pivot_Fun_Var");

        public static string PivotFunOfFieldNameText => provider.GetString("Pivot_Fun_Varp");

        /// <summary>
        /// Pivot_FunOfFieldName, Pivot_ItemFunOfFieldName and the other Item and TotalDataFieldName
        /// keys are caption patterns that are combined with field or item names where they are
        /// used.
        /// </summary>
        public static string PivotFunOfFieldName2 => provider.GetString("Pivot_FunOfFieldName");

        public static string PivotGrandTotal2 => provider.GetString("Pivot_GrandTotal");

        public static string PivotItemDataFieldName2 => provider.GetString("Pivot_ItemDataFieldName");

        public static string PivotItemFun2 => provider.GetString("Pivot_ItemFun");

        public static string PivotItemFunOfFieldName2 => provider.GetString("Pivot_ItemFunOfFieldName");

        public static string PivotItemTotal2 => provider.GetString("Pivot_ItemTotal");

        public static string PivotRowLabels2 => provider.GetString("Pivot_RowLabels");

        public static string PivotTotalDataFieldName2 => provider.GetString("Pivot_TotalDataFieldName");

        public static string PivotValues2 => provider.GetString("Pivot_Values");

        public static string ShapeRangeNotInSameSheet2 => provider.GetString("Shape_RangeNotInSameSheet");

        public static string ShowValueAsNotSupportSetBaseField2 => provider.GetString("ShowValueAs_NotSupportSetBaseField");

        public static string ShowValueAsNotSupportSetBaseItem2 => provider.GetString("ShowValueAs_NotSupportSetBaseItem");

        public static string SignatureAttemptsToDeleteNotSigned2 => provider.GetString("Signature_AttemptsToDeleteNotSigned");

        public static string SignatureCannotCountersignInDigitalSignatureOnlyMode2 => provider.GetString("Signature_CannotCountersignInDigitalSignatureOnlyMode");

        public static string SignatureLineInvalidSignatureText => provider.GetString("Signature_UnableToAddSignatureLine");

        public static string SignatureLineInvalidSignature2 => provider.GetString("SignatureLine_InvalidSignature");

        public static string SignatureLineRecoverableSignature2 => provider.GetString("SignatureLine_RecoverableSignature");

        public static string SignatureLineSigner2 => provider.GetString("SignatureLine_Signer");

        public static string SlicerEmptyItem2 => provider.GetString("Slicer_EmptyItem");

        /// <summary>
        /// The key and the member share the same long name with no underscore grouping, unlike the
        /// other keys here.
        /// </summary>
        public static string TheOffsetedRangeExceedOutOfTheWorksheetBoundary2 => provider.GetString("TheOffsetedRangeExceedOutOfTheWorksheetBoundary");

        public static string WatermarkEvaluationLicense2 => provider.GetString("Watermark_EvaluationLicense");

        public static string WatermarkEvaluationLicenseExpired2 => provider.GetString("Watermark_EvaluationLicenseExpired");

        public static string WatermarkNoLicense2 => provider.GetString("Watermark_NoLicense");

        /// <summary>
        /// This key has two underscore-separated parts after "Watermark", so it differs from
        /// Watermark_NoLicense only in its suffix. Dropping the suffix would return the plain
        /// no-licence watermark text instead.
        /// </summary>
        public static string WatermarkNoLicenseExceedSaveNumber2 => provider.GetString("Watermark_NoLicense_ExceedSaveNumber");

        public static string WatermarkProductLicenseExpired2 => provider.GetString("Watermark_ProductLicenseExpired");

        public static string WatermarkWorksheetName2 => provider.GetString("Watermark_WorksheetName");

        /// <summary>
        /// This is a single word used when composing messages rather than a whole message.
        /// </summary>
        public static string WordAt2 => provider.GetString("Word_At");

        public static string WorkbookReferenceFileUriNotSupported2 => provider.GetString("WorkbookReference_FileUriNotSupported");

        public static string WorkbookReferenceUriNoFileName2 => provider.GetString("WorkbookReference_UriNoFileName");

        public static string ExceptionInvalidDataFieldText => provider.GetString("WorkbookReference_UriNoHost");

        public static string ExceptionInvalidDataField2 => provider.GetString("Exception_InvalidDataField");

        /// <summary>
        /// Each method below returns the text for an explicitly given culture instead of the
        /// current language, through GetStringInCulture. This lets a caller build captions for a
        /// workbook's own culture, which may differ from the language of the running thread.
        /// </summary>
        public static string ExceptionWrongTypeCfFromJson(CultureInfo culture)
        {
            return provider.GetStringInCulture("Exception_WrongType_CF_FromJson", culture);
        }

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

        public static string LicenseNoLicenseOpenSaveCountError(CultureInfo culture)
        {
            return provider.GetStringInCulture("License_NoLicenseOpenSaveCountError", culture);
        }

        /// <summary>
        /// The culture-taking outline captions mirror the parameterless properties above and use
        /// identical keys.
        /// </summary>
        public static string OutlineGrandTotalAverage(CultureInfo culture)
        {
            return provider.GetStringInCulture("Outline_GrandTotal_Average", culture);
        }

        public static string OutlineGrandTotalCount(CultureInfo culture)
        {
            return provider.GetStringInCulture("Outline_GrandTotal_Count", culture);
        }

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
        /// The key keeps the upper-case "PDF" prefix even though the method name uses "Pdf".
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
        /// The culture-taking pivot function names use the same Pivot_Fun_* keys as the properties
        /// above, including the "CountNumbers" spelling.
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

        /// <summary>
        /// The Varp function name is read by key "Pivot_Fun_Varp". This is the only member whose
        /// name matches that key.
        /// </summary>
        public static string PivotFunVarp(CultureInfo culture)
        {
            return provider.GetStringInCulture("Pivot_Fun_Varp", culture);
        }

        public static string PivotFunOfFieldName(CultureInfo culture)
        {
            return provider.GetStringInCulture("Pivot_FunOfFieldName", culture);
        }

        public static string PivotGrandTotal(CultureInfo culture)
        {
            return provider.GetStringInCulture("Pivot_GrandTotal", culture);
        }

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

        public static string ShapeRangeNotInSameSheet(CultureInfo culture)
        {
            return provider.GetStringInCulture("Shape_RangeNotInSameSheet", culture);
        }

        public static string ShowValueAsNotSupportSetBaseField(CultureInfo culture)
        {
            return provider.GetStringInCulture("ShowValueAs_NotSupportSetBaseField", culture);
        }

        public static string ShowValueAsNotSupportSetBaseItem(CultureInfo culture)
        {
            return provider.GetStringInCulture("ShowValueAs_NotSupportSetBaseItem", culture);
        }

        public static string SignatureAttemptsToDeleteNotSigned(CultureInfo culture)
        {
            return provider.GetStringInCulture("Signature_AttemptsToDeleteNotSigned", culture);
        }

        public static string SignatureCannotCountersignInDigitalSignatureOnlyMode(CultureInfo culture)
        {
            return provider.GetStringInCulture("Signature_CannotCountersignInDigitalSignatureOnlyMode", culture);
        }

        /// <summary>
        /// This is the only member whose name matches the key "Signature_UnableToAddSignatureLine".
        /// </summary>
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

        public static string WatermarkNoLicenseExceedSaveNumber(CultureInfo culture)
        {
            return provider.GetStringInCulture("Watermark_NoLicense_ExceedSaveNumber", culture);
        }

        public static string WatermarkProductLicenseExpired(CultureInfo culture)
        {
            return provider.GetStringInCulture("Watermark_ProductLicenseExpired", culture);
        }

        public static string WatermarkWorksheetName(CultureInfo culture)
        {
            return provider.GetStringInCulture("Watermark_WorksheetName", culture);
        }

        public static string WordAt(CultureInfo culture)
        {
            return provider.GetStringInCulture("Word_At", culture);
        }

        public static string WorkbookReferenceFileUriNotSupported(CultureInfo culture)
        {
            return provider.GetStringInCulture("WorkbookReference_FileUriNotSupported", culture);
        }

        public static string WorkbookReferenceUriNoFileName(CultureInfo culture)
        {
            return provider.GetStringInCulture("WorkbookReference_UriNoFileName", culture);
        }

        /// <summary>
        /// This is the only member whose name matches the key "WorkbookReference_UriNoHost".
        /// </summary>
        public static string WorkbookReferenceUriNoHost(CultureInfo culture)
        {
            return provider.GetStringInCulture("WorkbookReference_UriNoHost", culture);
        }

        public static string ExceptionInvalidDataField(CultureInfo culture)
        {
            return provider.GetStringInCulture("Exception_InvalidDataField", culture);
        }

        /// <summary>
        /// Looks up any key by name in the current language, for keys that have no typed member
        /// here. The name must match the resource key exactly, including underscores and letter
        /// case as stored. What comes back for an unknown key is decided by the provider.
        /// </summary>
        public static string GetResourceByKey(string name)
        {
            return provider.GetString(name);
        }

        /// <summary>
        /// Looks up any key by name for the given culture, with the same key-matching rule as
        /// GetResourceByKey. The culture is passed straight to the provider.
        /// </summary>
        public static string GetResourceByKeyForCulture(string name, CultureInfo culture)
        {
            return provider.GetStringInCulture(name, culture);
        }
    }
}
