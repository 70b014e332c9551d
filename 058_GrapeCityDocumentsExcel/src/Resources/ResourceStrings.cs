/*
 * Exposes text resources as static string properties, each of which passes one fixed key to the
 * single shared ResourceTable held in provider and returns what GetString yields. Nothing is
 * stored in this class: every property read performs a fresh lookup, so the result reflects the
 * table at the moment of the read. Because provider is private, only code inside this class can
 * set or replace it. Every getter depends on provider being set before first use; reading any
 * property while the field is null throws NullReferenceException.
 */
namespace GrapeCity.Documents.Excel.Resources
{
    internal static partial class ResourceStrings
    {
        /// <summary>
        /// Shared by every property below and read on each access rather than captured, so
        /// replacing this static field changes what all properties return from their next read
        /// onward, process-wide.
        /// </summary>
        private static ResourceTable provider;
        /// <summary>
        /// Keys are literals written separately from property names: CalculatedItemGroupedField2
        /// reads CalculatedItem_GroupedField, where the key gains an underscore and drops the
        /// trailing 2. Renaming a property leaves the lookup untouched, while editing the literal
        /// changes which table entry is returned.
        /// </summary>
        public static string CalculatedItemGroupedField2 => provider.GetString("CalculatedItem_GroupedField");
        public static string CalculatedItemInvalidItemName2 => provider.GetString("CalculatedItem_InvalidItemName");
        /// <summary>
        /// The key must match the table entry exactly as passed here; for a new property, copy the
        /// key from the resource table rather than rebuilding it from the property name.
        /// </summary>
        public static string CalculatedItemOtherField2 => provider.GetString("CalculatedItem_OtherField");
        /// <summary>
        /// The key keeps the Range2 inside its text and drops only the final 2 of the property
        /// name, so a key cannot be derived by stripping every digit from the name.
        /// </summary>
        public static string CurrentRangeAndRange2MustInSameSheet2 => provider.GetString("CurrentRangeAndRange2MustInSameSheet");
        /// <summary>
        /// From here on, most keys start with Exception_ followed by an area segment such as
        /// Drawing, Pivot or Slicer. That prefix is part of the literal and must be kept in any key
        /// added to these runs.
        /// </summary>
        public static string ExceptionArrayEmpty2 => provider.GetString("Exception_ArrayEmpty");
        /// <summary>
        /// The key uses two underscores after the prefix, Exception_Axis_NotEntireLine, while the
        /// property name joins all three parts; underscores cannot be inferred from the casing of
        /// the name.
        /// </summary>
        public static string ExceptionAxisNotEntireLine2 => provider.GetString("Exception_Axis_NotEntireLine");
        public static string ExceptionBindingFailurePrefix2 => provider.GetString("Exception_BindingFailure_Prefix");
        public static string ExceptionCalcItemExist2 => provider.GetString("Exception_CalcItemExist");
        public static string ExceptionCalculatedFieldOrientation2 => provider.GetString("Exception_CalculatedFieldOrientation");
        public static string ExceptionChartDataTableNotSupportedChartType2 => provider.GetString("Exception_ChartDataTable_NotSupportedChartType");
        public static string ExceptionChartDataTypeHasDataTableIsFalse2 => provider.GetString("Exception_ChartDataType_HasDataTableIsFalse");
        public static string ExceptionChartSheetHasNoChart2 => provider.GetString("Exception_ChartSheet_HasNoChart");
        /// <summary>
        /// The two comment-related keys differ in their area segment, Comment versus
        /// CommentThreaded, even though both property names begin with ExceptionComment.
        /// </summary>
        public static string ExceptionCommentAddFail2 => provider.GetString("Exception_Comment_AddFail");
        public static string ExceptionCommentThreadedAlreadyExistWhenAdding2 => provider.GetString("Exception_CommentThreaded_AlreadyExistWhenAdding");
        public static string ExceptionCommentThreadedModifyWhenResolved2 => provider.GetString("Exception_CommentThreaded_ModifyWhenResolved");
        public static string ExceptionConditionalFormatNoOperator2 => provider.GetString("Exception_ConditionalFormat_NoOperator");
        public static string ExceptionCopySheetError2 => provider.GetString("Exception_CopySheetError");
        /// <summary>
        /// The three Exception_Core_ keys share one segment; the property names keep Core but drop
        /// the underscores and add the trailing 2.
        /// </summary>
        public static string ExceptionCoreInvalidDateTime2 => provider.GetString("Exception_Core_InvalidDateTime");
        public static string ExceptionCoreInvalidDefaultValue2 => provider.GetString("Exception_Core_InvalidDefaultValue");
        public static string ExceptionCoreKeyExist2 => provider.GetString("Exception_Core_KeyExist");
        public static string ExceptionCriteria1Invalid2 => provider.GetString("Exception_Criteria1_Invalid");
        public static string ExceptionCustomViewInvalidOperation2 => provider.GetString("Exception_CustomView_InvalidOperation");
        public static string ExceptionDataArrayFormulaWithMergeCell2 => provider.GetString("Exception_Data_ArrayFormulaWithMergeCell");
        public static string ExceptionDataCanNotCharacters2 => provider.GetString("Exception_Data_CanNotCharacters");
        public static string ExceptionDataCanNotOperateOnMultipleRuns2 => provider.GetString("Exception_Data_CanNotOperateOnMultipleRuns");
        /// <summary>
        /// This name has no trailing 2, yet its key Exception_Data_PartOfArrayIsChanged follows the
        /// same pattern as its neighbours; callers must use the name exactly as declared.
        /// </summary>
        public static string ExceptionDataPartOfArrayIsChanged => provider.GetString("Exception_Data_PartOfArrayIsChanged");
        /// <summary>
        /// This key splits the area into Data_Validation and ends in No_Formula. The four keys that
        /// follow use the joined DataValidation segment instead. The property names collapse both
        /// forms into ExceptionDataValidation, so the key for a name in this group can only be read
        /// from here.
        /// </summary>
        public static string ExceptionDataValidationNoFormula2 => provider.GetString("Exception_Data_Validation_No_Formula");
        public static string ExceptionDataWrongRankOfArray2 => provider.GetString("Exception_Data_WrongRankOfArray");
        public static string ExceptionDataValidationAlreadHasValidation2 => provider.GetString("Exception_DataValidation_AlreadHasValidation");
        public static string ExceptionDataValidationHasNoValidationCell2 => provider.GetString("Exception_DataValidation_HasNoValidationCell");
        public static string ExceptionDataValidationMultipleValidation2 => provider.GetString("Exception_DataValidation_MultipleValidation");
        public static string ExceptionDataValidationNoValidation2 => provider.GetString("Exception_DataValidation_NoValidation");
        public static string ExceptionDefinedNameTableName2 => provider.GetString("Exception_DefinedName_TableName");
        /// <summary>
        /// No trailing 2 on this name. The literal Exception_DocumentProperty_DulicateName is
        /// passed as written, so the lookup succeeds only if the table holds an entry spelled the
        /// same way.
        /// </summary>
        public static string ExceptionDocumentPropertyDulicateName => provider.GetString("Exception_DocumentProperty_DulicateName");
        /// <summary>
        /// Each property from here through ExceptionDrawingTickLabelSpacing2, twenty-six in all,
        /// reads a key under Exception_Drawing_; the name is the key with underscores removed plus
        /// a trailing 2.
        /// </summary>
        public static string ExceptionDrawingCanNotSetChartTypeForStockChart2 => provider.GetString("Exception_Drawing_CanNotSetChartTypeForStockChart");
        public static string ExceptionDrawingChange3DOfAxisGroup2 => provider.GetString("Exception_Drawing_Change3DOfAxisGroup");
        public static string ExceptionDrawingChange3DOfSeries2 => provider.GetString("Exception_Drawing_Change3DOfSeries");
        public static string ExceptionDrawingCombo2 => provider.GetString("Exception_Drawing_Combo");
        /// <summary>
        /// Exception_Drawing_EmptyArray is a separate key from Exception_ArrayEmpty above: the two
        /// differ in both segment and word order, so they may return different text.
        /// </summary>
        public static string ExceptionDrawingEmptyArray2 => provider.GetString("Exception_Drawing_EmptyArray");
        public static string ExceptionDrawingEnsureAxisCategoryType2 => provider.GetString("Exception_Drawing_EnsureAxisCategoryType");
        public static string ExceptionDrawingEnsureAxisType2 => provider.GetString("Exception_Drawing_EnsureAxisType");
        public static string ExceptionDrawingEnsureNotAxisCategoryType2 => provider.GetString("Exception_Drawing_EnsureNotAxisCategoryType");
        public static string ExceptionDrawingEnsureNotAxisType2 => provider.GetString("Exception_Drawing_EnsureNotAxisType");
        public static string ExceptionDrawingInvalidArrayElement2 => provider.GetString("Exception_Drawing_InvalidArrayElement");
        public static string ExceptionDrawingInvalidChartType2 => provider.GetString("Exception_Drawing_InvalidChartType");
        public static string ExceptionDrawingInvalidPosition2 => provider.GetString("Exception_Drawing_InvalidPosition");
        public static string ExceptionDrawingInvalidReference2 => provider.GetString("Exception_Drawing_InvalidReference");
        public static string ExceptionDrawingInvalidValue2 => provider.GetString("Exception_Drawing_InvalidValue");
        /// <summary>
        /// Exception_Drawing_LogBase, like every key here, is resolved by the provider at the time
        /// of each read, so a change in the table takes effect without touching this property.
        /// </summary>
        public static string ExceptionDrawingLogBase2 => provider.GetString("Exception_Drawing_LogBase");
        public static string ExceptionDrawingNonUnionFormula2 => provider.GetString("Exception_Drawing_NonUnionFormula");
        public static string ExceptionDrawingNoRange2 => provider.GetString("Exception_Drawing_NoRange");
        public static string ExceptionDrawingNoReferenceNode2 => provider.GetString("Exception_Drawing_NoReferenceNode");
        public static string ExceptionDrawingNoSingleRange2 => provider.GetString("Exception_Drawing_NoSingleRange");
        public static string ExceptionDrawingNotInteger2 => provider.GetString("Exception_Drawing_NotInteger");
        public static string ExceptionDrawingNotSupportErrorBar2 => provider.GetString("Exception_Drawing_NotSupportErrorBar");
        public static string ExceptionDrawingNotSupportXErrorBar2 => provider.GetString("Exception_Drawing_NotSupportXErrorBar");
        public static string ExceptionDrawingNotTheSameSheet2 => provider.GetString("Exception_Drawing_NotTheSameSheet");
        public static string ExceptionDrawingSameAxis2 => provider.GetString("Exception_Drawing_SameAxis");
        public static string ExceptionDrawingSeriesName2 => provider.GetString("Exception_Drawing_SeriesName");
        public static string ExceptionDrawingTickLabelSpacing2 => provider.GetString("Exception_Drawing_TickLabelSpacing");
        /// <summary>
        /// These two keys, Exception_ElementNull and Exception_ElementTypeError, carry no area
        /// segment after the Exception_ prefix.
        /// </summary>
        public static string ExceptionElementNull2 => provider.GetString("Exception_ElementNull");
        public static string ExceptionElementTypeError2 => provider.GetString("Exception_ElementTypeError");
        /// <summary>
        /// The three encryption keys share the Exception_Encrypt_ segment and differ only in their
        /// last part: Fail, InvalidPassword and NoPassword.
        /// </summary>
        public static string ExceptionEncryptFail2 => provider.GetString("Exception_Encrypt_Fail");
        public static string ExceptionEncryptInvalidPassword2 => provider.GetString("Exception_Encrypt_InvalidPassword");
        public static string ExceptionEncryptNoPassword2 => provider.GetString("Exception_Encrypt_NoPassword");
        public static string ExceptionErrorMessage2 => provider.GetString("Exception_ErrorMessage");
        public static string ExceptionFillWrongPosition2 => provider.GetString("Exception_Fill_WrongPosition");
        /// <summary>
        /// Four keys share Exception_Filter_. The name ExceptionFilterInvalidTrue2, for example,
        /// maps to Exception_Filter_InvalidTrue.
        /// </summary>
        public static string ExceptionFilterColumnIsOutOfRange2 => provider.GetString("Exception_Filter_ColumnIsOutOfRange");
        public static string ExceptionFilterIntersectWithTable2 => provider.GetString("Exception_Filter_IntersectWithTable");
        public static string ExceptionFilterInvalidTrue2 => provider.GetString("Exception_Filter_InvalidTrue");
        public static string ExceptionFilterNoFilter2 => provider.GetString("Exception_Filter_NoFilter");
        /// <summary>
        /// Both keys in this pair share the Exception_Format_ segment.
        /// </summary>
        public static string ExceptionFormatEmptyString2 => provider.GetString("Exception_Format_EmptyString");
        public static string ExceptionFormatInvalidChar2 => provider.GetString("Exception_Format_InvalidChar");
        /// <summary>
        /// Seven keys share Exception_Formula_, from CanNotEvaluateFormula through NameExists.
        /// ExceptionFormulaDuplicateName2 and ExceptionInvalidArgumentDuplicateName2 read distinct
        /// keys even though both names end in DuplicateName.
        /// </summary>
        public static string ExceptionFormulaCanNotEvaluateFormula2 => provider.GetString("Exception_Formula_CanNotEvaluateFormula");
        public static string ExceptionFormulaCanNotGetRange2 => provider.GetString("Exception_Formula_CanNotGetRange");
        public static string ExceptionFormulaDuplicateName2 => provider.GetString("Exception_Formula_DuplicateName");
        public static string ExceptionFormulaInvalid2 => provider.GetString("Exception_Formula_Invalid");
        public static string ExceptionFormulaInvalidArrayFormulas2 => provider.GetString("Exception_Formula_InvalidArrayFormulas");
        public static string ExceptionFormulaInvalidParameters2 => provider.GetString("Exception_Formula_InvalidParameters");
        public static string ExceptionFormulaNameExists2 => provider.GetString("Exception_Formula_NameExists");
        /// <summary>
        /// The horizontal and vertical page-break keys sit apart in this list, but their property
        /// names and keys share the same PageBreaks_Limits shape.
        /// </summary>
        public static string ExceptionHorizontalPageBreaksLimits2 => provider.GetString("Exception_HorizontalPageBreaks_Limits");
        /// <summary>
        /// Worked case: ExceptionIdLessThan02 reads Exception_IdLessThan0. The 0 belongs to the key
        /// and only the trailing 2 is added to the name.
        /// </summary>
        public static string ExceptionIdLessThan02 => provider.GetString("Exception_IdLessThan0");
        public static string ExceptionIndexContainsDuplicates2 => provider.GetString("Exception_IndexContainsDuplicates");
        public static string ExceptionIndexContainsNullItemAtIndex2 => provider.GetString("Exception_IndexContainsNullItemAtIndex");
        /// <summary>
        /// The key splits Invalid from IJsonSerializer and Serialize with underscores, and the next
        /// key splits Zip_File_Format the same way. The property names drop all of those
        /// underscores.
        /// </summary>
        public static string ExceptionInvalidIJsonSerializerSerialize2 => provider.GetString("Exception_Invalid_IJsonSerializer_Serialize");
        public static string ExceptionInvalidZipFileFormat2 => provider.GetString("Exception_Invalid_Zip_File_Format");
        /// <summary>
        /// Three keys grow from Exception_InvalidArgument: the bare key, then _Duplicate and
        /// _DuplicateName. Each is a separate table entry, not a variation computed at run time.
        /// </summary>
        public static string ExceptionInvalidArgument2 => provider.GetString("Exception_InvalidArgument");
        public static string ExceptionInvalidArgumentDuplicate2 => provider.GetString("Exception_InvalidArgument_Duplicate");
        public static string ExceptionInvalidArgumentDuplicateName2 => provider.GetString("Exception_InvalidArgument_DuplicateName");
        public static string ExceptionInvalidCalcError2 => provider.GetString("Exception_InvalidCalcError");
        /// <summary>
        /// The two cast keys share Exception_InvalidCast_ and end in Int or Number.
        /// </summary>
        public static string ExceptionInvalidCastInt2 => provider.GetString("Exception_InvalidCast_Int");
        public static string ExceptionInvalidCastNumber2 => provider.GetString("Exception_InvalidCast_Number");
        public static string ExceptionInvalidCellName2 => provider.GetString("Exception_InvalidCellName");
        public static string ExceptionInvalidChartTypePivotChart2 => provider.GetString("Exception_InvalidChartType_PivotChart");
        public static string ExceptionInvalidColumnName2 => provider.GetString("Exception_InvalidColumnName");
        public static string ExceptionInvalidForMultipleSelection2 => provider.GetString("Exception_InvalidForMultipleSelection");
        public static string ExceptionInvalidLinkedPictureFormula2 => provider.GetString("Exception_InvalidLinkedPictureFormula");
        /// <summary>
        /// The bare Exception_InvalidOperation key is separate from the four that extend it with
        /// Selection_ or Table segments below. Reading this property never falls back to or
        /// combines with them.
        /// </summary>
        public static string ExceptionInvalidOperation2 => provider.GetString("Exception_InvalidOperation");
        /// <summary>
        /// The Selection keys add a third segment, Exception_InvalidOperation_Selection_Mixed,
        /// which the property name folds into ExceptionInvalidOperationSelectionMixed2.
        /// </summary>
        public static string ExceptionInvalidOperationSelectionMixed2 => provider.GetString("Exception_InvalidOperation_Selection_Mixed");
        public static string ExceptionInvalidOperationSelectionOverlapping2 => provider.GetString("Exception_InvalidOperation_Selection_Overlapping");
        public static string ExceptionInvalidOperationTableDamaged2 => provider.GetString("Exception_InvalidOperation_TableDamaged");
        public static string ExceptionInvalidOperationTableDamagedWhenBinding2 => provider.GetString("Exception_InvalidOperation_TableDamagedWhenBinding");
        public static string ExceptionInvalidPageNumberOrPageCountFunction2 => provider.GetString("Exception_InvalidPageNumberOrPageCountFunction");
        public static string ExceptionInvalidPasteOperation2 => provider.GetString("Exception_InvalidPasteOperation");
        public static string ExceptionInvalidRowName2 => provider.GetString("Exception_InvalidRowName");
        public static string ExceptionInvalidShapeFormula2 => provider.GetString("Exception_InvalidShapeFormula");
        public static string ExceptionInvalidSheetName2 => provider.GetString("Exception_InvalidSheetName");
        public static string ExceptionInvalidValue2 => provider.GetString("Exception_InvalidValue");
        public static string ExceptionItemMissing2 => provider.GetString("Exception_ItemMissing");
        public static string ExceptionJsonInvalidColorString2 => provider.GetString("Exception_Json_InvalidColorString");
        public static string ExceptionJsonInvalidImageFormat2 => provider.GetString("Exception_Json_InvalidImageFormat");
        public static string ExceptionJsonInvalidState2 => provider.GetString("Exception_Json_InvalidState");
        public static string ExceptionJsonWrongColorScaleCount2 => provider.GetString("Exception_Json_WrongColorScaleCount");
        /// <summary>
        /// Worked case: ExceptionLBound12 reads Exception_LBound1. The 1 is part of the key and the
        /// 2 is not, matching the pattern of ExceptionIdLessThan02.
        /// </summary>
        public static string ExceptionLBound12 => provider.GetString("Exception_LBound1");
        /// <summary>
        /// Of the eight license keys here, six spell the segment in lower case, Exception_license_,
        /// while ExceptionLicenseInvalidKey2 and ExceptionLicenseInvalidVersion2 use
        /// Exception_License_. The property names capitalize License in all eight, so the literal
        /// is the only record of the case used.
        /// </summary>
        public static string ExceptionLicenseCreateWorkbookEvaluationLicense2 => provider.GetString("Exception_license_CreateWorkbook_EvaluationLicense");
        public static string ExceptionLicenseCreateWorkbookNoLicense2 => provider.GetString("Exception_license_CreateWorkbook_NoLicense");
        public static string ExceptionLicenseCreateWorkbookProductLicense2 => provider.GetString("Exception_license_CreateWorkbook_ProductLicense");
        public static string ExceptionLicenseInvalidKey2 => provider.GetString("Exception_License_InvalidKey");
        public static string ExceptionLicenseInvalidVersion2 => provider.GetString("Exception_License_InvalidVersion");
        public static string ExceptionLicenseOpenEvaluationLicense2 => provider.GetString("Exception_license_Open_EvaluationLicense");
        public static string ExceptionLicenseOpenNoLicense2 => provider.GetString("Exception_license_Open_NoLicense");
        public static string ExceptionLicenseOpenProductLicense2 => provider.GetString("Exception_license_Open_ProductLicense");
        /// <summary>
        /// Each of these single-segment keys, such as Exception_NameSyntaxError, is read through
        /// the same provider call as the longer keys; the segment count has no effect on how the
        /// lookup works.
        /// </summary>
        public static string ExceptionNameSyntaxError2 => provider.GetString("Exception_NameSyntaxError");
        public static string ExceptionNegativeArgument2 => provider.GetString("Exception_NegativeArgument");
        public static string ExceptionNotAllowedDeletePareto2 => provider.GetString("Exception_NotAllowed_Delete_Pareto");
        public static string ExceptionNotImplemented2 => provider.GetString("Exception_NotImplemented");
        /// <summary>
        /// Exception_NotSupport_Decrypt and Exception_NotSupportCalculatedItem differ in whether
        /// NotSupport is followed by an underscore. Both are written as the table expects them.
        /// </summary>
        public static string ExceptionNotSupportDecrypt2 => provider.GetString("Exception_NotSupport_Decrypt");
        public static string ExceptionNotSupportCalculatedItem2 => provider.GetString("Exception_NotSupportCalculatedItem");
        public static string ExceptionNotSupported2 => provider.GetString("Exception_NotSupported");
        /// <summary>
        /// Exception_NotSupported, Exception_NotSupported_Sort_Merge and
        /// Exception_NotSupported_Value are three independent entries; a missing suffix entry does
        /// not fall back to the bare key in this code.
        /// </summary>
        public static string ExceptionNotSupportedSortMerge2 => provider.GetString("Exception_NotSupported_Sort_Merge");
        public static string ExceptionNotSupportedValue2 => provider.GetString("Exception_NotSupported_Value");
        public static string ExceptionNoVisibleSheet2 => provider.GetString("Exception_NoVisibleSheet");
        public static string ExceptionNullArgument2 => provider.GetString("Exception_NullArgument");
        public static string ExceptionNullViewName2 => provider.GetString("Exception_NullViewName");
        public static string ExceptionOpenNotSupportedFormat2 => provider.GetString("Exception_Open_NotSupportedFormat");
        public static string ExceptionOpenUseFromJson2 => provider.GetString("Exception_Open_UseFromJson");
        /// <summary>
        /// Both operator-node keys share the OperatorNode stem without an underscore between it and
        /// ChildrenCount or ChildType.
        /// </summary>
        public static string ExceptionOperatorNodeChildrenCount2 => provider.GetString("Exception_OperatorNodeChildrenCount");
        public static string ExceptionOperatorNodeChildType2 => provider.GetString("Exception_OperatorNodeChildType");
        /// <summary>
        /// Four keys begin Exception_OutOfRange. The ColumnWidth and ColumnWidthPixels keys are
        /// distinct entries despite the shared stem.
        /// </summary>
        public static string ExceptionOutOfRange2 => provider.GetString("Exception_OutOfRange");
        public static string ExceptionOutOfRangeColumnWidth2 => provider.GetString("Exception_OutOfRange_ColumnWidth");
        public static string ExceptionOutOfRangeColumnWidthPixels2 => provider.GetString("Exception_OutOfRange_ColumnWidthPixels");
        public static string ExceptionOutOfRangeIndex2 => provider.GetString("Exception_OutOfRange_Index");
        public static string ExceptionPageSetupImageTypeNotSupport2 => provider.GetString("Exception_PageSetup_ImageType_NotSupport");
        public static string ExceptionPathNoDir2 => provider.GetString("Exception_PathNoDir");
        public static string ExceptionPathNoFile2 => provider.GetString("Exception_PathNoFile");
        /// <summary>
        /// The eleven keys from here through the title-and-tail rows key use the upper-case segment
        /// Exception_PDF_, while the property names write it as ExceptionPdf.
        /// </summary>
        public static string ExceptionPdfFontsFolderPathNotExist2 => provider.GetString("Exception_PDF_FontsFolderPathNotExist");
        public static string ExceptionPdfKeepTogetherAndRepeatHeightTooLarge2 => provider.GetString("Exception_PDF_KeepTogetherAndRepeatHeightTooLarge");
        public static string ExceptionPdfKeepTogetherAndRepeatWidthTooLarge2 => provider.GetString("Exception_PDF_KeepTogetherAndRepeatWidthTooLarge");
        public static string ExceptionPdfKeepTogetherHeightTooLarge2 => provider.GetString("Exception_PDF_KeepTogetherHeightTooLarge");
        public static string ExceptionPdfKeepTogetherWidthTooLarge2 => provider.GetString("Exception_PDF_KeepTogetherWidthTooLarge");
        public static string ExceptionPdfNoContentToPrint2 => provider.GetString("Exception_PDF_NoContentToPrint");
        public static string ExceptionPdfRepeatHeightTooLarge2 => provider.GetString("Exception_PDF_RepeatHeightTooLarge");
        public static string ExceptionPdfRepeatWidthTooLarge2 => provider.GetString("Exception_PDF_RepeatWidthTooLarge");
        public static string ExceptionPdfSetFontsFolderPath2 => provider.GetString("Exception_PDF_SetFontsFolderPath");
        public static string ExceptionPdfTitleAndTailColumnsWidthTooLarge2 => provider.GetString("Exception_PDF_TitleAndTailColumnsWidthTooLarge");
        public static string ExceptionPdfTitleAndTailRowsHeightTooLarge2 => provider.GetString("Exception_PDF_TitleAndTailRowsHeightTooLarge");
        /// <summary>
        /// Twelve keys share Exception_Pivot_, ending at SubtotalLocationInvalidArg. They are
        /// separate from the later Pivot_ keys, which carry no Exception_ prefix.
        /// </summary>
        public static string ExceptionPivotAxisForbidden2 => provider.GetString("Exception_Pivot_AxisForbidden");
        public static string ExceptionPivotCannotClear2 => provider.GetString("Exception_Pivot_CannotClear");
        public static string ExceptionPivotDataOnly2 => provider.GetString("Exception_Pivot_DataOnly");
        public static string ExceptionPivotInvalidPivotItemPosition2 => provider.GetString("Exception_Pivot_InvalidPivotItemPosition");
        public static string ExceptionPivotInvalidRangeWhenAdd2 => provider.GetString("Exception_Pivot_InvalidRangeWhenAdd");
        public static string ExceptionPivotInvalidSource2 => provider.GetString("Exception_Pivot_InvalidSource");
        public static string ExceptionPivotNonDataOnly2 => provider.GetString("Exception_Pivot_NonDataOnly");
        public static string ExceptionPivotNullFieldName2 => provider.GetString("Exception_Pivot_NullFieldName");
        public static string ExceptionPivotPageOnly2 => provider.GetString("Exception_Pivot_PageOnly");
        public static string ExceptionPivotRefreshIsDisabled2 => provider.GetString("Exception_Pivot_RefreshIsDisabled");
        public static string ExceptionPivotStyleNotAvailable2 => provider.GetString("Exception_Pivot_StyleNotAvailable");
        public static string ExceptionPivotSubtotalLocationInvalidArg2 => provider.GetString("Exception_Pivot_SubtotalLocationInvalidArg");
        public static string ExceptionPrinterInvalidValue2 => provider.GetString("Exception_Printer_InvalidValue");
        /// <summary>
        /// Five keys share Exception_Range_. The following key uses the joined RangeJson segment
        /// and ends in Multi_Rects.
        /// </summary>
        public static string ExceptionRangeEmpty2 => provider.GetString("Exception_Range_Empty");
        public static string ExceptionRangeInvalid2 => provider.GetString("Exception_Range_Invalid");
        public static string ExceptionRangeMultiSelection2 => provider.GetString("Exception_Range_MultiSelection");
        public static string ExceptionRangeNumberFormatInvalid2 => provider.GetString("Exception_Range_NumberFormatInvalid");
        public static string ExceptionRangeSingleRowOrColumn2 => provider.GetString("Exception_Range_SingleRowOrColumn");
        public static string ExceptionRangeJsonMultiRects2 => provider.GetString("Exception_RangeJson_Multi_Rects");
        public static string ExceptionReferenceHasError2 => provider.GetString("Exception_ReferenceHasError");
        public static string ExceptionReferenceNoColumn2 => provider.GetString("Exception_ReferenceNoColumn");
        public static string ExceptionReferenceNoRow2 => provider.GetString("Exception_ReferenceNoRow");
        public static string ExceptionResizeTableNotAlign2 => provider.GetString("Exception_ResizeTable_NotAlign");
        public static string ExceptionResizeTableNotIntersect2 => provider.GetString("Exception_ResizeTable_NotIntersect");
        public static string ExceptionSelectedItemNotFound2 => provider.GetString("Exception_SelectedItem_NotFound");
        public static string ExceptionSequenceEmpty2 => provider.GetString("Exception_SequenceEmpty");
        /// <summary>
        /// Three keys use the Exception_Shape_ segment and two use Exception_ShapeRange_, whose
        /// names end in RequireMoreThan1Item2 and RequireMoreThan2Items2. In each case the final 2
        /// is dropped from the key while the earlier digit stays.
        /// </summary>
        public static string ExceptionShapeGetGroupItem2 => provider.GetString("Exception_Shape_GetGroupItem");
        public static string ExceptionShapeInvalidConnectionSite2 => provider.GetString("Exception_Shape_InvalidConnectionSite");
        public static string ExceptionShapeSize2 => provider.GetString("Exception_Shape_Size");
        public static string ExceptionShapeRangeRequireMoreThan1Item2 => provider.GetString("Exception_ShapeRange_RequireMoreThan1Item");
        public static string ExceptionShapeRangeRequireMoreThan2Items2 => provider.GetString("Exception_ShapeRange_RequireMoreThan2Items");
        public static string ExceptionSheetNotFoundInTargetWorkbook2 => provider.GetString("Exception_SheetNotFoundInTargetWorkbook");
        /// <summary>
        /// The three Exception_Shell_ keys share one segment; the property names keep Shell and add
        /// the trailing 2.
        /// </summary>
        public static string ExceptionShellFindAfterOutOfRange2 => provider.GetString("Exception_Shell_FindAfterOutOfRange");
        public static string ExceptionShellRangeShouldBeCell2 => provider.GetString("Exception_Shell_RangeShouldBeCell");
        public static string ExceptionShellWildcardNotSupported2 => provider.GetString("Exception_Shell_WildcardNotSupported");
        public static string ExceptionShowDetail2 => provider.GetString("Exception_ShowDetail");
        /// <summary>
        /// Five keys share Exception_SignatureLine_. They are distinct from the Signature_ and
        /// SignatureLine_ keys near the end, which have no Exception_ prefix.
        /// </summary>
        public static string ExceptionSignatureLineCountersignNotSignedFile2 => provider.GetString("Exception_SignatureLine_CountersignNotSignedFile");
        public static string ExceptionSignatureLineInternalError2 => provider.GetString("Exception_SignatureLine_InternalError");
        public static string ExceptionSignatureLineMissingSigOnVisibleSigLine2 => provider.GetString("Exception_SignatureLine_MissingSigOnVisibleSigLine");
        public static string ExceptionSignatureLineSigImageOnInvisibleSigLine2 => provider.GetString("Exception_SignatureLine_SigImageOnInvisibleSigLine");
        public static string ExceptionSignatureLineSigTextOnInvisibleSigLine2 => provider.GetString("Exception_SignatureLine_SigTextOnInvisibleSigLine");
        /// <summary>
        /// This name has no trailing 2 and its key is spelled DulicateName. The next key,
        /// Exception_Slicer_DuplicateName_Cache, is spelled differently, so the two read separate
        /// entries.
        /// </summary>
        public static string ExceptionSlicerDulicateName => provider.GetString("Exception_Slicer_DulicateName");
        /// <summary>
        /// Thirteen keys in all use Exception_Slicer_, from DulicateName through
        /// TableColumnMissing.
        /// </summary>
        public static string ExceptionSlicerDuplicateNameCache2 => provider.GetString("Exception_Slicer_DuplicateName_Cache");
        public static string ExceptionSlicerInvalidCache2 => provider.GetString("Exception_Slicer_InvalidCache");
        public static string ExceptionSlicerInvalidName2 => provider.GetString("Exception_Slicer_InvalidName");
        public static string ExceptionSlicerInvalidSize2 => provider.GetString("Exception_Slicer_InvalidSize");
        public static string ExceptionSlicerInvalidSource2 => provider.GetString("Exception_Slicer_InvalidSource");
        public static string ExceptionSlicerNoWorksheet2 => provider.GetString("Exception_Slicer_NoWorksheet");
        public static string ExceptionSlicerNullSource2 => provider.GetString("Exception_Slicer_NullSource");
        public static string ExceptionSlicerNullSourceName2 => provider.GetString("Exception_Slicer_NullSourceName");
        public static string ExceptionSlicerPivotFieldMissing2 => provider.GetString("Exception_Slicer_PivotFieldMissing");
        public static string ExceptionSlicerSourceNameMissing2 => provider.GetString("Exception_Slicer_SourceNameMissing");
        public static string ExceptionSlicerStyleNotAvailable2 => provider.GetString("Exception_Slicer_StyleNotAvailable");
        public static string ExceptionSlicerTableColumnMissing2 => provider.GetString("Exception_Slicer_TableColumnMissing");
        public static string ExceptionSparklineInvalidLocalRange2 => provider.GetString("Exception_Sparkline_InvalidLocalRange");
        /// <summary>
        /// The three style keys share Exception_Style_. The table keys that follow use their own
        /// Exception_Table_ segment, including the two that mention styles.
        /// </summary>
        public static string ExceptionStyleApplyNameStyle2 => provider.GetString("Exception_Style_ApplyNameStyle");
        public static string ExceptionStyleCannotRemove2 => provider.GetString("Exception_Style_CannotRemove");
        public static string ExceptionStyleInvalidFormat2 => provider.GetString("Exception_Style_InvalidFormat");
        public static string ExceptionSyntaxErrorFormula2 => provider.GetString("Exception_SyntaxErrorFormula");
        /// <summary>
        /// Ten keys share Exception_Table_. ExceptionTableShowHeaderOutOfRange2 reads
        /// Exception_Table_ShowHeader_OutOfRange, which has one more underscore than its name
        /// suggests.
        /// </summary>
        public static string ExceptionTableAdd2 => provider.GetString("Exception_Table_Add");
        public static string ExceptionTableChangeRange2 => provider.GetString("Exception_Table_ChangeRange");
        public static string ExceptionTableDeleteRow2 => provider.GetString("Exception_Table_DeleteRow");
        public static string ExceptionTableDeleteStyle2 => provider.GetString("Exception_Table_DeleteStyle");
        public static string ExceptionTableInvalidStyleName2 => provider.GetString("Exception_Table_InvalidStyleName");
        public static string ExceptionTableRemoveBuildinStyle2 => provider.GetString("Exception_Table_RemoveBuildinStyle");
        public static string ExceptionTableShowHeaderOutOfRange2 => provider.GetString("Exception_Table_ShowHeader_OutOfRange");
        public static string ExceptionTableTableStyleNameIsNull2 => provider.GetString("Exception_Table_TableStyleNameIsNull");
        public static string ExceptionTableWrongColumn2 => provider.GetString("Exception_Table_WrongColumn");
        public static string ExceptionTableWrongStyleName2 => provider.GetString("Exception_Table_WrongStyleName");
        public static string ExceptionThemeInvalidName2 => provider.GetString("Exception_Theme_InvalidName");
        public static string ExceptionUnsupportedImageType2 => provider.GetString("Exception_Unsupported_ImageType");
        /// <summary>
        /// The two value keys, Exception_ValueInfinite and Exception_ValueNaN, are separate entries
        /// with no shared segment beyond the Exception_ prefix.
        /// </summary>
        public static string ExceptionValueInfinite2 => provider.GetString("Exception_ValueInfinite");
        public static string ExceptionValueNaN2 => provider.GetString("Exception_ValueNaN");
        public static string ExceptionVerticalPageBreaksLimits2 => provider.GetString("Exception_VerticalPageBreaks_Limits");
        public static string ExceptionWorksheetCollectionTooSmall2 => provider.GetString("Exception_WorksheetCollectionTooSmall");
        public static string ExceptionWorksheetNotExists2 => provider.GetString("Exception_WorksheetNotExists");
        public static string ExceptionWorksheetNotFound2 => provider.GetString("Exception_WorksheetNotFound");
        public static string ExceptionWritePasswordTooLong2 => provider.GetString("Exception_WritePassword_TooLong");
        public static string ExceptionWriteReservedByInvalid2 => provider.GetString("Exception_WriteReservedBy_Invalid");
        /// <summary>
        /// This name lacks the trailing 2. Its key Exception_WrongType_CF_FromJson carries three
        /// segments after the prefix, all joined in the name.
        /// </summary>
        public static string ExceptionWrongTypeCFFromJson => provider.GetString("Exception_WrongType_CF_FromJson");
        /// <summary>
        /// The keys from here on carry no Exception_ prefix. The four ImageWatermark_ keys read
        /// entries for evaluation, expired evaluation, no license and expired product license.
        /// </summary>
        public static string ImageWatermarkEvaluationLicense2 => provider.GetString("ImageWatermark_EvaluationLicense");
        public static string ImageWatermarkEvaluationLicenseExpired2 => provider.GetString("ImageWatermark_EvaluationLicenseExpired");
        public static string ImageWatermarkNoLicense2 => provider.GetString("ImageWatermark_NoLicense");
        public static string ImageWatermarkProductLicenseExpired2 => provider.GetString("ImageWatermark_ProductLicenseExpired");
        /// <summary>
        /// The License_ prefix here is a distinct segment from Exception_License_ and
        /// Exception_license_ above.
        /// </summary>
        public static string LicenseNoLicenseOpenSaveCountError2 => provider.GetString("License_NoLicenseOpenSaveCountError");
        /// <summary>
        /// Eleven Outline_GrandTotal_ keys are followed by eleven Outline_Subtotal_ keys with the
        /// same endings, from Average through Varp. Each ending therefore has one grand-total entry
        /// and one subtotal entry, read by separate properties.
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
        /// This block uses the Outline_Subtotal_ segment and repeats the function endings of the
        /// grand-total block: Average, Count, CountNums, Max, Min, Product, StdDev, StdDevp, Sum,
        /// Var and Varp.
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
        /// The four watermark keys here use the upper-case PDFWatermark_ prefix, while the property
        /// names write PdfWatermark. Their endings match the four ImageWatermark_ keys.
        /// </summary>
        public static string PdfWatermarkEvaluationLicense2 => provider.GetString("PDFWatermark_EvaluationLicense");
        public static string PdfWatermarkEvaluationLicenseExpired2 => provider.GetString("PDFWatermark_EvaluationLicenseExpired");
        public static string PdfWatermarkNoLicense2 => provider.GetString("PDFWatermark_NoLicense");
        public static string PdfWatermarkProductLicenseExpired2 => provider.GetString("PDFWatermark_ProductLicenseExpired");
        /// <summary>
        /// The keys from here through Pivot_Values use the Pivot_ prefix without Exception_.
        /// </summary>
        public static string PivotBlank2 => provider.GetString("Pivot_Blank");
        public static string PivotCircularReference2 => provider.GetString("Pivot_CircularReference");
        public static string PivotColumnLabels2 => provider.GetString("Pivot_ColumnLabels");
        public static string PivotFieldNameExist2 => provider.GetString("Pivot_FieldNameExist");
        public static string PivotFormulaNotSupport2 => provider.GetString("Pivot_FormulaNotSupport");
        /// <summary>
        /// Ten properties from PivotFunAverage2 through PivotFunVar2 each read the Pivot_Fun_ key
        /// matching their own ending.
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
        /// <summary>
        /// This property reads Pivot_Fun_Varp, the Varp ending that closes the Pivot_Fun_ run. The
        /// Pivot_FunOfFieldName key is read by PivotFunOfFieldName2 on the next line.
        /// </summary>
        public static string PivotFunOfFieldNameText => provider.GetString("Pivot_Fun_Varp");
        public static string PivotFunOfFieldName2 => provider.GetString("Pivot_FunOfFieldName");
        public static string PivotGrandTotal2 => provider.GetString("Pivot_GrandTotal");
        /// <summary>
        /// Pivot_ItemDataFieldName, Pivot_ItemFun, Pivot_ItemFunOfFieldName and Pivot_ItemTotal all
        /// share the Item stem directly after the Pivot_ prefix.
        /// </summary>
        public static string PivotItemDataFieldName2 => provider.GetString("Pivot_ItemDataFieldName");
        public static string PivotItemFun2 => provider.GetString("Pivot_ItemFun");
        public static string PivotItemFunOfFieldName2 => provider.GetString("Pivot_ItemFunOfFieldName");
        public static string PivotItemTotal2 => provider.GetString("Pivot_ItemTotal");
        public static string PivotRowLabels2 => provider.GetString("Pivot_RowLabels");
        public static string PivotTotalDataFieldName2 => provider.GetString("Pivot_TotalDataFieldName");
        public static string PivotValues2 => provider.GetString("Pivot_Values");
        /// <summary>
        /// Shape_RangeNotInSameSheet has no Exception_ prefix, unlike the Exception_Shape_ and
        /// Exception_ShapeRange_ keys above.
        /// </summary>
        public static string ShapeRangeNotInSameSheet2 => provider.GetString("Shape_RangeNotInSameSheet");
        /// <summary>
        /// Both ShowValueAs_ keys end in NotSupportSetBase, followed by Field or Item.
        /// </summary>
        public static string ShowValueAsNotSupportSetBaseField2 => provider.GetString("ShowValueAs_NotSupportSetBaseField");
        public static string ShowValueAsNotSupportSetBaseItem2 => provider.GetString("ShowValueAs_NotSupportSetBaseItem");
        /// <summary>
        /// The two Signature_ keys carry long single-part endings, such as
        /// CannotCountersignInDigitalSignatureOnlyMode, copied into the property names unchanged
        /// apart from the trailing 2.
        /// </summary>
        public static string SignatureAttemptsToDeleteNotSigned2 => provider.GetString("Signature_AttemptsToDeleteNotSigned");
        public static string SignatureCannotCountersignInDigitalSignatureOnlyMode2 => provider.GetString("Signature_CannotCountersignInDigitalSignatureOnlyMode");
        /// <summary>
        /// This property reads Signature_UnableToAddSignatureLine, while the
        /// SignatureLine_InvalidSignature key is read by SignatureLineInvalidSignature2 on the next
        /// line.
        /// </summary>
        public static string SignatureLineInvalidSignatureText => provider.GetString("Signature_UnableToAddSignatureLine");
        /// <summary>
        /// The three SignatureLine_ keys end in InvalidSignature, RecoverableSignature and Signer.
        /// </summary>
        public static string SignatureLineInvalidSignature2 => provider.GetString("SignatureLine_InvalidSignature");
        public static string SignatureLineRecoverableSignature2 => provider.GetString("SignatureLine_RecoverableSignature");
        public static string SignatureLineSigner2 => provider.GetString("SignatureLine_Signer");
        public static string SlicerEmptyItem2 => provider.GetString("Slicer_EmptyItem");
        /// <summary>
        /// This key has no underscore at all and is the property name without its trailing 2.
        /// </summary>
        public static string TheOffsetedRangeExceedOutOfTheWorksheetBoundary2 => provider.GetString("TheOffsetedRangeExceedOutOfTheWorksheetBoundary");
        /// <summary>
        /// Two Watermark_ keys end the list, covering the evaluation and expired-evaluation
        /// entries. Like every property above, each read goes straight to provider.GetString with
        /// the literal key.
        /// </summary>
        public static string WatermarkEvaluationLicense2 => provider.GetString("Watermark_EvaluationLicense");
        public static string WatermarkEvaluationLicenseExpired2 => provider.GetString("Watermark_EvaluationLicenseExpired");
    }
}
