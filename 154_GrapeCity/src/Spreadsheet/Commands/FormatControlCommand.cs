using GrapeCity.Spreadsheet.Drawing;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using GrapeCity.Drawing;
using ORIGINALCOLOR = System.Drawing.Color;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// Represents a command for setting form properties.
    /// </summary>
    /// <remarks>Only support command on Process to set input value.</remarks>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class FormatControlCommand : ShapeActionsCommand
    {
        #region members

        /// <summary>
        /// Each nullable setting left null means "leave this property alone"; only non-null fields
        /// are applied on execute and backed up before it.
        /// </summary>
        private int? _dropDownLines;
        private int? _largeChange;
        private int? _smallChange;
        private string _linkedCell;
        private string _listFillRange;
        private bool? _lockedText;
        private int? _max;
        private int? _min;
        private SelectionMode? _multiSelect;
        private int? _value;
        private bool? _printObject;
        private bool? _display3DShading;
        private FormControls.CheckState? _checkState;
        #endregion

        #region constructors

        /// <summary>
        /// Initializes a new instance of the FormatControlCommand class.
        /// </summary>
        /// <param name="originalShape">The shape before <paramref name="dataShape"/> is set.</param>
        /// <param name="dataShape">The shape whose parameters will be set to the shape.</param>
        public FormatControlCommand(IShape originalShape, IShape dataShape)
            : base(originalShape, dataShape, null)
        {
            // This public overload passes no action, so ToString falls back to the base text
            // unless Action is set afterwards.
            Action = Actions.Unspecified;
        }

        internal FormatControlCommand(Shape[] drawingObjects, Actions action, bool flipHorizontal, Size parentLocationChange = default)
            : base(drawingObjects, action, flipHorizontal, parentLocationChange)
        {
            Action = action;
        }

        /// <summary>
        /// The byte.MaxValue shape type is passed through to the base constructor; the real kind of
        /// control comes from _formControlType.
        /// </summary>
        private FormatControlCommand(Worksheet worksheet, double x, double y, double width, double height, FormControl type) :
            base(worksheet, x, y, width, height, (AutoShapeType)byte.MaxValue)
        {
            _formControlType = type;
            _shapeContainerName = null;
            Action = Actions.Unspecified;
        }

        #endregion

        #region static methods
        /// <summary>
        /// Add a form control on worksheet.
        /// </summary>
        /// <param name="worksheet">The worksheet.</param>
        /// <param name="x">The x-coordinate of left-top corner of shape in points. The origin is the left-top corner of worksheet.</param>
        /// <param name="y">The y-coordinate of left-top corner of shape in points. The origin is the left-top corner of worksheet.</param>
        /// <param name="width">The width of shape in points.</param>
        /// <param name="height">The height of shape in points.</param>
        /// <param name="type">The <see cref="FormControl"/> value.</param>
        /// <returns>A <see cref="FormatControlCommand"/> instance.</returns>
        public static FormatControlCommand AddFormControl(Worksheet worksheet, double x, double y, double width, double height, FormControl type)
        {
            // Insertion is marked as Actions.Add, so ToString reports it as an insert and Undo
            // skips restoring settings, leaving removal of the shape to the base command.
            return new FormatControlCommand(worksheet, x, y, width, height, type) { Action = Actions.Add };
        }
        #endregion


        #region Overrides

        /// <summary>
        /// Retrieves the name of the command.
        /// </summary>
        public override string ToString()
        {
            switch (Action)
            {
                case Actions.Add:
                    return Localization.Localizer.ResourceStrings.GetLocalizedText("Action.Description.Control.Insert", null);
                case Actions.FormatShape:
                    return Localization.Localizer.ResourceStrings.GetLocalizedText("Action.Description.Control.Format", null);
                default:
                    return base.ToString();
            }
        }

        /// <inheritdoc/>
        public override bool StopClipboardCopying => false;

        #endregion

        #region public properties

        /// <summary>
        /// Gets and sets the number of lines in a list box or combo box.
        /// </summary>
        public int? DropDownLines { get => _dropDownLines; set => _dropDownLines = value; }

        /// <summary>
        /// Gets and sets the amount by which a value changes when a scroll bar or a spin is clicked above or below the scroll box.
        /// </summary>
        public int? LargeChange { get => _largeChange; set => _largeChange = value; }

        /// <summary>
        /// Gets and sets the amount by which a value changes when either arrow at the end of a scroll bar or a spin is clicked.
        /// </summary>
        public int? SmallChange { get => _smallChange; set => _smallChange = value; }
        
        /// <summary>
        /// Gets and sets the link cell.
        /// </summary>
        public string LinkedCell { get => _linkedCell; set => _linkedCell = value; }

        /// <summary>
        /// Gets and sets the range used to populate a list box or combo box.
        /// </summary>
        public string ListFillRange { get => _listFillRange; set => _listFillRange = value; }
        
        /// <summary>
        /// Gets or sets a value indicating whether the worksheet data on the control are locked.
        /// </summary>
        public bool? LockedText { get => _lockedText; set => _lockedText = value; }
        
        /// <summary>
        /// Gets and sets the maximum value.
        /// </summary>
        public int? Max { get => _max; set => _max = value; }
        
        /// <summary>
        /// Gets and sets the minimum value.
        /// </summary>
        public int? Min { get => _min; set => _min = value; }

        /// <summary>
        /// Gets and sets the selection mode.
        /// </summary>
        public SelectionMode? MultiSelect { get => _multiSelect; set => _multiSelect = value; }

        /// <summary>
        /// Gets and sets the value. For <see cref="GrapeCity.Spreadsheet.FormControls.ScrollBar"/>, it is current value.
        /// For <see cref="GrapeCity.Spreadsheet.FormControls.SpinButton"/>, it is the value last set forcibly.
        /// </summary>
        public int? Value { get => _value; set => _value = value; }

        /// <summary>
        /// Gets and sets a value whether to print the control on worksheet.
        /// </summary>
        public bool? PrintObject { get => _printObject; set => _printObject = value; }
        
        /// <summary>
        /// Gets and sets whether to display the drap-down element of form controls three-dimensional.
        /// </summary>
        public bool? Display3DShading { get => _display3DShading; set => _display3DShading = value; }
        
        /// <summary>
        /// Gets and sets the value. For <see cref="GrapeCity.Spreadsheet.FormControls.CheckBox"/>,
        /// it is check-state value, and for <see cref="GrapeCity.Spreadsheet.FormControls.OptionButton"/> is the value
        /// last set forcibly.
        /// </summary>
        public FormControls.CheckState? CheckState { get => _checkState; set => _checkState = value; }

        /// <summary>
        /// Gets or sets whether auto resizes the control to fit its text.
        /// </summary>
        public bool? AutoSize { get => _autoSize; set => _autoSize = value; }
        #endregion

        #region internal methods

        internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
        {
            // The base command creates or moves the shape first; the settings below are only
            // applied when that step succeeded.
            base.ExecuteCoreInternal(ref commandResult, redo);
            if (commandResult.Success)
            {
                // The lookup is by name, so when _drawingObjectName is null no settings are
                // applied even though the base command ran.
                DrawingObject dObj = _drawingObjectName != null ? targetWorksheet.Drawing.FindDrawingObject(_drawingObjectName) : null;
                if (dObj is FormControls.ControlShape cs)
                {
                    FormControls.Control control = cs.Control;
                    if (IsSupportControlSetting(control))
                    {
                        SetControlInfo(control, ref commandResult, DropDownLines, LargeChange, SmallChange, Max, Min, Value,
                            LockedText, PrintObject, Display3DShading, LinkedCell, ListFillRange, MultiSelect, CheckState);
                    }
                    // The cached rich text is cleared after every execute, even for unsupported
                    // types, so the text is built again from the new state.
                    control._richText = null;
                }
            }
        }

        /// <inheritdoc/>
        public override CommandResult Undo(bool fireEvent)
        {
            var result = base.Undo(fireEvent);
            // After an Add, the base undo has already removed the shape, so there are no settings
            // to put back.
            if (result.Success && Action != Actions.Add)
            {
                DrawingObject dObj = _drawingObjectName != null ? targetWorksheet.Drawing.FindDrawingObject(_drawingObjectName) : null;
                if (dObj != null)
                {
                    // When no named object is found, every shape the command touched is restored
                    // instead, which covers commands made from a shape array.
                    Undo(dObj, ref result);
                }
                else
                {
                    var drawingObjects = GetDrawingObjects();
                    foreach (var shape in drawingObjects)
                    {
                        Undo(shape, ref result);
                    }
                }
            }
            return result;
        }

        /// <inheritdoc/>
        internal override void OnSaveDataState(Shape shape, ref Shape.StateData stateData)
        {
            // This runs before execute and records only the properties this command will change,
            // so undo restores exactly those and nothing else.
            if (shape is FormControls.ControlShape cs)
            {
                FormControls.Control control = cs.Control;
                if (IsSupportControlSetting(control))
                {
                    IControlFormat cf = control;
                    FormControls.ControlData data = stateData._control = new FormControls.ControlData();

                    if (DropDownLines != null)
                    {
                        data._dropdownLineBackup = cf.DropDownLines;
                    }
                    if (LargeChange != null)
                    {
                        data._largeChangeBackup = cf.LargeChange;
                    }
                    if (SmallChange != null)
                    {
                        data._smallChangeBackup = cf.SmallChange;
                    }
                    // The linked cell is also saved on Delete even though no new link is given,
                    // because removing the control may drop its link.
                    if (control.IsLinkedCellAvailable())
                    {
                        if (LinkedCell != null || Action == Actions.Delete)
                        {
                            data._linkCellBackup = control.LinkedCell;
                        }
                    }
                    if (ListFillRange != null)
                    {
                        data._listRangeBackup = cf.ListFillRange;
                    }
                    if (LockedText != null)
                    {
                        data._lockedTextBackup = cf.LockedText;
                    }
                    if (Max != null)
                    {
                        data._maxBackup = cf.Max;
                    }
                    if (Min != null)
                    {
                        data._minBackup = cf.Min;
                    }
                    if (MultiSelect != null)
                    {
                        data._selectModeBackup = cf.MultiSelect;
                    }
                    if (Value != null || Max != null || Min != null)
                    {
                        data._valueBackup = cf.Value;
                    }
                    FormControls.IFormControl ifc = control;
                    if (PrintObject != null)
                    {
                        data._printObjBackup = ifc.PrintObject;
                    }
                    if (Display3DShading != null)
                    {
                        data._display3DBackup = ifc.Display3DShading;
                    }

                    // An empty reference means there is no linked cell value to back up.
                    WorksheetReference linkedValueRef = WorksheetReference.Empty;

                    // Need backup linked value cell, if linked cell will be changed
                    if (LinkedCell != null)
                    {
                        GrapeCity.Spreadsheet.Worksheet worksheet = control.WorksheetDrawing.Worksheet;
                        Workbook wb = worksheet._workbook;
                        var fe = wb._formulaEngine;
                        // The new link is parsed with the workbook's formula engine; if the text
                        // does not parse, or is not a cell reference, nothing is backed up.
                        if (fe.Parse(LinkedCell, out var exp, false))
                        {
                            if (!WorksheetReference.TryGetSourceReference(exp, ref linkedValueRef, worksheet, false))
                            {
                                linkedValueRef = WorksheetReference.Empty;
                            }
                        }
                    }
                    else if (control.IsLinkedCellAvailable())
                    {
                        // With no new link, only a Value change (or a Max or Min change that may pull
                        // the value) writes through the existing link, so only then does that cell need a backup.
                        if (Value != null || Max != null || Min != null)
                        {
                            linkedValueRef = control._linkedValueRef;
                        }
                    }

                    if (!linkedValueRef.IsEmpty)
                    {
                        GrapeCity.Spreadsheet.Worksheet backupWorksheet = linkedValueRef.WorksheetInternal 
                            ?? control.WorksheetDrawing.Worksheet; // If null, sheet must be the current control worksheet and 
                                                                   // it will not be renamed during an execution.
                        CellEditCommand.GetBackupValue(backupWorksheet, linkedValueRef.Row, linkedValueRef.Column,
                            out data._backupValue, out data._isBackupFormula);
                    }
                    
                    if (control is FormControls.ICheckBox icb)
                    {
                        if (CheckState != null)
                        {
                            data._checkStateBackup = icb.CheckState;
                        }
                    }
                    else if (control is FormControls.OptionButton option)
                    {
                        // If Delete, Focus() or the control was checked by "group", checked-state or linked-value maybe change.
                        if (CheckState != null || Action == Actions.Delete)
                        {
                            // An option button has no indeterminate state, so only Checked or
                            // Unchecked is stored.
                            data._checkStateBackup = option.Checked ? FormControls.CheckState.Checked : FormControls.CheckState.Unchecked;
                        }

                        // On Delete, the name of the enclosing group box is kept so that
                        // RestoreParent can reattach the button on undo.
                        if (Action == Actions.Delete)
                        {
                            if (option._groupBox is FormControls.GroupBox gb)
                            {
                                data._groupBoxName = gb._cNvPr._name;
                            }
                        }
                    }
                    else if (control is FormControls.GroupBox gb) // Can't set CheckState and LinkedCell.
                    {
                        // Deleting a group box loses its membership list, so each button's name
                        // and the index of the checked one are recorded for undo.
                        if (Action == Actions.Delete)
                        {
                            var options = gb._optionButtons;
                            int num = options._size;
                            if (num > 0)
                            {
                                var radioArr = options._innerArray;
                                string groupName = gb._cNvPr._name;
                                data._lstOptionButtonNames = new List<string>();
                                //recording OptionButton names and the index of which item was checked
                                for (int i = 0; i < num; i++)
                                {
                                    var op = radioArr[i];
                                    data._lstOptionButtonNames.Add(op.Parent._cNvPr._name);
                                    if (op.Checked)
                                    {
                                        // If several buttons report checked, the last one wins; if
                                        // none does, the index keeps whatever value ControlData
                                        // gave it.
                                        data._checkedOptionButtonIndex = i;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region private methods

        private void Undo(DrawingObject dObj, ref CommandResult result)
        {
            if (dObj == null)
            {
                return;
            }
            if (dObj is FormControls.ControlShape cs)
            {
                FormControls.Control control = cs.Control;
                // Undo only acts on shapes whose state was saved under their id by
                // OnSaveDataState.
                if (IsSupportControlSetting(control) && _shapeStateDatas != null
                    && _shapeStateDatas.TryGetValue(dObj._cNvPr._id, out var shapeState))
                {
                    var data = shapeState._control;
                    if (data != null)
                    {
                        SetControlInfo(control, ref result, data._dropdownLineBackup, data._largeChangeBackup, data._smallChangeBackup,
                          data._maxBackup, data._minBackup, data._valueBackup, data._lockedTextBackup, data._printObjBackup,
                          data._display3DBackup, data._linkCellBackup, data._listRangeBackup, data._selectModeBackup, data._checkStateBackup,
                          isUndo: true, shapeState);
                        // The parent link is restored after the values, so a button is put back
                        // into its group only once its own state is right.
                        if (Action == Actions.Delete)
                        {
                            data.RestoreParent(control);
                        }
                    }
                }
                control._richText = null;
            }
        }

        /// <summary>
        /// Determines whether support to set control propertyies.
        /// </summary>
        public static bool IsSupportControlSetting(FormControls.Control control)
        {
            // Unlisted control types fall through to false, so their settings are neither saved
            // nor applied.
            FormControl type = control.FormControlType;
            switch (type)
            {
                case FormControl.Button:
                case FormControl.CheckBox:
                case FormControl.DropDown:
                case FormControl.GroupBox:
                case FormControl.Label:
                case FormControl.ListBox:
                case FormControl.OptionButton:
                case FormControl.ScrollBar:
                case FormControl.Spinner:
                    return true;
            }
            return false;
        }

        private void SetControlInfo(FormControls.Control control, ref CommandResult commandResult,
            int? dropDownLines, int? largeChange, int? smallChange, int? max, int? min, int? value,
            bool? lockedText, bool? printObject, bool? display3DShading, string linkedCell, string listFillRange,
            SelectionMode? multiSelect, FormControls.CheckState? checkState, bool isUndo = false, Shape.StateData shapeState = null)
        {
            if (dropDownLines.HasValue)
            {
                control.DropDownLines = dropDownLines.Value;
            }
            if (largeChange.HasValue)
            {
                control.LargeChange = largeChange.Value;
            }
            if (smallChange.HasValue)
            {
                control.SmallChange = smallChange.Value;
            }
            if (listFillRange != null)
            {
                control.ListFillRange = listFillRange;
            }
            if (lockedText.HasValue)
            {
                control.LockedText = lockedText.Value;
            }
            // Lowering Max below the current value pulls the value down to it, unless an explicit
            // value is given. For example, with a value of 80 and a new Max of 50, the value
            // becomes 50.
            if (max.HasValue)
            {
                int newValue = max.Value;
                control.Max = newValue;
                if (!value.HasValue && newValue < control._value)
                {
                    value = newValue;
                }
            }
            // Raising Min above the current value pushes the value up to it in the same way.
            // Because Min is applied after Max, Min wins if the two cross.
            if (min.HasValue)
            {
                int newValue = min.Value;
                control.Min = newValue;
                if (!value.HasValue && newValue > control._value)
                {
                    value = newValue;
                }
            }
            if (multiSelect.HasValue)
            {
                control.MultiSelect = multiSelect.Value;
            }

            // Sets linked cell, and we need reset the formula
            bool isSetFormula = false;
            // On undo the control state is restored first, then the backed-up cell contents, then
            // the old link. Restoring the link earlier would let the control write over the cell
            // just restored.
            if (isUndo)
            {
                // Undo setting the control first, and then undo the linked cell.
                SetChecked(control, checkState, linkedCell);
                if (value.HasValue)
                {
                    // Writing the field directly avoids the setter, so the linked cell is not
                    // overwritten before its backup is put back.
                    control._value = value.Value;
                }
                var controlBakData = shapeState._control;
                // The cell is restored at the control's current linked reference, which is the one
                // the backup was taken from.
                if (controlBakData._backupValue != null)
                {
                    WorksheetReference linkRef = control._linkedValueRef;
                    CellEditCommand.UndoBackupValue(linkRef.WorksheetInternal ?? control.WorksheetDrawing.Worksheet,
                        linkRef.Row, linkRef.Column, 
                        controlBakData._backupValue, controlBakData._isBackupFormula);
                }
                
                if (linkedCell != null)
                {
                    control.SetFormula(linkedCell);
                    isSetFormula = true;
                }
            }
            else
            {
                //Sets linked cell on redo, we must set the value to linked cell first, and then set the control value.
                if (value.HasValue)
                {
                    // The second argument writes the value to the cell only when the link is
                    // unchanged; otherwise the link is set below and then filled.
                    control.SetValue(value.Value, linkedCell == null, false, false);
                }
                if (linkedCell != null)
                {
                    // All option buttons in a group share the first button's link, so the formula
                    // is set there and then filled with the selected button's number, or 0 when
                    // none is selected.
                    if (control is FormControls.OptionButton option)
                    {
                        option.GetFirstOptionButton().SetFormula(linkedCell);
                        
                        if (option.Checked)
                        {
                            option.GetFirstOptionButton().SetValueToCellInternal(option.GetOptionButtonValue(), true);
                        }
                        else
                        {
                            var selectedOption = option.SelectedOptionButton;
                            option.GetFirstOptionButton().SetValueToCellInternal(selectedOption != null ? selectedOption.GetOptionButtonValue() : 0, true);
                        }
                        isSetFormula = true;
                    }
                    else if (control.LinkedCell != linkedCell)
                    {
                        control.SetLinkCell(linkedCell);
                        isSetFormula = true;
                    }
                }
                // On redo the check state is set after the link, so that a change writes to the
                // new cell.
                SetChecked(control, checkState, linkedCell);
            }
            if (isSetFormula)
            {
                // Any change of link formula asks the UI to refresh the formula bar.
                commandResult.ActionCategory |= UI.ActionCategory.FormulaBar;
            }
            FormControls.IFormControl ifc = control;
            if (printObject.HasValue)
            {
                ifc.PrintObject = printObject.Value;
            }
            if (display3DShading.HasValue)
            {
                ifc.Display3DShading = display3DShading.Value;
            }
        }

        /// <summary>
        /// Applies a check state. For option buttons it keeps at most one button in the group
        /// checked and, when a link is given and the state changed, writes the selected index to
        /// the link.
        /// </summary>
        private void SetChecked(FormControls.Control control, FormControls.CheckState? checkState, string linkedCell)
        {
            if (checkState.HasValue)
            {
                if (control is FormControls.ICheckBox cb)
                {
                    cb.CheckState = checkState.Value;
                }
                else if (control is FormControls.OptionButton option)
                {
                    bool isChanged = false;
                    if (checkState.Value == FormControls.CheckState.Checked)
                    {
                        if (!option.Checked)
                        {
                            // The previously selected button is cleared before this one is
                            // checked.
                            FormControls.OptionButton selectedRadio = option.SelectedOptionButton;
                            // Reset the other OptionButton to be unchecked if they're checked
                            if (selectedRadio != null)
                            {
                                selectedRadio.Checked = false;
                            }
                            option.Checked = true;
                            isChanged = true;
                        }
                    }
                    else
                    {
                        if (option.Checked)
                        {
                            option.Checked = false;
                            isChanged = true;
                        }
                    }
                    if (isChanged && linkedCell != null)
                    {
                        FormControls.OptionButton selectedRadio = option.SelectedOptionButton;
                        option.GetFirstOptionButton()
                            .SetValueToCellInternal(selectedRadio != null ? selectedRadio.GetOptionButtonValue() : 0, false);
                    }
                }
            }
        }
        #endregion
    }
}
