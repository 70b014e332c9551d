/*
 * Date-time editor hosted inside a spreadsheet cell: it accepts only a RalraNo as parent, chooses
 * the caret or highlight on focus from FocusPosition, and decides in IsInputKey which keys it
 * keeps so the rest reach the grid. Tab-style exits and the shortcut actions move to the next or
 * previous cell through EditingControlHelper. Clipboard keys are dropped when AllowClipboard is
 * off. Invalid input, drop-down opening and closing, and the first focus are passed on through
 * UserError, SubEditorOpening, SubEditorClosed and AfterFocus to whoever subscribed.
 */
using System;

using static FarPoint.Win.SuperEdit;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;

using System.Security.Permissions;
using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
using GrapeCity.Win.Views;
namespace GrapeCity.Win.Spread.InputMan.CellType
{
    using ITouchEditor = FarPoint.Win.ITouchEditor;
    using DateMonthField = GrapeCity.Win.Spread.InputMan.CellType.Fields.DateMonthField;
    using DateEraField = GrapeCity.Win.Spread.InputMan.CellType.Fields.DateEraField;
  /// <summary>
  /// Editing control for date-time cells. It only accepts a spreadsheet (RalraNo) as its parent,
  /// and it hands cell-to-cell focus moves and error reporting to the grid.
  /// </summary>
  [ToolboxItem(false)]
  public class GcDateTimeEditingControl : GcDateTime, IShortcutControl, IEditorSupport, ITouchEditor,IInputScopeSupport,IEditorModifiedStatusSupport2
  {
    /// <summary>
    /// Reports the base control's modified flag to the grid; SetModified below writes the same
    /// flag.
    /// </summary>
    bool IEditorModifiedStatusSupport.Modified
    {
      get
      {
        return base.Modified;
      }
    }

    void IEditorModifiedStatusSupport2.SetModified(bool value)
    {
      this.Modified = value;
    } 

    void IInputScopeSupport.InputScope(InputScopeNameValue inputScopeNameValue)
    {
      // Reading Handle creates the window handle if it does not exist yet, so the input scope can
      // be set before the control is shown.
      FarPoint.Win.NativeMethods.SetInputScope(base.Handle, inputScopeNameValue);
    }
   

    #region Fields
    /// <summary>
    /// Read by SelectWhenFocus on every GotFocus and Enter; the default selects the whole text.
    /// </summary>
    private FieldsEditorFocusCursorPosition _focusPos = FieldsEditorFocusCursorPosition.SelectAll;
    private GcShortcut _gcShortcut = new GcShortcut();

    private bool _allowClipboard = true;


    /// <summary>
    /// Read by IsInputKey to decide which arrow keys the control keeps; the default is Spin.
    /// </summary>
    private AcceptsArrowKeys _macceptsArrowKeys = AcceptsArrowKeys.Spin; 

    #endregion
    public GcDateTimeEditingControl()
      : base()
    {

      // With TabAction.Field, IsInputKey treats Tab and Shift+Tab as input keys, so they step
      // between fields inside the control instead of leaving the cell.
      this.TabAction = TabAction.Field;

      // The grid moves focus between cells itself, so the control is kept out of the tab order.
      this.TabStop = false;
      
      this.BorderStyle = System.Windows.Forms.BorderStyle.None;
    }

    internal GcShortcut Shortcut
    {
      get
      {
        return this._gcShortcut;
      }
    }


    #region interna method
    internal FieldsEditorFocusCursorPosition FocusPosition
    {
      get
      {
        return _focusPos;
      }
      set
      {
        _focusPos = value;
      }
    }
    /// <summary>
    /// Applies FocusPosition when the control gains focus. With a DefaultActiveField only
    /// HighlightText is set (All, Field or None); otherwise the selection is set directly through
    /// Select.
    /// </summary>
    internal void SelectWhenFocus()
    {
      GcDateTimeEditingControl dt = this;
      if (dt != null)
      {
        // Cleared first so that any FocusPosition not matched below leaves nothing highlighted.
        dt.HighlightText = HighlightText.None;
        if (dt.DefaultActiveField != null)//date sub editor
        {
          if (FocusPosition == FieldsEditorFocusCursorPosition.SelectAll)
          {
            dt.HighlightText = HighlightText.All;
          }
          else if (FocusPosition == FieldsEditorFocusCursorPosition.SelectFieldOfMouseLocation)
          {
            dt.HighlightText = HighlightText.Field;
          }
        }
        else//sub editor
        {
          switch (FocusPosition)
          {
            case FieldsEditorFocusCursorPosition.None:
              break;

            case FieldsEditorFocusCursorPosition.MouseLocation:
            case FieldsEditorFocusCursorPosition.SelectFieldOfMouseLocation:
              {
                Point mousePoint = Control.MousePosition;
                int selectionLength = 0;
                int selectionStart = 0;
                int position = 0;
                // PointToCharPosition works in client coordinates, so the screen position is
                // converted first.
                mousePoint = this.PointToClient(mousePoint);
                var charPos = (this.TextEditor as GrapeCity.Win.Views.FieldsEditor).PointToCharPosition(mousePoint);
                // When the mouse is not over a segment, position, start and length all stay 0, so
                // the caret goes to the start of the text.
                if (charPos.SegmentIndex >= 0 && charPos.Offset >= 0)
                {
                  // Adds the text lengths of the fields before the hit segment to turn a
                  // segment-relative offset into a text offset. Example: field lengths 4, 1, 2 and
                  // a hit in segment 2 at offset 1 give selectionStart 5, length 2 and caret
                  // position 6.
                  for (int i = 0; i < Fields.Count; i++)
                  {
                    if (i == charPos.SegmentIndex)
                    {
                      selectionStart = position;
                      position += charPos.Offset;
                      selectionLength = Fields[i].Text.Length;
                      break;
                    }
                    else
                    {
                      position += Fields[i].Text.Length;
                    }
                  }
                }
                if (FocusPosition == FieldsEditorFocusCursorPosition.MouseLocation)
                {
                  this.Select(position, 0);
                }
                else
                {
                  this.Select(selectionStart, selectionLength);
                }
                break;
              }
            case FieldsEditorFocusCursorPosition.FirstInputPosition:
              this.Select(0, 0);
              break;
            case FieldsEditorFocusCursorPosition.End:
              this.Select(dt.Text.Length, 0);
              break;
            case FieldsEditorFocusCursorPosition.SelectAll:
              {
                this.SelectAll();
              }
              break;
          }
        }//end else
      }
    }
    #endregion
    /// <summary>
    /// Gets or sets how the control handles arrow keys.
    /// </summary>
    /// <value>
    /// A value indicating how the control handles arrow keys
    /// </value>

    internal AcceptsArrowKeys AcceptsArrowKeys
    {
      get
      {
        return _macceptsArrowKeys;
      }
      set
      {
        _macceptsArrowKeys = value;
      }
    }

    #region windows message handle method overide
    /// <summary>
    /// Only tab-like and character-input exits leave the cell, through the grid helper; other exit
    /// keys do nothing here and the base handler is not called.
    /// </summary>
    protected override void MoveFocusByKeyExit(KeyExitEventArgs e)
    {
      switch (e.Key)
      {
        case ExitKeys.Tab:
        case ExitKeys.NextControl:
        case ExitKeys.CharInput:
          EditingControlHelper.MoveNext(this);
          break;
        case ExitKeys.ShiftTab:
        case ExitKeys.PreviousControl:
          EditingControlHelper.MovePrevous(this);
          break;
      }
    }
    /// <summary>
    /// Returns true for keys the control handles itself; false lets the key go to the spreadsheet
    /// for navigation.
    /// </summary>
    protected override bool IsInputKey(Keys keyData)
    {
      // While the drop-down is open, every key but Tab and Shift+Tab stays with the control.
      if (DroppedDown && keyData != Keys.Tab && keyData != (Keys.Shift | Keys.Tab))
      {
        return true;
      }
      // Paging, Enter, Escape and plain Up or Down belong to an open month or era field drop-down;
      // when none is open they fall through to the checks below.
      if ((keyData == Keys.PageDown || keyData == Keys.PageUp || keyData == Keys.Enter || keyData == Keys.Escape || keyData == Keys.Up || keyData == Keys.Down))
      {
        if (IsFieldDropedDown())
        {
          return true;
        }
      }
      else if (keyData == (Keys.Control | Keys.Up) || keyData == (Keys.Control | Keys.Down))
      {
        // Ctrl+Up or Ctrl+Down are kept only when the active field is a month or era field whose
        // drop-down is enabled.
        var activeMonthField = this.ActiveField as DateMonthField;
        if (activeMonthField != null && activeMonthField.DropDownEnabled)
        {
          return true;
        }
        var activeEraField = this.ActiveField as DateEraField;
        if (activeEraField != null && activeEraField.DropDownEnabled)
        {
          return true;
        }
      }
      // This test compares the key code, without modifiers, with the arrow keys. Once inside,
      // every path returns, so the clipboard and navigation lists below are never checked for
      // arrow keys.
      if (((keyData & Keys.KeyCode) == Keys.Up)
          || ((keyData & Keys.KeyCode) == Keys.Down)
          || ((keyData & Keys.KeyCode) == Keys.Left)
          || ((keyData & Keys.KeyCode) == Keys.Right))
      {
        // allowAlt is true when the Control modifier is held, and allowArrowAndSpinnable is true
        // for Left and Right.
        bool allowSpin = Spin.SpinOnKeys && Spin.AllowSpin;
        bool allowAlt = (((int)keyData & (int)Keys.Control) == (int)Keys.Control);
        bool allowArrowAndSpinnable = (((int)keyData & (int)Keys.Right) == (int)Keys.Right) || (((int)keyData & (int)Keys.Left) == (int)Keys.Left);

        switch (_macceptsArrowKeys)
        {
          case AcceptsArrowKeys.None:
            return false;
          case AcceptsArrowKeys.SpinnerArrows:
            {
              // Kept when Control is not held and either spinning on keys is allowed or the key is
              // Left or Right.
              return !allowAlt && (allowSpin || allowArrowAndSpinnable);
            }
          case AcceptsArrowKeys.Caret:
            {
              // Only Ctrl+Left and Ctrl+Right are kept.
              return allowAlt && (allowArrowAndSpinnable);
            }
          case AcceptsArrowKeys.Spin:
            {
              // Parsed as (!allowAlt && allowSpin) || allowArrowAndSpinnable: Left and Right are
              // kept with or without Control, Up and Down only without Control and only when
              // spinning on keys is on.
              return (allowAlt == false) && allowSpin || allowArrowAndSpinnable;
            }
          case AcceptsArrowKeys.All:
            {
              return true;
            }
        }
      }

      // Editing and clipboard keys are always kept by the control, even when AllowClipboard is
      // false; OnKeyDown and OnKeyPress filter those cases.
      if (
        keyData == Keys.Insert
        || keyData == Keys.Delete
          || keyData == (Keys.Control | Keys.A)
          || keyData == (Keys.Control | Keys.V)
          || keyData == (Keys.Shift | Keys.Insert)
          || keyData == (Keys.Control | Keys.Shift | Keys.V)
          || keyData == (Keys.Control | Keys.X)
          || keyData == (Keys.Shift | Keys.Delete)
          || keyData == (Keys.Control | Keys.Shift | Keys.X)
          || keyData == (Keys.Control | Keys.Z)
          || keyData == (Keys.Alt | Keys.Back)
          || keyData == Keys.Back
          || keyData == (Keys.Control | Keys.H)
          || keyData == (Keys.Control | Keys.Back)
          || keyData == (Keys.Control | Keys.Delete)
          )
      {
        return true;
      }
     else if(
       keyData != Keys.Home
       && keyData != Keys.End
          && keyData != (Keys.Control | Keys.Home)
          && keyData != (Keys.Control | Keys.End)
          && keyData != (Keys.Control | Keys.Left)
          && keyData != (Keys.Control | Keys.Right)
          && keyData != (Keys.Shift | Keys.Home)
          && keyData != (Keys.Shift | Keys.End)
          && keyData != (Keys.Shift | Keys.Up)
          && keyData != (Keys.Shift | Keys.Down)
          && keyData != (Keys.Shift | Keys.Left)
          && keyData != (Keys.Shift | Keys.Right)
          && keyData != (Keys.Alt | Keys.Up)
          && keyData != (Keys.Alt | Keys.Down)
          && keyData != (Keys.Control | Keys.Shift | Keys.Home)
          && keyData != (Keys.Control | Keys.Shift | Keys.End)
          && keyData != (Keys.Control | Keys.Shift | Keys.Up)
          && keyData != (Keys.Control | Keys.Shift | Keys.Down)
          && keyData != (Keys.Control | Keys.Shift | Keys.Left)
          && keyData != (Keys.Control | Keys.Shift | Keys.Right)
          && keyData != Keys.F4
          && keyData != (Keys.Shift | Keys.F10)
      
          && keyData != (Keys.Left)
          && keyData != (Keys.Right)
          && keyData != (Keys.Up)
          && keyData != (Keys.Down)
          
          )
      {
            // Reached for keys in neither list: returns true only for Tab or Shift+Tab while
            // TabAction is Field, and false for everything else.
            if (keyData != Keys.Tab || TabAction != TabAction.Field)
            {
                return (keyData == (Keys.Shift | Keys.Tab)) && (TabAction == TabAction.Field);
            }
        return true;

      }
      else
      {
          // Keys in the navigation list (Home, End and their Shift or Control forms, F4,
          // Shift+F10) are kept by the control.
          return true;
      }
    }

    /// <summary>
    /// True if any month or era field currently has its drop-down open; checks every field, not
    /// only the active one.
    /// </summary>
    private bool IsFieldDropedDown()
    {
      for (int i = 0; i < this.Fields.Count; i++)
      {
        var monthField = Fields[i] as DateMonthField;
        if (monthField != null && monthField.DroppedDown)
        {
          return true;
        }
        var eraField = Fields[i] as DateEraField;
        if (eraField != null && eraField.DroppedDown)
        {
          return true;
        }
      }
      return false;
    }
    #endregion
    /// <summary>
    /// Gets or sets a value indicating whether the control allows clipboard operations.
    /// </summary>
    /// <value>
    ///   <c>true</c> if the control allows clipboard; otherwise, <c>false</c>.
    /// </value>
    internal bool AllowClipboard
    {
      get { return _allowClipboard; }
      set
      {
        _allowClipboard = value;
        // The context menu follows the flag, so turning off clipboard use also removes the menu's
        // way to copy or paste.
        if (value)
        {
          ShowContextMenu = true;
        }
        else
        {
          ShowContextMenu = false;
        }
      }
    }

    #region OverrideKeyAndMouseMethod
    protected override void OnKeyDown(KeyEventArgs e)
    {
      if (!AllowClipboard)
      {
        // With clipboard use off, these three key combinations skip the base handler.
        if(e.KeyData ==  (Keys.Control| Keys.Insert) || e.KeyData == (Keys.Shift | Keys.Insert) || e.KeyData == (Keys.Shift | Keys.Delete))
        {
          // handled by spread, dont process
          return;
        }
      }
      base.OnKeyDown(e);
    }
    protected override void OnKeyPress(KeyPressEventArgs e)
    {
      if (!AllowClipboard)
      {
        // The same rule for the three character codes that arrive through KeyPress.
        if (e.KeyChar == 3 || e.KeyChar == 22 || e.KeyChar == 24)
        {
          // handled by spread, dont process
          return;
        }
      }
      base.OnKeyPress(e);
    }
    #endregion 

    #region implement
    protected override void OnGotFocus(EventArgs e)
    {


      // Runs before the base handler so the selection is already in place when focus handlers run.
      this.SelectWhenFocus();

      base.OnGotFocus(e);
      // AfterFocus is raised only on the first GotFocus of this instance; the flag is not reset
      // anywhere in this class.
      if (!firedGotFocus)
      {
        OnAfterFocus(EventArgs.Empty);
        firedGotFocus = true;
      }
    }
    protected override void OnEnter(EventArgs e)
    {
      this.SelectWhenFocus();
      base.OnEnter(e);
    }
    #endregion


    #region IEditor

    #region IShortcutControl
    GcShortcut IShortcutControl.Shortcut
    {
      get { return this.Shortcut; }
    }
    #endregion

    #region interna method
    private bool firedGotFocus;
    /// <summary>
    /// Sealed so subclasses cannot bypass the parent check. Removing the control (null parent) is
    /// always allowed; any other parent than a RalraNo throws before the base handler runs.
    /// </summary>
    protected sealed override void OnParentChanged(EventArgs e)
    {
      if (this.Parent == null)
      {
        base.OnParentChanged(e);
        return;
      }
      RalraNo spread = this.Parent as RalraNo;
      if (spread == null)
      {
        throw new InvalidOperationException("InputManControl only use by spread as editing control.");
      }
      base.OnParentChanged(e);
    }
    #endregion



    #region sep member for shortcut keys
    [ShortcutAction]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void NextFieldThenCell()
    {
      this.NextFieldThenControl();
    }

    [ShortcutAction]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void NextCell()
    {
      EditingControlHelper.MoveNext(this);
    }

    [ShortcutAction]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void PreviousCell()
    {
      EditingControlHelper.MovePrevous(this);
    }

    [ShortcutAction]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void PreviousFieldThenCell()
    {
      this.PreviousFieldThenControl();
    }
    #endregion


    /// <summary>
    /// Assigning a font that equals the current one but is another instance first sets a font one
    /// point larger, so the final assignment differs from the current font instead of matching it.
    /// </summary>
    public override Font Font
    {
      get
      {
        return base.Font;
      }
      set
      {
        if (object.Equals(this.Font, value) && !object.ReferenceEquals(this.Font, value))
        {
          using (var f = new Font(value.FontFamily,value.Size+1 ))
          {
            base.Font = f;
          }
        }
        
        base.Font = value;
      }
    }
    #endregion






    #region IEditorSupport Members

    bool IEditorSupport.ShouldResentMouseEvent(Point location)
    {
      // Mouse events are re-sent only when the point hits a side button; any other element returns
      // false.
      var el = GrapeCity.Framework.Spread.InputMan.CellType.Views.Visual.HitTest(this, location);
      if (el is ISideButton)
      {
        return true;
      }
      return false;
    }

    event UserErrorEventHandler _userError;
    protected override void OnInvalidInput(EventArgs e)
    {
      base.OnInvalidInput(e);

      // Raised only for InvalidInputEventArgs and only when someone subscribed; the error code
      // comes from the event arguments and the message is always the localized invalid-cell-data
      // text.
      if (_userError != null && e is InvalidInputEventArgs)
      {
        var code = InputManCellTypeBase.GetErrorCode(e);
        _userError(this, new UserErrorEventArgs(code, CellTypeSR.GetString("UserError.InvalidCellData")));
      }

    }
    event UserErrorEventHandler IEditorSupport.UserError
    {
      add
      {
        this._userError += value;
      }
      remove
      {
        this._userError -= value;
      }
    }

    public virtual ISubEditor SubEditor
    {
      // Always null here; subclasses may override it.
      get { return null; }
    }




    EventHandler _subEditorClosed;
    event EventHandler IEditorSupport.SubEditorClosed
    {
      add
      {
        this._subEditorClosed += value;
      }
      remove
      {
        this._subEditorClosed -= value;
      }
    }

    GeneralEditor.SubEditorCancelEventHandler _subEditorOpening;
    event GeneralEditor.SubEditorCancelEventHandler IEditorSupport.SubEditorOpening
    {
      add
      {
        this._subEditorOpening += value;
      }
      remove
      {
        this._subEditorOpening -= value;
      }
    }

    protected override void OnDropDownClosed(EventArgs e)
    {

      // The base handler runs first, then SubEditorClosed is raised with the same arguments.
      base.OnDropDownClosed(e);
      if (this._subEditorClosed != null)
      {
        _subEditorClosed(this, e);
      }
    }

    protected override void OnDropDownOpening(DropDownOpeningEventArgs e)
    {

      base.OnDropDownOpening(e);
      if (_subEditorOpening != null)
      {
        // The subscriber's return value replaces any Cancel set during the base handler, so the
        // grid has the last word on opening.
        e.Cancel = _subEditorOpening(this, new GeneralEditor.SubEditorCancelEventArgs());
      }
    }

    public event EventHandler AfterFocus;
    protected virtual void OnAfterFocus(EventArgs e)
    {
      if (AfterFocus != null)
      {
        this.AfterFocus(this, e);
      }
    }

    #endregion

  }
}
