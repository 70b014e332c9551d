/*
 * Exposes message text as static members of ResourceStrings, each a one-line wrapper that passes a
 * fixed resource key to the provider member and returns what comes back. Members take one of two
 * shapes. Properties with no parameters call provider.GetString(key), so the provider alone
 * decides the language. Methods taking a CultureInfo call provider.GetStringInCulture(key,
 * culture), so the caller chooses the language on each call. Nothing is cached and no member has
 * state of its own; every access runs a new lookup through the shared provider.
 */
using System.Globalization;

namespace GrapeCity.Documents.Excel.Resources
{
	internal static partial class ResourceStrings
	{
		/// <summary>
		/// Property form: the only input is the literal key, and no culture is passed, so which
		/// language comes back rests wholly on provider.GetString. Because the key is a string
		/// literal, renaming this property does not change which entry is looked up.
		/// </summary>
		public static string WatermarkNoLicense2
		{
			get
			{
				return provider.GetString("Watermark_NoLicense");
			}
		}

		/// <summary>
		/// The key differs from the property name in a set way: underscores split it into parts and
		/// the trailing 2 is dropped. WatermarkNoLicenseExceedSaveNumber2 therefore looks up
		/// Watermark_NoLicense_ExceedSaveNumber, not a key spelled like the property.
		/// </summary>
		public static string WatermarkNoLicenseExceedSaveNumber2
		{
			get
			{
				return provider.GetString("Watermark_NoLicense_ExceedSaveNumber");
			}
		}

		/// <summary>
		/// No backing field keeps the text, so reading this property twice calls provider.GetString
		/// twice. If the provider returns something different between reads, the next read shows
		/// the change.
		/// </summary>
		public static string WatermarkProductLicenseExpired2
		{
			get
			{
				return provider.GetString("Watermark_ProductLicenseExpired");
			}
		}

		/// <summary>
		/// Whatever provider.GetString returns for this key goes to the caller as it is. This class
		/// adds no fallback text, trimming or formatting.
		/// </summary>
		public static string WatermarkWorksheetName2
		{
			get
			{
				return provider.GetString("Watermark_WorksheetName");
			}
		}

		/// <summary>
		/// The key Word_At has no Exception or Watermark group prefix, but it is fetched the same
		/// way as its neighbours: one GetString call with a literal key.
		/// </summary>
		public static string WordAt2
		{
			get
			{
				return provider.GetString("Word_At");
			}
		}

		/// <summary>
		/// Here the name-to-key rule gives WorkbookReference + FileUriNotSupported, joined by one
		/// underscore, once the trailing 2 is removed.
		/// </summary>
		public static string WorkbookReferenceFileUriNotSupported2
		{
			get
			{
				return provider.GetString("WorkbookReference_FileUriNotSupported");
			}
		}

		public static string WorkbookReferenceUriNoFileName2
		{
			get
			{
				return provider.GetString("WorkbookReference_UriNoFileName");
			}
		}

		public static string ExceptionInvalidDataFieldText
		{
			get
			{
				return provider.GetString("WorkbookReference_UriNoHost");
			}
		}

		/// <summary>
		/// The getter body is a single return statement, so reading the property has no side effect
		/// in this class beyond the provider call. Callers can read it as often as they need.
		/// </summary>
		public static string ExceptionInvalidDataField2
		{
			get
			{
				return provider.GetString("Exception_InvalidDataField");
			}
		}

		/// <summary>
		/// From here on each member is a method rather than a property, because it takes a
		/// CultureInfo. The argument goes to provider.GetStringInCulture unchanged, and this class
		/// makes no null check or substitution of its own.
		/// </summary>
		public static string CalculatedItemGroupedField(CultureInfo culture)
		{
			return provider.GetStringInCulture("CalculatedItem_GroupedField", culture);
		}

		/// <summary>
		/// This method and the ones around it share the CalculatedItem_ key prefix and differ only
		/// in the suffix. The caller picks the message language per call through culture.
		/// </summary>
		public static string CalculatedItemInvalidItemName(CultureInfo culture)
		{
			return provider.GetStringInCulture("CalculatedItem_InvalidItemName", culture);
		}

		public static string CalculatedItemOtherField(CultureInfo culture)
		{
			return provider.GetStringInCulture("CalculatedItem_OtherField", culture);
		}

		/// <summary>
		/// Here the key has neither a group prefix nor underscores. The literal
		/// CurrentRangeAndRange2MustInSameSheet is passed exactly as the method is named, so name
		/// and key match character for character.
		/// </summary>
		public static string CurrentRangeAndRange2MustInSameSheet(CultureInfo culture)
		{
			return provider.GetStringInCulture("CurrentRangeAndRange2MustInSameSheet", culture);
		}

		/// <summary>
		/// Most methods from here follow Exception_&lt;Detail&gt; or
		/// Exception_&lt;Area&gt;_&lt;Detail&gt;. For example, ExceptionArrayEmpty becomes
		/// Exception_ArrayEmpty by putting a single underscore after Exception.
		/// </summary>
		public static string ExceptionArrayEmpty(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_ArrayEmpty", culture);
		}

		/// <summary>
		/// A two-level key: Axis is the area segment and NotEntireLine the detail, each joined by
		/// an underscore. Removing the underscores gives back the method name.
		/// </summary>
		public static string ExceptionAxisNotEntireLine(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Axis_NotEntireLine", culture);
		}

		/// <summary>
		/// Only the text stored under Exception_BindingFailure_Prefix is returned. Any text that
		/// follows it in a message is put together by the caller, not here.
		/// </summary>
		public static string ExceptionBindingFailurePrefix(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_BindingFailure_Prefix", culture);
		}

		/// <summary>
		/// The key Exception_CalcItemExist keeps CalcItem as one segment with no underscore inside,
		/// so it does not share the CalculatedItem_ prefix of the methods above.
		/// </summary>
		public static string ExceptionCalcItemExist(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_CalcItemExist", culture);
		}

		public static string ExceptionCalculatedFieldOrientation(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_CalculatedFieldOrientation", culture);
		}

		/// <summary>
		/// ChartDataTable and ChartDataType are separate area segments, so these two keys have
		/// different prefixes even though their method names start alike.
		/// </summary>
		public static string ExceptionChartDataTableNotSupportedChartType(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_ChartDataTable_NotSupportedChartType", culture);
		}

		public static string ExceptionChartDataTypeHasDataTableIsFalse(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_ChartDataType_HasDataTableIsFalse", culture);
		}

		/// <summary>
		/// The key's area segment is ChartSheet, and the method name carries the same word with the
		/// underscores removed.
		/// </summary>
		public static string ExceptionChartSheetHasNoChart(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_ChartSheet_HasNoChart", culture);
		}

		/// <summary>
		/// The Comment and CommentThreaded areas are separate key prefixes.
		/// Exception_Comment_AddFail therefore does not share a prefix with the two CommentThreaded
		/// methods after it.
		/// </summary>
		public static string ExceptionCommentAddFail(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Comment_AddFail", culture);
		}

		/// <summary>
		/// Both CommentThreaded methods use Exception_CommentThreaded_ as the prefix and differ
		/// only in their detail segment.
		/// </summary>
		public static string ExceptionCommentThreadedAlreadyExistWhenAdding(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_CommentThreaded_AlreadyExistWhenAdding", culture);
		}

		public static string ExceptionCommentThreadedModifyWhenResolved(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_CommentThreaded_ModifyWhenResolved", culture);
		}

		/// <summary>
		/// Like every method in this block, the result is the provider's answer for a single
		/// literal key in the requested culture. No formatting arguments are applied here.
		/// </summary>
		public static string ExceptionConditionalFormatNoOperator(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_ConditionalFormat_NoOperator", culture);
		}

		/// <summary>
		/// Exception_CopySheetError has no area segment. The whole detail follows Exception_ after
		/// a single underscore.
		/// </summary>
		public static string ExceptionCopySheetError(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_CopySheetError", culture);
		}

		/// <summary>
		/// Core group: the three methods here use Exception_Core_. For example,
		/// ExceptionCoreKeyExist maps to Exception_Core_KeyExist.
		/// </summary>
		public static string ExceptionCoreInvalidDateTime(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Core_InvalidDateTime", culture);
		}

		public static string ExceptionCoreInvalidDefaultValue(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Core_InvalidDefaultValue", culture);
		}

		public static string ExceptionCoreKeyExist(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Core_KeyExist", culture);
		}

		public static string ExceptionCriteria1Invalid(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Criteria1_Invalid", culture);
		}

		public static string ExceptionCustomViewInvalidOperation(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_CustomView_InvalidOperation", culture);
		}

		/// <summary>
		/// Data group: the keys here use Exception_Data_. ExceptionDataArrayFormulaWithMergeCell
		/// becomes Exception_Data_ArrayFormulaWithMergeCell.
		/// </summary>
		public static string ExceptionDataArrayFormulaWithMergeCell(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Data_ArrayFormulaWithMergeCell", culture);
		}

		public static string ExceptionDataCanNotCharacters(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Data_CanNotCharacters", culture);
		}

		public static string ExceptionDataCanNotOperateOnMultipleRuns(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Data_CanNotOperateOnMultipleRuns", culture);
		}

		/// <summary>
		/// The trailing 2 in the method name does not appear in the key, which ends at
		/// PartOfArrayIsChanged. This matches the rule shown for the properties above.
		/// </summary>
		public static string ExceptionDataPartOfArrayIsChanged2(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Data_PartOfArrayIsChanged", culture);
		}

		/// <summary>
		/// The key here splits Data and Validation into separate segments and adds an underscore
		/// inside No_Formula. It does not use the DataValidation_ prefix of the next four methods,
		/// so the method name alone does not reveal which prefix a DataValidation key uses.
		/// </summary>
		public static string ExceptionDataValidationNoFormula(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Data_Validation_No_Formula", culture);
		}

		public static string ExceptionDataWrongRankOfArray(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Data_WrongRankOfArray", culture);
		}

		/// <summary>
		/// These four methods share Exception_DataValidation_ as one combined segment, unlike the
		/// Data_Validation split in the key of ExceptionDataValidationNoFormula.
		/// </summary>
		public static string ExceptionDataValidationAlreadHasValidation(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_DataValidation_AlreadHasValidation", culture);
		}

		public static string ExceptionDataValidationHasNoValidationCell(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_DataValidation_HasNoValidationCell", culture);
		}

		public static string ExceptionDataValidationMultipleValidation(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_DataValidation_MultipleValidation", culture);
		}

		public static string ExceptionDataValidationNoValidation(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_DataValidation_NoValidation", culture);
		}

		/// <summary>
		/// The area segment is DefinedName and the detail TableName. The two-word parts stay
		/// unbroken within each segment.
		/// </summary>
		public static string ExceptionDefinedNameTableName(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_DefinedName_TableName", culture);
		}

		public static string ExceptionDocumentPropertyDuplicateName(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_DocumentProperty_DulicateName", culture);
		}

		/// <summary>
		/// Drawing group: every method from here through ExceptionDrawingTickLabelSpacing,
		/// twenty-six in all, passes a key that starts with Exception_Drawing_.
		/// </summary>
		public static string ExceptionDrawingCanNotSetChartTypeForStockChart(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Drawing_CanNotSetChartTypeForStockChart", culture);
		}

		public static string ExceptionDrawingChange3DOfAxisGroup(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Drawing_Change3DOfAxisGroup", culture);
		}

		public static string ExceptionDrawingChange3DOfSeries(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Drawing_Change3DOfSeries", culture);
		}

		public static string ExceptionDrawingCombo(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Drawing_Combo", culture);
		}

		/// <summary>
		/// Each Drawing key puts exactly one underscore between Drawing and the detail, so
		/// ExceptionDrawingEmptyArray looks up Exception_Drawing_EmptyArray.
		/// </summary>
		public static string ExceptionDrawingEmptyArray(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Drawing_EmptyArray", culture);
		}

		public static string ExceptionDrawingEnsureAxisCategoryType(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Drawing_EnsureAxisCategoryType", culture);
		}

		public static string ExceptionDrawingEnsureAxisType(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Drawing_EnsureAxisType", culture);
		}

		public static string ExceptionDrawingEnsureNotAxisCategoryType(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Drawing_EnsureNotAxisCategoryType", culture);
		}

		public static string ExceptionDrawingEnsureNotAxisType(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Drawing_EnsureNotAxisType", culture);
		}

		public static string ExceptionDrawingInvalidArrayElement(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Drawing_InvalidArrayElement", culture);
		}

		/// <summary>
		/// As with its neighbours, culture is the only argument, and the key is fixed at compile
		/// time. A message in a different language needs a different culture, not a different
		/// method.
		/// </summary>
		public static string ExceptionDrawingInvalidChartType(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Drawing_InvalidChartType", culture);
		}

		public static string ExceptionDrawingInvalidPosition(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Drawing_InvalidPosition", culture);
		}

		public static string ExceptionDrawingInvalidReference(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Drawing_InvalidReference", culture);
		}

		public static string ExceptionDrawingInvalidValue(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Drawing_InvalidValue", culture);
		}

		public static string ExceptionDrawingLogBase(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Drawing_LogBase", culture);
		}

		public static string ExceptionDrawingNonUnionFormula(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Drawing_NonUnionFormula", culture);
		}

		public static string ExceptionDrawingNoRange(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Drawing_NoRange", culture);
		}

		public static string ExceptionDrawingNoReferenceNode(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Drawing_NoReferenceNode", culture);
		}

		/// <summary>
		/// The NoRange and NoSingleRange methods look up two separate keys. Choosing between those
		/// messages is left to the callers.
		/// </summary>
		public static string ExceptionDrawingNoSingleRange(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Drawing_NoSingleRange", culture);
		}

		public static string ExceptionDrawingNotInteger(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Drawing_NotInteger", culture);
		}

		public static string ExceptionDrawingNotSupportErrorBar(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Drawing_NotSupportErrorBar", culture);
		}

		public static string ExceptionDrawingNotSupportXErrorBar(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Drawing_NotSupportXErrorBar", culture);
		}

		public static string ExceptionDrawingNotTheSameSheet(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Drawing_NotTheSameSheet", culture);
		}

		public static string ExceptionDrawingSameAxis(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Drawing_SameAxis", culture);
		}

		public static string ExceptionDrawingSeriesName(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Drawing_SeriesName", culture);
		}

		/// <summary>
		/// Last member of the Drawing group. The next method's key starts with Exception_ and has
		/// no area segment.
		/// </summary>
		public static string ExceptionDrawingTickLabelSpacing(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Drawing_TickLabelSpacing", culture);
		}

		public static string ExceptionElementNull(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_ElementNull", culture);
		}

		/// <summary>
		/// Exception_ElementNull and Exception_ElementTypeError both have no area segment, so their
		/// detail follows Exception_ directly.
		/// </summary>
		public static string ExceptionElementTypeError(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_ElementTypeError", culture);
		}

		/// <summary>
		/// Encrypt group: these three methods share Exception_Encrypt_, and each key's detail
		/// segment matches the end of its method name.
		/// </summary>
		public static string ExceptionEncryptFail(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Encrypt_Fail", culture);
		}

		public static string ExceptionEncryptInvalidPassword(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Encrypt_InvalidPassword", culture);
		}

		public static string ExceptionEncryptNoPassword(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Encrypt_NoPassword", culture);
		}

		/// <summary>
		/// The key Exception_ErrorMessage is a single detail word after the prefix, fetched through
		/// the same culture-aware call.
		/// </summary>
		public static string ExceptionErrorMessage(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_ErrorMessage", culture);
		}

		/// <summary>
		/// Exception_Fill_WrongPosition is the only key here with a Fill area segment.
		/// </summary>
		public static string ExceptionFillWrongPosition(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Fill_WrongPosition", culture);
		}

		/// <summary>
		/// Filter group: the four methods here share Exception_Filter_ and differ only in the
		/// detail.
		/// </summary>
		public static string ExceptionFilterColumnIsOutOfRange(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Filter_ColumnIsOutOfRange", culture);
		}

		public static string ExceptionFilterIntersectWithTable(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Filter_IntersectWithTable", culture);
		}

		public static string ExceptionFilterInvalidTrue(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Filter_InvalidTrue", culture);
		}

		public static string ExceptionFilterNoFilter(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Filter_NoFilter", culture);
		}

		/// <summary>
		/// Format group: two keys share Exception_Format_. Format, Formula and Style are separate
		/// prefixes, though all three concern cell content.
		/// </summary>
		public static string ExceptionFormatEmptyString(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Format_EmptyString", culture);
		}

		public static string ExceptionFormatInvalidChar(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Format_InvalidChar", culture);
		}

		/// <summary>
		/// Formula group: these seven methods use Exception_Formula_. For example,
		/// ExceptionFormulaNameExists maps to Exception_Formula_NameExists.
		/// </summary>
		public static string ExceptionFormulaCanNotEvaluateFormula(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Formula_CanNotEvaluateFormula", culture);
		}

		public static string ExceptionFormulaCanNotGetRange(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Formula_CanNotGetRange", culture);
		}

		public static string ExceptionFormulaDuplicateName(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Formula_DuplicateName", culture);
		}

		public static string ExceptionFormulaInvalid(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Formula_Invalid", culture);
		}

		public static string ExceptionFormulaInvalidArrayFormulas(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Formula_InvalidArrayFormulas", culture);
		}

		public static string ExceptionFormulaInvalidParameters(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Formula_InvalidParameters", culture);
		}

		public static string ExceptionFormulaNameExists(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Formula_NameExists", culture);
		}

		/// <summary>
		/// The horizontal and vertical page-break messages are separate keys.
		/// Exception_VerticalPageBreaks_Limits is looked up further down, and each direction has
		/// its own method.
		/// </summary>
		public static string ExceptionHorizontalPageBreaksLimits(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_HorizontalPageBreaks_Limits", culture);
		}

		/// <summary>
		/// The digit 0 belongs to the key Exception_IdLessThan0 itself; it is not a suffix that
		/// gets dropped like the trailing 2 on some names.
		/// </summary>
		public static string ExceptionIdLessThan0(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_IdLessThan0", culture);
		}

		/// <summary>
		/// Both Index keys keep the full detail in one segment after Exception_, with no Index_
		/// area prefix.
		/// </summary>
		public static string ExceptionIndexContainsDuplicates(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_IndexContainsDuplicates", culture);
		}

		public static string ExceptionIndexContainsNullItemAtIndex(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_IndexContainsNullItemAtIndex", culture);
		}

		/// <summary>
		/// Some keys have underscores inside the detail.
		/// Exception_Invalid_IJsonSerializer_Serialize and Exception_Invalid_Zip_File_Format cannot
		/// be rebuilt from their method names by a simple rule, so a similar new member must take
		/// the key as written.
		/// </summary>
		public static string ExceptionInvalidIJsonSerializerSerialize(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Invalid_IJsonSerializer_Serialize", culture);
		}

		public static string ExceptionInvalidZipFileFormat(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Invalid_Zip_File_Format", culture);
		}

		/// <summary>
		/// InvalidArgument family: the plain key Exception_InvalidArgument and two variants that
		/// add _Duplicate and _DuplicateName, each with its own method.
		/// </summary>
		public static string ExceptionInvalidArgument(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_InvalidArgument", culture);
		}

		public static string ExceptionInvalidArgumentDuplicate(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_InvalidArgument_Duplicate", culture);
		}

		public static string ExceptionInvalidArgumentDuplicateName(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_InvalidArgument_DuplicateName", culture);
		}

		public static string ExceptionInvalidCalcError(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_InvalidCalcError", culture);
		}

		/// <summary>
		/// InvalidCast keys split the target type into its own segment, as in
		/// Exception_InvalidCast_Int and Exception_InvalidCast_Number.
		/// </summary>
		public static string ExceptionInvalidCastInt(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_InvalidCast_Int", culture);
		}

		public static string ExceptionInvalidCastNumber(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_InvalidCast_Number", culture);
		}

		public static string ExceptionInvalidCellName(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_InvalidCellName", culture);
		}

		public static string ExceptionInvalidChartTypePivotChart(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_InvalidChartType_PivotChart", culture);
		}

		public static string ExceptionInvalidColumnName(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_InvalidColumnName", culture);
		}

		public static string ExceptionInvalidForMultipleSelection(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_InvalidForMultipleSelection", culture);
		}

		public static string ExceptionInvalidLinkedPictureFormula(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_InvalidLinkedPictureFormula", culture);
		}

		/// <summary>
		/// InvalidOperation family: the bare key here is followed by keys with the segments
		/// Selection_Mixed, Selection_Overlapping, TableDamaged and TableDamagedWhenBinding.
		/// </summary>
		public static string ExceptionInvalidOperation(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_InvalidOperation", culture);
		}

		/// <summary>
		/// Selection is its own segment in this key, so the key has four underscore-separated
		/// parts, not the three suggested by the prefix pattern.
		/// </summary>
		public static string ExceptionInvalidOperationSelectionMixed(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_InvalidOperation_Selection_Mixed", culture);
		}

		public static string ExceptionInvalidOperationSelectionOverlapping(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_InvalidOperation_Selection_Overlapping", culture);
		}

		public static string ExceptionInvalidOperationTableDamaged(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_InvalidOperation_TableDamaged", culture);
		}

		/// <summary>
		/// This key and the previous one differ only by the WhenBinding ending. They are separate
		/// entries, so each gets its own message text.
		/// </summary>
		public static string ExceptionInvalidOperationTableDamagedWhenBinding(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_InvalidOperation_TableDamagedWhenBinding", culture);
		}

		public static string ExceptionInvalidPageNumberOrPageCountFunction(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_InvalidPageNumberOrPageCountFunction", culture);
		}

		public static string ExceptionInvalidPasteOperation(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_InvalidPasteOperation", culture);
		}

		public static string ExceptionInvalidRowName(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_InvalidRowName", culture);
		}

		public static string ExceptionInvalidShapeFormula(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_InvalidShapeFormula", culture);
		}

		public static string ExceptionInvalidSheetName(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_InvalidSheetName", culture);
		}

		/// <summary>
		/// Exception_InvalidValue has no area segment. Exception_Drawing_InvalidValue and
		/// Exception_Printer_InvalidValue are separate keys with their own methods.
		/// </summary>
		public static string ExceptionInvalidValue(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_InvalidValue", culture);
		}

		public static string ExceptionItemMissing(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_ItemMissing", culture);
		}

		/// <summary>
		/// Json group: these four methods share Exception_Json_, and each detail segment matches
		/// the end of its method name.
		/// </summary>
		public static string ExceptionJsonInvalidColorString(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Json_InvalidColorString", culture);
		}

		public static string ExceptionJsonInvalidImageFormat(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Json_InvalidImageFormat", culture);
		}

		public static string ExceptionJsonInvalidState(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Json_InvalidState", culture);
		}

		public static string ExceptionJsonWrongColorScaleCount(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Json_WrongColorScaleCount", culture);
		}

		public static string ExceptionLBound1(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_LBound1", culture);
		}

		/// <summary>
		/// The license keys are not cased alike. This key and the Open ones use lowercase license,
		/// while ExceptionLicenseInvalidKey and ExceptionLicenseInvalidVersion pass License.
		/// Changing the case in a literal changes the string sent to the provider.
		/// </summary>
		public static string ExceptionLicenseCreateWorkbookEvaluationLicense(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_license_CreateWorkbook_EvaluationLicense", culture);
		}

		public static string ExceptionLicenseCreateWorkbookNoLicense(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_license_CreateWorkbook_NoLicense", culture);
		}

		public static string ExceptionLicenseCreateWorkbookProductLicense(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_license_CreateWorkbook_ProductLicense", culture);
		}

		/// <summary>
		/// Capital L here, unlike the CreateWorkbook and Open keys nearby. The method names are all
		/// in PascalCase either way.
		/// </summary>
		public static string ExceptionLicenseInvalidKey(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_License_InvalidKey", culture);
		}

		public static string ExceptionLicenseInvalidVersion(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_License_InvalidVersion", culture);
		}

		/// <summary>
		/// The Open keys mirror the CreateWorkbook ones: the same three license states with Open in
		/// place of CreateWorkbook, lowercase license included.
		/// </summary>
		public static string ExceptionLicenseOpenEvaluationLicense(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_license_Open_EvaluationLicense", culture);
		}

		public static string ExceptionLicenseOpenNoLicense(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_license_Open_NoLicense", culture);
		}

		public static string ExceptionLicenseOpenProductLicense(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_license_Open_ProductLicense", culture);
		}

		public static string ExceptionNameSyntaxError(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_NameSyntaxError", culture);
		}

		public static string ExceptionNegativeArgument(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_NegativeArgument", culture);
		}

		/// <summary>
		/// The key has four segments after Exception_: NotAllowed, Delete and Pareto, each split by
		/// an underscore.
		/// </summary>
		public static string ExceptionNotAllowedDeletePareto(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_NotAllowed_Delete_Pareto", culture);
		}

		public static string ExceptionNotImplemented(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_NotImplemented", culture);
		}

		/// <summary>
		/// NotSupport and NotSupported are both used as key segments. Exception_NotSupport_Decrypt
		/// uses an underscore, Exception_NotSupportCalculatedItem does not, and the next three
		/// methods use NotSupported.
		/// </summary>
		public static string ExceptionNotSupportDecrypt(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_NotSupport_Decrypt", culture);
		}

		public static string ExceptionNotSupportCalculatedItem(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_NotSupportCalculatedItem", culture);
		}

		public static string ExceptionNotSupported(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_NotSupported", culture);
		}

		/// <summary>
		/// Exception_NotSupported_Sort_Merge splits Sort and Merge into separate segments, while
		/// the method name joins them as SortMerge.
		/// </summary>
		public static string ExceptionNotSupportedSortMerge(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_NotSupported_Sort_Merge", culture);
		}

		public static string ExceptionNotSupportedValue(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_NotSupported_Value", culture);
		}

		public static string ExceptionNoVisibleSheet(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_NoVisibleSheet", culture);
		}

		public static string ExceptionNullArgument(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_NullArgument", culture);
		}

		public static string ExceptionNullViewName(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_NullViewName", culture);
		}

		/// <summary>
		/// Open group: two keys share Exception_Open_ and are separate from the
		/// Exception_license_Open_ keys above.
		/// </summary>
		public static string ExceptionOpenNotSupportedFormat(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Open_NotSupportedFormat", culture);
		}

		public static string ExceptionOpenUseFromJson(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Open_UseFromJson", culture);
		}

		/// <summary>
		/// Both OperatorNode keys keep the whole detail in one segment, so
		/// OperatorNodeChildrenCount and OperatorNodeChildType each follow Exception_ directly.
		/// </summary>
		public static string ExceptionOperatorNodeChildrenCount(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_OperatorNodeChildrenCount", culture);
		}

		public static string ExceptionOperatorNodeChildType(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_OperatorNodeChildType", culture);
		}

		/// <summary>
		/// OutOfRange family: the bare key here, then three keys that add _ColumnWidth,
		/// _ColumnWidthPixels and _Index.
		/// </summary>
		public static string ExceptionOutOfRange(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_OutOfRange", culture);
		}

		public static string ExceptionOutOfRangeColumnWidth(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_OutOfRange_ColumnWidth", culture);
		}

		public static string ExceptionOutOfRangeColumnWidthPixels(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_OutOfRange_ColumnWidthPixels", culture);
		}

		public static string ExceptionOutOfRangeIndex(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_OutOfRange_Index", culture);
		}

		/// <summary>
		/// Exception_PageSetup_ImageType_NotSupport has three segments after Exception_. The method
		/// name joins them and ends in NotSupport, not NotSupported.
		/// </summary>
		public static string ExceptionPageSetupImageTypeNotSupport(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_PageSetup_ImageType_NotSupport", culture);
		}

		/// <summary>
		/// The PathNoDir and PathNoFile keys have no area segment, and each has its own method.
		/// </summary>
		public static string ExceptionPathNoDir(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_PathNoDir", culture);
		}

		public static string ExceptionPathNoFile(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_PathNoFile", culture);
		}

		/// <summary>
		/// PDF group: the key uses PDF in capitals while the method names use Pdf. For example,
		/// ExceptionPdfNoContentToPrint looks up Exception_PDF_NoContentToPrint. All eleven methods
		/// through ExceptionPdfTitleAndTailRowsHeightTooLarge follow this pattern.
		/// </summary>
		public static string ExceptionPdfFontsFolderPathNotExist(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_PDF_FontsFolderPathNotExist", culture);
		}

		/// <summary>
		/// The KeepTogether, Repeat and TitleAndTail keys in this group come in height and width
		/// pairs. Each dimension has its own key, so each can have different text.
		/// </summary>
		public static string ExceptionPdfKeepTogetherAndRepeatHeightTooLarge(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_PDF_KeepTogetherAndRepeatHeightTooLarge", culture);
		}

		public static string ExceptionPdfKeepTogetherAndRepeatWidthTooLarge(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_PDF_KeepTogetherAndRepeatWidthTooLarge", culture);
		}

		public static string ExceptionPdfKeepTogetherHeightTooLarge(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_PDF_KeepTogetherHeightTooLarge", culture);
		}

		public static string ExceptionPdfKeepTogetherWidthTooLarge(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_PDF_KeepTogetherWidthTooLarge", culture);
		}

		public static string ExceptionPdfNoContentToPrint(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_PDF_NoContentToPrint", culture);
		}

		public static string ExceptionPdfRepeatHeightTooLarge(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_PDF_RepeatHeightTooLarge", culture);
		}

		public static string ExceptionPdfRepeatWidthTooLarge(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_PDF_RepeatWidthTooLarge", culture);
		}

		public static string ExceptionPdfSetFontsFolderPath(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_PDF_SetFontsFolderPath", culture);
		}

		public static string ExceptionPdfTitleAndTailColumnsWidthTooLarge(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_PDF_TitleAndTailColumnsWidthTooLarge", culture);
		}

		public static string ExceptionPdfTitleAndTailRowsHeightTooLarge(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_PDF_TitleAndTailRowsHeightTooLarge", culture);
		}

		/// <summary>
		/// Pivot group: all twelve methods through ExceptionPivotSubtotalLocationInvalidArg pass
		/// keys that start with Exception_Pivot_.
		/// </summary>
		public static string ExceptionPivotAxisForbidden(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Pivot_AxisForbidden", culture);
		}

		public static string ExceptionPivotCannotClear(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Pivot_CannotClear", culture);
		}

		public static string ExceptionPivotDataOnly(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Pivot_DataOnly", culture);
		}

		public static string ExceptionPivotInvalidPivotItemPosition(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Pivot_InvalidPivotItemPosition", culture);
		}

		public static string ExceptionPivotInvalidRangeWhenAdd(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Pivot_InvalidRangeWhenAdd", culture);
		}

		public static string ExceptionPivotInvalidSource(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Pivot_InvalidSource", culture);
		}

		public static string ExceptionPivotNonDataOnly(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Pivot_NonDataOnly", culture);
		}

		public static string ExceptionPivotNullFieldName(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Pivot_NullFieldName", culture);
		}

		public static string ExceptionPivotPageOnly(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Pivot_PageOnly", culture);
		}

		public static string ExceptionPivotRefreshIsDisabled(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Pivot_RefreshIsDisabled", culture);
		}

		public static string ExceptionPivotStyleNotAvailable(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Pivot_StyleNotAvailable", culture);
		}

		public static string ExceptionPivotSubtotalLocationInvalidArg(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Pivot_SubtotalLocationInvalidArg", culture);
		}

		/// <summary>
		/// Printer is the area segment here, which sets this key apart from the other InvalidValue
		/// keys.
		/// </summary>
		public static string ExceptionPrinterInvalidValue(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Printer_InvalidValue", culture);
		}

		/// <summary>
		/// Range group: five methods use Exception_Range_, followed by one key with the separate
		/// prefix Exception_RangeJson_.
		/// </summary>
		public static string ExceptionRangeEmpty(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Range_Empty", culture);
		}

		public static string ExceptionRangeInvalid(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Range_Invalid", culture);
		}

		public static string ExceptionRangeMultiSelection(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Range_MultiSelection", culture);
		}

		public static string ExceptionRangeNumberFormatInvalid(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Range_NumberFormatInvalid", culture);
		}

		public static string ExceptionRangeSingleRowOrColumn(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Range_SingleRowOrColumn", culture);
		}

		/// <summary>
		/// The detail here is Multi_Rects with an inner underscore, while the method name ends in
		/// MultiRects.
		/// </summary>
		public static string ExceptionRangeJsonMultiRects(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_RangeJson_Multi_Rects", culture);
		}

		/// <summary>
		/// Reference keys use no area segment, so ReferenceHasError, ReferenceNoColumn and
		/// ReferenceNoRow each follow Exception_ directly.
		/// </summary>
		public static string ExceptionReferenceHasError(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_ReferenceHasError", culture);
		}

		public static string ExceptionReferenceNoColumn(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_ReferenceNoColumn", culture);
		}

		public static string ExceptionReferenceNoRow(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_ReferenceNoRow", culture);
		}

		/// <summary>
		/// ResizeTable keys use their own area segment, separate from the Exception_Table_ group
		/// further down.
		/// </summary>
		public static string ExceptionResizeTableNotAlign(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_ResizeTable_NotAlign", culture);
		}

		public static string ExceptionResizeTableNotIntersect(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_ResizeTable_NotIntersect", culture);
		}

		public static string ExceptionSelectedItemNotFound(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_SelectedItem_NotFound", culture);
		}

		/// <summary>
		/// Exception_SequenceEmpty and Exception_SelectedItem_NotFound differ in form: one has no
		/// area segment, and the other splits SelectedItem from NotFound.
		/// </summary>
		public static string ExceptionSequenceEmpty(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_SequenceEmpty", culture);
		}

		/// <summary>
		/// Shape and ShapeRange are separate prefixes. The three Shape keys come first, then two
		/// ShapeRange keys whose details contain the digits 1 and 2 as part of the key.
		/// </summary>
		public static string ExceptionShapeGetGroupItem(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Shape_GetGroupItem", culture);
		}

		public static string ExceptionShapeInvalidConnectionSite(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Shape_InvalidConnectionSite", culture);
		}

		public static string ExceptionShapeSize(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Shape_Size", culture);
		}

		public static string ExceptionShapeRangeRequireMoreThan1Item(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_ShapeRange_RequireMoreThan1Item", culture);
		}

		public static string ExceptionShapeRangeRequireMoreThan2Items(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_ShapeRange_RequireMoreThan2Items", culture);
		}

		/// <summary>
		/// The whole detail follows Exception_ as one segment, with no Sheet_ or Worksheet_ area
		/// prefix.
		/// </summary>
		public static string ExceptionSheetNotFoundInTargetWorkbook(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_SheetNotFoundInTargetWorkbook", culture);
		}

		/// <summary>
		/// Shell group: three keys share Exception_Shell_, each with a single detail segment.
		/// </summary>
		public static string ExceptionShellFindAfterOutOfRange(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Shell_FindAfterOutOfRange", culture);
		}

		public static string ExceptionShellRangeShouldBeCell(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Shell_RangeShouldBeCell", culture);
		}

		public static string ExceptionShellWildcardNotSupported(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Shell_WildcardNotSupported", culture);
		}

		/// <summary>
		/// Exception_ShowDetail is a single detail segment after the prefix, fetched in the
		/// requested culture like the rest.
		/// </summary>
		public static string ExceptionShowDetail(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_ShowDetail", culture);
		}

		/// <summary>
		/// SignatureLine group: five keys share Exception_SignatureLine_. The last three describe
		/// the visible and invisible line cases and are separate entries.
		/// </summary>
		public static string ExceptionSignatureLineCountersignNotSignedFile(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_SignatureLine_CountersignNotSignedFile", culture);
		}

		public static string ExceptionSignatureLineInternalError(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_SignatureLine_InternalError", culture);
		}

		public static string ExceptionSignatureLineMissingSigOnVisibleSigLine(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_SignatureLine_MissingSigOnVisibleSigLine", culture);
		}

		public static string ExceptionSignatureLineSigImageOnInvisibleSigLine(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_SignatureLine_SigImageOnInvisibleSigLine", culture);
		}

		public static string ExceptionSignatureLineSigTextOnInvisibleSigLine(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_SignatureLine_SigTextOnInvisibleSigLine", culture);
		}

		/// <summary>
		/// Slicer group: the thirteen methods through ExceptionSlicerTableColumnMissing pass keys
		/// starting with Exception_Slicer_.
		/// </summary>
		public static string ExceptionSlicerDuplicateName(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Slicer_DulicateName", culture);
		}

		/// <summary>
		/// This key adds a _Cache segment after the detail. That makes it a different entry from
		/// the key looked up by the method just above, though the method names differ only by
		/// Cache.
		/// </summary>
		public static string ExceptionSlicerDuplicateNameCache(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Slicer_DuplicateName_Cache", culture);
		}

		public static string ExceptionSlicerInvalidCache(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Slicer_InvalidCache", culture);
		}

		public static string ExceptionSlicerInvalidName(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Slicer_InvalidName", culture);
		}

		public static string ExceptionSlicerInvalidSize(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Slicer_InvalidSize", culture);
		}

		public static string ExceptionSlicerInvalidSource(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Slicer_InvalidSource", culture);
		}

		public static string ExceptionSlicerNoWorksheet(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Slicer_NoWorksheet", culture);
		}

		public static string ExceptionSlicerNullSource(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Slicer_NullSource", culture);
		}

		public static string ExceptionSlicerNullSourceName(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Slicer_NullSourceName", culture);
		}

		public static string ExceptionSlicerPivotFieldMissing(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Slicer_PivotFieldMissing", culture);
		}

		public static string ExceptionSlicerSourceNameMissing(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Slicer_SourceNameMissing", culture);
		}

		public static string ExceptionSlicerStyleNotAvailable(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Slicer_StyleNotAvailable", culture);
		}

		public static string ExceptionSlicerTableColumnMissing(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Slicer_TableColumnMissing", culture);
		}

		/// <summary>
		/// Exception_Sparkline_InvalidLocalRange is the only key here with a Sparkline area
		/// segment.
		/// </summary>
		public static string ExceptionSparklineInvalidLocalRange(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Sparkline_InvalidLocalRange", culture);
		}

		/// <summary>
		/// Style group: three keys share Exception_Style_. The Table style messages further down
		/// use Exception_Table_ instead.
		/// </summary>
		public static string ExceptionStyleApplyNameStyle(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Style_ApplyNameStyle", culture);
		}

		public static string ExceptionStyleCannotRemove(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Style_CannotRemove", culture);
		}

		public static string ExceptionStyleInvalidFormat(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Style_InvalidFormat", culture);
		}

		/// <summary>
		/// The whole detail follows Exception_ as one segment, separate from the Exception_Formula_
		/// keys above.
		/// </summary>
		public static string ExceptionSyntaxErrorFormula(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_SyntaxErrorFormula", culture);
		}

		/// <summary>
		/// Table group: the ten methods through ExceptionTableWrongStyleName pass keys starting
		/// with Exception_Table_.
		/// </summary>
		public static string ExceptionTableAdd(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Table_Add", culture);
		}

		public static string ExceptionTableChangeRange(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Table_ChangeRange", culture);
		}

		public static string ExceptionTableDeleteRow(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Table_DeleteRow", culture);
		}

		public static string ExceptionTableDeleteStyle(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Table_DeleteStyle", culture);
		}

		public static string ExceptionTableInvalidStyleName(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Table_InvalidStyleName", culture);
		}

		public static string ExceptionTableRemoveBuildinStyle(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Table_RemoveBuildinStyle", culture);
		}

		/// <summary>
		/// The detail here has an inner underscore, ShowHeader_OutOfRange, so this key has three
		/// segments after Exception_.
		/// </summary>
		public static string ExceptionTableShowHeaderOutOfRange(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Table_ShowHeader_OutOfRange", culture);
		}

		public static string ExceptionTableTableStyleNameIsNull(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Table_TableStyleNameIsNull", culture);
		}

		public static string ExceptionTableWrongColumn(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Table_WrongColumn", culture);
		}

		public static string ExceptionTableWrongStyleName(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Table_WrongStyleName", culture);
		}

		/// <summary>
		/// Exception_Theme_InvalidName is the only key here with a Theme area segment.
		/// </summary>
		public static string ExceptionThemeInvalidName(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Theme_InvalidName", culture);
		}

		/// <summary>
		/// The key splits Unsupported and ImageType with an underscore, while the method name joins
		/// them.
		/// </summary>
		public static string ExceptionUnsupportedImageType(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_Unsupported_ImageType", culture);
		}

		/// <summary>
		/// The ValueInfinite and ValueNaN keys have no area segment, and each number case has its
		/// own key.
		/// </summary>
		public static string ExceptionValueInfinite(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_ValueInfinite", culture);
		}

		public static string ExceptionValueNaN(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_ValueNaN", culture);
		}

		public static string ExceptionVerticalPageBreaksLimits(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_VerticalPageBreaks_Limits", culture);
		}

		/// <summary>
		/// The three Worksheet keys here keep the whole detail in one segment after Exception_,
		/// with no Worksheet_ area prefix.
		/// </summary>
		public static string ExceptionWorksheetCollectionTooSmall(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_WorksheetCollectionTooSmall", culture);
		}

		public static string ExceptionWorksheetNotExists(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_WorksheetNotExists", culture);
		}

		public static string ExceptionWorksheetNotFound(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_WorksheetNotFound", culture);
		}

		/// <summary>
		/// WritePassword and WriteReservedBy are separate area segments, each with one detail after
		/// the underscore.
		/// </summary>
		public static string ExceptionWritePasswordTooLong(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_WritePassword_TooLong", culture);
		}

		/// <summary>
		/// The final member follows the same pattern: one literal key and the caller's culture,
		/// passed through to provider.GetStringInCulture.
		/// </summary>
		public static string ExceptionWriteReservedByInvalid(CultureInfo culture)
		{
			return provider.GetStringInCulture("Exception_WriteReservedBy_Invalid", culture);
		}
	}
}
