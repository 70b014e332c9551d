namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// Provides data for completing commands.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public struct CommandResult
    {
        /// <summary>
        /// Represents a failed state. 
        /// </summary>
        public static readonly CommandResult Failed;

        /// <summary>
        /// Represents a succeed state. 
        /// </summary>
        public static readonly CommandResult Succeed;

        /// <summary>
        /// Failed is left as the default struct value, so it has a false success flag, null
        /// selections and no worksheet; Succeed only differs by its success flag and an empty
        /// copying range array.
        /// </summary>
        static CommandResult()
        {
            Failed = new CommandResult();
            Succeed = new CommandResult();
            Succeed._success = true;
            // An empty array rather than null lets callers enumerate CopyingRanges without a null
            // check.
            Succeed.CopyingRanges = new WorksheetReference[0];
        }

        private bool _success;
        private WorksheetReference[] _copyingRanges;
        private bool _isCutting;
        private CommandActions _commandAction;
        private Reference[] _selections;
        internal GrapeCity.CalcEngine.CellValue _cellValue;
        internal object _customData;
        private object _activeObject;
        private GrapeCity.Spreadsheet.UI.ActionCategory _actionCategory;
        private CellReference _activeCell;
        internal Worksheet _worksheet;
        private bool _triggerVolatileCells;

        /// <summary>
        /// Creates a new instance of the <see cref="CommandResult"/> class.
        /// </summary>
        /// <param name="success">Represents whether the command is finished successfully.</param>
        /// <param name="commandAction">Hint for subsequent appropriate command action.</param>
        /// <param name="worksheet">Represents the new active worksheet. </param>
        /// <param name="selections">Represents the new selections on the active worksheet.</param>
        public CommandResult(bool success, CommandActions commandAction, Worksheet worksheet, Reference[] selections = null) 
            : this(success, commandAction, worksheet, selections, CellReference.Empty)
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="CommandResult"/> class.
        /// </summary>
        /// <param name="success">Represents whether the command is finished successfully.</param>
        /// <param name="commandAction">Hint for subsequent appropriate command action.</param>
        /// <param name="worksheet">Represents the new active worksheet. </param>
        /// <param name="selections">Represents the new selections on the active worksheet.</param>
        /// <param name="activeCell">Represents the new active cell.</param>
        public CommandResult(
            bool success, 
            CommandActions commandAction, 
            Worksheet worksheet, 
            Reference[] selections, 
            CellReference activeCell)
        {
            _success = success;
            _commandAction = commandAction;
            _worksheet = worksheet;
            _selections = selections;
            // CellValue.Invalid marks that the command produced no resulting value until a command
            // assigns one.
            _cellValue = GrapeCity.CalcEngine.CellValue.Invalid;
            ActiveCell = activeCell;
            _customData = null;
            ActionCategory = UI.ActionCategory.General;
            CopyingRanges = new WorksheetReference[0];
            IsCutting = false;
            TriggerVolatileCells = false;
            _activeObject = null;
        }

        /// <summary>
        /// Builds a bare result with no worksheet and no selections, so SelectionLength is 0 and
        /// GetSelection returns Reference.Empty.
        /// </summary>
        internal CommandResult(bool success)
        {
            _success = success;
            _commandAction = CommandActions.None;
            _worksheet = null;
            _selections = null;
            ActiveCell = CellReference.Empty;
            _cellValue = GrapeCity.CalcEngine.CellValue.Invalid;
            _customData = null;
            ActionCategory = UI.ActionCategory.General;
            CopyingRanges = new WorksheetReference[0];
            IsCutting = false;
            TriggerVolatileCells = false;
            _activeObject = null;
        }

        /// <summary>
        /// CommandResult is a struct, so the copy of Failed gets the message while the shared
        /// Failed field keeps null custom data.
        /// </summary>
        internal static CommandResult Fail(string errorMsg)
        {
            var result = Failed;
            result._customData = errorMsg;
            return result;
        }

        /// <summary>
        /// Gets or sets the ranges which are being copied.
        /// </summary>
        public WorksheetReference[] CopyingRanges 
        { 
            readonly get => _copyingRanges;
            set => _copyingRanges = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the ranges are being cut. 
        /// </summary>
        public bool IsCutting 
        {
            readonly get => _isCutting; 
            set => _isCutting = value; 
        }

        /// <summary>
        /// Gets the resulting value.
        /// </summary>
        public GrapeCity.CalcEngine.CellValue Value => _cellValue;

        /// <summary>
        /// Gets or sets a <see cref="System.Object"/> containing custom data associated with a workbook action.
        /// </summary>
        public object CustomData
        {
            readonly get => _customData;
            set => _customData = value;
        }

        /// <summary>
        /// Represents the active object on the new selections after this command is performed.
        /// </summary>
        public object ActiveObject 
        { 
            readonly get => _activeObject; 
            internal set => _activeObject = value; 
        }

        /// <summary>
        /// Represents whether the command is finished successfully.
        /// </summary>
        public bool Success
        {
            get { return _success; }
            internal set { _success = value; }
        }

        /// <summary>
        /// Gets or sets the action category for subsequent appropriate UI action.
        /// </summary>
        public UI.ActionCategory ActionCategory 
        { 
            readonly get => _actionCategory; 
            set => _actionCategory = value; 
        }

        /// <summary>
        /// Hint for subsequent appropriate command action.
        /// </summary>
        public CommandActions CommandAction
        {
            get { return _commandAction; }
            internal set { _commandAction = value; }
        }

        /// <summary>
        /// Represents the new active worksheet. 
        /// </summary>
        public IWorksheet Worksheet => _worksheet;

        /// <summary>
        /// Represents the new active cell.
        /// </summary>
        public CellReference ActiveCell 
        { 
            readonly get => _activeCell; 
            internal set => _activeCell = value; 
        }

        /// <summary>
        /// Gets the number of selections.
        /// </summary>
        public int SelectionLength
        {
            // Null selections count as zero, matching the default struct and the bare constructor.
            get { return _selections?.Length ?? 0; }
        }

        /// <summary>
        /// Gets a value indicating whether need to trigger volatile cells.
        /// </summary>
        public bool TriggerVolatileCells 
        { 
            readonly get => _triggerVolatileCells; 
            internal set => _triggerVolatileCells = value; 
        }

        /// <summary>
        /// Gets the <see cref="Reference"/> of active selections.
        /// </summary>
        public Reference GetSelection(int index)
        {
            // An out-of-range index or missing selections yields Reference.Empty instead of
            // throwing.
            if(_selections == null || index < 0 || index >= _selections.Length)
                return Reference.Empty;

            return _selections[index];
        }

        internal void SetSelection(Worksheet worksheet, int row, int column, int rowCount, int columnCount)
        {
            _worksheet = worksheet;
            // Counts become inclusive end indexes; row 2 with rowCount 3 covers rows 2 to 4, and a
            // count of 0 gives an end one before the start.
            _selections = new Reference[]{ new Reference(row, column, row + rowCount - 1, column + columnCount - 1) };
        }

        internal void SetSelection(Worksheet worksheet, Reference[] selections)
        {
            _worksheet = worksheet;
            _selections = selections;
        }
    }
}
