/*
 * Supplies a time-span editor for spreadsheet cells, plus a cache of the same control used only
 * for painting. GcTimeSpanEditingControl decides which keys it handles itself and which it gives
 * to the grid, and it hands focus to the next or previous cell through EditingControlHelper when a
 * key leaves the control. Each time it gains focus it sets the caret or selection from
 * FocusPosition and the mouse position, and it reports invalid input to the grid as UserError.
 * GcTimeSpanPaintHelperPool keeps one editing control for each distinct sequence of field types
 * and returns it for any cell type whose fields match that sequence.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType
{
	using System;
	using System.ComponentModel;
	using System.Collections;
	using System.Text;
	using System.Collections.Generic;
	using System.Reflection;
	using GrapeCity.Framework.Spread.InputMan.CellType.Views;
	using GrapeCity.Win.Spread.InputMan.CellType.Fields;
	using System.Drawing.Design;
	using System.Drawing;	
	using FarPoint.Win;
	using FarPoint;
	using FarPoint.Win.Spread;
	using FarPoint.Win.Spread.CellType;
	using GrapeCity.Framework.Spread.InputMan;
	using System.Windows.Forms;





	using ITouchEditor = FarPoint.Win.ITouchEditor;
	#region GcTimeSpanEditingControl
	/// <summary>
	/// Hidden from the toolbox. Its parent must be an RalraNo, so the control works only as a cell
	/// editor.
	/// </summary>
	[ToolboxItem(false)]
	public class GcTimeSpanEditingControl : GcTimeSpan, IShortcutControl, IEditorSupport, ITouchEditor, IInputScopeSupport, IEditorModifiedStatusSupport2, IEditorModifiedStatusSupport
	{
		/// <summary>
		/// Modified status is read and written straight through to the base control's Modified
		/// property.
		/// </summary>
		bool IEditorModifiedStatusSupport.Modified { get { return base.Modified; } }
		void IEditorModifiedStatusSupport2.SetModified(bool value) { base.Modified = value; }

        /// <summary>
        /// Base.Handle creates the window handle if it does not exist yet, so this call can force
        /// handle creation.
        /// </summary>
        void IInputScopeSupport.InputScope(InputScopeNameValue inputScopeNameValue)
        {
            FarPoint.Win.NativeMethods.SetInputScope(base.Handle, inputScopeNameValue);
        }


		#region 成员变量
		/// <summary>
		/// SelectWhenFocus reads this on every GotFocus and Enter to choose the selection.
		/// </summary>
		private FieldsEditorFocusCursorPosition _focusPos = FieldsEditorFocusCursorPosition.SelectAll;
		private GcShortcut _gcShortcut = new GcShortcut();
		private bool _allowClipboard = true;
		#endregion 成员变量
		#region 构造函数
		/// <summary>
		/// Tab moves between fields, the control is not a tab stop of its own, and it has no border
		/// so it sits flush inside the cell.
		/// </summary>
		public GcTimeSpanEditingControl()
			: base()
		{
			this.TabAction = TabAction.Field;
			this.TabStop = false;
			this.BorderStyle = BorderStyle.None;
		}
		#endregion 构造函数
		#region properties
		internal GcShortcut Shortcut { get { return _gcShortcut; } }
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
		/// Resets HighlightText to None first, so a setting from the last focus never carries over.
		/// </summary>
		internal void SelectWhenFocus()
		{
            GcTimeSpanEditingControl editor = this;
			if (editor != null)
			{
				editor.HighlightText = HighlightText.None;
				// With a default active field, only HighlightText is set and the method returns
				// before any Select call, so the switch below is never reached.
				if (editor.DefaultActiveField != null)
				{
					if (this.FocusPosition == FieldsEditorFocusCursorPosition.SelectAll)
					{
						editor.HighlightText = HighlightText.All;
					}
					else if (this.FocusPosition == FieldsEditorFocusCursorPosition.SelectFieldOfMouseLocation)
					{
						editor.HighlightText = HighlightText.Field;
					}
					return;
				}

				switch (this.FocusPosition)
				{
					case FieldsEditorFocusCursorPosition.MouseLocation:
					case FieldsEditorFocusCursorPosition.SelectFieldOfMouseLocation:
						{
							// The screen position of the mouse is turned into client coordinates,
							// then into a field index and a character offset within that field.
							Point p = MousePosition;//滑鼠絕對座標
							int segmentlength = 0, startSegmentIndex = 0, start = 0;
							p = this.PointToClient(p);

							GrapeCity.Win.Text.CharPosition charPosition =
								(this.TextEditor as GrapeCity.Win.Views.FieldsEditor).PointToCharPosition(p);
							// Adds up field text lengths up to the hit field. For fields "12",
							// "34", "56" and a hit at field 1, offset 1: startSegmentIndex is 2,
							// start is 3 and segmentlength is 2. A miss leaves all three at 0.
							if (charPosition.SegmentIndex >= 0 && charPosition.Offset >= 0)
							{
								for (int i = 0; i < this.Fields.Count; i++)
								{
									if (i == charPosition.SegmentIndex)
									{
										startSegmentIndex = start;
										start += charPosition.Offset;
										segmentlength = this.Fields[i].Text.Length;
										break;
									}
									else
										start += this.Fields[i].Text.Length;
								}
							}

							// MouseLocation puts the caret at start (3 in the example).
							// SelectFieldOfMouseLocation selects the whole hit field (2, 2).
							if (this.FocusPosition == FieldsEditorFocusCursorPosition.MouseLocation)
								this.Select(start, 0);
							else
								this.Select(startSegmentIndex, segmentlength);
						}
						break;
					case FieldsEditorFocusCursorPosition.FirstInputPosition:
						this.Select(0, 0);
						break;
					case FieldsEditorFocusCursorPosition.End:
						this.Select(editor.Text.Length, 0);
						break;
					case FieldsEditorFocusCursorPosition.SelectAll:
						this.SelectAll();
						break;
				}
			}

		}

		#region 确定哪些按键作用于编辑框内
		/// <summary>
		/// Both flags are set by default, which takes the combined case in IsInputKey.
		/// </summary>
		FarPoint.Win.SuperEdit.AcceptsArrowKeys _macceptsArrowKeys = FarPoint.Win.SuperEdit.AcceptsArrowKeys.LeftRight | FarPoint.Win.SuperEdit.AcceptsArrowKeys.UpDown;
		internal FarPoint.Win.SuperEdit.AcceptsArrowKeys AcceptsArrowKeys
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



		#endregion



		#region 退出当前字段

		/// <summary>
		/// Tab, NextControl and CharInput go to the next cell. ShiftTab and PreviousControl go to
		/// the previous cell. Any other exit key does nothing here.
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
				default:
					break;
			}

		}


		#endregion
		#endregion properties

		#region
		protected override bool IsInputKey(Keys keyData)
		{
			// Arrow keys are tested on the key code with modifiers masked off, so only the four
			// arrows take this branch. A case missing from the switch below falls through to
			// the lists after it.
			if ((keyData & Keys.KeyCode) == Keys.Up || (keyData & Keys.KeyCode) == Keys.Down || (keyData & Keys.KeyCode) == Keys.Left || (keyData & Keys.KeyCode) == Keys.Right)
			{
				// Arrows can spin only when spinning on keys is enabled and spinning is allowed at
				// all.
				bool spinCanSpin = this.Spin.SpinOnKeys && this.Spin.AllowSpin;
				// 0x20000 is the Keys.Control modifier bit.
				bool controlKeyHolding = (((int)keyData & 0x20000) == 0x20000);
				// Tests the low bits of the key code. Left (37) & 37 gives 37 and Right (39) & 37
				// gives 37, so both pass. Up (38) gives 36 and Down (40) gives 32, so neither
				// passes.
				bool horizontalKey = ((int)keyData & 39) == 39 || ((int)keyData & 37) == 37;


				// A value that matches no case falls through to the key lists below.
				switch (_macceptsArrowKeys)
				{
					case FarPoint.Win.SuperEdit.AcceptsArrowKeys.None:
						return false;

					case FarPoint.Win.SuperEdit.AcceptsArrowKeys.UpDown:
						return (!controlKeyHolding && (spinCanSpin || horizontalKey));

					case FarPoint.Win.SuperEdit.AcceptsArrowKeys.LeftRight:
						return (controlKeyHolding && horizontalKey);

					case FarPoint.Win.SuperEdit.AcceptsArrowKeys.LeftRight | FarPoint.Win.SuperEdit.AcceptsArrowKeys.UpDown:
						// Parsed as (!controlKeyHolding && spinCanSpin) || horizontalKey. Left and
						// Right are always kept, and Up and Down are kept only without Ctrl and
						// only when spinning is possible.
						return (!controlKeyHolding && spinCanSpin || horizontalKey);

					case FarPoint.Win.SuperEdit.AcceptsArrowKeys.CtrlArrows:
						return true;

				}
			}

			// Cut Copy Paste
			if (keyData == Keys.Insert || keyData == Keys.Delete ||
				keyData == (Keys.Control | Keys.A) || keyData == (Keys.Control | Keys.V) || keyData == (Keys.Shift | Keys.Insert)
				|| keyData == (Keys.Control | Keys.Shift | Keys.V) || keyData == (Keys.Control | Keys.X) || keyData == (Keys.Shift | Keys.Delete)
				|| keyData == (Keys.Control | Keys.Shift | Keys.X) || keyData == (Keys.Control | Keys.Z) || keyData == (Keys.Alt | Keys.Back)
				|| keyData == (Keys.Back) || keyData == (Keys.Control | Keys.H) || keyData == (Keys.Control | Keys.Back) || keyData == (Keys.Control | Keys.Delete)
				)
			{
				return true;
			}


			if (keyData == Keys.Home || keyData == Keys.End ||
				keyData == (Keys.Control | Keys.Home) || keyData == (Keys.Control | Keys.End) || keyData == (Keys.Control | Keys.Left) || keyData == (Keys.Control | Keys.Right) ||
				keyData == (Keys.Shift | Keys.Home) || keyData == (Keys.Shift | Keys.End) ||
				keyData == (Keys.Shift | Keys.Up) || keyData == (Keys.Shift | Keys.Down) || keyData == (Keys.Shift | Keys.Left) || keyData == (Keys.Shift | Keys.Right)
				|| keyData == (Keys.Alt | Keys.Up) || keyData == (Keys.Alt | Keys.Down)
				|| keyData == (Keys.Control | Keys.Shift | Keys.Home) || keyData == (Keys.Control | Keys.Shift | Keys.End)
				|| keyData == (Keys.Control | Keys.Shift | Keys.Up) || keyData == (Keys.Control | Keys.Shift | Keys.Down) || keyData == (Keys.Control | Keys.Shift | Keys.Left) || keyData == (Keys.Control | Keys.Shift | Keys.Right)
				|| keyData == Keys.F4 || keyData == (Keys.Shift | Keys.F10)
				|| keyData == Keys.Left || keyData == Keys.Right || keyData == Keys.Up || keyData == Keys.Down)
			{
				return true;
			}



			// Tab and Shift+Tab are kept by the control only when TabAction is Field. Otherwise it
			// returns false and the grid handles them.
			if ((keyData != Keys.Tab) || (this.TabAction != TabAction.Field))
			{
				return ((keyData == (Keys.Shift | Keys.Tab)) && (this.TabAction == TabAction.Field));
			}


			return true;
		}
		#endregion
		#region 右击菜单

		/// <summary>
		/// Turning the clipboard on or off also shows or hides the context menu, and the key
		/// handlers below read it.
		/// </summary>
		internal bool AllowClipboard
		{
			get
			{
				return _allowClipboard;
			}
			set
			{
				_allowClipboard = value;
				if(value)
				{
					this.ShowContextMenu = true;
				}
				else
				{
					this.ShowContextMenu = false;
				}
			}
		}
		#endregion

		#region Override onkeydown/onkeypriess
		protected override void OnKeyDown ( KeyEventArgs e )
		{
			// When the clipboard is off, Ctrl+Insert, Shift+Insert and Shift+Delete are swallowed
			// here, before the base control acts on them.
			if(!this.AllowClipboard)
			{
				if (e.KeyData == (Keys.Control | Keys.Insert) || e.KeyData == (Keys.Shift | Keys.Insert) || e.KeyData == (Keys.Shift | Keys.Delete))
				{
					return;
				}
			}
			base.OnKeyDown ( e );
		}

		protected override void OnKeyPress ( KeyPressEventArgs e )
		{
			// Character codes 3, 22 and 24 (Ctrl+C, Ctrl+V and Ctrl+X in ASCII) are dropped so
			// they never reach the base handler.
			if(!this.AllowClipboard)
			{
			if (e.KeyChar == 3 || e.KeyChar == 22 || e.KeyChar == 24)
			{
				return;
			}
			}
			base.OnKeyPress ( e );
		}
		#endregion

		#region OnEnter/OnGotFocus
		/// <summary>
		/// The selection is set before the base handler runs. AfterFocus is raised only on the
		/// first GotFocus, because firedGotFocus is set to true here and never cleared.
		/// </summary>
		protected override void OnGotFocus ( EventArgs e )
		{
			this.SelectWhenFocus ();
			base.OnGotFocus ( e );
			if (!this.firedGotFocus)
			{
				OnAfterFocus ( EventArgs.Empty );
				this.firedGotFocus = true;
			}
		}

		protected override void OnEnter ( EventArgs e )
		{
			this.SelectWhenFocus ();
			base.OnEnter ( e );
		}
		#endregion

		#region IShortcutControl

		GcShortcut IShortcutControl.Shortcut { get { return this.Shortcut; } }


		#endregion

		#region OnParentChanged
		/// <summary>
		/// The editor may only be hosted by an RalraNo. Detaching (a null Parent) is always
		/// allowed; any other parent throws.
		/// </summary>
		sealed protected override void OnParentChanged(System.EventArgs e)
		{
			if ((this.Parent == null))
			{
				base.OnParentChanged(e);
				return;
			}

			RalraNo spread = this.Parent as FarPoint.Win.Spread.RalraNo;
			if (spread == null)
			{
				throw new System.InvalidOperationException("InputManControl only use by spread as editing control.");

			}
			base.OnParentChanged(e);
		}
		#endregion

		#region ShortcutAction


		[ShortcutAction, EditorBrowsable(EditorBrowsableState.Never)]
		public void NextFieldThenCell()
		{
			this.NextFieldThenControl();
		}




		[ShortcutAction, EditorBrowsable(EditorBrowsableState.Never)]
		public void NextCell()
		{
			EditingControlHelper.MoveNext(this);
		}



		[ShortcutAction, EditorBrowsable(EditorBrowsableState.Never)]
		public void PreviousCell()
		{
			EditingControlHelper.MovePrevous(this);
		}



		[ShortcutAction, EditorBrowsable(EditorBrowsableState.Never)]
		public void PreviousFieldThenCell()
		{
			this.PreviousFieldThenControl();
		}


		#endregion

		#region Font
		public override Font Font
		{
			get
			{
				return base.Font;
			}
			set
			{
				// An equal but distinct Font is preceded by a temporary font one size larger, so
				// base.Font receives a different value before the requested one is assigned.
				if (object.Equals(base.Font, value) && base.Font != value)
				{
					using (Font f = new Font(value.FontFamily, value.Size + 1))
					{
						base.Font = f;
					}
				}
				base.Font = value;
			}
		}
		#endregion

		#region IEditorSupport Members

		/// <summary>
		/// A point that hits a side button tells the caller to send the mouse event again to the
		/// editor.
		/// </summary>
		bool IEditorSupport.ShouldResentMouseEvent(Point location)
		{
			IElement element = Visual.HitTest(this, location);
			if (element is GrapeCity.Win.Views.ISideButton)
				return true;
			return false;
		}


		#region 输入错误时触发事件

		/// <summary>
		/// UserError is raised only when it has subscribers and the arguments are
		/// InvalidInputEventArgs. The error code comes from the cell type base's mapping.
		/// </summary>
		protected override void OnInvalidInput(EventArgs e)
		{
			base.OnInvalidInput(e);
			if (this._userError != null && e is InvalidInputEventArgs)
			{
				FarPoint.Win.SuperEdit.UserErrorCode errorCode = GrapeCity.Win.Spread.InputMan.CellType.InputManCellTypeBase.GetErrorCode(e);

				this._userError(this, new FarPoint.Win.SuperEdit.UserErrorEventArgs(errorCode, CellTypeSR.GetString("UserError.InvalidCellData")));
			}
		}


		/// <summary>
		/// Private backing field for the explicitly implemented IEditorSupport.UserError event,
		/// combined and removed by hand.
		/// </summary>
		private event FarPoint.Win.SuperEdit.UserErrorEventHandler _userError;


		event FarPoint.Win.SuperEdit.UserErrorEventHandler IEditorSupport.UserError
		{
			add
			{
				this._userError = (FarPoint.Win.SuperEdit.UserErrorEventHandler)Delegate.Combine(this._userError, value);
			}
			remove
			{
				this._userError = (FarPoint.Win.SuperEdit.UserErrorEventHandler)Delegate.Remove(this._userError, value);
			}
		}

		
		
		
		#endregion


		#region 子窗口
		/// <summary>
		/// This control has no sub-editor, so it returns null.
		/// </summary>
		public virtual ISubEditor SubEditor
		{
			get { return null; }
		}

		/// <summary>
		/// Backing delegates for the explicitly implemented sub-editor events.
		/// </summary>
		EventHandler _subEditorClosed;
		event EventHandler IEditorSupport.SubEditorClosed
		{
			add
			{
				this._subEditorClosed = (EventHandler)Delegate.Combine(this._subEditorClosed, value);
			}
			remove
			{
				this._subEditorClosed = (EventHandler)Delegate.Remove(this._subEditorClosed, value);
			}
		}

		GeneralEditor.SubEditorCancelEventHandler _subEditorOpening;
		event GeneralEditor.SubEditorCancelEventHandler IEditorSupport.SubEditorOpening
		{
			add
			{
				this._subEditorOpening = (GeneralEditor.SubEditorCancelEventHandler)Delegate.Combine(this._subEditorOpening, value);
			}
			remove
			{
				this._subEditorOpening = (GeneralEditor.SubEditorCancelEventHandler)Delegate.Remove(this._subEditorOpening, value);
			}
		}
		#endregion


		#endregion

		#region AfterFocus 
		public event EventHandler AfterFocus;
		protected virtual void OnAfterFocus(EventArgs e)
		{
			if (this.AfterFocus != null)
				this.AfterFocus(this, e);
		}

		/// <summary>
		/// Only OnGotFocus reads this flag or sets it to true.
		/// </summary>
		bool firedGotFocus = false;
		#endregion
	}
	#endregion


	/// <summary>
	/// The two lists are parallel: _keys[i] holds the field types that _paintHelpers[i] was built
	/// with. Entries are only ever added.
	/// </summary>
	internal class GcTimeSpanPaintHelperPool
	{
		private List<List<Type>> _keys = new List<List<Type>>();
		private List<GcTimeSpan> _paintHelpers = new List<GcTimeSpan>();
		
		private List<List<Type>> Keys
		{
			get
			{
				if (_keys == null)
				{
					_keys = new List<List<Type>>();
				}
				return _keys;
			}
		}
		private List<GcTimeSpan> PaintHelpers
		{
			get
			{
				if (_paintHelpers == null)
				{
					_paintHelpers = new List<GcTimeSpan>();
				}
				return _paintHelpers;
			}
		}
		/// <summary>
		/// Only field types form the key, so two cell types whose fields have the same types in the
		/// same order get the same helper object.
		/// </summary>
		public GcTimeSpan GetPaintHelper(GcTimeSpanCellType gcTimeSpanCellType)
		{
			IList currentFields;
			// Display fields take precedence when any exist. Otherwise the editable fields are
			// matched and copied.
			if (gcTimeSpanCellType.DisplayFields.Count > 0)
			{
				currentFields = gcTimeSpanCellType.DisplayFields;
			}
			else
			{
				currentFields = gcTimeSpanCellType.Fields;
			}

			// Linear search. A key matches only when its length is equal and every type matches
			// position by position.
			for (int i = 0; i < this.Keys.Count; i++)
			{
				if (this.Keys[i].Count == currentFields.Count)
				{
					bool exist = true;
					for (int j = 0; j < this.Keys[i].Count; j++)
					{
						if (!(this.Keys[i][j] == currentFields[j].GetType()))
						{
							exist = false;
							break;
						}
						
					}
					if (exist)
					{
						return this.PaintHelpers[i];
					}

				}

			}
			// On a miss, the current type sequence becomes a new key.
			List<Type> newKey = new List<Type>();
			for (int k = 0; k < currentFields.Count; k++)
			{
				newKey.Add(currentFields[k].GetType());

			}
			// The helper has a transparent text background and no side buttons, and its inner
			// layout is suspended, so it is set up for painting rather than editing.
			GcTimeSpan newPaintHelper = new GcTimeSpanEditingControl();
			newPaintHelper.TextEditor.BackColor = System.Drawing.Color.Transparent;
			newPaintHelper.SideButtons.Clear();
			newPaintHelper.SuspendInnerVisualLayout();

			// Each field info creates its own editing-control field, so the helper gets field
			// objects of its own. Default fields are cleared only in the editable-field branch.
			if (gcTimeSpanCellType.DisplayFields.Count > 0)
			{
				for (int i = 0; i < currentFields.Count; i++)
				{
					newPaintHelper.DisplayFields.Add(
						(currentFields[i] as GrapeCity.Win.Spread.InputMan.CellType.Fields.DisplayFieldInfo).CreateEditingControlObject() as TimeSpanDisplayField
						);
				}
			}
			else
			{
				newPaintHelper.Fields.Clear();
				List<TimeSpanField> fieldList = new List<TimeSpanField>();
				for (int i = 0; i < currentFields.Count; i++)
				{
					fieldList.Add(
						(currentFields[i] as GrapeCity.Win.Spread.InputMan.CellType.Fields.FieldInfo).CreateEditingControlObject() as TimeSpanField
						);
				}
				
				
				if (fieldList.Count != 0)
				{
					newPaintHelper.Fields.AddRange(fieldList.ToArray());
				}
			}

			// Adding the key and the helper together keeps both lists at the same index.
			this._keys.Add(newKey);
			this._paintHelpers.Add(newPaintHelper);
			return newPaintHelper;
		}
	}



}
