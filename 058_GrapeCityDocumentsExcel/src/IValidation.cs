namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Represents data validation for a range of cells.
    /// </summary>
    public interface IValidation
    {
        /// <summary>
        /// 添加数据有效性验证。
        /// Add data validation.
        /// </summary>
        /// <param name="type">数据有效性类型。 
      /// Data validation type.</param>
      /// <param name="alertStyle">警告的类型。 
      /// The alert type.</param>
      /// <param name="validationOperator">数据校验操作程序 
      /// Data Verification Operating program.</param>
      /// <param name="formula1">第一个公式。
      /// First formula.</param>
      /// <param name="formula2">第二个公式。 
      /// Second formula.</param>
        void Add(ValidationType type, ValidationAlertStyle alertStyle = ValidationAlertStyle.Stop, ValidationOperator validationOperator = ValidationOperator.Between, object formula1 = null, object formula2 = null);
        /// <summary>
        /// Removes data validation from the range.
        /// </summary>
        void Delete();
        /// <summary>
        /// 指定警报的类型。
        /// Specifies the type of alert.
        /// </summary>
        ValidationAlertStyle AlertStyle { get; set; }
        /// <summary>
        /// Message for cell with invalid content.
        /// </summary>
        string ErrorMessage { get; set; }
        /// <summary>
        /// Error message title.
        /// </summary>
        string ErrorTitle { get; set; }
        /// <summary>
        /// Condition for the format that applies when value is true.
        /// </summary>
        object Formula1 { get; set; }
        /// <summary>
        /// Supplies a second value for those conditional formats that require two values.
        /// </summary>
        object Formula2 { get; set; }
        /// <summary>
        /// When true, empty cells pass validation whatever the rule says.
        /// </summary>
        bool IgnoreBlank { get; set; }
        /// <summary>
        /// 指定有关如何设置复杂脚本语言（如日语、中文和韩语）的 IME 状态的信息。
        /// Specifies information about how to set the IME state for complex script languages, such as Japanese, Chinese and Korean.
        /// </summary>
        IMEModeType IMEMode { get; set; }
        /// <summary>
        /// When true, a list validation shows a drop-down in the cell.
        /// </summary>
        bool InCellDropdown { get; set; }
        /// <summary>
        /// Text shown when the cell is selected, if ShowInputMessage is true.
        /// </summary>
        string InputMessage { get; set; }
        /// <summary>
        /// Title of the input message shown on selection.
        /// </summary>
        string InputTitle { get; set; }
        /// <summary>
        /// Comparison that is applied between the cell value and Formula1/Formula2. Between and
        /// NotBetween use both formulas.
        /// </summary>
        ValidationOperator Operator { get; set; }
        /// <summary>
        /// When false, invalid entries raise no error alert.
        /// </summary>
        bool ShowError { get; set; }
        /// <summary>
        /// When false, InputTitle and InputMessage are not shown.
        /// </summary>
        bool ShowInputMessage { get; set; }
        /// <summary>
        /// The kind of data this validation accepts.
        /// </summary>
        ValidationType Type { get; set; }
        /// <summary>
        /// 返回一个值，该值表示指定的有效性验证是否有效。
        /// Returns a value which represents whether the specified data valid.
        /// </summary>
        bool Value { get; }
        /// <summary>
        /// Replaces the validation settings with those read from a JSON string.
        /// </summary>
        void FromJson(string json);
        /// <summary>
        /// Serializes the validation settings to JSON in the form that FromJson reads back.
        /// </summary>
        string ToJson();
    }
}
