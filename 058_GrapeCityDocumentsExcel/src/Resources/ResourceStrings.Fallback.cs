/*
 * Builds the fallback table of localized message texts in the static constructor of
 * ResourceStrings. It fills a 314-slot array, one slot per resource key. Each slot pairs the key
 * with a dictionary from a lowercase language code to that language's text; most slots hold en,
 * zh, ja and ko, and several pivot-related keys add de. The finished array is passed to a new
 * ResourceTable, which is stored in provider. The static constructor runs at most once per
 * application domain, so every entry is built a single time before the class's static members are
 * first used.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Resources
{
    internal static partial class ResourceStrings
    {
        /// <summary>
        /// The CLR runs this at most once, before the first access to a static member of
        /// ResourceStrings, and makes other threads wait until it finishes. Any exception thrown
        /// here, such as a duplicate dictionary key or an index past the end of the array, is
        /// rethrown as TypeInitializationException. After that the whole class stays unusable for
        /// the rest of the application domain.
        /// </summary>
        static ResourceStrings()
        {
            // The length of 314 fixes the valid indexes at 0 through 313, and the assignments
            // below fill each one in order. Adding an entry needs this length raised as well;
            // otherwise the new assignment throws IndexOutOfRangeException and type initialization
            // fails. A length raised without a matching assignment leaves a null slot in the array
            // given to ResourceTable. The @ prefix lets the keyword do serve as a local variable
            // name.
            var @do = new RedorraViotry[314];
            // Each entry passes a key plus a dictionary built with a collection initializer. The
            // initializer calls Add for every pair, and Add throws ArgumentException if a language
            // code repeats. The default comparer is ordinal and case-sensitive, so "EN" would not
            // match "en". This first key rejects calculated items on grouped pivot fields; its
            // texts have no format items.
            @do[0] = new RedorraViotry(
                  "CalculatedItem_GroupedField"
                , new Dictionary<string, string>
                {
                        { "en", @"This PivotTable report field is grouped. You can't add a calculated item to a grouped field." }
                    , { "zh", @"此数据透视表字段已分组，无法向分组字段中添加计算项。" }
                    , { "ja", @"このピボットテーブルのレポートのフィールドはグループ化されています。グループ化されたフィールドに集計アイテムを追加することはできません。" }
                    , { "ko", @"이 피벗 테이블 보고서 필드는 그룹화됩니다. 계산된 항목을 그룹화된 필드에 추가할 수 없습니다." }
                }
            );
            // Slot 1 reports that a pivot item name was not found. None of its four texts contain
            // braces, so passing one through string.Format with no arguments returns it unchanged.
            @do[1] = new RedorraViotry(
                  "CalculatedItem_InvalidItemName"
                , new Dictionary<string, string>
                {
                        { "en", @"An item name cannot be found. Check that you've typed the name correctly and the item is present in the PivotTable report." }
                    , { "zh", @"找不到字段名称，请检查您是否输入了正确的名称且该字段存在于数据透视表中。" }
                    , { "ja", @"アイテム名が見つかりません。アイテム名が正しく入力されているか、ピボットテーブルのレポートにアイテムが存在するかを確認してください。" }
                    , { "ko", @"항목 이름을 찾을 수 없습니다. 이름을 올바르게 입력했으며 항목이 피벗 테이블 보고서에 있는지 확인합니다." }
                }
            );
            // Slot 2 limits pivot formulas to items of the calculated item's own field. It holds
            // four languages and no format items.
            @do[2] = new RedorraViotry(
                  "CalculatedItem_OtherField"
                , new Dictionary<string, string>
                {
                        { "en", @"Pivottable formulas can only refer to items in the same field as the calculated item." }
                    , { "zh", @"数据透视表公式只能引用与计算项相同字段的项。" }
                    , { "ja", @"ピボットテーブルの数式は、集計アイテムと同じフィールドのアイテムしか参照できません。" }
                    , { "ko", @"피벗 테이블 공식은 계산된 항목과 동일한 필드의 항목만 참조할 수 있습니다." }
                }
            );
            // Slot 3 requires a parameter range to be on the current range's worksheet. The en and
            // ko texts end with an exclamation mark, while ja ends with a full stop; each
            // language's punctuation is chosen independently.
            @do[3] = new RedorraViotry(
                  "CurrentRangeAndRange2MustInSameSheet"
                , new Dictionary<string, string>
                {
                        { "en", @"The range in the parameter must be on the same worksheet as the current range!" }
                    , { "zh", @"参数中的区域必须与当前区域位于同一工作表！" }
                    , { "ja", @"引数で指定する範囲は、現在の範囲と同じワークシート上に存在する必要があります。" }
                    , { "ko", @"매개 변수의 범위는 현재 범위와 동일한 워크시트에 있어야 합니다!" }
                }
            );
            // Slot 4 is the generic empty-array message. The entries here are indented more deeply
            // than their neighbors; that indentation is whitespace in the source only and does not
            // become part of any text.
            @do[4] = new RedorraViotry(
                  "Exception_ArrayEmpty"
                , new Dictionary<string, string>
                {
                          { "en", @"The array can't be empty." }
                        , { "zh", @"数组不能为空" }
                        , { "ja", @"配列を空にすることはできません。" }
                        , { "ko", @"배열은 비워둘 수 없습니다." }
                }
            );
            // Slot 5 requires a selection of whole rows or columns. Its pairs are separated by
            // trailing commas rather than leading ones, which the collection initializer treats
            // the same way. The blank line before the closing parenthesis has no effect.
            @do[5] = new RedorraViotry(
                  "Exception_Axis_NotEntireLine"
                , new Dictionary<string, string>
                {
                    { "en", @"The selection must be entire row or column." },
                    { "zh", @"选中范围必须是整行或整列。" },
                    { "ja", @"行全体または列全体を選択する必要があります。" },
                    { "ko", @"선택 범위는 전체 행 또는 열이어야 합니다." }
                }

            );
            // Slot 6 is a prefix ending in a colon with no trailing space. A value joined straight
            // after it, as in "Binding failure:" + "x", therefore runs on without a space:
            // "Binding failure:x".
            @do[6] = new RedorraViotry(
                  "Exception_BindingFailure_Prefix"
                , new Dictionary<string, string>
                {
                        { "en", @"Binding failure:" }
                    , { "zh", @"绑定失败：" }
                    , { "ja", @"バインディングに失敗しました：" }
                    , { "ko", @"바인딩 실패:" }
                }
            );
            // Slot 7 reports a duplicate calculated item. It holds four languages and needs no
            // format arguments.
            @do[7] = new RedorraViotry(
                  "Exception_CalcItemExist"
                , new Dictionary<string, string>
                {
                        { "en", @"The item already exist." }
                    , { "zh", @"该项已存在。" }
                    , { "ja", @"既に存在するアイテムです。" }
                    , { "ko", @"항목이 이미 있습니다." }
                }
            );
            // Slot 8 rejects placing a calculated field in a report area. No text here contains
            // braces, so any formatting call leaves it as written.
            @do[8] = new RedorraViotry(
                  "Exception_CalculatedFieldOrientation"
                , new Dictionary<string, string>
                {
                        { "en", @"The field you are moving cannot be placed in that area of the report." }
                    , { "zh", @"当前字段不能放置在该区域。" }
                    , { "ja", @"移動しようとしているフィールドはレポートのその領域には配置できません。" }
                    , { "ko", @"이동 중인 필드를 보고서의 해당 영역에 배치할 수 없습니다." }
                }
            );
            // Slot 9 lists the chart types that may have a data table. The list is part of the
            // text only, so editing the list here changes the message and nothing else.
            @do[9] = new RedorraViotry(
                  "Exception_ChartDataTable_NotSupportedChartType"
                , new Dictionary<string, string>
                {
                        { "en", @"There is no data table for this chart type. Only the following chart types have data table: Column, Line, Bar, Area." }
                    , { "zh", @"该图表类型没有数据表，只有以下几种类型有数据表：柱形图，折线图，条形图，面积图。" }
                    , { "ja", @"このチャートタイプにはデータテーブルがありません。データテーブルがあるチャートタイプは、縦棒／横棒／折れ線／面チャートのみです。" }
                    , { "ko", @"이 차트 유형에 대한 데이터 테이블이 없습니다. 다음 차트 유형에만 데이터 테이블이 있습니다. : Column, Line, Bar, Area." }
                }
            );
            // Slot 10 names the member IChart.HasDataTable inside each translation. Renaming that
            // member would leave these four texts pointing at the old name unless they are edited
            // too.
            @do[10] = new RedorraViotry(
                  "Exception_ChartDataType_HasDataTableIsFalse"
                , new Dictionary<string, string>
                {
                        { "en", @"Please set IChart.HasDataTable to true before using it." }
                    , { "zh", @"请在使用它之前先将IChart.HasDataTable设置为true。" }
                    , { "ja", @"IChart.HasDataTable を true に設定してからご使用ください。" }
                    , { "ko", @"사용하기 전에 IChart.HasDataTable를 true로 설정하십시오." }
                }
            );
            // Slot 11 states that a chart sheet must hold a chart. The zh text keeps the terms
            // chart sheet and chart in English.
            @do[11] = new RedorraViotry(
                  "Exception_ChartSheet_HasNoChart"
                , new Dictionary<string, string>
                {
                        { "en", @"A chart sheet must contain a chart." }
                    , { "zh", @"一个chart sheet 必须有一个chart。" }
                    , { "ja", @"チャートシートには、必ずチャートが含まれていなければなりません。" }
                    , { "ko", @"차트 시트에는 차트가 들어 있어야 합니다." }
                }
            );
            // Slot 12 is a plain failure message for adding a comment. It has four languages and
            // no format items.
            @do[12] = new RedorraViotry(
                  "Exception_Comment_AddFail"
                , new Dictionary<string, string>
                {
                        { "en", @"Add comment failed." }
                    , { "zh", @"添加注释失败。" }
                    , { "ja", @"コメントの追加に失敗しました。" }
                    , { "ko", @"메모 추가에 실패했습니다." }
                }
            );
            // Slot 13 concerns a threaded comment that is added to a cell which already has one.
            // The four texts are independent strings, and nothing here checks that they say the
            // same thing.
            @do[13] = new RedorraViotry(
                  "Exception_CommentThreaded_AlreadyExistWhenAdding"
                , new Dictionary<string, string>
                {
                        { "en", @"There is already a comment or threaded comment exists in the current cell." }
                    , { "zh", @"CommentThread添加失败！" }
                    , { "ja", @"スレッド形式のコメントの追加に失敗しました。" }
                    , { "ko", @"주석 추가스레드가 실패했습니다." }
                }
            );
            // Slot 14 blocks edits to a resolved threaded comment. The zh text names the
            // IsResolved member directly.
            @do[14] = new RedorraViotry(
                  "Exception_CommentThreaded_ModifyWhenResolved"
                , new Dictionary<string, string>
                {
                        { "en", @"Threaded comment can not be modified when it is resolved." }
                    , { "zh", @"当IsResolved为true时不能修改CommentThread" }
                    , { "ja", @"スレッド形式のコメントは、解決されると変更できなくなります。" }
                    , { "ko", @"스레드 주석이 확인되면 수정할 수 없습니다." }
                }
            );
            // Slot 15 rejects a conditional format operator of None. The ja text keeps the word
            // None untranslated.
            @do[15] = new RedorraViotry(
                  "Exception_ConditionalFormat_NoOperator"
                , new Dictionary<string, string>
                {
                        { "en", @"The operator can't be None." }
                    , { "zh", @"运算符不能为空。" }
                    , { "ja", @"演算子は None にできません。" }
                    , { "ko", @"연산자가 없음일 수 없습니다." }
                }
            );
            // Slot 16 has one format item, wrapped in single quotes. Formatted with string.Format
            // and the argument Sheet1, the en text reads: Error occurred while copying sheet
            // 'Sheet1'.
            @do[16] = new RedorraViotry(
                  "Exception_CopySheetError"
                , new Dictionary<string, string>
                {
                        { "en", @"Error occurred while copying sheet '{0}'." }
                    , { "zh", @"复制表 '{0}' 时出现错误。" }
                    , { "ja", @"シート '{0}' のコピー中にエラーが発生しました。" }
                    , { "ko", @"{0}' 시트를 복사하는 동안 오류가 발생했습니다." }
                }
            );
            // Slot 17 reports a DateTime beyond the maximum. The type name DateTime is kept
            // untranslated in all four languages.
            @do[17] = new RedorraViotry(
                  "Exception_Core_InvalidDateTime"
                , new Dictionary<string, string>
                {
                        { "en", @"DateTime exceeds the max value." }
                    , { "zh", @"DateTime超过最大值。" }
                    , { "ja", @"DateTime が最大値を超えています。" }
                    , { "ko", @"DateTime이 최댓값을 초과합니다." }
                }
            );
            // Slot 18 forbids changing a default value once the count is above zero. The zero
            // appears only in the text.
            @do[18] = new RedorraViotry(
                  "Exception_Core_InvalidDefaultValue"
                , new Dictionary<string, string>
                {
                        { "en", @"Can't change the default value when count is greater than zero." }
                    , { "zh", @"当数量大于0时不可修改默认值。" }
                    , { "ja", @"数が 0 より大きい場合、デフォルト値は変更できません。" }
                    , { "ko", @"개수가 0보다 크면 기본값을 변경할 수 없습니다." }
                }
            );
            // Slot 19 is a generic duplicate-key message. It needs no format arguments in any
            // language.
            @do[19] = new RedorraViotry(
                  "Exception_Core_KeyExist"
                , new Dictionary<string, string>
                {
                        { "en", @"The key has already exist." }
                    , { "zh", @"该键已存在。" }
                    , { "ja", @"このキーは既に存在しています。" }
                    , { "ko", @"키가 이미 있습니다." }
                }
            );
            // Slot 20 names AutoFilterOperator.Values and criterion1 inside every translation, so
            // renaming either identifier calls for editing all four texts.
            @do[20] = new RedorraViotry(
                  "Exception_Criteria1_Invalid"
                , new Dictionary<string, string>
                {
                        { "en", @"When op is AutoFilterOperator.Values, criterion1 must be an array." }
                    , { "zh", @"当op为AutoFilterOperator.Values时， criterion1必须是数组。" }
                    , { "ja", @"op が AutoFilterOperator.Values の場合、criterion1 は配列でなければなりません。" }
                    , { "ko", @"op가 AutoFilterOperator.Values인 경우, 조건 1은 배열이어야 합니다." }
                }
            );
            // Slot 21 forbids adding a custom view when a table or pivot table exists. It holds
            // four languages and no format items.
            @do[21] = new RedorraViotry(
                  "Exception_CustomView_InvalidOperation"
                , new Dictionary<string, string>
                {
                        { "en", @"This workbook has table or pivottable, adding custom view is not allowed." }
                    , { "zh", @"该工作薄含有表格或者透视表格，则不允许添加自定义视图。" }
                    , { "ja", @"このワークブックにはテーブルまたはピボットテーブルが存在するため、カスタムビューを追加することはできません。" }
                    , { "ko", @"이 통합 문서에는 테이블 또는 피벗 테이블이 있으므로 사용자 정의 보기를 추가할 수 없습니다." }
                }
            );
            // Slot 22 forbids an array formula in merged cells. No braces appear, so the texts are
            // complete as written.
            @do[22] = new RedorraViotry(
                  "Exception_Data_ArrayFormulaWithMergeCell"
                , new Dictionary<string, string>
                {
                        { "en", @"Can not set array formula in merged cells." }
                    , { "zh", @"不可在合并单元格中设置数组公式。" }
                    , { "ja", @"結合されたセルには配列式を設定できません。" }
                    , { "ko", @"병합된 셀에서 배열 수식을 설정할 수 없습니다." }
                }
            );
            // Slot 23 rejects character operations on a cell whose value is not a string. There
            // are four entries and no format items.
            @do[23] = new RedorraViotry(
                  "Exception_Data_CanNotCharacters"
                , new Dictionary<string, string>
                {
                        { "en", @"Can't characters on cell whose value is not string." }
                    , { "zh", @"不可在值为非文本的单元格上进行字符操作。" }
                    , { "ja", @"値が文字列ではないセルの文字は使用できません。" }
                    , { "ko", @"값이 문자열이 아닌 셀에 문자를 입력할 수 없습니다." }
                }
            );
            // Slot 24 rejects changing the state of more than one text run at once. No arguments
            // are needed.
            @do[24] = new RedorraViotry(
                  "Exception_Data_CanNotOperateOnMultipleRuns"
                , new Dictionary<string, string>
                {
                        { "en", @"Can't change states of multiple runs." }
                    , { "zh", @"不可更改多个文本片段的状态。" }
                    , { "ja", @"複数実行の状態を変更することはできません。" }
                    , { "ko", @"다중 실행 상태를 변경할 수 없습니다." }
                }
            );
            // Slot 25 forbids changing only part of an array. It holds four languages and no
            // format items.
            @do[25] = new RedorraViotry(
                  "Exception_Data_PartOfArrayIsChanged"
                , new Dictionary<string, string>
                {
                        { "en", @"Cannot change part of an array." }
                    , { "zh", @"不可以修改一个数组的部分。" }
                    , { "ja", @"配列の一部を変更することはできません。" }
                    , { "ko", @"배열의 일부를 변경할 수 없습니다." }
                }
            );
            // Slot 26 asks for a formula in data validation. The ko text ends without a full stop,
            // unlike the other three.
            @do[26] = new RedorraViotry(
                  "Exception_Data_Validation_No_Formula"
                , new Dictionary<string, string>
                {
                        { "en", @"You must enter a Formula." }
                    , { "zh", @"你必须输入一个公式。" }
                    , { "ja", @"式を設定する必要があります。" }
                    , { "ko", @"공식을 설정해야합니다" }
                }
            );
            // Slot 27 rejects arrays whose rank is above 2. The number appears only inside the
            // texts.
            @do[27] = new RedorraViotry(
                  "Exception_Data_WrongRankOfArray"
                , new Dictionary<string, string>
                {
                        { "en", @"Can't set array whose rank is greater than 2." }
                    , { "zh", @"当Rank大于2时不可以设置数组。" }
                    , { "ja", @"ランクが 2 より大きい配列を設定することはできません。" }
                    , { "ko", @"순위가 2보다 큰 배열을 설정할 수 없습니다." }
                }
            );
            // Slot 28 reports that the selection already has data validation. Its key spells
            // Alread as written, and a lookup must match that exact spelling under ordinal
            // comparison.
            @do[28] = new RedorraViotry(
                  "Exception_DataValidation_AlreadHasValidation"
                , new Dictionary<string, string>
                {
                        { "en", @"The selection contains some cells that already have Data Validation settings." }
                    , { "zh", @"被选中的单元格已经含有数据验证设置。" }
                    , { "ja", @"選択範囲に、既にデータ検証設定があるセルが含まれています。" }
                    , { "ko", @"이미 데이터 유효성 검사 설정이 있는 셀이 선택 범위에 있습니다." }
                }
            );
            // Slot 29 is the counterpart of slot 28: some selected cells lack validation settings.
            // It has no format items.
            @do[29] = new RedorraViotry(
                  "Exception_DataValidation_HasNoValidationCell"
                , new Dictionary<string, string>
                {
                        { "en", @"The selection contains some cells without Data Validation settings." }
                    , { "zh", @"被选中的单元格未含有数据验证设置。" }
                    , { "ja", @"選択範囲に、データ検証設定がないセルが含まれています。" }
                    , { "ko", @"데이터 유효성 설정이 없는 셀이 선택 범위에 있습니다." }
                }
            );
            // Slot 30 reports that the selection mixes several validation settings. It holds four
            // languages.
            @do[30] = new RedorraViotry(
                  "Exception_DataValidation_MultipleValidation"
                , new Dictionary<string, string>
                {
                        { "en", @"The selection contains multiple Data Validation settings." }
                    , { "zh", @"选中范围包含多个数据验证设置。" }
                    , { "ja", @"選択範囲に、複数のデータ検証設定が含まれています。" }
                    , { "ko", @"선택 범위에 데이터 유효성 검사 설정이 여러 개 들어 있습니다." }
                }
            );
            // Slot 31 reports that the selection has no validation at all. No arguments are
            // needed.
            @do[31] = new RedorraViotry(
                  "Exception_DataValidation_NoValidation"
                , new Dictionary<string, string>
                {
                        { "en", @"The selection doesn't contain Data Validation settings." }
                    , { "zh", @"选中范围不包含数据验证设置。" }
                    , { "ja", @"選択範囲に、データ検証設定が含まれていません。" }
                    , { "ko", @"선택 범위에 데이터 유효성 검사 설정이 들어 있지 않습니다." }
                }
            );
            // Slot 32 blocks actions on defined names that a table generated automatically. It has
            // four entries and no format items.
            @do[32] = new RedorraViotry(
                  "Exception_DefinedName_TableName"
                , new Dictionary<string, string>
                {
                        { "en", @"Can't do the action for the defined name that is auto generated by table." }
                    , { "zh", @"不可操作表格自动生成的定义名称。" }
                    , { "ja", @"テーブルによって自動生成される定義された名前に対してアクションを実行することはできません。" }
                    , { "ko", @"표에 의해 자동 생성된 정의된 이름에 대해 작업을 실행할 수 없습니다." }
                }
            );
            // Slot 33 is a duplicate-name message for document properties. Its key reads Dulicate,
            // and callers must use that exact spelling.
            @do[33] = new RedorraViotry(
                  "Exception_DocumentProperty_DulicateName"
                , new Dictionary<string, string>
                {
                        { "en", @"The name already exists." }
                    , { "zh", @"该命名已经存在了。" }
                    , { "ja", @"すでに存在する名前です。" }
                    , { "ko", @"이름이 이미 있습니다." }
                }
            );
            // Slot 34 forbids setting the chart type of a stock chart. No format items.
            @do[34] = new RedorraViotry(
                  "Exception_Drawing_CanNotSetChartTypeForStockChart"
                , new Dictionary<string, string>
                {
                        { "en", @"Can not set chart type for stock chart." }
                    , { "zh", @"不可设置股价图的图表类型。" }
                    , { "ja", @"株価チャートのチャートタイプは設定できません。" }
                    , { "ko", @"주식형 차트의 차트 유형을 설정할 수 없습니다." }
                }
            );
            // Slot 35 forbids changing the axis group of a 3D series. It holds four languages.
            @do[35] = new RedorraViotry(
                  "Exception_Drawing_Change3DOfAxisGroup"
                , new Dictionary<string, string>
                {
                        { "en", @"Can not change axis group of 3D series." }
                    , { "zh", @"不可更改3D系列的轴分组。" }
                    , { "ja", @"3D 系列の軸グループは変更できません。" }
                    , { "ko", @"3D 계열의 축 그룹을 변경할 수 없습니다." }
                }
            );
            // Slot 36 forbids changing the chart type of a 3D series. No arguments are needed.
            @do[36] = new RedorraViotry(
                  "Exception_Drawing_Change3DOfSeries"
                , new Dictionary<string, string>
                {
                        { "en", @"Can not change chart type of 3D series." }
                    , { "zh", @"不可更改3D系列的图表类型。" }
                    , { "ja", @"3D 系列のチャートタイプは変更できません。" }
                    , { "ko", @"3D 계열의 차트 유형을 변경할 수 없습니다." }
                }
            );
            // Slot 37 forbids setting the chart type of a combo chart. It has four entries.
            @do[37] = new RedorraViotry(
                  "Exception_Drawing_Combo"
                , new Dictionary<string, string>
                {
                        { "en", @"Can not set chart type of combo chart." }
                    , { "zh", @"不可设置组合图表的图表类型。" }
                    , { "ja", @"複合グラフのチャートタイプは設定できません。" }
                    , { "ko", @"콤보 차트의 차트 유형을 설정할 수 없습니다." }
                }
            );
            // Slot 38 rejects a null or empty value array for drawing data. No format items.
            @do[38] = new RedorraViotry(
                  "Exception_Drawing_EmptyArray"
                , new Dictionary<string, string>
                {
                        { "en", @"Array of values can't be null or empty." }
                    , { "zh", @"值数组不可为null或空。" }
                    , { "ja", @"値の配列を null または空にすることはできません。" }
                    , { "ko", @"값의 배열은 null이거나 비워둘 수 없습니다." }
                }
            );
            // Slot 39 has one format item for the required axis category type. With the argument
            // Date, the en text formats to: The axis category type must be Date.
            @do[39] = new RedorraViotry(
                  "Exception_Drawing_EnsureAxisCategoryType"
                , new Dictionary<string, string>
                {
                        { "en", @"The axis category type must be {0}." }
                    , { "zh", @"轴类别类型必须是{0}。" }
                    , { "ja", @"軸カテゴリタイプは {0} にする必要があります。" }
                    , { "ko", @"축 범주 유형이 {0}이어야 합니다." }
                }
            );
            // Slot 40 has one format item for the required axis type. With the argument Value, the
            // en text becomes: The axis type must be Value.
            @do[40] = new RedorraViotry(
                  "Exception_Drawing_EnsureAxisType"
                , new Dictionary<string, string>
                {
                        { "en", @"The axis type must be {0}." }
                    , { "zh", @"轴类型必须是{0}。" }
                    , { "ja", @"軸タイプは {0} にする必要があります。" }
                    , { "ko", @"축 유형이 {0}이어야 합니다." }
                }
            );
            // Slot 41 is the negated form of slot 39, again with a single {0}. The ko text appends
            // a particle right after {0}, so the argument is placed directly against Korean text
            // with no space.
            @do[41] = new RedorraViotry(
                  "Exception_Drawing_EnsureNotAxisCategoryType"
                , new Dictionary<string, string>
                {
                        { "en", @"The axis category type must not be {0}." }
                    , { "zh", @"轴类别类型必须是{0}。" }
                    , { "ja", @"軸カテゴリタイプは {0} にすることはできません。" }
                    , { "ko", @"축 범주 유형이 {0}이(가) 아니어야 합니다." }
                }
            );
            // Slot 42 is the negated axis-type check with one format item. With the argument
            // Series, the en text reads: The axis type must not be Series.
            @do[42] = new RedorraViotry(
                  "Exception_Drawing_EnsureNotAxisType"
                , new Dictionary<string, string>
                {
                        { "en", @"The axis type must not be {0}." }
                    , { "zh", @"轴类型必须是{0}。" }
                    , { "ja", @"軸タイプは {0} にすることはできません。" }
                    , { "ko", @"축 유형이 {0}이(가) 아니어야 합니다." }
                }
            );
            // Slot 43 is a generic invalid-array-element message for drawing. No format items.
            @do[43] = new RedorraViotry(
                  "Exception_Drawing_InvalidArrayElement"
                , new Dictionary<string, string>
                {
                        { "en", @"Invalid array element." }
                    , { "zh", @"无效的数组元素。" }
                    , { "ja", @"無効な配列要素です。" }
                    , { "ko", @"배열 요소가 잘못되었습니다." }
                }
            );
            // Slot 44 is a generic invalid-chart-type message. It holds four languages and needs
            // no arguments.
            @do[44] = new RedorraViotry(
                  "Exception_Drawing_InvalidChartType"
                , new Dictionary<string, string>
                {
                        { "en", @"Invalid chart type." }
                    , { "zh", @"无效的图表类型。" }
                    , { "ja", @"無効なチャートタイプです。" }
                    , { "ko", @"차트 유형이 잘못되었습니다." }
                }
            );
            // Slot 45 has one format item for a rejected position. With the argument Top, the en
            // text formats to: Can not set position to Top.
            @do[45] = new RedorraViotry(
                  "Exception_Drawing_InvalidPosition"
                , new Dictionary<string, string>
                {
                        { "en", @"Can not set position to {0}." }
                    , { "zh", @"不可设置位置为{0}。" }
                    , { "ja", @"位置を {0} に設定することはできません。" }
                    , { "ko", @"위치를 {0}(으)로 설정할 수 없습니다." }
                }
            );
            // Slot 46 restricts references for titles, values, sizes and data labels to a single
            // cell, row or column. It needs no arguments.
            @do[46] = new RedorraViotry(
                  "Exception_Drawing_InvalidReference"
                , new Dictionary<string, string>
                {
                        { "en", @"The reference is not valid. References for titles, values, sizes or data lables must be a single cell, row or column." }
                    , { "zh", @"引用无效。对标题、值、大小或数据标签必须为单个单元格、行或列" }
                    , { "ja", @"参照が無効です。タイトル、値、サイズ、またはデータラベルへの参照は、単一のセル、行、または列である必要があります。" }
                    , { "ko", @"참조가 잘못되었습니다. 제목, 값, 크기 또는 데이터 레이블의 참조는 단일 셀, 행 또는 열이어야 합니다." }
                }
            );
            // Slot 47 rejects a value for the current chart type. It has four entries and no
            // format items.
            @do[47] = new RedorraViotry(
                  "Exception_Drawing_InvalidValue"
                , new Dictionary<string, string>
                {
                        { "en", @"The value is invalid for current chart type." }
                    , { "zh", @"对当前图表类型该值无效。" }
                    , { "ja", @"この値は、現在のチャートタイプには無効です。" }
                    , { "ko", @"현재 차트 유형에 유효하지 않은 값입니다." }
                }
            );
            // Slot 48 states a range of 2 to 1000. Both bounds live only in this text, so changing
            // the numbers here alters the message alone.
            @do[48] = new RedorraViotry(
                  "Exception_Drawing_LogBase"
                , new Dictionary<string, string>
                {
                        { "en", @"The value must be in range of 2 and 1000." }
                    , { "zh", @"值必须在2到1000的范围。" }
                    , { "ja", @"値は 2 ～ 1000 の範囲にする必要があります。" }
                    , { "ko", @"값은 2~1,000 범위 내에 있어야 합니다." }
                }
            );
            // Slot 49 accepts only formulas that use the union operator. No format items.
            @do[49] = new RedorraViotry(
                  "Exception_Drawing_NonUnionFormula"
                , new Dictionary<string, string>
                {
                        { "en", @"Invalid formula string, only supports formulas with union operator." }
                    , { "zh", @"非法的公式，只支持具有合并运算符的公式。" }
                    , { "ja", @"無効な式文字列です。和演算子を持つ式のみがサポートされます。" }
                    , { "ko", @"잘못된 수식 문자열. 공용 구조체 연산자가 있는 수식만 지원됩니다." }
                }
            );
            // Slot 50 requires at least one range or value. It holds four languages.
            @do[50] = new RedorraViotry(
                  "Exception_Drawing_NoRange"
                , new Dictionary<string, string>
                {
                        { "en", @"Must provide at least one range or values." }
                    , { "zh", @"必须至少提供一片区域或一个值。" }
                    , { "ja", @"1 つ以上の範囲または値を指定する必要があります。" }
                    , { "ko", @"범위 또는 값을 하나 이상 제공해야 합니다." }
                }
            );
            // Slot 51 reports an invalid formula reference. No arguments are needed.
            @do[51] = new RedorraViotry(
                  "Exception_Drawing_NoReferenceNode"
                , new Dictionary<string, string>
                {
                        { "en", @"Invalid formula reference." }
                    , { "zh", @"无效的公式引用。" }
                    , { "ja", @"無効な式参照です。" }
                    , { "ko", @"수식 참조가 잘못되었습니다." }
                }
            );
            // Slot 52 requires a range of a single row or column. It has four entries.
            @do[52] = new RedorraViotry(
                  "Exception_Drawing_NoSingleRange"
                , new Dictionary<string, string>
                {
                        { "en", @"The Range must contain single row or column." }
                    , { "zh", @"区域必须包含单行或单列。" }
                    , { "ja", @"範囲には、1 つの行または列が含まれている必要があります。" }
                    , { "ko", @"범위에 단일 행 또는 열을 포함해야 합니다." }
                }
            );
            // Slot 53 reports an invalid integer. No format items.
            @do[53] = new RedorraViotry(
                  "Exception_Drawing_NotInteger"
                , new Dictionary<string, string>
                {
                        { "en", @"The given integer is invalid." }
                    , { "zh", @"给定的整数无效。" }
                    , { "ja", @"指定された整数は無効です。" }
                    , { "ko", @"지정된 정수가 잘못되었습니다." }
                }
            );
            // Slot 54 lists the series groups on a 2D chart that may have error bars. The list is
            // text only.
            @do[54] = new RedorraViotry(
                  "Exception_Drawing_NotSupportErrorBar"
                , new Dictionary<string, string>
                {
                        { "en", @"The current series can not have error bars. Only series in area, bar, column, line, and scatter groups on a 2D chart can have error bars." }
                    , { "zh", @"当前系列不能有误差线。只有二维图表中的区域、柱状、柱形、折线和散点组中的系列才能具有误差线。" }
                    , { "ja", @"現在の系列にエラーバーを含めることはできません。 2Dチャートの面、縦棒、横棒、折れ線、および散布図グループの系列のみがエラーバーを持つことができます。" }
                    , { "ko", @"현재 계열에 오차 막대를 포함할 수 없습니다. 2D 차트의 영역형, 가로 막대형, 세로 막대형, 꺾은선형 및 분산형 그룹의 계열만 오차 막대를 포함할 수 있습니다." }
                }
            );
            // Slot 55 limits x-direction error bars to scatter series. It holds four languages and
            // no format items.
            @do[55] = new RedorraViotry(
                  "Exception_Drawing_NotSupportXErrorBar"
                , new Dictionary<string, string>
                {
                        { "en", @"The current series can not have x direction error bar. Only series in scatter groups can have both x and y error bars." }
                    , { "zh", @"当前系列不能具有X方向的误差线。只有散点组中的系列才能同时具有X和Y方向的误差线。" }
                    , { "ja", @"現在の系列にx方向のエラーバーを含めることはできません。 散布図グループの系列のみがxとyの両方のエラーバーを持つことができます。" }
                    , { "ko", @"현재 계열에 x 방향 오차 막대를 포함할 수 없습니다. 분산형 그룹의 계열만 x 및 y 오차 막대를 모두 포함할 수 있습니다." }
                }
            );
            // Slot 56 requires all references to be on one worksheet. No arguments are needed.
            @do[56] = new RedorraViotry(
                  "Exception_Drawing_NotTheSameSheet"
                , new Dictionary<string, string>
                {
                        { "en", @"All references must be in the same worksheet." }
                    , { "zh", @"所有引用必须在相同的工作表。" }
                    , { "ja", @"すべての参照が同じワークシートに存在する必要があります。" }
                    , { "ko", @"모든 참조가 동일한 워크시트에 있어야 합니다." }
                }
            );
            // Slot 57 forbids adding the same axis type more than once. It has four entries.
            @do[57] = new RedorraViotry(
                  "Exception_Drawing_SameAxis"
                , new Dictionary<string, string>
                {
                        { "en", @"Can not add same type of axis many times." }
                    , { "zh", @"不可多次添加相同的轴类型。" }
                    , { "ja", @"同じタイプの軸を何度も追加することはできません。" }
                    , { "ko", @"동일한 유형의 축을 여러 번 추가할 수 없습니다." }
                }
            );
            // Slot 58 requires a series name to be a single reference. No format items.
            @do[58] = new RedorraViotry(
                  "Exception_Drawing_SeriesName"
                , new Dictionary<string, string>
                {
                        { "en", @"Series name must be a single reference." }
                    , { "zh", @"系列必须为单个引用。" }
                    , { "ja", @"系列名は、単一の参照である必要があります。" }
                    , { "ko", @"계열 이름은 단일 참조여야 합니다." }
                }
            );
            // Slot 59 requires a value of at least 1. The bound appears only in the text.
            @do[59] = new RedorraViotry(
                  "Exception_Drawing_TickLabelSpacing"
                , new Dictionary<string, string>
                {
                        { "en", @"The value must be equal to or greater than 1." }
                    , { "zh", @"值必须大于等于1。" }
                    , { "ja", @"この値は 1 以上にする必要があります。" }
                    , { "ko", @"값은 1 이상이어야 합니다." }
                }
            );
            // Slot 60 is the null-array-element message. Its zh text is identical to the zh text
            // of slot 4, which is allowed because equal values may appear under different keys.
            @do[60] = new RedorraViotry(
                  "Exception_ElementNull"
                , new Dictionary<string, string>
                {
                        { "en", @"Array element can't be null." }
                    , { "zh", @"数组元素不能为空" }
                    , { "ja", @"配列要素を null にすることはできません。" }
                    , { "ko", @"배열 요소는 null일 수 없습니다." }
                }
            );
            // Slot 61 has one format item for an unsupported type name. With the argument Guid,
            // the en text ends with: Type: 'Guid' is not supported.
            @do[61] = new RedorraViotry(
                  "Exception_ElementTypeError"
                , new Dictionary<string, string>
                {
                        { "en", @"The value of a array element is not supported. Type: '{0}' is not supported." }
                    , { "zh", @"数组元素类型不受支持。不支持类型 '{0}' 。" }
                    , { "ja", @"配列要素の値をサポートしていません。タイプ： '{0}' はサポートされていません。" }
                    , { "ko", @"배열 요소의 값이 지원되지 않습니다. 유형: '{0}'은(는) 지원되지 않습니다." }
                }
            );
            // Slot 62 is a plain encryption-failure message. No format items.
            @do[62] = new RedorraViotry(
                  "Exception_Encrypt_Fail"
                , new Dictionary<string, string>
                {
                        { "en", @"Encrypt failed." }
                    , { "zh", @"加密失败。" }
                    , { "ja", @"暗号化に失敗しました。" }
                    , { "ko", @"암호화에 실패했습니다." }
                }
            );
            // Slot 63 reports an invalid password. It holds four languages and needs no arguments.
            @do[63] = new RedorraViotry(
                  "Exception_Encrypt_InvalidPassword"
                , new Dictionary<string, string>
                {
                        { "en", @"Invalid password." }
                    , { "zh", @"无效的密码。" }
                    , { "ja", @"無効なパスワードです。" }
                    , { "ko", @"암호가 잘못되었습니다." }
                }
            );
            // Slot 64 asks for a password for an encrypted file. It has four entries.
            @do[64] = new RedorraViotry(
                  "Exception_Encrypt_NoPassword"
                , new Dictionary<string, string>
                {
                        { "en", @"This is an encrypted file, please provide the password." }
                    , { "zh", @"这是一个加密文件，请提供密码。" }
                    , { "ja", @"このファイルは暗号化されています。パスワードを入力してください。" }
                    , { "ko", @"암호화된 파일입니다. 암호를 입력하십시오." }
                }
            );
            // Slot 65 sits under a generic key but reports already grouped shapes. A lookup must
            // use the key exactly as written, whatever the text says.
            @do[65] = new RedorraViotry(
                  "Exception_ErrorMessage"
                , new Dictionary<string, string>
                {
                        { "en", @"One or more shapes have been grouped." }
                    , { "zh", @"一个或多个形状已被分组。" }
                    , { "ja", @"1つまたは複数の図形がグループ化されています。" }
                    , { "ko", @"하나 이상의 셰이프가 분류되었습니다." }
                }
            );
            // Slot 66 states a position range of 0 to 1. The bounds are text only.
            @do[66] = new RedorraViotry(
                  "Exception_Fill_WrongPosition"
                , new Dictionary<string, string>
                {
                        { "en", @"Position must between 0 to 1." }
                    , { "zh", @"位置必须在0到1之间。" }
                    , { "ja", @"位置は 0 ～ 1 の値にする必要があります。" }
                    , { "ko", @"위치는 0과 1 사이여야 합니다." }
                }
            );
            // Slot 67 reports a column outside the filter range. No format items.
            @do[67] = new RedorraViotry(
                  "Exception_Filter_ColumnIsOutOfRange"
                , new Dictionary<string, string>
                {
                        { "en", @"The given column is out of the filter range." }
                    , { "zh", @"指定列在筛选范围外。" }
                    , { "ja", @"指定された列はフィルタ範囲外です。" }
                    , { "ko", @"지정된 열이 필터 범위를 벗어났습니다." }
                }
            );
            // Slot 68 reports a selection that overlaps a table. It holds four languages.
            @do[68] = new RedorraViotry(
                  "Exception_Filter_IntersectWithTable"
                , new Dictionary<string, string>
                {
                        { "en", @"The selection is intersected with a table." }
                    , { "zh", @"所选区域与表格相交。" }
                    , { "ja", @"選択範囲がテーブルと重なっています。" }
                    , { "ko", @"선택 범위가 표와 교차합니다." }
                }
            );
            // Slot 69 rejects setting a filter value to true. The ja text keeps true in English.
            @do[69] = new RedorraViotry(
                  "Exception_Filter_InvalidTrue"
                , new Dictionary<string, string>
                {
                        { "en", @"Can't set the value to true." }
                    , { "zh", @"不可设置值为true。" }
                    , { "ja", @"この値は true に設定できません。" }
                    , { "ko", @"값을 true로 설정할 수 없습니다." }
                }
            );
            // Slot 70 reports that no filter was found. No arguments are needed.
            @do[70] = new RedorraViotry(
                  "Exception_Filter_NoFilter"
                , new Dictionary<string, string>
                {
                        { "en", @"No filter found." }
                    , { "zh", @"找不到筛选器。" }
                    , { "ja", @"フィルタが見つかりません。" }
                    , { "ko", @"필터를 찾을 수 없습니다." }
                }
            );
            // Slot 71 rejects a null or empty format string. It has four entries.
            @do[71] = new RedorraViotry(
                  "Exception_Format_EmptyString"
                , new Dictionary<string, string>
                {
                        { "en", @"The format string can't be null or empty." }
                    , { "zh", @"格式字符串不可为null或空。" }
                    , { "ja", @"書式文字列を null または空にすることはできません。" }
                    , { "ko", @"서식 문자열은 null이거나 비워둘 수 없습니다." }
                }
            );
            // Slot 72 reports an invalid character. The ja text keeps the word char untranslated.
            @do[72] = new RedorraViotry(
                  "Exception_Format_InvalidChar"
                , new Dictionary<string, string>
                {
                        { "en", @"Invalid char." }
                    , { "zh", @"无效的字符。" }
                    , { "ja", @"無効な char です。" }
                    , { "ko", @"문자가 잘못되었습니다." }
                }
            );
            // Slot 73 reports that a formula cannot be evaluated because the calculation engine is
            // disabled. The en and zh texts end with an exclamation mark.
            @do[73] = new RedorraViotry(
                  "Exception_Formula_CanNotEvaluateFormula"
                , new Dictionary<string, string>
                {
                        { "en", @"The calc engine is not enable, so can not evaluate the formula!" }
                    , { "zh", @"计算引擎没有启用，不可计算公式！" }
                    , { "ja", @"計算エンジンが無効になっているため、式を評価できません。" }
                    , { "ko", @"calc 엔진이 활성화되지 않아 수식을 평가할 수 없습니다." }
                }
            );
            // Slot 74 refuses to return a range object for an external reference. No format items.
            @do[74] = new RedorraViotry(
                  "Exception_Formula_CanNotGetRange"
                , new Dictionary<string, string>
                {
                        { "en", @"This is a external referece, can't get its range object." }
                    , { "zh", @"这是个外部引用，无法获取其范围对象。" }
                    , { "ja", @"これは外部参照です。範囲オブジェクトを取得できません。" }
                    , { "ko", @"외부 참조입니다. 범위 개체를 가져올 수 없습니다." }
                }
            );
            // Slot 75 reports a duplicate key among formula names. It holds four languages.
            @do[75] = new RedorraViotry(
                  "Exception_Formula_DuplicateName"
                , new Dictionary<string, string>
                {
                        { "en", @"Item with same key has already been added." }
                    , { "zh", @"相同键的项已经被添加过。" }
                    , { "ja", @"同じキーを持つ項目が既に追加されています。" }
                    , { "ko", @"동일한 키의 항목이 이미 추가되었습니다." }
                }
            );
            // Slot 76 is the generic invalid-formula message. No arguments are needed.
            @do[76] = new RedorraViotry(
                  "Exception_Formula_Invalid"
                , new Dictionary<string, string>
                {
                        { "en", @"Invalid formula." }
                    , { "zh", @"无效的公式。" }
                    , { "ja", @"無効な式です。" }
                    , { "ko", @"수식이 잘못되었습니다." }
                }
            );
            // Slot 77 forbids multi-cell array formulas in tables. It has four entries.
            @do[77] = new RedorraViotry(
                  "Exception_Formula_InvalidArrayFormulas"
                , new Dictionary<string, string>
                {
                        { "en", @"Multi-cell array formulas are not allowed in tables." }
                    , { "zh", @"在表格中不允许使用多单元格的数组公式。" }
                    , { "ja", @"テーブルで複数セル配列式は使用できません。" }
                    , { "ko", @"다중 셀 배열 수식은 표에서 사용할 수 없습니다." }
                }
            );
            // Slot 78 requires the ObjectArray parameter type to come last. That identifier
            // appears untranslated in every language.
            @do[78] = new RedorraViotry(
                  "Exception_Formula_InvalidParameters"
                , new Dictionary<string, string>
                {
                        { "en", @"The ObjectArray type should be the last one of the parameters." }
                    , { "zh", @"ObjectArray类型应该作为最后一个参数。" }
                    , { "ja", @"ObjectArray タイプは最後のパラメータにする必要があります。" }
                    , { "ko", @"ObjectArray 유형은 매개 변수의 마지막이어야 합니다." }
                }
            );
            // Slot 79 reports a function name that already exists. No format items.
            @do[79] = new RedorraViotry(
                  "Exception_Formula_NameExists"
                , new Dictionary<string, string>
                {
                        { "en", @"The name has exists in the functions!" }
                    , { "zh", @"该名称的函数已存在！" }
                    , { "ja", @"この名前は関数に既に存在しています。" }
                    , { "ko", @"함수에 이름이 있습니다!" }
                }
            );
            // Slot 80 states a limit of 1023 horizontal page breaks. The number exists only in
            // this text.
            @do[80] = new RedorraViotry(
                  "Exception_HorizontalPageBreaks_Limits"
                , new Dictionary<string, string>
                {
                        { "en", @"You can't add more than 1023 horizontal page breaks to a worksheet." }
                    , { "zh", @"您向工作表添加的横向分页符不能超过1023个。" }
                    , { "ja", @"1つのワークシートに水平方向の改ページを1023個以上追加することはできません。" }
                    , { "ko", @"워크시트에 1023개 이상의 가로 페이지 구분을 추가할 수 없습니다." }
                }
            );
            // Slot 81 contains a literal less-than sign, which needs no escaping in a C# verbatim
            // string. Braces are the only characters string.Format would treat specially.
            @do[81] = new RedorraViotry(
                  "Exception_IdLessThan0"
                , new Dictionary<string, string>
                {
                        { "en", @"The id can't be < 0" }
                    , { "zh", @"Id 不能小于 0" }
                    , { "ja", @"id は < 0 にすることはできません。" }
                    , { "ko", @"id는 < 0가 될 수 없습니다." }
                }
            );
            // Slot 82 reports duplicate index values. It holds four languages and no format items.
            @do[82] = new RedorraViotry(
                  "Exception_IndexContainsDuplicates"
                , new Dictionary<string, string>
                {
                        { "en", @"Index contains duplicate values." }
                    , { "zh", @"索引包含重复值。" }
                    , { "ja", @"インデックスに重複した値が含まれています。" }
                    , { "ko", @"인덱스에 중복 값이 들어 있습니다." }
                }
            );
            // Slot 83 has one format item for the position of a null index element. With the
            // argument 3, the en text reads: Null index element detected at 3.
            @do[83] = new RedorraViotry(
                  "Exception_IndexContainsNullItemAtIndex"
                , new Dictionary<string, string>
                {
                        { "en", @"Null index element detected at {0}." }
                    , { "zh", @"{0}检测到null索引元素。" }
                    , { "ja", @"{0} にて null のインデックス要素が検出されました。" }
                    , { "ko", @"{0}에서 null 인덱스 요소가 발견되었습니다." }
                }
            );
            // Slot 84 begins each text with IJsonSerializer.Serialize followed by a lone
            // apostrophe. The apostrophe is an ordinary character, so no escaping is involved.
            @do[84] = new RedorraViotry(
                  "Exception_Invalid_IJsonSerializer_Serialize"
                , new Dictionary<string, string>
                {
                        { "en", @"IJsonSerializer.Serialize' returned an invalid value. Allowed values: Object, array or null." }
                    , { "zh", @"IJsonSerializer.Serialize' 的返回值无效。允许: 对象，数组或者空。" }
                    , { "ja", @"IJsonSerializer.Serialize' が無効な値を返しました。許可された値: オブジェクト、配列、またはnull" }
                    , { "ko", @"IJsonSerializer.Serialize'가 잘못된 값을 반환했습니다. 허용되는 값: 개체, 배열 또는 null" }
                }
            );
            // Slot 85 reports an invalid zip file format. No format items.
            @do[85] = new RedorraViotry(
                  "Exception_Invalid_Zip_File_Format"
                , new Dictionary<string, string>
                {
                        { "en", @"Invalid zip file format." }
                    , { "zh", @"非法的zip文件格式" }
                    , { "ja", @"無効な zip ファイル形式です。" }
                    , { "ko", @"잘못된 압축 파일 형식입니다." }
                }
            );
            // Slot 86 is a prefix ending in a colon and a space. Joining "Invalid argument: " with
            // "x" gives "Invalid argument: x". The ja text ends in a full-width colon with no
            // space.
            @do[86] = new RedorraViotry(
                  "Exception_InvalidArgument"
                , new Dictionary<string, string>
                {
                        { "en", @"Invalid argument: " }
                    , { "zh", @"非法参数: " }
                    , { "ja", @"無効な引数：" }
                    , { "ko", @"잘못된 인수: " }
                }
            );
            // Slot 87 uses two format items, and the doubled quotes in the verbatim literal each
            // produce one quote character. With the arguments table and T1, the en text reads: The
            // table "T1" already exists.
            @do[87] = new RedorraViotry(
                  "Exception_InvalidArgument_Duplicate"
                , new Dictionary<string, string>
                {
                        { "en", @"The {0} ""{1}"" already exists." }
                    , { "zh", @"{0} ""{1}""已经存在。" }
                    , { "ja", @"The {0} ""{1}"" already exists." }
                    , { "ko", @"{0} ""{1}"" 이미 있습니다." }
                }
            );
            // Slot 88 uses three format items, and zh places {2} first. This shows that each
            // translation may reorder the items. With the arguments table, T1 and Sheet1, the en
            // text reads: The name of table "T1" in worksheet "Sheet1" already exists.
            @do[88] = new RedorraViotry(
                  "Exception_InvalidArgument_DuplicateName"
                , new Dictionary<string, string>
                {
                        { "en", @"The name of {0} ""{1}"" in worksheet ""{2}"" already exists." }
                    , { "zh", @"工作表""{2}""中{0} ""{1}""的名称已经存在。" }
                    , { "ja", @"The name of {0} ""{1}"" in worksheet ""{2}"" already exists." }
                    , { "ko", @"워크시트 ""{2}""의 {0} ""{1}"" 이름이 이미 있습니다." }
                }
            );
            // Slot 89 reports an invalid calculation error value. No format items.
            @do[89] = new RedorraViotry(
                  "Exception_InvalidCalcError"
                , new Dictionary<string, string>
                {
                        { "en", @"Invalid calculation error value detected." }
                    , { "zh", @"计算错误的值无效" }
                    , { "ja", @"無効な計算エラー値が検出されました。" }
                    , { "ko", @"잘못된 계산 오류 값이 탐지되었습니다." }
                }
            );
            // Slot 90 is a prefix ending in a colon and a space in en and zh, a full-width colon
            // in ja, and a full stop plus a space in ko. The same joined value therefore follows
            // different separators in different languages.
            @do[90] = new RedorraViotry(
                  "Exception_InvalidCast_Int"
                , new Dictionary<string, string>
                {
                        { "en", @"Can't cast to int: " }
                    , { "zh", @"不可转为int: " }
                    , { "ja", @"int 型にキャストできません：" }
                    , { "ko", @"정수로 캐스팅할 수 없습니다. " }
                }
            );
            // Slot 91 follows the same prefix pattern as slot 90, with different trailing
            // separators per language. The extra spaces before the closing brace in the ko pair
            // are outside the string and are not part of the text.
            @do[91] = new RedorraViotry(
                  "Exception_InvalidCast_Number"
                , new Dictionary<string, string>
                {
                        { "en", @"Can't cast to number: " }
                    , { "zh", @"不可转为数字: " }
                    , { "ja", @"数値型にキャストできません：" }
                    , { "ko", @"숫자로 캐스팅할 수 없습니다. "  }
                }
            );
            // Slot 92 reports an invalid cell name. It holds four languages and no format items.
            @do[92] = new RedorraViotry(
                  "Exception_InvalidCellName"
                , new Dictionary<string, string>
                {
                        { "en", @"Invalid cell name." }
                    , { "zh", @"非法的单元格名称" }
                    , { "ja", @"無効なセル名です。" }
                    , { "ko", @"셀 이름이 잘못되었습니다." }
                }
            );
            // Slot 93 refuses chart types that cannot be built from data inside a pivot table. No
            // arguments are needed.
            @do[93] = new RedorraViotry(
                  "Exception_InvalidChartType_PivotChart"
                , new Dictionary<string, string>
                {
                        { "en", @"Can't create this chart type with data inside a PivotTable. Please select a different chart type, or copy the data outside the PivotTable." }
                    , { "zh", @"无法使用透视表数据创建当前类型的图表，请选择其他图表类型或选择非透视表数据区域。" }
                    , { "ja", @"ピボットテーブル内のデータでは、このチャートタイプは作成できません。別のチャートタイプを選択するか、ピボットテーブル外のデータをコピーしてください。" }
                    , { "ko", @"피벗 테이블 내의 데이터로 이 차트 유형을 만들 수 없습니다. 다른 차트 유형을 선택하거나 피벗 테이블 외부에 데이터를 복사하십시오." }
                }
            );
            // Slot 94 reports an invalid column name. It has four entries.
            @do[94] = new RedorraViotry(
                  "Exception_InvalidColumnName"
                , new Dictionary<string, string>
                {
                        { "en", @"Invalid column name." }
                    , { "zh", @"非法的列名称" }
                    , { "ja", @"無効な列名です。" }
                    , { "ko", @"열 이름이 잘못되었습니다." }
                }
            );
            // Slot 95 refuses actions on multiple selections. No format items.
            @do[95] = new RedorraViotry(
                  "Exception_InvalidForMultipleSelection"
                , new Dictionary<string, string>
                {
                        { "en", @"This action won't work on multiple selections." }
                    , { "zh", @"此操作不适用于多个选择区。" }
                    , { "ja", @"このアクションは、複数選択では機能しません。" }
                    , { "ko", @"이 작업은 여러 선택 범위에서 작동하지 않습니다." }
                }
            );
            // Slot 96 requires a linked-picture formula to result in a single reference. It holds
            // four languages.
            @do[96] = new RedorraViotry(
                  "Exception_InvalidLinkedPictureFormula"
                , new Dictionary<string, string>
                {
                        { "en", @"The result of the formula must be a single reference." }
                    , { "zh", @"公式计算的结果必须是一个区域的引用。" }
                    , { "ja", @"数式の結果は単一の参照でなければなりません。" }
                    , { "ko", @"수식의 결과는 단일 참조여야 합니다." }
                }
            );
            // Slot 97 is the generic invalid-operation message. No arguments are needed.
            @do[97] = new RedorraViotry(
                  "Exception_InvalidOperation"
                , new Dictionary<string, string>
                {
                        { "en", @"Invalid operation." }
                    , { "zh", @"无效操作。" }
                    , { "ja", @"無効な操作です。" }
                    , { "ko", @"작업이 잘못되었습니다." }
                }
            );
            // Slot 98 rejects selections that mix whole rows or columns with other cells. It has
            // four entries and no format items.
            @do[98] = new RedorraViotry(
                  "Exception_InvalidOperation_Selection_Mixed"
                , new Dictionary<string, string>
                {
                        { "en", @"This method can't be used with selections that contain entire rows or columns, and also other cells. Try selecting only entire rows, entire columns, or just groups of cells." }
                    , { "zh", @"该方法无法用于同时含有整行整列和其他单元格的选中范围。请尝试只选中整行或整列或多组单元格。" }
                    , { "ja", @"このメソッドは、行または列全体に加えて他のセルも含まれる選択範囲では使用できません。行全体、列全体、セルグループのいずれかのみを選択してください。" }
                    , { "ko", @"전체 행이나 열 또는 다른 셀을 포함하는 선택 범위에서는 실행할 수 없는 메서드입니다. 전체 행 또는 열만 선택하거나 셀 그룹을 선택하십시오." }
                }
            );
            // Slot 99 rejects overlapping selections. No format items.
            @do[99] = new RedorraViotry(
                  "Exception_InvalidOperation_Selection_Overlapping"
                , new Dictionary<string, string>
                {
                        { "en", @"Can't use this method on overlapping selections." }
                    , { "zh", @"该方法无法用于重叠的选中范围。" }
                    , { "ja", @"このメソッドは、重なり合う複数の選択範囲に対しては使用できません。" }
                    , { "ko", @"겹치는 선택 범위에는 이 메서드를 사용할 수 없습니다." }
                }
            );
            // Slot 100 refuses an action that would move cells inside a table. It holds four
            // languages.
            @do[100] = new RedorraViotry(
                  "Exception_InvalidOperation_TableDamaged"
                , new Dictionary<string, string>
                {
                        { "en", @"This won't work because it would move cells in a table on your worksheet." }
                    , { "zh", @"非法操作，因为它将移动表格中的单元格。" }
                    , { "ja", @"ワークシート上のテーブルのセルを移動するため、この操作は機能しません。" }
                    , { "ko", @"워크시트의 표에 있는 셀이 이동될 수 있으므로 이 작업은 수행되지 않습니다." }
                }
            );
            // Slot 101 is the binding-specific form of slot 100. No arguments are needed.
            @do[101] = new RedorraViotry(
                  "Exception_InvalidOperation_TableDamagedWhenBinding"
                , new Dictionary<string, string>
                {
                        { "en", @"Binding won't work because it would move cells in a table on your worksheet." }
                    , { "zh", @"绑定数据无法工作因为该操作将移动您工作表中表格的单元格。" }
                    , { "ja", @"ワークシート上のテーブルのセルを移動するため、バインディングは機能しません。" }
                    , { "ko", @"워크시트의 표에 있는 셀이 이동될 수 있으므로 바인딩이 수행되지 않습니다." }
                }
            );
            // Slot 102 ends with [={0}], so one argument follows the equals sign inside the
            // brackets. With the argument PageNumber()+1, the en text ends with:
            // [=PageNumber()+1].
            @do[102] = new RedorraViotry(
                  "Exception_InvalidPageNumberOrPageCountFunction"
                , new Dictionary<string, string>
                {
                        { "en", @"The PageNumber and PageCount functions cannot be used with other functions.[={0}]" },
                        { "zh", @"PageNumber和PageCount函数无法用于其他函数。[={0}]" },
                        { "ja", @"PageNumber 関数および PageCount 関数は、他の関数と併用できません。[={0}]" },
                        { "ko", @"PageNumber 및 PageCount 기능은 다른 기능과 함께 사용할 수 없습니다.[={0}]" }
                }
            );
            // Slot 103 rejects pasting onto part of an array formula, merged cell or pivot table.
            // It has no format items.
            @do[103] = new RedorraViotry(
                  "Exception_InvalidPasteOperation"
                , new Dictionary<string, string>
                {
                        { "en", @"Invalid Paste Operation: can't paste partially on an array formula, merge cell or pivot table." }
                    , { "zh", @"非法的粘贴操作: 不允许部分粘贴在数组公式、合并单元格或数据透视表上。" }
                    , { "ja", @"無効な貼り付け操作：配列数式、結合セル、またはピボットテーブルへの部分的な貼り付けはできません。" }
                    , { "ko", @"잘못된 붙여넣기 작업: 배열 수식, 셀 병합 또는 피벗 테이블에 부분적으로 붙여넣을 수 없습니다." }
                }
            );
            // Slot 104 reports an invalid row name. It holds four languages.
            @do[104] = new RedorraViotry(
                  "Exception_InvalidRowName"
                , new Dictionary<string, string>
                {
                        { "en", @"Invalid row name." }
                    , { "zh", @"非法的行名称" }
                    , { "ja", @"無効な行名です。" }
                    , { "ko", @"행 이름이 잘못되었습니다." }
                }
            );
            // Slot 105 reports a shape formula without a range reference or defined name. No
            // arguments are needed.
            @do[105] = new RedorraViotry(
                  "Exception_InvalidShapeFormula"
                , new Dictionary<string, string>
                {
                        { "en", @"The formula is missing a range reference or a defined name." }
                    , { "zh", @"此公式缺少区域引用或定义的名称。" }
                    , { "ja", @"数式に範囲参照または定義された名前がありません。" }
                    , { "ko", @"수식에 범위 참조 또는 정의된 이름이 없습니다." }
                }
            );
            // Slot 106 is a prefix. The en text ends in a colon and a space, while zh, ja and ko
            // end in a full-width colon without a space, so a joined name follows directly in
            // those languages.
            @do[106] = new RedorraViotry(
                  "Exception_InvalidSheetName"
                , new Dictionary<string, string>
                {
                        { "en", @"The worksheet name is invalid: " }
                    , { "zh", @"非法的工作表名称：" }
                    , { "ja", @"ワークシート名が無効です：" }
                    , { "ko", @"워크시트 이름이 유효하지 않습니다：" }
                }
            );
            // Slot 107 is the generic invalid-value message. No format items.
            @do[107] = new RedorraViotry(
                  "Exception_InvalidValue"
                , new Dictionary<string, string>
                {
                        { "en", @"Invalid value." }
                    , { "zh", @"无效值。" }
                    , { "ja", @"無効な値です。" }
                    , { "ko", @"잘못된 값입니다." }
                }
            );
            // Slot 108 reports a missing item. It holds four languages.
            @do[108] = new RedorraViotry(
                  "Exception_ItemMissing"
                , new Dictionary<string, string>
                {
                        { "en", @"The item doesn't exist." }
                    , { "zh", @"该项不存在。" }
                    , { "ja", @"この項目は存在しません。" }
                    , { "ko", @"항목이 없습니다." }
                }
            );
            // Slot 109 is a prefix for the rejected color string, ending in a colon and a space in
            // en and ko. Joining "Invalid color string: " with "#12" gives "Invalid color string:
            // #12".
            @do[109] = new RedorraViotry(
                  "Exception_Json_InvalidColorString"
                , new Dictionary<string, string>
                {
                        { "en", @"Invalid color string: " }
                    , { "zh", @"无效的颜色字符串：" }
                    , { "ja", @"無効な色文字列：" }
                    , { "ko", @"잘못된 색 문자열: " }
                }
            );
            // Slot 110 is the image-format prefix, shaped like slot 109. The zh and ja texts end
            // in a full-width colon.
            @do[110] = new RedorraViotry(
                  "Exception_Json_InvalidImageFormat"
                , new Dictionary<string, string>
                {
                        { "en", @"Invalid image format: " }
                    , { "zh", @"无效的图片格式：" }
                    , { "ja", @"無効な画像形式：" }
                    , { "ko", @"잘못된 이미지 형식: " }
                }
            );
            // Slot 111 is the JSON invalid-state prefix. A state name joined after the en text
            // follows the colon and space.
            @do[111] = new RedorraViotry(
                  "Exception_Json_InvalidState"
                , new Dictionary<string, string>
                {
                        { "en", @"Invalid state: " }
                    , { "zh", @"无效状态：" }
                    , { "ja", @"無効な状態：" }
                    , { "ko", @"잘못된 상태: " }
                }
            );
            // Slot 112 is a prefix for a wrong ColorScaleRule count. Joining the en text with 4
            // gives "Wrong count of ColorScaleRule: 4".
            @do[112] = new RedorraViotry(
                  "Exception_Json_WrongColorScaleCount"
                , new Dictionary<string, string>
                {
                        { "en", @"Wrong count of ColorScaleRule: " }
                    , { "zh", @"ColorScaleRule含有错误的数量：" }
                    , { "ja", @"ColorScaleRule の数が間違っています：" }
                    , { "ko", @"ColorScaleRule의 개수가 잘못됨: " }
                }
            );
            // Slot 113 requires the array's lower bound to be 0. Its key ends in 1 while the text
            // states 0; a lookup must use the key exactly as written.
            @do[113] = new RedorraViotry(
                  "Exception_LBound1"
                , new Dictionary<string, string>
                {
                        { "en", @"LBound of the array must be 0." }
                    , { "zh", @"数组下界只能是 0" }
                    , { "ja", @"配列の LBound は0でなければなりません。" }
                    , { "ko", @"배열의 LBound는 0이어야 합니다." }
                }
            );
            // Slot 114 uses named tokens such as {ProductFullName} and {Mail} instead of numeric
            // items. Passing such a text to string.Format unchanged would throw FormatException.
            // The set of tokens differs by language: zh adds {Company} and {PhoneNumber}, ja uses
            // {PurchaseLink}, and ko uses {ProductShortName}.
            @do[114] = new RedorraViotry(
                  "Exception_license_CreateWorkbook_EvaluationLicense"
                , new Dictionary<string, string>
                {
                        { "en", @"Expired Evaluation copy of {ProductFullName}, .NET Edition.  Contact {Mail} to purchase license." }
                    , { "zh", @"{Company} {ProductFullName} 授权已过期。如需获得正式授权，请致电 {PhoneNumber} 或发送邮件至{Mail}。" }
                    , { "ja", @"これは {ProductFullName} のトライアル版です。評価の有効期限が切れました。ライセンスの購入については、{PurchaseLink} にアクセスするか、{Mail} まで電子メールでお問い合わせください。" }
                    , { "ko", @"{ProductShortName} .NET 평가판이 만료 되었습니다. 라이선스를 구입하려면 전화 : {PhoneNumber} 또는 이메일 : {Mail} 으로 연락 주시기 바랍니다. 친절하게 안내해 드리겠습니다." }
                }
            );
            // Slot 115 has a zh text that spans two source lines. A verbatim literal keeps the
            // line break exactly as the file stores it, so the zh text holds an embedded newline.
            // The other three texts are single lines with named tokens.
            @do[115] = new RedorraViotry(
                  "Exception_license_CreateWorkbook_NoLicense"
                , new Dictionary<string, string>
                {
                        { "en", @"Unlicensed copy of {ProductFullName}, .NET Edition. Contact {Mail} to get your 30-day evaluation key to remove this text and other limitations." }
                    , { "zh", @"本版本为{Company} {ProductFullName}未授权版。
如需获得30天试用授权，请致电 {PhoneNumber} 或发送邮件至{Mail}。" }
                    , { "ja", @"これは {ProductFullName} のライセンスなしトライアル版です。使用期限を超過しました。ライセンスの購入については、{PurchaseLink} にアクセスするか、{Mail} まで電子メールでお問い合わせください。" }
                    , { "ko", @"{ProductShortName} .NET의 정식 라이선스가 존재하지 않습니다. 이 텍스트와 제한 사항을 제거할 수 있는 30일 무료 평가 라이선스 또는 정식 라이선스를 구매하시려면 전화 : {PhoneNumber} 또는 이메일 : {Mail}로 문의주시기 바랍니다." }
                }
            );
            // Slot 116 reuses the zh text of slot 114 word for word under a different key. The en
            // text carries the {PurchaseLink} and {Mail} tokens.
            @do[116] = new RedorraViotry(
                  "Exception_license_CreateWorkbook_ProductLicense"
                , new Dictionary<string, string>
                {
                        { "en", @"Your license has expired. Visit {PurchaseLink} or email {Mail} to purchase your license for distribution." }
                    , { "zh", @"{Company} {ProductFullName} 授权已过期。如需获得正式授权，请致电 {PhoneNumber} 或发送邮件至{Mail}。" }
                    , { "ja", @"ライセンスの有効期限が切れました。ライセンスの購入については、{PurchaseLink} にアクセスするか、{Mail} まで電子メールでお問い合わせください。" }
                    , { "ko", @"라이선스가 만료되었습니다. 정식 라이선스를 구입하려면 전화 : {PhoneNumber} 또는 이메일 : {Mail} 으로 연락 주시기 바랍니다. 친절하게 안내해 드리겠습니다." }
                }
            );
            // Slot 117 has no tokens or format items. Its pairs are indented differently from the
            // neighboring entries, which affects only the source layout.
            @do[117] = new RedorraViotry(
                  "Exception_License_InvalidKey"
                , new Dictionary<string, string>
                {
                       { "en", @"Invalid license key" }
                     , { "zh", @"Invalid license key" }
                     , { "ja", @"無効なライセンスキー" }
                     , { "ko", @"잘못된 라이선스 키" }
                }
            );
            // Slot 118 has tokens that vary by language: en uses {Mail}, zh and ko add
            // {PhoneNumber}, and ja has none. A routine that fills tokens therefore meets
            // different sets depending on the language chosen.
            @do[118] = new RedorraViotry(
                  "Exception_License_InvalidVersion"
                , new Dictionary<string, string>
                {
                       { "en", @"The license key is not valid for this version. Please email {Mail} to receive a valid license key for this version" }
                     , { "zh", @"授权与版本不匹配，请致电 {PhoneNumber} 或发送邮件至{Mail}取得帮助" }
                     , { "ja", @"ライセンスキーはこのバージョンでは無効です。 このバージョンの有効なライセンスキーを受け取るには、営業担当者にお問い合わせください" }
                     , { "ko", @"라이선스 키가 이 버전에 맞지 않습니다. 이 버전에 맞는 라이선스 키를 받으려면 전화 : {PhoneNumber} 또는 이메일 : {Mail} 으로 연락 주시기 바랍니다." }
                }
            );
            // Slot 119 mirrors slot 114 for opening files instead of creating workbooks. Apart
            // from single versus double spacing after Edition in en, the texts match slot 114.
            @do[119] = new RedorraViotry(
                  "Exception_license_Open_EvaluationLicense"
                , new Dictionary<string, string>
                {
                        { "en", @"Expired Evaluation copy of {ProductFullName}, .NET Edition. Contact {Mail} to purchase license." }
                    , { "zh", @"{Company} {ProductFullName} 授权已过期。如需获得正式授权，请致电 {PhoneNumber} 或发送邮件至{Mail}。" }
                    , { "ja", @"これは {ProductFullName} のトライアル版です。評価の有効期限が切れました。ライセンスの購入については、{PurchaseLink} にアクセスするか、{Mail} まで電子メールでお問い合わせください。" }
                    , { "ko", @"{ProductShortName} .NET 평가판이 만료 되었습니다. 라이선스를 구입하려면 전화 : {PhoneNumber} 또는 이메일 : {Mail} 으로 연락 주시기 바랍니다. 친절하게 안내해 드리겠습니다." }
                }
            );
            // Slot 120 has a two-line zh text, so it holds an embedded newline from the source
            // file. The en text adds a sentence about exceeding the number of files that can be
            // opened.
            @do[120] = new RedorraViotry(
                  "Exception_license_Open_NoLicense"
                , new Dictionary<string, string>
                {
                        { "en", @"This is an unlicensed copy of {ProductFullName}, .NET Edition. You have exceeded the number of files you can open. Contact {Mail} to get your 30-day evaluation key to remove this text and other limitations." }
                    , { "zh", @"文件保存数量超过限制，本版本为{Company} {ProductFullName}未授权版。
如需获得30天试用授权，请致电 {PhoneNumber} 或发送邮件至{Mail}。" }
                    , { "ja", @"これは {ProductFullName} のライセンスなしトライアル版です。このライセンスを使用して開くことができるファイル数を超えました。ライセンスの購入については、{PurchaseLink} にアクセスするか、{Mail} まで電子メールでお問い合わせください。" }
                    , { "ko", @"정식 라이선스가 존재하지 않습니다. 열수 있는 파일 수를 초과했습니다. 이 텍스트와 제한 사항이 없는 30일 무료 테스트 라이선스 또는 정식 라이선스를 구매하시려면 전화 : {PhoneNumber} 또는 이메일 : {Mail}로 문의주시기 바랍니다." }
                }
            );
            // Slot 121 carries the same four texts as slot 116. Equal values under two keys keep
            // the open and create paths able to diverge later without any change to the callers.
            @do[121] = new RedorraViotry(
                  "Exception_license_Open_ProductLicense"
                , new Dictionary<string, string>
                {
                        { "en", @"Your license has expired. Visit {PurchaseLink} or email {Mail} to purchase your license for distribution." }
                    , { "zh", @"{Company} {ProductFullName} 授权已过期。如需获得正式授权，请致电 {PhoneNumber} 或发送邮件至{Mail}。" }
                    , { "ja", @"ライセンスの有効期限が切れました。ライセンスの購入については、{PurchaseLink} にアクセスするか、{Mail} まで電子メールでお問い合わせください。" }
                    , { "ko", @"라이선스가 만료되었습니다. 정식 라이선스를 구입하려면 전화 : {PhoneNumber} 또는 이메일 : {Mail} 으로 연락 주시기 바랍니다. 친절하게 안내해 드리겠습니다." }
                }
            );
            // Slot 122 holds multi-line text in all four languages. Each line break and each
            // leading dash or space becomes part of the string. The ko lines start with four
            // spaces of indentation that end up inside the text, so reindenting this source
            // changes the message.
            @do[122] = new RedorraViotry(
                  "Exception_NameSyntaxError"
                , new Dictionary<string, string>
                {
                        { "en", @"The syntax of this name isn't correct. Verify that the name:
- Starts with a letter or underscore(_)
- Doesn't include a space or character that isn't allowed
- Doesn't conflict with a reference." }
                    , { "zh", @"此名称的语法不正确。
请验证该名称:
-开头为字母或下划线(_)
-不包括空格或不允许的字符
-不与引用冲突。" }
                    , { "ja", @"構文の名前が正しくありません。名前が以下の通りであることを確認してください：
- 文字またはアンダースコア（ _ ）で始まる
- スペースや許可されていない文字が含まれていない
- 参照と競合しない" }
                    , { "ko", @"이 이름의 구문이 올바르지 않습니다. 이름이 다음과 같은지 확인하십시오.
    - 문자 또는 밑줄(_)로 시작합니다.
    - 공백이나 허용되지 않는 문자를 포함하지 않습니다.
    - 참조와 충돌하지 않습니다." }
                }
            );
            // Slot 123 rejects negative arguments. No format items.
            @do[123] = new RedorraViotry(
                  "Exception_NegativeArgument"
                , new Dictionary<string, string>
                {
                        { "en", @"Argument cannot be negative." }
                    , { "zh", @"参数不可为负数。" }
                    , { "ja", @"引数を負の値にすることはできません。" }
                    , { "ko", @"인수는 음수일 수 없습니다." }
                }
            );
            // Slot 124 forbids deleting the line of a pareto chart. It holds four languages.
            @do[124] = new RedorraViotry(
                  "Exception_NotAllowed_Delete_Pareto"
                , new Dictionary<string, string>
                {
                        { "en", @"The line of pareto is not allowed to be deleted." }
                    , { "zh", @"不允许删除帕累托图表的线。" }
                    , { "ja", @"パレート線を削除することはできません。" }
                    , { "ko", @"파레토의 선을 삭제할 수 없습니다." }
                }
            );
            // Slot 125 is the not-implemented message. The ko text has no closing full stop.
            @do[125] = new RedorraViotry(
                  "Exception_NotImplemented"
                , new Dictionary<string, string>
                {
                        { "en", @"Not implemented." }
                    , { "zh", @"未实现。" }
                    , { "ja", @"実装されていません。" }
                    , { "ko", @"구현되지 않음" }
                }
            );
            // Slot 126 reports an unsupported encryption algorithm. No arguments are needed.
            @do[126] = new RedorraViotry(
                  "Exception_NotSupport_Decrypt"
                , new Dictionary<string, string>
                {
                        { "en", @"The encryption algorithm is not supported." }
                    , { "zh", @"不支持的加密算法。" }
                    , { "ja", @"暗号化アルゴリズムがサポートされていません。" }
                    , { "ko", @"알고리즘의 설명이 지원되지 않습니다." }
                }
            );
            // Slot 127 rejects multiple data fields from the same field while calculated items
            // exist. It has four entries.
            @do[127] = new RedorraViotry(
                  "Exception_NotSupportCalculatedItem"
                , new Dictionary<string, string>
                {
                        { "en", @"Multiply data field of the same field are not supported when a pivot table report has calculated items." }
                    , { "zh", @"当数据透视表报告中含有计算项时，不支持相同字段的数据字段相乘。" }
                    , { "ja", @"ピボットテーブルのレポートに集計アイテムが存在する場合、同じフィールドのデータフィールドへの重複追加はサポートしていません。" }
                    , { "ko", @"피벗 테이블 보고서에 계산된 항목이 있는 경우 동일한 필드의 다중 데이터 필드는 지원되지 않습니다." }
                }
            );
            // Slot 128 is the shortest generic not-supported message. No format items.
            @do[128] = new RedorraViotry(
                  "Exception_NotSupported"
                , new Dictionary<string, string>
                {
                        { "en", @"Not supported." }
                    , { "zh", @"不支持。" }
                    , { "ja", @"サポートされていません。" }
                    , { "ko", @"지원되지 않습니다." }
                }
            );
            // Slot 129 refuses to sort merged cells of unequal size. It holds four languages.
            @do[129] = new RedorraViotry(
                  "Exception_NotSupported_Sort_Merge"
                , new Dictionary<string, string>
                {
                        { "en", @"Can not sort when merge cells do not have same size." }
                    , { "zh", @"当合并单元格不是相同大小时不可排序。" }
                    , { "ja", @"結合セルのサイズが異なる場合、ソートできません。" }
                    , { "ko", @"셀 병합의 크기가 같지 않은 경우 정렬할 수 없습니다." }
                }
            );
            // Slot 130 is a prefix for the unsupported value. Joining the en text with 7 gives
            // "The value is not supported: 7". The ko text ends in a full stop plus a space
            // instead.
            @do[130] = new RedorraViotry(
                  "Exception_NotSupported_Value"
                , new Dictionary<string, string>
                {
                        { "en", @"The value is not supported: " }
                    , { "zh", @"该值不支持：" }
                    , { "ja", @"次の値はサポートされていません：" }
                    , { "ko", @"지원되지 않는 값입니다. " }
                }
            );
            // Slot 131 requires at least one visible worksheet. No format items.
            @do[131] = new RedorraViotry(
                  "Exception_NoVisibleSheet"
                , new Dictionary<string, string>
                {
                        { "en", @"A workbook must contain at least one visible worksheet." }
                    , { "zh", @"一个工作簿至少包含一个可见的工作表。" }
                    , { "ja", @"ワークブックには、表示されるワークシートが 1 つ以上含まれている必要があります。" }
                    , { "ko", @"통합 문서에는 표시되는 워크시트가 하나 이상 있어야 합니다." }
                }
            );
            // Slot 132 covers both null and empty arguments in one message. It has four entries.
            @do[132] = new RedorraViotry(
                  "Exception_NullArgument"
                , new Dictionary<string, string>
                {
                        { "en", @"The argument is null or empty." }
                    , { "zh", @"该参数是null或空。" }
                    , { "ja", @"引数が null または空です。" }
                    , { "ko", @"인수가 null이거나 비어 있습니다." }
                }
            );
            // Slot 133 rejects a view name that is null or white space. No arguments are needed.
            @do[133] = new RedorraViotry(
                  "Exception_NullViewName"
                , new Dictionary<string, string>
                {
                        { "en", @"This view name is null or white space." }
                    , { "zh", @"该视图名称为空或者空格。" }
                    , { "ja", @"このビューの名前が null または空白です。" }
                    , { "ko", @"이 보기 이름은 null이거나 공백입니다." }
                }
            );
            // Slot 134 is a prefix ending in "File:" with no trailing space. A joined path such as
            // a.bin gives "…File:a.bin" in en.
            @do[134] = new RedorraViotry(
                  "Exception_Open_NotSupportedFormat"
                , new Dictionary<string, string>
                {
                        { "en", @"The specified file format is not supported. File:" }
                    , { "zh", @"不支持指定的文件格式。文件:" }
                    , { "ja", @"指定されたファイル形式はサポートされていません。ファイル：" }
                    , { "ko", @"지정된 파일 형식이 지원되지 않습니다. 파일:" }
                }
            );
            // Slot 135 points to Workbook.FromJson and ends in "File:" like slot 134. The zh text
            // names only FromJson.
            @do[135] = new RedorraViotry(
                  "Exception_Open_UseFromJson"
                , new Dictionary<string, string>
                {
                        { "en", @"Use Workbook.FromJson instead. File:" }
                    , { "zh", @"应改用 FromJson 。文件:" }
                    , { "ja", @"代わりに Workbook.FromJson を使用してください。ファイル：" }
                    , { "ko", @"대신 Workbook.FromJson을 사용하십시오. 파일:" }
                }
            );
            // Slot 136 has three format items: operator kind, expected count and actual count.
            // With the arguments Add, 2 and 1, the en text ends with: Operator Kind=Add, Expected
            // Count=2, Actual Count=1.
            @do[136] = new RedorraViotry(
                  "Exception_OperatorNodeChildrenCount"
                , new Dictionary<string, string>
                {
                        { "en", @"Children count doesn't fall in expected value. Operator Kind={0}, Expected Count={1}, Actual Count={2}" }
                    , { "zh", @"子元素数量不在预期范围内。运算符类型={0}, 预期数量={1}, 实际数量={2}" }
                    , { "ja", @"子の数が期待値に達していません。演算子の種類={0}、期待数={1}、実際の数={2}" }
                    , { "ko", @"자식 개수가 예상한 값이 아닙니다. 연산자 종류={0}, 예상한 개수={1}, 실제 개수={2}" }
                }
            );
            // Slot 137 rejects EmptyNode as a child. That identifier stays untranslated in every
            // language.
            @do[137] = new RedorraViotry(
                  "Exception_OperatorNodeChildType"
                , new Dictionary<string, string>
                {
                        { "en", @"Children type mismatch. EmptyNode is not allowed here." }
                    , { "zh", @"子元素类型不匹配。此处不允许空节点。" }
                    , { "ja", @"子のタイプが不一致です。 EmptyNodeはここでは使用できません。" }
                    , { "ko", @"자식 형식이 일치하지 않습니다. 여기서는 EmptyNode가 허용되지 않습니다." }
                }
            );
            // Slot 138 is a prefix for an argument name. The en and zh texts end in a colon and a
            // space, so joining "x" gives "The argument is out of range: x".
            @do[138] = new RedorraViotry(
                  "Exception_OutOfRange"
                , new Dictionary<string, string>
                {
                        { "en", @"The argument is out of range: " }
                    , { "zh", @"参数超出有效范围: " }
                    , { "ja", @"次の引数は範囲外です：" }
                    , { "ko", @"인수가 범위를 벗어났습니다. " }
                }
            );
            // Slot 139 states a column width of 0 to 255 characters. The numbers are text only.
            @do[139] = new RedorraViotry(
                  "Exception_OutOfRange_ColumnWidth"
                , new Dictionary<string, string>
                {
                        { "en", @"Column width must be between 0 and 255 characters." }
                    , { "zh", @"列宽必须介于0到255个字符之间。" }
                    , { "ja", @"列の幅は 0 ～ 255 文字である必要があります。" }
                    , { "ko", @"열 너비는 0~255자 사이여야 합니다." }
                }
            );
            // Slot 140 has one format item for the upper pixel limit. With the argument 2000, the
            // en text reads: Column width must be between 0 and 2000 pixels.
            @do[140] = new RedorraViotry(
                  "Exception_OutOfRange_ColumnWidthPixels"
                , new Dictionary<string, string>
                {
                        { "en", @"Column width must be between 0 and {0} pixels." }
                    , { "zh", @"列宽必须在 0 到 {0} 像素之间。" }
                    , { "ja", @"列の幅は 0 ～ {0} ピクセルである必要があります。" }
                    , { "ko", @"열 너비는 0에서 {0} 픽셀 사이여야 합니다." }
                }
            );
            // Slot 141 is the generic out-of-range index message. No format items.
            @do[141] = new RedorraViotry(
                  "Exception_OutOfRange_Index"
                , new Dictionary<string, string>
                {
                        { "en", @"The index is out of range." }
                    , { "zh", @"索引超出范围。" }
                    , { "ja", @"インデックスは範囲外です。" }
                    , { "ko", @"인덱스가 범위를 벗어났습니다." }
                }
            );
            // Slot 142 rejects an image type in HeaderFooter. That name is kept untranslated.
            @do[142] = new RedorraViotry(
                  "Exception_PageSetup_ImageType_NotSupport"
                , new Dictionary<string, string>
                {
                        { "en", @"This image type is not support in HeaderFooter." }
                    , { "zh", @"此图片类型不在HeaderFooter中支持。" }
                    , { "ja", @"この画像タイプは HeaderFooter ではサポートされません。" }
                    , { "ko", @"HeaderFooter에서 지원되지 않는 이미지 유형입니다." }
                }
            );
            // Slot 143 reports a path with no directory part. It holds four languages.
            @do[143] = new RedorraViotry(
                  "Exception_PathNoDir"
                , new Dictionary<string, string>
                {
                        { "en", @"The path doesn't contain directory." }
                    , { "zh", @"此路径不含目录" }
                    , { "ja", @"パスにディレクトリが含まれていません。" }
                    , { "ko", @"경로에 디렉터리가 포함되어 있지 않습니다." }
                }
            );
            // Slot 144 reports a path with no file name. No arguments are needed.
            @do[144] = new RedorraViotry(
                  "Exception_PathNoFile"
                , new Dictionary<string, string>
                {
                        { "en", @"The path doesn't contain file name." }
                    , { "zh", @"此路径不含文件名" }
                    , { "ja", @"パスにファイル名が含まれていません。" }
                    , { "ko", @"경로에 파일 이름이 포함되어 있지 않습니다." }
                }
            );
            // Slot 145 reports that the font folder path does not exist. It has four entries.
            @do[145] = new RedorraViotry(
                  "Exception_PDF_FontsFolderPathNotExist"
                , new Dictionary<string, string>
                {
                        { "en", @"The font folder path is not exist." }
                    , { "zh", @"字体文件夹路径不存在。" }
                    , { "ja", @"フォントフォルダのパスが存在しません。" }
                    , { "ko", @"글꼴 폴더 경로가 없습니다." }
                }
            );
            // Slot 146 concerns keep-together plus repeated height exceeding the page height.
            // Slots 147 to 149 cover the width variant and the single-feature variants.
            @do[146] = new RedorraViotry(
                  "Exception_PDF_KeepTogetherAndRepeatHeightTooLarge"
                , new Dictionary<string, string>
                {
                        { "en", @"The sum height of the keep together and repeat is greater than the height of the page." }
                    , { "zh", @"KeepTogether和重复的总高度超过页面的高度。" }
                    , { "ja", @"KeepTogether プロパティを設定して繰り返したセルの高さの合計がページの高さよりも大きくなっています。" }
                    , { "ko", @"함께 유지 및 반복의 합계 높이가 페이지 높이보다 큽니다." }
                }
            );
            // Slot 147 is the width counterpart of slot 146. No format items.
            @do[147] = new RedorraViotry(
                  "Exception_PDF_KeepTogetherAndRepeatWidthTooLarge"
                , new Dictionary<string, string>
                {
                        { "en", @"The sum width of the keep together and repeat is greater than the width of the page." }
                    , { "zh", @"KeepTogether和重复的总宽度超过页面的宽度。" }
                    , { "ja", @"KeepTogether プロパティを設定して繰り返したセルの幅の合計がページの幅よりも大きくなっています。" }
                    , { "ko", @"함께 유지 및 반복의 합계 너비가 페이지 너비보다 큽니다." }
                }
            );
            // Slot 148 concerns keep-together height alone. The ko text wraps the feature name in
            // typographic single quotes, which need no escaping in a verbatim string.
            @do[148] = new RedorraViotry(
                  "Exception_PDF_KeepTogetherHeightTooLarge"
                , new Dictionary<string, string>
                {
                        { "en", @"The height of the keep together is greater than the height of the page." }
                    , { "zh", @"KeepTogether的高度超过页面的高度。" }
                    , { "ja", @"まとめて表示する範囲の高さがページの高さよりも大きくなっています。" }
                    , { "ko", @"‘같은 페이지에’의 높이가 페이지의 높이보다 큽니다." }
                }
            );
            // Slot 149 is the width form of slot 148, with the same quoting in ko.
            @do[149] = new RedorraViotry(
                  "Exception_PDF_KeepTogetherWidthTooLarge"
                , new Dictionary<string, string>
                {
                        { "en", @"The width of the keep together is greater than the width of the page." }
                    , { "zh", @"KeepTogether的宽度超过页面的宽度。" }
                    , { "ja", @"まとめて表示する範囲の幅がページの幅よりも大きくなっています。" }
                    , { "ko", @"‘같은 페이지에’의 너비가 페이지의 너비보다 큽니다." }
                }
            );
            // Slot 150 reports that there is nothing to print. It holds four languages.
            @do[150] = new RedorraViotry(
                  "Exception_PDF_NoContentToPrint"
                , new Dictionary<string, string>
                {
                        { "en", @"There is no content to print." }
                    , { "zh", @"没有可打印的内容。" }
                    , { "ja", @"印刷するコンテンツがありません。" }
                    , { "ko", @"인쇄할 내용이 없습니다." }
                }
            );
            // Slot 151 reports a repeat range taller than the page. No format items.
            @do[151] = new RedorraViotry(
                  "Exception_PDF_RepeatHeightTooLarge"
                , new Dictionary<string, string>
                {
                        { "en", @"The height of the repeat range is greater than the height of the page." }
                    , { "zh", @"重复范围的总高度超过页面的高度。" }
                    , { "ja", @"繰り返し範囲の高さがページの高さよりも大きくなっています。" }
                    , { "ko", @"범위 반복의 높이가 페이지의 높이보다 큽니다." }
                }
            );
            // Slot 152 reports a repeat range wider than the page. It has four entries.
            @do[152] = new RedorraViotry(
                  "Exception_PDF_RepeatWidthTooLarge"
                , new Dictionary<string, string>
                {
                        { "en", @"The width of the repeat range is greater than the width of the page." }
                    , { "zh", @"重复范围的总宽度超过页面的宽度。" }
                    , { "ja", @"繰り返し範囲の幅がページの幅よりも大きくなっています。" }
                    , { "ko", @"범위 반복의 너비가 페이지의 너비보다 큽니다." }
                }
            );
            // Slot 153 asks for a valid FontFolderPath on Workbook. That property name appears in
            // all four texts, so renaming it calls for edits here.
            @do[153] = new RedorraViotry(
                  "Exception_PDF_SetFontsFolderPath"
                , new Dictionary<string, string>
                {
                        { "en", @"There is no available fonts, please set a valid path to the FontFolderPath property of Workbook!" }
                    , { "zh", @"没有可用的字体，请设置工作簿FontFolderPath为有效的路径。" }
                    , { "ja", @"使用可能なフォントがありません。Workbook.FontFolderPath プロパティに有効なパスを設定してください。" }
                    , { "ko", @"사용 가능한 폰트가 없습니다. 통합 문서의 FontFolderPath 속성에 올바른 경로를 설정하십시오." }
                }
            );
            // Slot 154 reports title plus tail columns wider than the page. No arguments are
            // needed.
            @do[154] = new RedorraViotry(
                  "Exception_PDF_TitleAndTailColumnsWidthTooLarge"
                , new Dictionary<string, string>
                {
                        { "en", @"The sum width of the title columns and tail columns is greater than the width of the page." }
                    , { "zh", @"标题列和尾列的宽度之和大于页面的宽度。" }
                    , { "ja", @"タイトル列と最終列の幅の合計が、ページの幅を超えています。" }
                    , { "ko", @"제목 열과 마지막 열의 너비 합계가 페이지의 너비를 초과합니다." }
                }
            );
            // Slot 155 is the row and height counterpart of slot 154.
            @do[155] = new RedorraViotry(
                  "Exception_PDF_TitleAndTailRowsHeightTooLarge"
                , new Dictionary<string, string>
                {
                        { "en", @"The sum height of the title rows and tail rows is greater than the height of the page." }
                    , { "zh", @"标题行和尾行的高度之和大于页面的高度。" }
                    , { "ja", @"タイトル行と最終行の高さの合計が、ページの高さを超えています。" }
                    , { "ko", @"제목 행과 마지막 행의 높이 합계가 페이지의 높이를 초과합니다." }
                }
            );
            // Slot 156 is the first key with a de entry. Slots 156 through 167 and 267 through 291
            // carry five languages, while the rest carry four or fewer. Its pairs use trailing
            // commas.
            @do[156] = new RedorraViotry(
                  "Exception_Pivot_AxisForbidden"
                , new Dictionary<string, string>
                {
                    { "en", @"The field can't be set to this axis." },
                    { "zh", @"该字段无法设置到轴上。" },
                    { "ja", @"この軸にフィールドを設定することはできません。" },
                    { "ko", @"필드를 이 축으로 설정할 수 없습니다." },
                    { "de", @"Das Feld kann nicht auf diese Achse gesetzt werden." }
                }
            );
            // Slot 157 is a long pivot-protection message in five languages, including de. It has
            // no format items.
            @do[157] = new RedorraViotry(
                  "Exception_Pivot_CannotClear"
                , new Dictionary<string, string>
                {
                    { "en", @"We can't make this change for the selected cells because it will affect a PivotTable. Use the field list to change the report. If you are trying to insert or delete cells, move the PivotTable and try again." },
                    { "zh", @"无法对所选单元格进行该变动因为会影响数据透视表。请使用字段列表来改变当前报告。如果在尝试插入或删除行，请在移动数据透视表之后再次尝试。" },
                    { "ja", @"ピボットテーブルに影響するため、選択したセルに対してこの変更を行うことはできません。フィールドリストを使用してレポートを変更してください。セルの挿入または削除を行おうとしている場合は、ピボットテーブルを移動してから再試行してください。" },
                    { "ko", @"피벗 테이블에 영향을 미치기 때문에 선택한 셀을 변경할 수 없습니다. 보고서를 변경하려면 필드 목록을 사용하십시오. 셀을 삽입하거나 삭제하려면 피벗 테이블을 이동하고 다시 시도하십시오." },
                    { "de", @"Diese Änderung kann nicht für die ausgewählten Zellen vorgenommen werden, da sie sich auf eine Pivot-Tabelle auswirken würde. Verwenden Sie die Feldliste, um den Bericht zu ändern. Wenn Sie versuchen, Zellen einzufügen oder zu löschen, verschieben Sie die Pivot-Tabelle und versuchen es erneut." }
                }
            );
            // Slot 158 limits a property to data fields. It has five languages with de.
            @do[158] = new RedorraViotry(
                  "Exception_Pivot_DataOnly"
                , new Dictionary<string, string>
                {
                    { "en", @"The property is valid only for data field." },
                    { "zh", @"该属性仅对数据字段有效。" },
                    { "ja", @"このプロパティは、データフィールドに対してのみ有効です。" },
                    { "ko", @"데이터 필드에 대해서만 속성이 유효합니다." },
                    { "de", @"Die Eigenschaft ist nur für Datenfelder gültig." }
                }
            );
            // Slot 159 rejects a pivot item position index. The en text spells filed, and the de
            // text has a space inside Positionsinde x; both are plain text and affect no key.
            @do[159] = new RedorraViotry(
                  "Exception_Pivot_InvalidPivotItemPosition"
                , new Dictionary<string, string>
                {
                    { "en", @"The current position index is invalid for the filed." },
                    { "zh", @"当前位置索引在字段中无效。" },
                    { "ja", @"現在の位置インデックスは、フィールドに対して無効です。" },
                    { "ko", @"필드의 현재 위치 색인이 잘못되었습니다." },
                    { "de", @"Der aktuelle Positionsinde x ist ungültig für das Feld." }
                }
            );
            // Slot 160 refuses pivot tables built from fewer than 2 rows. The count is text only,
            // and it has five languages.
            @do[160] = new RedorraViotry(
                  "Exception_Pivot_InvalidRangeWhenAdd"
                , new Dictionary<string, string>
                {
                    { "en", @"Can't create pivot table with less than 2 rows." },
                    { "zh", @"无法创建少于两行的数据透视表。" },
                    { "ja", @"2 行未満のピボットテーブルを作成することはできません。" },
                    { "ko", @"2개 미만의 행으로 피벗 테이블을 만들 수 없습니다." },
                    { "de", @"Es kann keine Pivot-Tabelle mit weniger als 2 Zeilen erstellt werden." }
                }
            );
            // Slot 161 reports an unsupported pivot data source. It includes de.
            @do[161] = new RedorraViotry(
                  "Exception_Pivot_InvalidSource"
                , new Dictionary<string, string>
                {
                    { "en", @"Not supported data source." },
                    { "zh", @"不支持的数据源。" },
                    { "ja", @"サポートされていないデータソースです。" },
                    { "ko", @"지원되지 않는 데이터 소스입니다." },
                    { "de", @"Nicht unterstützte Datenquelle." }
                }
            );
            // Slot 162 is the opposite of slot 158: the property is valid only for non-data
            // fields. It has five languages.
            @do[162] = new RedorraViotry(
                  "Exception_Pivot_NonDataOnly"
                , new Dictionary<string, string>
                {
                    { "en", @"The property is valid only for non data field." },
                    { "zh", @"该属性仅对非数据字段有效。" },
                    { "ja", @"このプロパティは、データ以外のフィールドに対してのみ有効です。" },
                    { "ko", @"비데이터 필드에 대해서만 속성이 유효합니다." },
                    { "de", @"Die Eigenschaft ist nur für Nicht-Datenfelder gültig." }
                }
            );
            // Slot 163 rejects a null pivot field name. It includes de.
            @do[163] = new RedorraViotry(
                  "Exception_Pivot_NullFieldName"
                , new Dictionary<string, string>
                {
                    { "en", @"The PivotTable's field name can't be null." },
                    { "zh", @"数据透视表的字段名称不可为null。" },
                    { "ja", @"ピボットテーブルのフィールド名は null にできません。" },
                    { "ko", @"피벗 테이블의 필드 이름은 null일 수 없습니다." },
                    { "de", @"Der Feldname der Pivot-Tabelle kann nicht null sein." }
                }
            );
            // Slot 164 limits a property to page fields. It has five languages.
            @do[164] = new RedorraViotry(
                  "Exception_Pivot_PageOnly"
                , new Dictionary<string, string>
                {
                    { "en", @"The property is valid only for page field." },
                    { "zh", @"该属性仅对页面字段有效。" },
                    { "ja", @"このプロパティは、ページフィールドに対してのみ有効です。" },
                    { "ko", @"페이지 필드에 대해서만 속성이 유효합니다." },
                    { "de", @"Die Eigenschaft ist nur für Seitenfelder gültig." }
                }
            );
            // Slot 165 reports that pivot refresh is disabled. It includes de.
            @do[165] = new RedorraViotry(
                  "Exception_Pivot_RefreshIsDisabled"
                , new Dictionary<string, string>
                {
                    { "en", @"Refresh is disabled now." },
                    { "zh", @"当前刷新被禁止。" },
                    { "ja", @"リフレッシュは、現在無効です。" },
                    { "ko", @"이제 새로 고침이 비활성화되었습니다." },
                    { "de", @"Die Aktualisierung ist derzeit deaktiviert." }
                }
            );
            // Slot 166 asks for a pivot style that is usable with showAsAvailable. The ja text
            // names ITableStyle.ShowAsAvailablePivotStyle in full.
            @do[166] = new RedorraViotry(
                  "Exception_Pivot_StyleNotAvailable"
                , new Dictionary<string, string>
                {
                    { "en", @"Please make sure pivot table style is available with showAsAvailable." },
                    { "zh", @"请通过showAsAvailable属性确保数据透视表样式可用。" },
                    { "ja", @"ITableStyle.ShowAsAvailablePivotStyle にて、ピボットテーブルのスタイルが利用可能であることを確認してください。" },
                    { "ko", @"피벗 테이블 스타일을 showAsAvailable에서 사용할 수 있는지 확인하십시오." },
                    { "de", @"Stellen Sie sicher, dass der Pivot-Tabellenstil mit showAsAvailable verfügbar ist." }
                }
            );
            // Slot 167 contains doubled quotes that each yield one quote character. The en text
            // therefore reads ... to "Bottom" if LayoutRowDefault is "TabularRow". This is the
            // last of the five-language Exception_Pivot keys.
            @do[167] = new RedorraViotry(
                  "Exception_Pivot_SubtotalLocationInvalidArg"
                , new Dictionary<string, string>
                {
                    { "en", @"You can only set location to ""Bottom"" if LayoutRowDefault is ""TabularRow""." },
                    { "zh", @"当 LayoutRowDefault 是 ""TabularRow"" 时只可将 SubtotalLocation 设置为 ""Bottom""." },
                    { "ja", @"LayoutRowDefault プロパティに ""TabularRow"" が設定されている場合、小計の位置として設定できるのは ""Bottom"" のみとなります。" },
                    { "ko", @"LayoutRowDefault가 ""TabularRow""인 경우 위치를 ""아래쪽""으로만 설정할 수 있습니다." },
                    { "de", @"Sie können den Standort nur auf ""Unten"" setzen, wenn LayoutRowDefault auf ""TabularRow"" festgelegt ist." }
                }
            );
            // Slot 168 requires a printer value of at least 1. It is back to four languages with
            // no de.
            @do[168] = new RedorraViotry(
                  "Exception_Printer_InvalidValue"
                , new Dictionary<string, string>
                {
                        { "en", @"This value must be greater than or equal to 1." }
                    , { "zh", @"该值必须要大于或者等于1。" }
                    , { "ja", @"この値は1以上でなければなりません。" }
                    , { "ko", @"이 값은 1보다 크거나 같아야 합니다." }
                }
            );
            // Slot 169 reports an empty selected range. No format items.
            @do[169] = new RedorraViotry(
                  "Exception_Range_Empty"
                , new Dictionary<string, string>
                {
                        { "en", @"The selected range is empty." }
                    , { "zh", @"所选范围为空。" }
                    , { "ja", @"選択された範囲は空です。" }
                    , { "ko", @"선택한 범위가 비어 있습니다." }
                }
            );
            // Slot 170 is the generic invalid-range message. It holds four languages.
            @do[170] = new RedorraViotry(
                  "Exception_Range_Invalid"
                , new Dictionary<string, string>
                {
                        { "en", @"Invalid range." }
                    , { "zh", @"无效范围。" }
                    , { "ja", @"無効な範囲です。" }
                    , { "ko", @"범위가 잘못되었습니다." }
                }
            );
            // Slot 171 rejects multiple selections on a range. No arguments are needed.
            @do[171] = new RedorraViotry(
                  "Exception_Range_MultiSelection"
                , new Dictionary<string, string>
                {
                        { "en", @"Don't support multiple selections." }
                    , { "zh", @"不支持选中多个范围。" }
                    , { "ja", @"複数の選択範囲はサポートされていません。" }
                    , { "ko", @"여러 선택 범위를 지원하지 않습니다." }
                }
            );
            // Slot 172 reports that NumberFormat cannot be set. The en text has no closing full
            // stop, unlike zh.
            @do[172] = new RedorraViotry(
                  "Exception_Range_NumberFormatInvalid"
                , new Dictionary<string, string>
                {
                        { "en", @"Unable to set the NumberFormat property of the Range class" }
                    , { "zh", @"不能设置 Range 类的 NumberFormat 属性。" }
                    , { "ja", @"Range クラスの NumberFormat プロパティを設定できません。" }
                    , { "ko", @"범위 클래스의 NumberFormat 속성을 설정할 수 없습니다." }
                }
            );
            // Slot 173 requires a single row or column. Its pairs use trailing commas, and the
            // blank line before the closing parenthesis is layout only.
            @do[173] = new RedorraViotry(
                  "Exception_Range_SingleRowOrColumn"
                , new Dictionary<string, string>
                {
                    { "en", @"The selection must be a single row or column." },
                    { "zh", @"选中范围必须为单行或单列。" },
                    { "ja", @"単一の行または列を選択する必要があります。" },
                    { "ko", @"선택 범위는 단일 행 또는 열이어야 합니다." }
                }

            );
            // Slot 174 refuses FromJson on a range of several areas. The en text ends in a full
            // stop followed by a space, which is part of the string.
            @do[174] = new RedorraViotry(
                  "Exception_RangeJson_Multi_Rects"
                , new Dictionary<string, string>
                {
                        { "en", @"Can not call from json when range contains more than one areas. " }
                    , { "zh", @"Range包含的区域个数大于一时，不支持调用FromJson" }
                    , { "ja", @"範囲に複数の領域が含まれる場合、jsonから呼び出すことはできません。" }
                    , { "ko", @"범위에 영역이 두 개 이상 포함된 경우 json에서 호출할 수 없습니다." }
                }
            );
            // Slot 175 asks that IsError be set to False. The en and ja texts quote it in straight
            // single quotes and ko in typographic ones.
            @do[175] = new RedorraViotry(
                  "Exception_ReferenceHasError"
                , new Dictionary<string, string>
                {
                        { "en", @"The reference contains error. Set 'IsError' to False and then try again." }
                    , { "zh", @"此引用包含错误。将 IsError 设置为假，然后重试。" }
                    , { "ja", @"参照にエラーが含まれています。'IsError'をFalseにしてから再試行してください。" }
                    , { "ko", @"참조에 오류가 포함되어 있습니다. ‘IsError’를 False로 설정하고 다시 시도하십시오." }
                }
            );
            // Slot 176 reports a reference with no column. No format items.
            @do[176] = new RedorraViotry(
                  "Exception_ReferenceNoColumn"
                , new Dictionary<string, string>
                {
                        { "en", @"The reference doesn't have column." }
                    , { "zh", @"此引用不含列" }
                    , { "ja", @"参照に列がありません。" }
                    , { "ko", @"참조에 열이 없습니다." }
                }
            );
            // Slot 177 reports a reference with no row. It holds four languages.
            @do[177] = new RedorraViotry(
                  "Exception_ReferenceNoRow"
                , new Dictionary<string, string>
                {
                        { "en", @"The reference doesn't have row." }
                    , { "zh", @"此引用不含行" }
                    , { "ja", @"参照に行がありません。" }
                    , { "ko", @"참조에 행이 없습니다." }
                }
            );
            // Slot 178 explains the alignment rules for resizing a table. No arguments are needed.
            @do[178] = new RedorraViotry(
                  "Exception_ResizeTable_NotAlign"
                , new Dictionary<string, string>
                {
                        { "en", @"This range won't work because it doesn't align with the existing table. The table requires headers to remain in the same row and include at least one row of data, and the new range should overlap the existing table." }
                    , { "zh", @"此范围不起作用，因为它与现有表未对齐。 该表要求表头保留在同一行中，并至少包含一行数据，并且新范围应与现有表重叠。" }
                    , { "ja", @"この範囲は、既存のテーブルと一致しないため機能しません。 テーブルでは、ヘッダーが同じ行に残り、少なくとも1行のデータが含まれている必要があり、新しい範囲は既存のテーブルと重なる必要があります。" }
                    , { "ko", @"기존 표와 일치하지 않으므로 이 범위는 무효합니다. 표의 헤더는 같은 행에 있어야 하고, 적어도 한 개 데이터 행을 포함해야 하며, 새로운 범위는 기존 표와 겹쳐야 합니다." }
                }
            );
            // Slot 179 is a shorter resize rule about keeping the top row and overlapping the
            // original table. It has four entries.
            @do[179] = new RedorraViotry(
                  "Exception_ResizeTable_NotIntersect"
                , new Dictionary<string, string>
                {
                        { "en", @"The specified range is invalid. The top of the table must remain in the same row, and the resulting table must overlap the original table." }
                    , { "zh", @"指定的范围无效。 该表的顶部必须保留在同一行中，并且结果表必须与原始表重叠。" }
                    , { "ja", @"指定された範囲は無効です。 テーブルの上部は同じ行に残る必要があり、結果のテーブルは元のテーブルと重なる必要があります。" }
                    , { "ko", @"지정된 범위가 잘못되었습니다. 표 상단은 동일한 행에 유지되고 결과 표는 원래 표와 겹쳐져야 합니다." }
                }
            );
            // Slot 180 mentions the Items collection. In ja and ko the text begins with Items' and
            // a lone apostrophe, which is an ordinary character.
            @do[180] = new RedorraViotry(
                  "Exception_SelectedItem_NotFound"
                , new Dictionary<string, string>
                {
                        { "en", @"Could not find the new selected item in the 'Items' collection." }
                    , { "zh", @"在 Items 集合中未找到选定的项目" }
                    , { "ja", @"Items' コレクションで新しく選択されたアイテムが見つかりませんでした。" }
                    , { "ko", @"Items' 컬렉션에서 새로 선택한 항목을 찾을 수 없습니다." }
                }
            );
            // Slot 181 is the empty-sequence message. No format items.
            @do[181] = new RedorraViotry(
                  "Exception_SequenceEmpty"
                , new Dictionary<string, string>
                {
                        { "en", @"Sequence contains no elements." }
                    , { "zh", @"序列不包含任何元素。" }
                    , { "ja", @"シーケンスに要素が含まれていません。" }
                    , { "ko", @"시퀀스에 요소가 없습니다." }
                }
            );
            // Slot 182 limits a member to group shapes. It holds four languages.
            @do[182] = new RedorraViotry(
                  "Exception_Shape_GetGroupItem"
                , new Dictionary<string, string>
                {
                        { "en", @"This member can only be accessed for a group." }
                    , { "zh", @"此成员只能在分组中访问。" }
                    , { "ja", @"このメンバへのアクセスはグループに対してのみ行うことができます。" }
                    , { "ko", @"그룹의 경우에만 이 멤버에 액세스할 수 있습니다." }
                }
            );
            // Slot 183 reports an invalid connectionSite. That name stays untranslated in en, ja
            // and ko.
            @do[183] = new RedorraViotry(
                  "Exception_Shape_InvalidConnectionSite"
                , new Dictionary<string, string>
                {
                        { "en", @"Invalid connectionSite." }
                    , { "zh", @"无效的连接点。" }
                    , { "ja", @"無効な connectionSite です。" }
                    , { "ko", @"connectionSite가 잘못되었습니다." }
                }
            );
            // Slot 184 rejects a negative width or height. No arguments are needed.
            @do[184] = new RedorraViotry(
                  "Exception_Shape_Size"
                , new Dictionary<string, string>
                {
                        { "en", @"The width or height is less than zero." }
                    , { "zh", @"宽度或者高度小于0。" }
                    , { "ja", @"幅または高さが0未満です。" }
                    , { "ko", @"너비 또는 높이가 0보다 작습니다." }
                }
            );
            // Slot 185 requires at least one item in a ShapeRange. Its key says MoreThan1 while
            // the text says at least one; lookups must use the key as written.
            @do[185] = new RedorraViotry(
                  "Exception_ShapeRange_RequireMoreThan1Item"
                , new Dictionary<string, string>
                {
                        { "en", @"The ShapeRange object must contain at least one item." }
                    , { "zh", @"ShapeRange对象必须至少包含一项。" }
                    , { "ja", @"ShapeRange オブジェクトには、少なくとも1つのアイテムが含まれている必要があります。" }
                    , { "ko", @"ShapeRange 개체에는 항목이 하나 이상 들어 있어야 합니다." }
                }
            );
            // Slot 186 requires at least two items. It follows the same key pattern as slot 185.
            @do[186] = new RedorraViotry(
                  "Exception_ShapeRange_RequireMoreThan2Items"
                , new Dictionary<string, string>
                {
                        { "en", @"The ShapeRange object must contain at least two items." }
                    , { "zh", @"ShapeRange对象必须至少包含两项。" }
                    , { "ja", @"ShapeRange オブジェクトには、少なくとも2つのアイテムが含まれている必要があります。" }
                    , { "ko", @"ShapeRange 개체에는 항목이 두 개 이상 들어 있어야 합니다." }
                }
            );
            // Slot 187 ends with a colon in en, zh and ja so sheet names can follow. The ko text
            // ends with a full stop.
            @do[187] = new RedorraViotry(
                  "Exception_SheetNotFoundInTargetWorkbook"
                , new Dictionary<string, string>
                {
                        { "en", @"The target workbook doesn't contain one or more referenced sheets:" }
                    , { "zh", @"目标工作簿不包含一个或多个引用的表：" }
                    , { "ja", @"対象のワークブックには、参照されているシートが1つまたは複数含まれていません：" }
                    , { "ko", @"대상 통합 문서에는 참조 시트가 하나 이상 포함될 수 없습니다." }
                }
            );
            // Slot 188 reports a start range outside the searched range. No format items.
            @do[188] = new RedorraViotry(
                  "Exception_Shell_FindAfterOutOfRange"
                , new Dictionary<string, string>
                {
                        { "en", @"The specified range is out of the current range." }
                    , { "zh", @"起始位置超出了搜索范围" }
                    , { "ja", @"指定した範囲が現在の範囲から外れています。" }
                    , { "ko", @"지정된 범위가 현재 범위를 벗어났습니다." }
                }
            );
            // Slot 189 requires the range to be a single cell. It holds four languages.
            @do[189] = new RedorraViotry(
                  "Exception_Shell_RangeShouldBeCell"
                , new Dictionary<string, string>
                {
                        { "en", @"The specified range is not single cell." }
                    , { "zh", @"指定的 Range 必须是一个单元格" }
                    , { "ja", @"指定した範囲が単一のセルではありません。" }
                    , { "ko", @"지정된 범위가 단일 셀이 아닙니다." }
                }
            );
            // Slot 190 reports unsupported wildcards. No arguments are needed.
            @do[190] = new RedorraViotry(
                  "Exception_Shell_WildcardNotSupported"
                , new Dictionary<string, string>
                {
                        { "en", @"Wildcard is not supported in the current version." }
                    , { "zh", @"不支持通配符" }
                    , { "ja", @"現在のバージョンでは、ワイルドカードはサポートされていません。" }
                    , { "ko", @"와일드카드는 현재 버전에서 지원되지 않습니다." }
                }
            );
            // Slot 191 reports that ShowDetail cannot be set. Its pairs use trailing commas.
            @do[191] = new RedorraViotry(
                  "Exception_ShowDetail"
                , new Dictionary<string, string>
                {
                    { "en", @"Unable to set the ShowDetail property." },
                    { "zh", @"不能设置ShowDetail属性。" },
                    { "ja", @"ShowDetail プロパティを設定できません。" },
                    { "ko", @"ShowDetail 속성을 설정할 수 없습니다." }
                }
            );
            // Slot 192 refuses to countersign a signature that was never signed. No format items.
            @do[192] = new RedorraViotry(
                  "Exception_SignatureLine_CountersignNotSignedFile"
                , new Dictionary<string, string>
                {
                        { "en", @"Unable to countersign a not signed signature." }
                    , { "zh", @"无法重新签署未签署的签名。" }
                    , { "ja", @"署名されていない署名欄への副署はできません。" }
                    , { "ko", @"서명되지 않는 서명에 연대 서명할 수 없습니다." }
                }
            );
            // Slot 193 reports an internal error in a signature line. It holds four languages.
            @do[193] = new RedorraViotry(
                  "Exception_SignatureLine_InternalError"
                , new Dictionary<string, string>
                {
                        { "en", @"Signature line has encountered an internal error." }
                    , { "zh", @"签名行发生内部错误。" }
                    , { "ja", @"署名欄に内部エラーが発生しました。" }
                    , { "ko", @"서명란에 내부 오류가 발생했습니다." }
                }
            );
            // Slot 194 points to the 3-parameter overload for visible signature lines. The count
            // is text only.
            @do[194] = new RedorraViotry(
                  "Exception_SignatureLine_MissingSigOnVisibleSigLine"
                , new Dictionary<string, string>
                {
                        { "en", @"Unable to sign a visible signature line without specifying text or image. Use the 3 parameters overload instead." }
                    , { "zh", @"无法在不指定文字或图片签名时签名可见的签名行。应使用三个参数的重载。" }
                    , { "ja", @"テキストまたは画像を指定せずに、表示される署名欄に署名することはできません。代わりに、3つのパラメータを持つオーバーロードを使用してください。" }
                    , { "ko", @"텍스트나 이미지를 지정하지 않고 표시된 서명란에 서명할 수 없습니다. 3 매개 변수 오버로드를 대신 사용하십시오." }
                }
            );
            // Slot 195 points to the 2-parameter overload when an image is given for an invisible
            // line.
            @do[195] = new RedorraViotry(
                  "Exception_SignatureLine_SigImageOnInvisibleSigLine"
                , new Dictionary<string, string>
                {
                        { "en", @"Unable to attach signature image to a non-visible signature line. Use the 2 parameters overload instead." }
                    , { "zh", @"无法将图片签名附加到不可见的签名行。应使用两个参数的重载。" }
                    , { "ja", @"非表示の署名欄には署名画像を添付することはできません。代わりに、2つのパラメータを持つオーバーロードを使用してください。" }
                    , { "ko", @"표시되지 않은 서명란에 서명 이미지를 첨부할 수 없습니다. 2 매개 변수 오버로드를 대신 사용하십시오." }
                }
            );
            // Slot 196 is the text counterpart of slot 195. It has four entries and no format
            // items.
            @do[196] = new RedorraViotry(
                  "Exception_SignatureLine_SigTextOnInvisibleSigLine"
                , new Dictionary<string, string>
                {
                        { "en", @"Unable to attach signature text to a non-visible signature line. Use the 2 parameters overload instead." }
                    , { "zh", @"无法将文字签名附加到不可见的签名行。应使用两个参数的重载。" }
                    , { "ja", @"非表示の署名欄には署名テキストを添付することはできません。代わりに、2つのパラメータを持つオーバーロードを使用してください。" }
                    , { "ko", @"표시되지 않은 서명란에 시그니처 텍스트를 첨부할 수 없습니다. 2 매개 변수 오버로드를 대신 사용하십시오." }
                }
            );
            // Slot 197 requires distinct slicer names. Its key spells Dulicate, while slot 198
            // spells Duplicate; each lookup must match its own key exactly.
            @do[197] = new RedorraViotry(
                  "Exception_Slicer_DulicateName"
                , new Dictionary<string, string>
                {
                        { "en", @"Even if slicers based on the same slicercache and performance same,they must have different name." }
                    , { "zh", @"即使多个切片器是基于相同的切片器缓存以及有相同的表现，也必须有不同的名称。" }
                    , { "ja", @"同じスライサーキャッシュを基にした同じ性能のスライサーであっても、異なる名前を設定する必要があります。" }
                    , { "ko", @"슬라이서가 동일한 슬라이서 캐시 및 성능을 기반으로 하더라도 이름이 달라야 합니다." }
                }

            );
            // Slot 198 is a prefix for the clashing cache name. Joining the en text with C1 gives
            // "...could not be same: C1".
            @do[198] = new RedorraViotry(
                  "Exception_Slicer_DuplicateName_Cache"
                , new Dictionary<string, string>
                {
                        { "en", @"Cache has exists in caches, cache name could not be same: " }
                    , { "zh", @"缓存已经存在，缓存的名字不可重复: " }
                    , { "ja", @"次のキャッシュは既にキャッシュ内に存在しています。キャッシュ名は同じにすることができません：" }
                    , { "ko", @"캐시 이름으로 캐시가 있습니다. 캐시 이름이 달라야 합니다. " }
                }

            );
            // Slot 199 requires the slicer cache name in JSON to match the original. The en text
            // has no closing full stop.
            @do[199] = new RedorraViotry(
                  "Exception_Slicer_InvalidCache"
                , new Dictionary<string, string>
                {
                        { "en", @"The cache name of the slicer in json must be the same as the original slicer" }
                    , { "zh", @"json中切片器的缓存名称必须与原始切片器相同。" }
                    , { "ja", @"JSONでのスライサーのキャッシュ名は、元のスライサーと同じである必要があります。" }
                    , { "ko", @"json에 있는 슬라이서의 캐시 이름은 원래 슬라이서와 동일해야 합니다." }
                }
            );
            // Slot 200 rejects a null or empty slicer name. No format items.
            @do[200] = new RedorraViotry(
                  "Exception_Slicer_InvalidName"
                , new Dictionary<string, string>
                {
                        { "en", @"The name can't be null or empty." }
                    , { "zh", @"名称不可为null或空。" }
                    , { "ja", @"名前を null または空にすることはできません。" }
                    , { "ko", @"이름은 null이거나 비워둘 수 없습니다." }
                }
            );
            // Slot 201 reports an invalid slicer size. The blank line before the closing
            // parenthesis is layout only.
            @do[201] = new RedorraViotry(
                  "Exception_Slicer_InvalidSize"
                , new Dictionary<string, string>
                {
                        { "en", @"Size of slicer is invalid." }
                    , { "zh", @"切片器的大小是无效的。" }
                    , { "ja", @"スライサーのサイズが無効です。" }
                    , { "ko", @"슬라이서의 크기가 잘못되었습니다." }
                }

            );
            // Slot 202 names ITable and IPivotTable as the accepted source types. Renaming those
            // types would leave these texts out of date.
            @do[202] = new RedorraViotry(
                  "Exception_Slicer_InvalidSource"
                , new Dictionary<string, string>
                {
                        { "en", @"Source type is wrong, it should be ITable or IPivotTable." }
                    , { "zh", @"源类型错误，应该为ITable或IPivotTable类型。" }
                    , { "ja", @"ソースタイプが間違っています。ITable または IPivotTable にする必要があります。" }
                    , { "ko", @"소스 형식이 잘못되었습니다. ITable 또는 IPivotTable이어야 합니다." }
                }

            );
            // Slot 203 rejects a null worksheet for a slicer. No arguments are needed.
            @do[203] = new RedorraViotry(
                  "Exception_Slicer_NoWorksheet"
                , new Dictionary<string, string>
                {
                        { "en", @"Worksheet can't be null." }
                    , { "zh", @"工作表不可为null。" }
                    , { "ja", @"ワークシートは null にできません。" }
                    , { "ko", @"워크시트는 null일 수 없습니다." }
                }
            );
            // Slot 204 rejects a null slicer source. It holds four languages.
            @do[204] = new RedorraViotry(
                  "Exception_Slicer_NullSource"
                , new Dictionary<string, string>
                {
                        { "en", @"Source can't be null." }
                    , { "zh", @"源不可为null。" }
                    , { "ja", @"ソースは null にできません。" }
                    , { "ko", @"소스는 null일 수 없습니다." }
                }
            );
            // Slot 205 rejects a null source name. No format items.
            @do[205] = new RedorraViotry(
                  "Exception_Slicer_NullSourceName"
                , new Dictionary<string, string>
                {
                        { "en", @"Source name can't be null." }
                    , { "zh", @"源名称不可为null。" }
                    , { "ja", @"ソース名は null にできません。" }
                    , { "ko", @"소스 이름은 null일 수 없습니다." }
                }

            );
            // Slot 206 is a prefix for a missing pivot field name. Joining the en text with Region
            // gives "Please ensure if pivot table has field: Region".
            @do[206] = new RedorraViotry(
                  "Exception_Slicer_PivotFieldMissing"
                , new Dictionary<string, string>
                {
                        { "en", @"Please ensure if pivot table has field: " }
                    , { "zh", @"请确保数据透视表含有字段：" }
                    , { "ja", @"ピボットテーブルにフィールドがあるか確認してください：" }
                    , { "ko", @"피벗 테이블에 다음 필드가 있는지 확인하십시오. " }
                }
            );
            // Slot 207 is a prefix for a source name that is not a column of the source. A joined
            // name follows the colon and space in en.
            @do[207] = new RedorraViotry(
                  "Exception_Slicer_SourceNameMissing"
                , new Dictionary<string, string>
                {
                        { "en", @"Source name is not existed in source, source name must be column that in source: " }
                    , { "zh", @"源名称在源中不存在，源名称必须为源的列名：" }
                    , { "ja", @"ソース名がソースに存在しません。ソース名はソース内の列でなければなりません：" }
                    , { "ko", @"소스 이름이 소스에 없습니다. 소스 이름은 소스의 열이어야 합니다. " }
                }
            );
            // Slot 208 is the slicer form of slot 166. The ja text names
            // ITableStyle.ShowAsAvailableSlicerStyle.
            @do[208] = new RedorraViotry(
                  "Exception_Slicer_StyleNotAvailable"
                , new Dictionary<string, string>
                {
                        { "en", @"Please make sure table style is available with showAsAvailable." }
                    , { "zh", @"请确保含有showAsAvailable的表格样式可用。" }
                    , { "ja", @"ITableStyle.ShowAsAvailableSlicerStyle にて、テーブルスタイルが利用可能であることを確認してください。" }
                    , { "ko", @"표 스타일을 showAsAvailable에서 사용할 수 있는지 확인하십시오." }
                }
            );
            // Slot 209 is a prefix for a missing table column. Joining the en text with Qty gives
            // "Please ensure if table has column: Qty".
            @do[209] = new RedorraViotry(
                  "Exception_Slicer_TableColumnMissing"
                , new Dictionary<string, string>
                {
                        { "en", @"Please ensure if table has column: " }
                    , { "zh", @"请确保表格含有列：" }
                    , { "ja", @"テーブルに列があるか確認してください：" }
                    , { "ko", @"표에 다음 열이 있는지 확인하십시오. " }
                }
            );
            // Slot 210 reports an invalid local range for sparklines. No format items.
            @do[210] = new RedorraViotry(
                  "Exception_Sparkline_InvalidLocalRange"
                , new Dictionary<string, string>
                {
                        { "en", @"Invalid local range." }
                    , { "zh", @"无效的范围。" }
                    , { "ja", @"無効なローカル範囲です。" }
                    , { "ko", @"잘못된 로컬 범위입니다." }
                }
            );
            // Slot 211 reports that a named style cannot be fetched or created. It holds four
            // languages.
            @do[211] = new RedorraViotry(
                  "Exception_Style_ApplyNameStyle"
                , new Dictionary<string, string>
                {
                        { "en", @"Can't get or create name style." }
                    , { "zh", @"不可获取或创建命名样式。" }
                    , { "ja", @"名前のスタイルを取得または作成できません。" }
                    , { "ko", @"이름 스타일을 가져오거나 만들 수 없습니다." }
                }
            );
            // Slot 212 refuses to remove a style. No arguments are needed.
            @do[212] = new RedorraViotry(
                  "Exception_Style_CannotRemove"
                , new Dictionary<string, string>
                {
                        { "en", @"Can't remove this style." }
                    , { "zh", @"无法移除此样式。" }
                    , { "ja", @"このスタイルは削除できません。" }
                    , { "ko", @"이 스타일을 제거할 수 없습니다." }
                }
            );
            // Slot 213 is the generic invalid-format message for styles. It has four entries.
            @do[213] = new RedorraViotry(
                  "Exception_Style_InvalidFormat"
                , new Dictionary<string, string>
                {
                        { "en", @"Invalid format." }
                    , { "zh", @"无效格式。" }
                    , { "ja", @"無効な形式です。" }
                    , { "ko", @"형식이 잘못되었습니다." }
                }
            );
            // Slot 214 reports a formula syntax error. No format items.
            @do[214] = new RedorraViotry(
                  "Exception_SyntaxErrorFormula"
                , new Dictionary<string, string>
                {
                        { "en", @"Syntax error detected in the formula text." }
                    , { "zh", @"公式包含语法错误" }
                    , { "ja", @"式のテキストに構文エラーが検出されました。" }
                    , { "ko", @"수식 테스트에서 구문 오류를 찾았습니다." }
                }
            );
            // Slot 215 refuses a second table on a range. It holds four languages.
            @do[215] = new RedorraViotry(
                  "Exception_Table_Add"
                , new Dictionary<string, string>
                {
                        { "en", @"The range already has a table." }
                    , { "zh", @"此范围已有表格。" }
                    , { "ja", @"この範囲には既にテーブルがあります。" }
                    , { "ko", @"범위에 이미 표가 있습니다." }
                }
            );
            // Slot 216 states the header-row and overlap rules for changing a table range, close
            // to slot 179.
            @do[216] = new RedorraViotry(
                  "Exception_Table_ChangeRange"
                , new Dictionary<string, string>
                {
                        { "en", @"The headers must remain in the same row and resulting table must overlap the original table." }
                    , { "zh", @"表头必须在相同行且生成表格必须覆盖原始表格。" }
                    , { "ja", @"ヘッダーが同じ行に残り、生成されるテーブルが元のテーブルに重なる必要があります。" }
                    , { "ko", @"머리글은 동일한 행에 유지되고 결과 표는 원래 표와 겹쳐져야 합니다." }
                }
            );
            // Slot 217 forbids deleting the header row. No format items.
            @do[217] = new RedorraViotry(
                  "Exception_Table_DeleteRow"
                , new Dictionary<string, string>
                {
                        { "en", @"Can't delete header row." }
                    , { "zh", @"无法删除表头行。" }
                    , { "ja", @"ヘッダー行は削除できません。" }
                    , { "ko", @"머리글 행을 삭제할 수 없습니다." }
                }
            );
            // Slot 218 forbids deleting a built-in style. Slot 220 says the same for removing one,
            // and both have the same ja text.
            @do[218] = new RedorraViotry(
                  "Exception_Table_DeleteStyle"
                , new Dictionary<string, string>
                {
                        { "en", @"Can't delete buildin style." }
                    , { "zh", @"无法删除内置样式。" }
                    , { "ja", @"組み込みスタイルは削除できません。" }
                    , { "ko", @"기본 제공 스타일은 삭제할 수 없습니다." }
                }
            );
            // Slot 219 reports an invalid table style name. No arguments are needed.
            @do[219] = new RedorraViotry(
                  "Exception_Table_InvalidStyleName"
                , new Dictionary<string, string>
                {
                        { "en", @"The table style's name is invalid." }
                    , { "zh", @"无效的表格样式名称。" }
                    , { "ja", @"テーブルスタイルの名前が無効です。" }
                    , { "ko", @"표 스타일의 이름이 잘못되었습니다." }
                }
            );
            // Slot 220 is the removal counterpart of slot 218. It holds four languages.
            @do[220] = new RedorraViotry(
                  "Exception_Table_RemoveBuildinStyle"
                , new Dictionary<string, string>
                {
                        { "en", @"Can't remove buildin style." }
                    , { "zh", @"无法删除内置样式" }
                    , { "ja", @"組み込みスタイルは削除できません。" }
                    , { "ko", @"기본 제공 스타일은 제거할 수 없습니다." }
                }
            );
            // Slot 221 reports that showing the header would push the table off the sheet. No
            // format items.
            @do[221] = new RedorraViotry(
                  "Exception_Table_ShowHeader_OutOfRange"
                , new Dictionary<string, string>
                {
                        { "en", @"The table will be out of the sheet." }
                    , { "zh", @"表格将在工作表外。" }
                    , { "ja", @"テーブルがシートの範囲外です。" }
                    , { "ko", @"표가 시트를 벗어납니다." }
                }
            );
            // Slot 222 rejects a null table style name. It has four entries.
            @do[222] = new RedorraViotry(
                  "Exception_Table_TableStyleNameIsNull"
                , new Dictionary<string, string>
                {
                        { "en", @"The table style's name can't be null." }
                    , { "zh", @"表格样式名称不可为null。" }
                    , { "ja", @"テーブルスタイルの名前は null にできません。" }
                    , { "ko", @"표 스타일의 이름은 null일 수 없습니다." }
                }
            );
            // Slot 223 reports a column name that does not exist. No arguments are needed.
            @do[223] = new RedorraViotry(
                  "Exception_Table_WrongColumn"
                , new Dictionary<string, string>
                {
                        { "en", @"The column name doesn't exist." }
                    , { "zh", @"列名称不存在。" }
                    , { "ja", @"列名が存在しません。" }
                    , { "ko", @"열 이름이 없습니다." }
                }
            );
            // Slot 224 reports a wrong table style name. The ko text is identical to the ko text
            // of slot 219.
            @do[224] = new RedorraViotry(
                  "Exception_Table_WrongStyleName"
                , new Dictionary<string, string>
                {
                        { "en", @"The table style's name is wrong." }
                    , { "zh", @"表格样式名字错误。" }
                    , { "ja", @"テーブルスタイルの名前が間違っています。" }
                    , { "ko", @"표 스타일의 이름이 잘못되었습니다." }
                }
            );
            // Slot 225 reports an invalid theme name. No format items.
            @do[225] = new RedorraViotry(
                  "Exception_Theme_InvalidName"
                , new Dictionary<string, string>
                {
                        { "en", @"Invalid theme name." }
                    , { "zh", @"无效的主题名称。" }
                    , { "ja", @"無効なテーマ名です。" }
                    , { "ko", @"잘못된 테마 이름입니다." }
                }
            );
            // Slot 226 reports an image type that cannot be created. It holds four languages.
            @do[226] = new RedorraViotry(
                  "Exception_Unsupported_ImageType"
                , new Dictionary<string, string>
                {
                        { "en", @"This image type is not support to create." }
                    , { "zh", @"不支持创建此类型的图片" }
                    , { "ja", @"この画像タイプは、作成をサポートしていません。" }
                    , { "ko", @"이 이미지 유형을 만들 수 없습니다." }
                }
            );
            // Slot 227 contains the infinity sign, a non-ASCII character. It survives only if the
            // source file is saved in an encoding that keeps it.
            @do[227] = new RedorraViotry(
                  "Exception_ValueInfinite"
                , new Dictionary<string, string>
                {
                        { "en", @"Value can't be ∞." }
                    , { "zh", @"值不能为无穷大" }
                    , { "ja", @"値を ∞ にすることはできません。" }
                    , { "ko", @"값은 ∞일 수 없습니다." }
                }
            );
            // Slot 228 rejects NaN. The zh text spells out not-a-number instead of using NaN.
            @do[228] = new RedorraViotry(
                  "Exception_ValueNaN"
                , new Dictionary<string, string>
                {
                        { "en", @"Value can't be NaN." }
                    , { "zh", @"值不能为非数字" }
                    , { "ja", @"値を NaN にすることはできません。" }
                    , { "ko", @"값은 NaN일 수 없습니다." }
                }
            );
            // Slot 229 states a limit of 1023 vertical page breaks, matching the horizontal limit
            // in slot 80. Both numbers are text only.
            @do[229] = new RedorraViotry(
                  "Exception_VerticalPageBreaks_Limits"
                , new Dictionary<string, string>
                {
                        { "en", @"You can't add more than 1023 vertical page breaks to a worksheet." }
                    , { "zh", @"您向工作表添加的垂直分页符不能超过1023个。" }
                    , { "ja", @"1つのワークシートに垂直方向の改ページを1023個以上追加することはできません。" }
                    , { "ko", @"워크시트에 1023개 이상의 세로 페이지 구분을 추가할 수 없습니다." }
                }
            );
            // Slot 230 asks for at least 2 worksheets and points to the string overload. Its pairs
            // use trailing commas.
            @do[230] = new RedorraViotry(
                  "Exception_WorksheetCollectionTooSmall"
                , new Dictionary<string, string>
                {
                    { "en", @"At least 2 worksheets should be included. Use the string overload instead." },
                    { "zh", @"至少应包含2个工作簿。此时应选用字符串参数的重载。" },
                    { "ja", @"少なくとも2つのワークシートを含める必要があります。代わりにパラメータが文字列のオーバーロードを使用してください。" },
                    { "ko", @"워크시트를 2개 이상 포함해야 합니다. 대신 문자열 오버로드를 사용하십시오." }
                }
            );
            // Slot 231 reports a worksheet that does not exist. The en, zh and ko texts end with
            // an exclamation mark.
            @do[231] = new RedorraViotry(
                  "Exception_WorksheetNotExists"
                , new Dictionary<string, string>
                {
                        { "en", @"The worksheet doesn't exist!" }
                    , { "zh", @"指定的工作表不存在！" }
                    , { "ja", @"ワークシートが存在しません。" }
                    , { "ko", @"워크시트가 없습니다!" }
                }
            );
            // Slot 232 is a prefix. The en and ko texts end in a colon with no space, and zh ends
            // in a colon plus a space, so a joined name follows differently per language.
            @do[232] = new RedorraViotry(
                  "Exception_WorksheetNotFound"
                , new Dictionary<string, string>
                {
                        { "en", @"Worksheet was not found:" }
                    , { "zh", @"未找到工作簿: " }
                    , { "ja", @"ワークシートが見つかりません：" }
                    , { "ko", @"워크시트를 찾을 수 없습니다:" }
                }
            );
            // Slot 233 states a password length below 15 characters. The limit is text only.
            @do[233] = new RedorraViotry(
                  "Exception_WritePassword_TooLong"
                , new Dictionary<string, string>
                {
                        { "en", @"The password is too long, please enter a password with less than 15 characters." }
                    , { "zh", @"该密码太长了，请输入少于15个字符的密码。" }
                    , { "ja", @"パスワードが長すぎます。15文字未満のパスワードを入力してください。" }
                    , { "ko", @"암호가 너무 깁니다. 15자 미만의 암호를 입력하십시오." }
                }
            );
            // Slot 234 rejects an empty or NULL value. The closing brace of its dictionary is
            // indented one column less than its neighbors, which changes nothing.
            @do[234] = new RedorraViotry(
                  "Exception_WriteReservedBy_Invalid"
                , new Dictionary<string, string>
                {
                        { "en", @"The value cannot be an empty string or NULL." }
                    , { "zh", @"该值不能为空串或者NULL。" }
                    , { "ja", @"値は空文字または NULL にはできません。" }
                    , { "ko", @"값은 빈 문자열 또는 NULL일 수 없습니다." }
               }
            );
            // Slot 235 has one format item for the required conditional format type. With the
            // argument DataBar, the en text reads: The new conditional format must be DataBar
            // type.
            @do[235] = new RedorraViotry(
                  "Exception_WrongType_CF_FromJson"
                , new Dictionary<string, string>
                {
                        { "en", @"The new conditional format must be {0} type." }
                    , { "zh", @"新的条件格式类型必须为 {0} 类型." }
                    , { "ja", @"新しい条件付き書式は {0} タイプである必要があります。" }
                    , { "ko", @"새 조건부 서식은 {0} 형식이어야 합니다." }
                }
            );
            // Slot 236 carries named tokens in every language, including {Company}. Because these
            // are not numeric items, string.Format would throw FormatException on this text unless
            // the tokens are replaced first.
            @do[236] = new RedorraViotry(
                  "ImageWatermark_EvaluationLicense"
                , new Dictionary<string, string>
                {
                    { "en", @"Powered by {ProductShortName} EVALUATION VERSION. © {Company} All rights reserved." },
                    { "zh", @"本版本为{Company} {ProductFullName}试用版，未授权用于生产环境。" },
                    { "ja", @"評価ライセンスの {ProductFullName} で生成されました。© {Company} All rights reserved." },
                    { "ko", @"{ProductShortName} 평가판. © {Company} All rights reserved." }
                }
            );
            // Slot 237 has a two-line zh text with an embedded newline. The en and ko texts use
            // {ProductShortName}, while zh and ja use {ProductFullName}.
            @do[237] = new RedorraViotry(
                  "ImageWatermark_EvaluationLicenseExpired"
                , new Dictionary<string, string>
                {
                    { "en", @"Expired Evaluation copy of {ProductShortName} for .NET. © {Company} All rights reserved." },
                    { "zh", @"本版本为{Company} {ProductFullName}试用版。
临时授权已过期，请致电 {PhoneNumber} 或发送邮件至 {Mail} 获取帮助。" },
                    { "ja", @"評価ライセンス期限切れの {ProductFullName} で生成されました。© {Company} All rights reserved." },
                    { "ko", @"{ProductShortName} .NET 평가판 만료. © {Company} All rights reserved." }
                }
            );
            // Slot 238 is the no-license watermark. Its tokens, {ProductShortName} or
            // {ProductFullName} plus {Company}, differ by language as in slot 237.
            @do[238] = new RedorraViotry(
                  "ImageWatermark_NoLicense"
                , new Dictionary<string, string>
                {
                    { "en", @"Unlicensed copy of {ProductShortName} for .NET. © {Company} All rights reserved." },
                    { "zh", @"本版本为{Company} {ProductFullName}未授权版，未取得再分发授权。" },
                    { "ja", @"未ライセンスの {ProductFullName} で生成されました。© {Company} All rights reserved." },
                    { "ko", @"{ProductShortName} .NET의 라이선스가 존재하지 않음. © {Company} All rights reserved." }
                }
            );
            @do[239] = new RedorraViotry(
                  "ImageWatermark_ProductLicenseExpired"
                , new Dictionary<string, string>
                {
                    { "en", @"Expired Production copy of {ProductShortName} for .NET. © {Company} All rights reserved." },
                    { "zh", @"{Company} {ProductFullName} 授权已过期。如需获得正式授权，请致电 {PhoneNumber} 或发送邮件至{Mail}。" },
                    { "ja", @"ライセンス期限切れの {ProductFullName} で生成されました。© {Company} All rights reserved." },
                    { "ko", @"{ProductShortName} .NET 제품 라이선스 만료. © {Company} All rights reserved." }
                }
            );
            // Slot 240 has a two-line zh text. The en and ja texts name {ProductFullName}, while
            // ko names {ProductShortName}.
            @do[240] = new RedorraViotry(
                  "License_NoLicenseOpenSaveCountError"
                , new Dictionary<string, string>
                {
                        { "en", @"Unlicensed copy of {ProductFullName}, .NET Edition. You have exceeded the number of files you can open or save. Contact {Mail} to get your 30-day evaluation key to remove limitations." }
                    , { "zh", @"文件保存或打开数量超过限制，本版本为{Company} {ProductFullName}未授权版。
如需获得30天试用授权，请致电 {PhoneNumber} 或发送邮件至{Mail}。" }
                    , { "ja", @"{ProductFullName}（ライセンスなし）が使用されています。開くまたは保存できるファイル数の制限を超えました。制限を解除するには、{Mail} まで電子メールでご連絡いただき、30日間有効なトライアル版ライセンスを取得してください。" }
                    , { "ko", @"라이센스가 없는 {ProductShortName} .NET 버전입니다. 열거나 저장할 수 있는 파일 수를 초과했습니다. {Mail} 에 문의하여 제한 사항을 제거하기 위한 30일 평가판 라이선스를 받으십시오." }
                }
            );
            // Slot 241 begins the outline grand-total labels, which are short captions with no
            // format items. Slots 241 to 251 pair with the subtotal labels in slots 252 to 262.
            @do[241] = new RedorraViotry(
                  "Outline_GrandTotal_Average"
                , new Dictionary<string, string>
                {
                    { "en", @"Grand Average" },
                    { "zh", @"总计平均值" },
                    { "ja", @"全体の平均" },
                    { "ko", @"전체 평균" }
                }
            );
            // Slot 242 holds the same four texts as slot 243. Only the key distinguishes the count
            // and count-numbers labels.
            @do[242] = new RedorraViotry(
                  "Outline_GrandTotal_Count"
                , new Dictionary<string, string>
                {
                        { "en", @"Grand Count" }
                    , { "zh", @"总计数" }
                    , { "ja", @"総合計" }
                    , { "ko", @"전체 개수" }
                }
            );
            // Slot 243 is identical in every language to slot 242. Editing one label leaves the
            // other unchanged.
            @do[243] = new RedorraViotry(
                  "Outline_GrandTotal_CountNums"
                , new Dictionary<string, string>
                {
                    { "en", @"Grand Count" },
                    { "zh", @"总计数" },
                    { "ja", @"総合計" },
                    { "ko", @"전체 개수" }
                }
            );
            // Slot 244 is the grand maximum label. No format items.
            @do[244] = new RedorraViotry(
                  "Outline_GrandTotal_Max"
                , new Dictionary<string, string>
                {
                    { "en", @"Grand Max" },
                    { "zh", @"总计最大值" },
                    { "ja", @"全体の最大値" },
                    { "ko", @"전체 최댓값" }
                }
            );
            // Slot 245 is the grand minimum label. It holds four languages.
            @do[245] = new RedorraViotry(
                  "Outline_GrandTotal_Min"
                , new Dictionary<string, string>
                {
                    { "en", @"Grand Min" },
                    { "zh", @"总计最小值" },
                    { "ja", @"全体の最小値" },
                    { "ko", @"전체 최솟값" }
                }
            );
            // Slot 246 is the grand product label. Its pairs use leading commas, unlike slots 244
            // and 245.
            @do[246] = new RedorraViotry(
                  "Outline_GrandTotal_Product"
                , new Dictionary<string, string>
                {
                        { "en", @"Grand Product" }
                    , { "zh", @"总计乘积" }
                    , { "ja", @"全体の積" }
                    , { "ko", @"전체 곱" }
                }
            );
            // Slot 247 is the grand sample standard deviation label. The ja and ko texts name the
            // sample form explicitly.
            @do[247] = new RedorraViotry(
                  "Outline_GrandTotal_StdDev"
                , new Dictionary<string, string>
                {
                    { "en", @"Grand StdDev" },
                    { "zh", @"总计标准偏差" },
                    { "ja", @"全体の標本標準偏差" },
                    { "ko", @"전체 표본 표준 편차" }
                }
            );
            // Slot 248 is the population standard deviation label, the counterpart of slot 247.
            @do[248] = new RedorraViotry(
                  "Outline_GrandTotal_StdDevp"
                , new Dictionary<string, string>
                {
                    { "en", @"Grand StdDevp" },
                    { "zh", @"总计总体标准偏差" },
                    { "ja", @"全体の標準偏差" },
                    { "ko", @"전체 표준 편차" }
                }
            );
            // Slot 249's en text Grand Total is also the en text of slot 284. The two keys can be
            // changed separately.
            @do[249] = new RedorraViotry(
                  "Outline_GrandTotal_Sum"
                , new Dictionary<string, string>
                {
                    { "en", @"Grand Total" },
                    { "zh", @"总计" },
                    { "ja", @"総計" },
                    { "ko", @"총합계" }
                }
            );
            // Slot 250 is the grand sample variance label. No format items.
            @do[250] = new RedorraViotry(
                  "Outline_GrandTotal_Var"
                , new Dictionary<string, string>
                {
                    { "en", @"Grand Var" },
                    { "zh", @"总计方差" },
                    { "ja", @"全体の標本分散" },
                    { "ko", @"전체 표본 분산" }
                }
            );
            // Slot 251 is the grand population variance label. It holds four languages.
            @do[251] = new RedorraViotry(
                  "Outline_GrandTotal_Varp"
                , new Dictionary<string, string>
                {
                        { "en", @"Grand Varp" }
                    , { "zh", @"总计总体方差" }
                    , { "ja", @"全体の分散" }
                    , { "ko", @"전체 분산" }
                }
            );
            // Slot 252 begins the subtotal labels without the Grand prefix. Each is a plain
            // caption with no format items.
            @do[252] = new RedorraViotry(
                  "Outline_Subtotal_Average"
                , new Dictionary<string, string>
                {
                    { "en", @"Average" },
                    { "zh", @"平均值" },
                    { "ja", @"平均" },
                    { "ko", @"평균" }
                }
            );
            // Slot 253 matches slot 254 in en, zh and ko. Only the ja text separates count from
            // count-numbers.
            @do[253] = new RedorraViotry(
                  "Outline_Subtotal_Count"
                , new Dictionary<string, string>
                {
                    { "en", @"Count" },
                    { "zh", @"计数" },
                    { "ja", @"個数" },
                    { "ko", @"개수" }
                }
            );
            // Slot 254's ja text specifies a count of numeric values. The other three languages
            // reuse the text of slot 253.
            @do[254] = new RedorraViotry(
                  "Outline_Subtotal_CountNums"
                , new Dictionary<string, string>
                {
                    { "en", @"Count" },
                    { "zh", @"计数" },
                    { "ja", @"数値の個数" },
                    { "ko", @"개수" }
                }
            );
            // Slot 255 is the subtotal maximum label. No format items.
            @do[255] = new RedorraViotry(
                  "Outline_Subtotal_Max"
                , new Dictionary<string, string>
                {
                    { "en", @"Max" },
                    { "zh", @"最大值" },
                    { "ja", @"最大" },
                    { "ko", @"최댓값" }
                }
            );
            // Slot 256 is the subtotal minimum label. It holds four languages.
            @do[256] = new RedorraViotry(
                  "Outline_Subtotal_Min"
                , new Dictionary<string, string>
                {
                    { "en", @"Min" },
                    { "zh", @"最小值" },
                    { "ja", @"最小" },
                    { "ko", @"최솟값" }
                }
            );
            // Slot 257 is the subtotal product label. No arguments are needed.
            @do[257] = new RedorraViotry(
                  "Outline_Subtotal_Product"
                , new Dictionary<string, string>
                {
                    { "en", @"Product" },
                    { "zh", @"乘积" },
                    { "ja", @"積" },
                    { "ko", @"곱" }
                }
            );
            // Slot 258 is the subtotal sample standard deviation label. It matches slot 247
            // without the grand prefix.
            @do[258] = new RedorraViotry(
                  "Outline_Subtotal_StdDev"
                , new Dictionary<string, string>
                {
                    { "en", @"StdDev" },
                    { "zh", @"标准偏差" },
                    { "ja", @"標本標準偏差" },
                    { "ko", @"표본 표준 편차" }
                }
            );
            // Slot 259 is the subtotal population standard deviation label.
            @do[259] = new RedorraViotry(
                  "Outline_Subtotal_StdDevp"
                , new Dictionary<string, string>
                {
                    { "en", @"StdDevp" },
                    { "zh", @"总体标准偏差" },
                    { "ja", @"標準偏差" },
                    { "ko", @"표준 편차" }
                }
            );
            // Slot 260's en text is Total, while slot 280's Sum names the pivot function. The
            // outline and pivot sets use separate keys.
            @do[260] = new RedorraViotry(
                  "Outline_Subtotal_Sum"
                , new Dictionary<string, string>
                {
                    { "en", @"Total" },
                    { "zh", @"汇总" },
                    { "ja", @"集計" },
                    { "ko", @"합계" }
                }
            );
            // Slot 261 keeps the English abbreviation Var in ko. Slot 281 translates the same
            // function for pivots.
            @do[261] = new RedorraViotry(
                  "Outline_Subtotal_Var"
                , new Dictionary<string, string>
                {
                    { "en", @"Var" },
                    { "zh", @"方差" },
                    { "ja", @"標本分散" },
                    { "ko", @"Var" }
                }
            );
            // Slot 262 keeps Varp in ko, as slot 261 does with Var.
            @do[262] = new RedorraViotry(
                  "Outline_Subtotal_Varp"
                , new Dictionary<string, string>
                {
                    { "en", @"Varp" },
                    { "zh", @"总体方差" },
                    { "ja", @"分散" },
                    { "ko", @"Varp" }
                }
            );
            // Slot 263 is multi-line in all four languages, and every line break is part of the
            // text. The languages use different token sets: en and ja use {PurchaseLink}, while zh
            // and ko use {PhoneNumber}.
            @do[263] = new RedorraViotry(
                  "PDFWatermark_EvaluationLicense"
                , new Dictionary<string, string>
                {
                    { "en", @"Powered by {ProductFullName} EVALUATION VERSION.
Visit {PurchaseLink} or email {Mail} to purchase your license for distribution." },
                    { "zh", @"本版本为{Company} {ProductFullName}试用版，未取得生产环境部署授权。
如需获得正式授权，请致电 {PhoneNumber} 或发送邮件至{Mail}。" },
                    { "ja", @"{ProductFullName} トライアル版にて作成されています。
ライセンスの購入については、{PurchaseLink} にアクセスするか、{Mail} まで電子メールでお問い合わせください。" },
                    { "ko", @"{ProductShortName} .NET 평가판. 이 버전은 배포할 수 있도록 라이선스가 허용되지 않았습니다.
라이선스를 구입하려면 전화 : {PhoneNumber} 또는 이메일 : {Mail}로 문의주시기 바랍니다." }
                }
            );
            // Slot 264 has two-line zh and ja texts. The en text has two spaces after Edition,
            // which are kept as written.
            @do[264] = new RedorraViotry(
                  "PDFWatermark_EvaluationLicenseExpired"
                , new Dictionary<string, string>
                {
                    { "en", @"Expired Evaluation copy of {ProductFullName}, .NET Edition.  Contact {Mail} to purchase license." },
                    { "zh", @"本版本为{Company} {ProductFullName}试用版。
临时授权已过期，请致电 {PhoneNumber} 或发送邮件至 {Mail} 获取帮助。" },
                    { "ja", @"{ProductFullName} トライアル版にて作成されています。評価の有効期限が切れました。
ライセンスの購入については、{PurchaseLink} にアクセスするか、{Mail} まで電子メールでお問い合わせください。" },
                    { "ko", @"만료된 {ProductShortName} .NET 평가판입니다. 라이선스를 구입하려면 전화 : {PhoneNumber} 또는 이메일 : {Mail}로 문의주시기 바랍니다." }
                }
            );
            // Slot 265 has two-line zh and ja texts. The en text carries {ProductFullName} and
            // {Mail}.
            @do[265] = new RedorraViotry(
                  "PDFWatermark_NoLicense"
                , new Dictionary<string, string>
                {
                    { "en", @"Unlicensed copy of {ProductFullName}, .NET Edition. Contact {Mail} to get your 30-day evaluation key to remove this text and other limitations." },
                    { "zh", @"本版本为{Company} {ProductFullName}未授权版。
如需获得30天试用授权，请致电 {PhoneNumber} 或发送邮件至{Mail}。" },
                    { "ja", @"{ProductFullName} ライセンスなしトライアル版にて作成されています。
ライセンスの購入については、{PurchaseLink} にアクセスするか、{Mail} まで電子メールでお問い合わせください。" },
                    { "ko", @"정식 라이선스가 존재하지 않습니다. 저장할 수 있는 파일 수를 초과했습니다. 이 텍스트와 제한 사항이 없는 30일 무료 테스트 라이선스 또는 정식 라이선스를 구매하시려면 전화 : {PhoneNumber} 또는 이메일 : {Mail}로 문의주시기 바랍니다." }
                }
            );
            // Slot 266 has a two-line ja text. The other three are single lines with named tokens.
            @do[266] = new RedorraViotry(
                  "PDFWatermark_ProductLicenseExpired"
                , new Dictionary<string, string>
                {
                        { "en", @"Expired Production copy of {ProductFullName}, .NET Edition.  Contact {Mail} to purchase license." }
                    , { "zh", @"{Company} {ProductFullName} 授权已过期。如需获得正式授权，请致电 {PhoneNumber} 或发送邮件至{Mail}。" }
                    , { "ja", @"{ProductFullName} にて作成されています。ライセンスの有効期限が切れました。
ライセンスの購入については、{PurchaseLink} にアクセスするか、{Mail} まで電子メールでお問い合わせください。" }
                    , { "ko", @"만료된 {ProductShortName} .NET 평가판입니다. 라이선스를 구입하려면 전화 : {PhoneNumber} 또는 이메일 : {Mail}로 문의주시기 바랍니다." }
                }
            );
            // Slot 267 begins the second five-language block, which runs to slot 291 and adds de.
            // This label for blank pivot items matches slot 301 in en, zh and ja but not in ko.
            @do[267] = new RedorraViotry(
                  "Pivot_Blank"
                , new Dictionary<string, string>
                {
                        { "en", @"(blank)" }
                    , { "zh", @"(空白)" }
                    , { "ja", @"(空白)" }
                    , { "ko", @"(비어 있음)" }
                    , { "de", @"(leer)" }
                }
            );
            // Slot 268 forbids circular references in calculated pivot fields. It has five
            // languages and no format items.
            @do[268] = new RedorraViotry(
                  "Pivot_CircularReference"
                , new Dictionary<string, string>
                {
                    { "en", @"Your formula cannot be entered because calculated fields cannot contain circular references. Change the formula to make sure that it doesn't refer to its own cells." },
                    { "zh", @"无法输入您的公式，因为计算字段不能包含循环引用。 更改公式以确保它不引用自己。" },
                    { "ja", @"集計フィールドには循環参照を含めることができないため数式を入力できません。数式が自分自身のセルを参照しないように変更してください。" },
                    { "ko", @"계산된 필드는 순환 참조를 포함할 수 없으므로 수식을 입력할 수 없습니다. 수식을 변경하여 자체 셀을 참조하지 않도록 합니다." },
                    { "de", @"Ihre Formel kann nicht eingegeben werden, da berechnete Felder keine zirkulären Verweise enthalten dürfen. Ändern Sie die Formel so, dass sie nicht auf ihre eigenen Zellen verweist." }
                }
            );
            // Slot 269 is the pivot column-header caption. It includes de.
            @do[269] = new RedorraViotry(
                  "Pivot_ColumnLabels"
                , new Dictionary<string, string>
                {
                        { "en", @"Column Labels" }
                    , { "zh", @"列标签" }
                    , { "ja", @"列ラベル" }
                    , { "ko", @"열 레이블" }
                    , { "de", @"Spaltenbeschriftungen" }
                }
            );
            // Slot 270 is a prefix ending in a colon with no space. Joining "The field already
            // exists:" with Qty gives "The field already exists:Qty".
            @do[270] = new RedorraViotry(
                  "Pivot_FieldNameExist"
                , new Dictionary<string, string>
                {
                        { "en", @"The field already exists:" }
                    , { "zh", @"字段已存在：" }
                    , { "ja", @"既に存在するフィールドです：" }
                    , { "ko", @"필드가 이미 있습니다:" }
                    , { "de", @"Das Feld existiert bereits:" }
                }
            );
            // Slot 271 rejects references, names and arrays in pivot formulas. It has five
            // languages.
            @do[271] = new RedorraViotry(
                  "Pivot_FormulaNotSupport"
                , new Dictionary<string, string>
                {
                    { "en", @"References, names and array are not supported in PivotTable formula." },
                    { "zh", @"PivotTable 函数不支持引用，名称和数组。" },
                    { "ja", @"ピボットテーブルの数式では、参照、名前、および配列はサポートしていません。" },
                    { "ko", @"피벗 테이블 공식에서는 참조, 이름 및 배열을 지원하지 않습니다." },
                    { "de", @"Verweise, Namen und Arrays werden in PivotTable-Formeln nicht unterstützt." }
                }
            );
            // Slot 272 begins the pivot function names, slots 272 to 282. These names fill the {0}
            // item of slot 283 and slot 287 when those are formatted.
            @do[272] = new RedorraViotry(
                  "Pivot_Fun_Average"
                , new Dictionary<string, string>
                {
                    { "en", @"Average" },
                    { "zh", @"平均值" },
                    { "ja", @"平均" },
                    { "ko", @"평균" },
                    { "de", @"Durchschnitt" }
                }
            );
            // Slot 273 is the pivot Count name. Its de text Anzahl also appears in slot 274.
            @do[273] = new RedorraViotry(
                  "Pivot_Fun_Count"
                , new Dictionary<string, string>
                {
                    { "en", @"Count" },
                    { "zh", @"计数" },
                    { "ja", @"個数" },
                    { "ko", @"개수" },
                    { "de", @"Anzahl" }
                }
            );
            // Slot 274 matches slot 273 except in ja, which names a count of numbers.
            @do[274] = new RedorraViotry(
                  "Pivot_Fun_CountNumbers"
                , new Dictionary<string, string>
                {
                    { "en", @"Count" },
                    { "zh", @"计数" },
                    { "ja", @"数値の個数" },
                    { "ko", @"개수" },
                    { "de", @"Anzahl" }
                }
            );
            // Slot 275 is the pivot Max name. Its ko text differs from the outline label in slot
            // 255.
            @do[275] = new RedorraViotry(
                  "Pivot_Fun_Max"
                , new Dictionary<string, string>
                {
                    { "en", @"Max" },
                    { "zh", @"最大值" },
                    { "ja", @"最大" },
                    { "ko", @"최대" },
                    { "de", @"Max" }
                }
            );
            // Slot 276 is the pivot Min name. It includes de.
            @do[276] = new RedorraViotry(
                  "Pivot_Fun_Min"
                , new Dictionary<string, string>
                {
                    { "en", @"Min" },
                    { "zh", @"最小值" },
                    { "ja", @"最小" },
                    { "ko", @"최소" },
                    { "de", @"Min" }
                }
            );
            // Slot 277 is the pivot Product name, in five languages.
            @do[277] = new RedorraViotry(
                  "Pivot_Fun_Product"
                , new Dictionary<string, string>
                {
                    { "en", @"Product" },
                    { "zh", @"乘积" },
                    { "ja", @"積" },
                    { "ko", @"곱" },
                    { "de", @"Produkt" }
                }
            );
            // Slot 278 is the sample standard deviation name. Its de text is StdAbw.
            @do[278] = new RedorraViotry(
                  "Pivot_Fun_StdDev"
                , new Dictionary<string, string>
                {
                    { "en", @"StdDev" },
                    { "zh", @"标准偏差" },
                    { "ja", @"標本標準偏差" },
                    { "ko", @"표본 표준 편차" },
                    { "de", @"StdAbw" }
                }
            );
            // Slot 279 is the population standard deviation name. Its de text is StdAbwP.
            @do[279] = new RedorraViotry(
                  "Pivot_Fun_StdDevp"
                , new Dictionary<string, string>
                {
                    { "en", @"StdDevp" },
                    { "zh", @"总体标准偏差" },
                    { "ja", @"標準偏差" },
                    { "ko", @"표준 편차" },
                    { "de", @"StdAbwP" }
                }
            );
            // Slot 280 is the pivot Sum name. With slot 283 and the field Sales, the en text
            // formats to Sum of Sales.
            @do[280] = new RedorraViotry(
                  "Pivot_Fun_Sum"
                , new Dictionary<string, string>
                {
                    { "en", @"Sum" },
                    { "zh", @"求和" },
                    { "ja", @"合計" },
                    { "ko", @"합계" },
                    { "de", @"Summe" }
                }
            );
            // Slot 281 is the sample variance name. Here ko translates it, unlike slot 261.
            @do[281] = new RedorraViotry(
                  "Pivot_Fun_Var"
                , new Dictionary<string, string>
                {
                    { "en", @"Var" },
                    { "zh", @"方差" },
                    { "ja", @"標本分散" },
                    { "ko", @"표본 분산" },
                    { "de", @"Varianz" }
                }
            );
            // Slot 282 is the population variance name. Its de text is VarianzP.
            @do[282] = new RedorraViotry(
                  "Pivot_Fun_Varp"
                , new Dictionary<string, string>
                {
                    { "en", @"Varp" },
                    { "zh", @"总体方差" },
                    { "ja", @"分散" },
                    { "ko", @"분산" },
                    { "de", @"VarianzP" }
                }
            );
            // Slot 283 places a function name in {0} and a field name in {1}. With the arguments
            // Sum and Sales, the results are: en "Sum of Sales", zh "Sum项:Sales", ja "Sum /
            // Sales", de "Sum von Sales".
            @do[283] = new RedorraViotry(
                  "Pivot_FunOfFieldName"
                , new Dictionary<string, string>
                {
                        { "en", @"{0} of {1}" }
                    , { "zh", @"{0}项:{1}" }
                    , { "ja", @"{0} / {1}" }
                    , { "ko", @"{0} : {1}" }
                    , { "de", @"{0} von {1}" }
                }
            );
            // Slot 284 is the pivot grand-total caption, in five languages. Its de text is
            // Gesamtergebnis.
            @do[284] = new RedorraViotry(
                  "Pivot_GrandTotal"
                , new Dictionary<string, string>
                {
                        { "en", @"Grand Total" }
                    , { "zh", @"总计" }
                    , { "ja", @"総計" }
                    , { "ko", @"총합계" }
                    , { "de", @"Gesamtergebnis" }
                }
            );
            // Slot 285 is "{0} {1}" in every language. With the arguments East and Sales, each
            // yields "East Sales"; the separate key still allows per-language wording later.
            @do[285] = new RedorraViotry(
                  "Pivot_ItemDataFieldName"
                , new Dictionary<string, string>
                {
                        { "en", @"{0} {1}" }
                    , { "zh", @"{0} {1}" }
                    , { "ja", @"{0} {1}" }
                    , { "ko", @"{0} {1}" }
                    , { "de", @"{0} {1}" }
                }
            );
            // Slot 286 has the same "{0} {1}" pattern as slot 285 under its own key. With the
            // arguments East and Sum, it yields "East Sum".
            @do[286] = new RedorraViotry(
                  "Pivot_ItemFun"
                , new Dictionary<string, string>
                {
                        { "en", @"{0} {1}" }
                    , { "zh", @"{0} {1}" }
                    , { "ja", @"{0} {1}" }
                    , { "ko", @"{0} {1}" }
                    , { "de", @"{0} {1}" }
                }
            );
            // Slot 287 has three format items. With the arguments East, Sum and Sales, en gives
            // "East Sum of Sales" and zh gives "East Sum项:Sales".
            @do[287] = new RedorraViotry(
                  "Pivot_ItemFunOfFieldName"
                , new Dictionary<string, string>
                {
                        { "en", @"{0} {1} of {2}" }
                    , { "zh", @"{0} {1}项:{2}" }
                    , { "ja", @"{0} {1} / {2}" }
                    , { "ko", @"{0} {1} : {2}" }
                    , { "de", @"{0} {1} von {2}" }
                }
            );
            // Slot 288 puts the item before the total word in every language. With the argument
            // East, en gives "East Total" and de gives "East Ergebnis".
            @do[288] = new RedorraViotry(
                  "Pivot_ItemTotal"
                , new Dictionary<string, string>
                {
                    { "en", @"{0} Total" },
                    { "zh", @"{0} 汇总" },
                    { "ja", @"{0} 集計" },
                    { "ko", @"{0} 요약" },
                    { "de", @"{0} Ergebnis" }
                }
            );
            // Slot 289 is the pivot row-header caption, in five languages.
            @do[289] = new RedorraViotry(
                  "Pivot_RowLabels"
                , new Dictionary<string, string>
                {
                        { "en", @"Row Labels" }
                    , { "zh", @"行标签" }
                    , { "ja", @"行ラベル" }
                    , { "ko", @"행 레이블" }
                    , { "de", @"Zeilenbeschriftungen" }
                }
            );
            // Slot 290 shows why format items are used instead of concatenation: en puts {0} last
            // ("Total Sales"), while zh puts it first ("Sales 汇总"). With the argument Sales, de
            // gives "Gesamt Sales".
            @do[290] = new RedorraViotry(
                  "Pivot_TotalDataFieldName"
                , new Dictionary<string, string>
                {
                        { "en", @"Total {0}" }
                    , { "zh", @"{0} 汇总" }
                    , { "ja", @"{0} 集計" }
                    , { "ko", @"{0} 요약" }
                    , { "de", @"Gesamt {0}" }
                }
            );
            // Slot 291 is the pivot Values caption and the last key with a de entry.
            @do[291] = new RedorraViotry(
                  "Pivot_Values"
                , new Dictionary<string, string>
                {
                        { "en", @"Values" }
                    , { "zh", @"值" }
                    , { "ja", @"値" }
                    , { "ko", @"값" }
                    , { "de", @"Werte" }
                }
            );
            // Slot 292 requires the target range to be on the shape's worksheet. It is back to
            // four languages.
            @do[292] = new RedorraViotry(
                  "Shape_RangeNotInSameSheet"
                , new Dictionary<string, string>
                {
                    { "en", @"The target range must be on the same worksheet as the current shape!" },
                    { "zh", @"目标区域必须与当前形状位于同一个工作表！" },
                    { "ja", @"対象範囲は現在の図形と同じワークシート上に存在する必要があります。" },
                    { "ko", @"목표 범위는 현재 모양과 동일한 워크시트에 있어야 합니다!" }
                }
            );
            // Slot 293 holds only en, zh and ko, so its dictionary has no ja entry. The en and ko
            // texts start with a space, so a joined prefix such as "Index" becomes "Index doesn't
            // support setting the Base Field."
            @do[293] = new RedorraViotry(
                  "ShowValueAs_NotSupportSetBaseField"
                , new Dictionary<string, string>
                {
                    { "en", @" doesn't support setting the Base Field." },
                    { "zh", @"不支持设置Base Field" },
                    { "ko", @" 기본 필드 설정을 지원하지 않습니다." }
                }
            );
            // Slot 294 holds four languages. Unlike slot 293, its en text has no leading space
            // while ja has one, so direct joining produces different spacing per language.
            @do[294] = new RedorraViotry(
                  "ShowValueAs_NotSupportSetBaseItem"
                , new Dictionary<string, string>
                {
                    { "en", @"doesn't support setting the Base Item." },
                    { "zh", @"不支持设置Base Item." },
                    { "ja", @" 基準アイテムの設定はサポートしていません。" },
                    { "ko", @"기본 항목 설정을 지원하지 않습니다." }
                }
            );
            // Slot 295 refuses to delete an unsigned signature line in digital-signature-only
            // mode. No format items.
            @do[295] = new RedorraViotry(
                  "Signature_AttemptsToDeleteNotSigned"
                , new Dictionary<string, string>
                {
                        { "en", @"Unable to delete a not signed signature line in digital signature only mode." }
                    , { "zh", @"在仅数字签名模式下不能删除未签名的签名行" }
                    , { "ja", @"DigitalSignatureOnlyモードでは、署名されていない署名欄は削除できません。" }
                    , { "ko", @"디지털 서명 전용 모드에서는 서명되지 않은 서명란을 삭제할 수 없습니다." }
                }
            );
            // Slot 296 refuses to countersign in that mode. The ja text names
            // DigitalSignatureOnly.
            @do[296] = new RedorraViotry(
                  "Signature_CannotCountersignInDigitalSignatureOnlyMode"
                , new Dictionary<string, string>
                {
                        { "en", @"Unable to countersign in digital signature only mode." }
                    , { "zh", @"在仅数字签名模式下无法复签" }
                    , { "ja", @"DigitalSignatureOnlyモードでは、副署できません。" }
                    , { "ko", @"디지털 서명 전용 모드에서는 연대 서명을 추가할 수 없습니다." }
                }
            );
            // Slot 297 refuses to add a signature line in that mode. It holds four languages.
            @do[297] = new RedorraViotry(
                  "Signature_UnableToAddSignatureLine"
                , new Dictionary<string, string>
                {
                        { "en", @"Unable to add signature line in digital signature only mode." }
                    , { "zh", @"在仅数字签名模式下无法创建签名行" }
                    , { "ja", @"DigitalSignatureOnlyモードでは、署名欄は追加できません。" }
                    , { "ko", @"디지털 서명 전용 모드에서는 서명란을 추가할 수 없습니다." }
                }
            );
            // Slot 298 is a short status caption with no closing full stop in any language.
            @do[298] = new RedorraViotry(
                  "SignatureLine_InvalidSignature"
                , new Dictionary<string, string>
                {
                        { "en", @"Invalid signature" }
                    , { "zh", @"无效签名" }
                    , { "ja", @"無効な署名" }
                    , { "ko", @"잘못된 서명" }
                }
            );
            // Slot 299 is a status caption in the same style as slot 298.
            @do[299] = new RedorraViotry(
                  "SignatureLine_RecoverableSignature"
                , new Dictionary<string, string>
                {
                        { "en", @"Recoverable signature" }
                    , { "zh", @"可恢复的签名" }
                    , { "ja", @"修復可能な署名" }
                    , { "ko", @"복구할 수 있는 서명" }
                }
            );
            // Slot 300 is a label prefix. The en and ko texts end in a colon plus a space, and zh
            // and ja end in a full-width colon, so a signer name follows with different spacing.
            @do[300] = new RedorraViotry(
                  "SignatureLine_Signer"
                , new Dictionary<string, string>
                {
                        { "en", @"Signer: " }
                    , { "zh", @"签署者：" }
                    , { "ja", @"署名者：" }
                    , { "ko", @"서명자: " }
                }
            );
            // Slot 301 is the blank caption for slicer items. Its ko text differs from the pivot
            // blank caption in slot 267.
            @do[301] = new RedorraViotry(
                  "Slicer_EmptyItem"
                , new Dictionary<string, string>
                {
                        { "en", @"(blank)" }
                    , { "zh", @"(空白)" }
                    , { "ja", @"(空白)" }
                    , { "ko", @"(공백)" }
                }
            );
            // Slot 302 reports an offset range beyond the worksheet boundary. Its pairs use
            // trailing commas.
            @do[302] = new RedorraViotry(
                  "TheOffsetedRangeExceedOutOfTheWorksheetBoundary"
                , new Dictionary<string, string>
                {
                    { "en", @"The offseted range exceed out of the worksheet boundary." },
                    { "zh", @"偏移后的区域超出了工作表的边界。" },
                    { "ja", @"オフセットされた範囲がワークシートの最大範囲を超えています。" },
                    { "ko", @"간격띄우기 범위가 워크시트 경계를 초과합니다." }
                }
            );
            // Slot 303 is multi-line in all four languages. The en first line ends with a space
            // before the break, and the ko text starts with a space; both are kept. The en text
            // carries {PurchaseLink} and {Mail}.
            @do[303] = new RedorraViotry(
                  "Watermark_EvaluationLicense"
                , new Dictionary<string, string>
                {
                    { "en", @"Powered by {ProductFullName} EVALUATION VERSION. This version is not licensed to be used in a production environment. 
Visit {PurchaseLink} or email {Mail} to purchase your license for distribution." },
                    { "zh", @"本版本为{Company} {ProductFullName}试用版，未取得生产环境部署授权。
如需获得正式授权，请致电 {PhoneNumber} 或发送邮件至{Mail}。" },
                    { "ja", @"{ProductFullName} トライアル版にて作成されています。このバージョンには、運用環境で使用するためのライセンスは付与されていません。
ライセンスの購入については、{PurchaseLink} にアクセスするか、{Mail} まで電子メールでお問い合わせください。" },
                    { "ko", @" {ProductShortName} .NET 평가판. 이 버전은 배포할 수 있도록 라이선스가 허용되지 않았습니다.
라이선스를 구입하려면 전화 : {PhoneNumber} 또는 이메일 : {Mail}로 문의주시기 바랍니다." }
                }
            );
            // Slot 304 has a three-line ja text and a two-line zh text, each with embedded
            // newlines. The en and ko texts are single lines.
            @do[304] = new RedorraViotry(
                  "Watermark_EvaluationLicenseExpired"
                , new Dictionary<string, string>
                {
                    { "en", @"Expired Evaluation copy of {ProductFullName}, .NET Edition.  Contact {Mail} to purchase license." },
                    { "zh", @"本版本为{Company} {ProductFullName}试用版。
临时授权已过期，请致电 {PhoneNumber} 或发送邮件至 {Mail} 获取帮助。" },
                    { "ja", @"{ProductFullName} トライアル版にて作成されています。このバージョンには、運用環境で使用するためのライセンスは付与されていません。
評価の有効期限が切れました。
ライセンスの購入については、{PurchaseLink} にアクセスするか、{Mail} まで電子メールでお問い合わせください。" },
                    { "ko", @"만료된 {ProductShortName} .NET 평가판입니다. 라이선스를 구입하려면 전화 : {PhoneNumber} 또는 이메일 : {Mail}로 문의주시기 바랍니다." }
                }
            );
            // Slot 305 has two-line zh and ja texts. The en text is identical to the en text of
            // slot 265.
            @do[305] = new RedorraViotry(
                  "Watermark_NoLicense"
                , new Dictionary<string, string>
                {
                    { "en", @"Unlicensed copy of {ProductFullName}, .NET Edition. Contact {Mail} to get your 30-day evaluation key to remove this text and other limitations." },
                    { "zh", @"本版本为{Company} {ProductFullName}未授权版。
如需获得30天试用授权，请致电 {PhoneNumber} 或发送邮件至{Mail}。" },
                    { "ja", @"{ProductFullName} ライセンスなしトライアル版にて作成されています。このバージョンには、運用環境で使用するためのライセンスは付与されていません。
ライセンスの購入については、{PurchaseLink} にアクセスするか、{Mail} まで電子メールでお問い合わせください。" },
                    { "ko", @"{ProductShortName} .NET의 라이선스가 없습니다. 이 텍스트와 제한 사항이 없는 30일 무료 테스트 라이선스 또는 정식 라이선스를 구매하시려면 전화 : {PhoneNumber} 또는 이메일 : {Mail}로 문의주시기 바랍니다." }
                }
            );
            // Slot 306 has a three-line ja text and a two-line zh text. The en text names only
            // {Mail}.
            @do[306] = new RedorraViotry(
                  "Watermark_NoLicense_ExceedSaveNumber"
                , new Dictionary<string, string>
                {
                        { "en", @"You have exceeded the number of files you can save with this unlicensed copy. Contact {Mail} to get your 30-day evaluation key to remove this text and other limitations." }
                    , { "zh", @"文件保存数量超过限制，本版本为{Company} {ProductFullName}未授权版。
如需获得30天试用授权，请致电 {PhoneNumber} 或发送邮件至{Mail}。" }
                    , { "ja", @"{ProductFullName} ライセンスなしトライアル版にて作成されています。このバージョンには、運用環境で使用するためのライセンスは付与されていません。
このライセンスを使用して保存できるファイル数を超えました。
ライセンスの購入については、{PurchaseLink} にアクセスするか、{Mail} まで電子メールでお問い合わせください。" }
                    , { "ko", @"정식 라이선스가 존재하지 않습니다. 저장할 수 있는 파일 수를 초과했습니다. 이 텍스트와 제한 사항이 없는 30일 무료 테스트 라이선스 또는 정식 라이선스를 구매하시려면 전화 : {PhoneNumber} 또는 이메일 : {Mail}로 문의주시기 바랍니다." }
                }
            );
            // Slot 307 has a three-line ja text. The ko text is identical to the ko text of slot
            // 266.
            @do[307] = new RedorraViotry(
                  "Watermark_ProductLicenseExpired"
                , new Dictionary<string, string>
                {
                        { "en", @"Expired Production copy of {ProductFullName}, .NET Edition.  Contact {Mail} to purchase license." }
                    , { "zh", @"{Company} {ProductFullName} 授权已过期。如需获得正式授权，请致电 {PhoneNumber} 或发送邮件至{Mail}。" }
                    , { "ja", @"{ProductFullName} にて作成されています。
ライセンスの有効期限が切れました。
ライセンスの購入については、{PurchaseLink} にアクセスするか、{Mail} まで電子メールでお問い合わせください。" }
                    , { "ko", @"만료된 {ProductShortName} .NET 평가판입니다. 라이선스를 구입하려면 전화 : {PhoneNumber} 또는 이메일 : {Mail}로 문의주시기 바랍니다." }
                }
            );
            // Slot 308 is a short caption with no tokens or format items, in four languages.
            @do[308] = new RedorraViotry(
                  "Watermark_WorksheetName"
                , new Dictionary<string, string>
                {
                        { "en", @"Evaluation Warning" }
                    , { "zh", @"试用版警告" }
                    , { "ja", @"トライアル版 警告" }
                    , { "ko", @"평가판 경고" }
                }
            );
            // Slot 309 is the single word at. The ko text keeps it in English.
            @do[309] = new RedorraViotry(
                  "Word_At"
                , new Dictionary<string, string>
                {
                        { "en", @"at" }
                    , { "zh", @"在" }
                    , { "ja", @"場所" }
                    , { "ko", @"at" }
                }
            );
            // Slot 310 points to FromFilePath, wrapped in backticks, and ends with "Uri:" with no
            // trailing space. A joined uri follows the colon directly.
            @do[310] = new RedorraViotry(
                  "WorkbookReference_FileUriNotSupported"
                , new Dictionary<string, string>
                {
                    { "en", @"File uri is not supported. Use `FromFilePath` instead. Uri:" },
                    { "zh", @"不支持文件 URI。改用 `FromFilePath` 。 Uri:" },
                    { "ja", @"ファイル URI はサポートしていません。代わりに `FromFilePath` を使用してください。URI：" },
                    { "ko", @"파일 uri가 지원되지 않습니다. 대신 'FromFilePath'를 사용하십시오. Uri:" }
                }
            );
            // Slot 311 reports a uri without a file name. It ends like slot 310, so a joined uri
            // follows "Uri:" in en.
            @do[311] = new RedorraViotry(
                  "WorkbookReference_UriNoFileName"
                , new Dictionary<string, string>
                {
                        { "en", @"The specified uri doesn't contain file name. Uri:" }
                    , { "zh", @"URI 不含文件名。 Uri:" }
                    , { "ja", @"指定された URI にはファイル名が含まれていません。URI：" }
                    , { "ko", @"지정한 uri에 파일 이름이 없습니다. Uri:" }
                }
            );
            // Slot 312 reports a uri without a host. Its pairs use trailing commas, and it ends in
            // "Uri:" like slots 310 and 311.
            @do[312] = new RedorraViotry(
                  "WorkbookReference_UriNoHost"
                , new Dictionary<string, string>
                {
                    { "en", @"The specified uri doesn't contain host. Uri:" },
                    { "zh", @"URI 不含主机名。 Uri:" },
                    { "ja", @"指定された URI にはホストが含まれていません。URI：" },
                    { "ko", @"지정한 uri에 호스트가 없습니다. Uri:" }
                }
            );
            // Slot 313, the last index the array allows, holds an Exception_ key even though the
            // other Exception_ keys sit at slots 4 to 235. A further entry would need index 314
            // and a longer array.
            @do[313] = new RedorraViotry(
                  "Exception_InvalidDataField"
                , new Dictionary<string, string>
                {
                        { "en" , @"When using a value filter, the dependent data field must be specified in the options parameter." }
                        ,{ "zh"  , @"使用value filter必须在options参数中显示指定依赖的data field" }
                        ,{ "ja" , @"値フィルターを使用する場合は、オプション パラメータで依存データ フィールドを指定する必要があります。" }
                        ,{ "ko" , @"값 필터를 사용하는 경우 종속 데이터 필드를 옵션 매개변수에 지정해야 합니다." }
                }
            );

            // This runs only after all 314 slots have been assigned. If any dictionary Add or
            // array index threw earlier, control never reaches this line and provider stays unset
            // as type initialization fails.
            provider = new ResourceTable(@do);
        }
    }
}
