/*
 * A Windows Forms extender component that restyles the fields of GcDateTime, GcNumber, GcMask and
 * GcTimeSpan controls in two ways. The Set/Reset input, literal and display methods change field
 * properties at once and keep no record of earlier values. An active style is registered per
 * control instead: registering it subscribes to the control's FieldEnter and FieldLeave events.
 * OnFieldEnter saves the field's current look into _backupFieldStyles and then applies the active
 * style, and OnFieldLeave restores that saved look and drops it. Resetting a control's active
 * style, or disposing the component, restores any saved looks still held and unsubscribes the
 * events.
 */
using GrapeCity.Win.Spread.InputMan.CellType.Fields;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
namespace GrapeCity.Win.Spread.InputMan.CellType
{
	///<summary>
	///GcFieldStyler プラグインで変更した各Fieldオブジェクトのスタイルを設定できます。
	///</summary>
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(GcFieldStyler), "GcFieldStyler.png")]
	[SRDescription("ToolboxItemDescription.GcFieldStyler")]
	[Designer("GrapeCity.Win.Spread.InputMan.CellType.Design.GcFieldStylerDesigner, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457")]
	[ProvideProperty("ActiveFieldStyle", typeof(FieldsEditorControl))]
	internal class GcFieldStyler : Component, IExtenderProvider
	{
		#region フィールド


		///<summary>
		/// キャレットのある FieldsEditorControlの\スタイルを管理する Dictionary
		///</summary>
		private Dictionary<FieldsEditorControl, FieldStyle> _activeFieldStyles = new Dictionary<FieldsEditorControl, FieldStyle>();
		/// <summary>
		/// Holds the look a field had when it was entered, keyed by field. An entry is removed when
		/// the field is left or its control's active style is reset, and all entries are dropped on
		/// dispose.
		/// </summary>
		private Dictionary<Field, FieldStyle> _backupFieldStyles = new Dictionary<Field, FieldStyle>();
		#endregion

		#region コンストラクタ

		///<summary>
		///コンストラクタです。
		///</summary>
		public GcFieldStyler()
		{
		}
		///<summary>
		///コンストラクタです。
		///</summary>
		public GcFieldStyler(IContainer container)
			: this()
		{
			// A null container is accepted, and the component is then simply not added to any
			// container.
			if (container != null)
			{
				container.Add(this);
			}
		}
		#endregion

		#region IDisposable メンバ
		///<summary>
		///変更したフィールドのスタイルを元に戻し、イベントの接続を解除します。
		///</summary>
		protected override void Dispose(bool disposing)
		{
			// Shared state is only touched when disposing from managed code.
			if (disposing)
			{
				// RollBackField is called with false because removing keys while enumerating this
				// dictionary would throw InvalidOperationException; the dictionary is cleared
				// after the loop instead.
				foreach (Field field in _backupFieldStyles.Keys)
				{
					RollBackField(field, false);
				}
				// Unsubscribing stops the controls from calling the handlers of a disposed
				// component.
				foreach (FieldsEditorControl control in _activeFieldStyles.Keys)
				{
					RemoveFieldEvent(control);
				}
				_activeFieldStyles.Clear();
				_backupFieldStyles.Clear();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region GcFieldStyler プロパティ

		///<summary>
		/// 入力コントロールの活性ならスタイル セットの検索を行います。
		///</summary>
		[ExtenderProvidedProperty()]
		[MergableProperty(false)]
		[Browsable(false)]
		public FieldStyle GetActiveFieldStyle(FieldsEditorControl control)
		{
			// A null control is rejected with an exception rather than treated as having no style.
			if (control == null)
			{
				throw new ArgumentNullException("control");
			}
			// A control with no registered style yields null.
			if (_activeFieldStyles.ContainsKey(control))
			{
				return _activeFieldStyles[control];
			}
			return null;
		}

		///<summary>
		/// 入力コントロールの活性に指定したスタイル セットを設定します。
		///</summary>
		public void SetActiveFieldStyle(FieldsEditorControl control, FieldStyle fieldStyle)
		{
			if (control == null)
			{
				throw new ArgumentNullException("control");
			}
			// Passing null does the same as resetting: saved looks are restored and the events are
			// unsubscribed.
			if (fieldStyle == null)
			{
				ResetActiveFieldStyle(control);
				return;
			}
			// A replaced style reuses the existing subscription, so the handlers are not attached
			// twice and run only once per focus change.
			if (_activeFieldStyles.ContainsKey(control))
			{
				_activeFieldStyles[control] = fieldStyle;
			}
			else
			{
				// The events are subscribed only on first registration, keeping the dictionary's
				// keys and the subscribed controls the same set.
				_activeFieldStyles.Add(control, fieldStyle);
				AddFieldEvent(control);
			}
		}

		///<summary>
		/// FieldsEditorControl の活性に対するスタイルのシリアル化
		///</summary>
		protected virtual bool ShouldSerializeActiveFieldStyle(FieldsEditorControl control)
		{
			if (control == null)
			{
				throw new ArgumentNullException("control");
			}
			// Used by designer serialization; an unregistered control has nothing to write.
			if (!_activeFieldStyles.ContainsKey(control))
			{
				return false;
			}
			FieldStyle fieldStyle = _activeFieldStyles[control];
			// A registered style whose values are all defaults is not serialized.
			return !fieldStyle.IsDefault();
		}

		///<summary>
		/// 入力コントロールの活性に対するスタイルを既定値にリセットします。
		///</summary>
		public virtual void ResetActiveFieldStyle(FieldsEditorControl control)
		{
			if (control == null)
			{
				throw new ArgumentNullException("control");
			}
			// Matching fields are collected first and removed after the loop, because removing
			// from _backupFieldStyles while enumerating its keys would throw.
			List<Field> removeFields = new List<Field>();
			foreach (Field backupBackupField in _backupFieldStyles.Keys)
			{
				// Only saved looks whose field belongs to this control are restored.
				if (backupBackupField.FieldImp.Container == control)
				{
					// False is passed so RollBackField does not remove during enumeration; removal
					// follows below.
					RollBackField(backupBackupField, false);
					removeFields.Add(backupBackupField);
				}
			}
			foreach (Field removeField in removeFields)
			{
				_backupFieldStyles.Remove(removeField);
			}
			removeFields.Clear();
			// Removing an unregistered control has no effect on the dictionary.
			_activeFieldStyles.Remove(control);
			RemoveFieldEvent(control);
		}

		///<summary>
		/// 複数の入力コントロールの活性に対して指定したスタイル セットを設定します。
		///</summary>
		public void SetActiveFieldStyle(FieldsEditorControl[] controls, FieldStyle fieldStyle)
		{
			// Only the array itself is checked here; a null element throws from the single-control
			// overload, after earlier elements have already been processed.
			if (controls == null)
			{
				throw new ArgumentNullException("controls");
			}
			// Each element goes through the single-control overload, so a null style resets each
			// control in turn.
			foreach (FieldsEditorControl control in controls)
			{
				SetActiveFieldStyle(control, fieldStyle);
			}
		}

		///<summary>
		/// 複数の入力コントロールの活性に対してスタイルを既定値にリセットします。
		///</summary>
		public void ResetActiveFieldStyle(FieldsEditorControl[] controls)
		{
			if (controls == null)
			{
				throw new ArgumentNullException("controls");
			}
			foreach (FieldsEditorControl control in controls)
			{
				ResetActiveFieldStyle(control);
			}
		}

		///<summary>
		/// 入力コントロールに存在する入力フィールドに対して指定したスタイル セットを設定します。
		///</summary>
		public void SetInputFieldStyle(FieldsEditorControl control, FieldStyle fieldStyle)
		{
			if (control == null)
			{
				throw new ArgumentNullException("control");
			}
			// A null style resets the input fields to defaults instead of applying anything.
			if (fieldStyle == null)
			{
				ResetInputFieldStyle(control);
				return;
			}
			// The control is matched by type; a FieldsEditorControl of any other type is left
			// unchanged without error.
			if (control is GcDateTime)
			{
				foreach (Field field in (control as GcDateTime).Fields)
				{
					// Sign fields count as input fields even when they are not inputable, so they
					// receive this style and not the literal style.
					if (IsInputField(field))
					{
						// SetField copies only the properties the style has set, so unset
						// properties keep the field's current values.
						SetField(fieldStyle, field);
					}
				}
			}
			else if (control is GcNumber)
			{
				foreach (Field field in (control as GcNumber).Fields)
				{
					if (IsInputField(field))
					{
						SetField(fieldStyle, field);
					}
				}
			}
			else if (control is GcMask)
			{
				foreach (Field field in (control as GcMask).Fields)
				{
					if (IsInputField(field))
					{
						SetField(fieldStyle, field);
					}
				}
			}
			else if (control is GcTimeSpan)
			{
				foreach (Field field in (control as GcTimeSpan).Fields)
				{
					if (IsInputField(field))
					{
						SetField(fieldStyle, field);
					}
				}
			}
		}

		///<summary>
		/// 複数の入力コントロールに存在する入力フィールドに対して指定したスタイル セットを設定します。
		///</summary>
		public void SetInputFieldStyle(FieldsEditorControl[] controls, FieldStyle fieldStyle)
		{
			// Each element is handled by the single-control overload.
			if (controls == null)
			{
				throw new ArgumentNullException("controls");
			}
			foreach (FieldsEditorControl control in controls)
			{
				SetInputFieldStyle(control, fieldStyle);
			}
		}

		///<summary>
		/// 入力コントロールに存在する入力フィールドのスタイルを既定値にリセットします。
		///</summary>
		public void ResetInputFieldStyle(FieldsEditorControl control)
		{
			if (control == null)
			{
				throw new ArgumentNullException("control");
			}
			// Resetting writes fixed default values; it does not restore what the field had before
			// SetInputFieldStyle.
			if (control is GcDateTime)
			{
				foreach (Field field in (control as GcDateTime).Fields)
				{
					if (IsInputField(field))
					{
						// ResetField sets BackColor to Transparent, zero Margin and Padding, and
						// resets ForeColor and Font.
						ResetField(field);
					}
				}
			}
			else if (control is GcNumber)
			{
				foreach (Field field in (control as GcNumber).Fields)
				{
					if (IsInputField(field))
					{
						ResetField(field);
					}
				}
			}
			else if (control is GcMask)
			{
				foreach (Field field in (control as GcMask).Fields)
				{
					if (IsInputField(field))
					{
						ResetField(field);
					}
				}
			}
			else if (control is GcTimeSpan)
			{
				foreach (Field field in (control as GcTimeSpan).Fields)
				{
					if (IsInputField(field))
					{
						ResetField(field);
					}
				}
			}
		}

		///<summary>
		/// 複数の入力コントロールに存在する入力フィールドのスタイルを既定値にリセットします。
		///</summary>
		public void ResetInputFieldStyle(FieldsEditorControl[] controls)
		{
			if (controls == null)
			{
				throw new ArgumentNullException("controls");
			}
			foreach (FieldsEditorControl control in controls)
			{
				ResetInputFieldStyle(control);
			}
		}
		///<summary>
		/// 入力コントロールに存在する入力ではないフィールドに対して指定したスタイル セットを設定します。
		///</summary>
		public void SetLiteralFieldStyle(FieldsEditorControl control, FieldStyle fieldStyle)
		{
			if (control == null)
			{
				throw new ArgumentNullException("control");
			}
			if (fieldStyle == null)
			{
				ResetLiteralFieldStyle(control);
				return;
			}
			// Literal fields are exactly those that IsInputField rejects, so input and literal
			// styling never touch the same field.
			if (control is GcDateTime)
			{
				foreach (Field field in (control as GcDateTime).Fields)
				{
					if (IsLiteralField(field))
					{
						SetField(fieldStyle, field);
					}
				}
			}
			else if (control is GcNumber)
			{
				foreach (Field field in (control as GcNumber).Fields)
				{
					if (IsLiteralField(field))
					{
						SetField(fieldStyle, field);
					}
				}
			}
			else if (control is GcMask)
			{
				foreach (Field field in (control as GcMask).Fields)
				{
					if (IsLiteralField(field))
					{
						SetField(fieldStyle, field);
					}
				}
			}
			else if (control is GcTimeSpan)
			{
				foreach (Field field in (control as GcTimeSpan).Fields)
				{
					if (IsLiteralField(field))
					{
						SetField(fieldStyle, field);
					}
				}
			}
		}

		///<summary>
		/// 複数の入力コントロールに存在する入力ではないフィールドに対して指定したスタイル セットを設定します。
		///</summary>
		public void SetLiteralFieldStyle(FieldsEditorControl[] controls, FieldStyle fieldStyle)
		{
			if (controls == null)
			{
				throw new ArgumentNullException("controls");
			}
			foreach (FieldsEditorControl control in controls)
			{
				SetLiteralFieldStyle(control, fieldStyle);
			}
		}

		///<summary>
		/// 入力コントロールに存在するフィールドを既定値のスタイルにリセットします。
		///</summary>
		public void ResetLiteralFieldStyle(FieldsEditorControl control)
		{
			// Mirrors ResetInputFieldStyle on the complementary set of fields.
			if (control == null)
			{
				throw new ArgumentNullException("control");
			}
			if (control is GcDateTime)
			{
				foreach (Field field in (control as GcDateTime).Fields)
				{
					if (IsLiteralField(field))
					{
						ResetField(field);
					}
				}
			}
			else if (control is GcNumber)
			{
				foreach (Field field in (control as GcNumber).Fields)
				{
					if (IsLiteralField(field))
					{
						ResetField(field);
					}
				}
			}
			else if (control is GcMask)
			{
				foreach (Field field in (control as GcMask).Fields)
				{
					if (IsLiteralField(field))
					{
						ResetField(field);
					}
				}
			}
			else if (control is GcTimeSpan)
			{
				foreach (Field field in (control as GcTimeSpan).Fields)
				{
					if (IsLiteralField(field))
					{
						ResetField(field);
					}
				}
			}
		}

		///<summary>
		/// 複数の入力コントロールに存在する入力ではないフィールドのスタイルを既定値にリセットします。
		///</summary>
		public void ResetLiteralFieldStyle(FieldsEditorControl[] controls)
		{
			if (controls == null)
			{
				throw new ArgumentNullException("controls");
			}
			foreach (FieldsEditorControl control in controls)
			{
				ResetLiteralFieldStyle(control);
			}
		}
		///<summary>
		/// 入力コントロールに存在する入力フィールドの表示領域に対して指定したスタイル セットを設定します。
		///</summary>
		public void SetDisplayInputFieldStyle(FieldsEditorControl control, FieldStyle fieldStyle)
		{
			if (control == null)
			{
				throw new ArgumentNullException("control");
			}
			// GcMask is rejected before the null-style check, so even a null style, which would
			// mean a reset, throws for GcMask.
			if (control is GcMask)
			{
				throw new ArgumentException(SR.GetString("GcFieldStyler.ArgumentException.NotSupportDisplayFields", "GcMask"));
			}
			if (fieldStyle == null)
			{
				ResetDisplayInputFieldStyle(control);
				return;
			}
			// Walks DisplayFields, the display-side collection, not the Fields used by the input
			// and literal methods.
			if (control is GcDateTime)
			{
				foreach (DisplayField displayField in (control as GcDateTime).DisplayFields)
				{
					// The display-side input test also counts several number display fields as
					// input; see IsInputDisplayField.
					if (IsInputDisplayField(displayField))
					{
						SetDisplayField(fieldStyle, displayField);
					}
				}
			}
			else if (control is GcNumber)
			{
				foreach (DisplayField displayField in (control as GcNumber).DisplayFields)
				{
					if (IsInputDisplayField(displayField))
					{
						SetDisplayField(fieldStyle, displayField);
					}
				}
			}
			else if (control is GcTimeSpan)
			{
				foreach (DisplayField displayField in (control as GcTimeSpan).DisplayFields)
				{
					if (IsInputDisplayField(displayField))
					{
						SetDisplayField(fieldStyle, displayField);
					}
				}
			}
		}

		///<summary>
		/// 複数の入力コントロールに存在する入力フィールドの表示領域に対して指定したスタイル セットを設定します。
		///</summary>
		public void SetDisplayInputFieldStyle(FieldsEditorControl[] controls, FieldStyle fieldStyle)
		{
			if (controls == null)
			{
				throw new ArgumentNullException("controls");
			}
			foreach (FieldsEditorControl control in controls)
			{
				SetDisplayInputFieldStyle(control, fieldStyle);
			}
		}

		///<summary>
		/// 入力コントロールに存在する入力フィールドの表示領域のスタイルを既定値にリセットします。
		///</summary>
		public void ResetDisplayInputFieldStyle(FieldsEditorControl control)
		{
			if (control == null)
			{
				throw new ArgumentNullException("control");
			}
			// The reset path rejects GcMask in the same way as the set path.
			if (control is GcMask)
			{
				throw new ArgumentException(SR.GetString("GcFieldStyler.ArgumentException.NotSupportDisplayFields", "GcMask"));
			}
			if (control is GcDateTime)
			{
				foreach (DisplayField displayField in (control as GcDateTime).DisplayFields)
				{
					if (IsInputDisplayField(displayField))
					{
						ResetDisplayField(displayField);
					}
				}
			}
			else if (control is GcNumber)
			{
				foreach (DisplayField displayField in (control as GcNumber).DisplayFields)
				{
					if (IsInputDisplayField(displayField))
					{
						ResetDisplayField(displayField);
					}
				}
			}
			else if (control is GcTimeSpan)
			{
				foreach (DisplayField displayField in (control as GcTimeSpan).DisplayFields)
				{
					if (IsInputDisplayField(displayField))
					{
						ResetDisplayField(displayField);
					}
				}
			}
		}

		///<summary>
		/// 複数の入力コントロールに存在する入力フィールドの表示領域のスタイルを既定値にリセットします。
		///</summary>
		public void ResetDisplayInputFieldStyle(FieldsEditorControl[] controls)
		{
			if (controls == null)
			{
				throw new ArgumentNullException("controls");
			}
			foreach (FieldsEditorControl control in controls)
			{
				ResetDisplayInputFieldStyle(control);
			}
		}
		///<summary>
		/// 入力コントロールに存在する入力ではないフィールドの表示領域に対して指定したスタイル セットを設定します。
		///</summary>
		public void SetDisplayLiteralFieldStyle(FieldsEditorControl control, FieldStyle fieldStyle)
		{
			if (control == null)
			{
				throw new ArgumentNullException("control");
			}
			// As with the input display methods, GcMask throws even for a null style.
			if (control is GcMask)
			{
				throw new ArgumentException(SR.GetString("GcFieldStyler.ArgumentException.NotSupportDisplayFields", "GcMask"));
			}
			if (fieldStyle == null)
			{
				ResetDisplayLiteralFieldStyle(control);
				return;
			}
			if (control is GcDateTime)
			{
				foreach (DisplayField displayField in (control as GcDateTime).DisplayFields)
				{
					// Literal display fields are the complement of IsInputDisplayField.
					if (IsLiteralDisplayField(displayField))
					{
						SetDisplayField(fieldStyle, displayField);
					}
				}
			}
			else if (control is GcNumber)
			{
				foreach (DisplayField displayField in (control as GcNumber).DisplayFields)
				{
					if (IsLiteralDisplayField(displayField))
					{
						SetDisplayField(fieldStyle, displayField);
					}
				}
			}
			else if (control is GcTimeSpan)
			{
				foreach (DisplayField displayField in (control as GcTimeSpan).DisplayFields)
				{
					if (IsLiteralDisplayField(displayField))
					{
						SetDisplayField(fieldStyle, displayField);
					}
				}
			}
		}

		///<summary>
		/// 複数の入力コントロールに存在する入力ではないフィールドの表示領域に対して指定したスタイル セットを設定します。
		///</summary>
		public void SetDisplayLiteralFieldStyle(FieldsEditorControl[] controls, FieldStyle fieldStyle)
		{
			if (controls == null)
			{
				throw new ArgumentNullException("controls");
			}
			foreach (FieldsEditorControl control in controls)
			{
				SetDisplayLiteralFieldStyle(control, fieldStyle);
			}
		}

		///<summary>
		/// 入力コントロールに存在する入力フィールドではない表示フィールドのスタイルを既定値にリセットします。
		///</summary>
		public void ResetDisplayLiteralFieldStyle(FieldsEditorControl control)
		{
			if (control == null)
			{
				throw new ArgumentNullException("control");
			}
			// GcMask throws here too, before any field is touched.
			if (control is GcMask)
			{
				throw new ArgumentException(SR.GetString("GcFieldStyler.ArgumentException.NotSupportDisplayFields", "GcMask"));
			}
			if (control is GcDateTime)
			{
				foreach (DisplayField displayField in (control as GcDateTime).DisplayFields)
				{
					if (IsLiteralDisplayField(displayField))
					{
						ResetDisplayField(displayField);
					}
				}
			}
			else if (control is GcNumber)
			{
				foreach (DisplayField displayField in (control as GcNumber).DisplayFields)
				{
					if (IsLiteralDisplayField(displayField))
					{
						ResetDisplayField(displayField);
					}
				}
			}
			else if (control is GcTimeSpan)
			{
				foreach (DisplayField displayField in (control as GcTimeSpan).DisplayFields)
				{
					if (IsLiteralDisplayField(displayField))
					{
						ResetDisplayField(displayField);
					}
				}
			}
		}

		///<summary>
		/// 複数の入力コントロールに存在する入力フィールドではない表示フィールドのスタイルを既定値にリセットします。
		///</summary>
		public void ResetDisplayLiteralFieldStyle(FieldsEditorControl[] controls)
		{
			if (controls == null)
			{
				throw new ArgumentNullException("controls");
			}
			foreach (FieldsEditorControl control in controls)
			{
				ResetDisplayLiteralFieldStyle(control);
			}
		}
		#endregion

		#region プライベート メソッド

		///<summary>
		/// バージョン情報を表示します
		///</summary>
		public void AboutBox()
		{
			// Shows the dialog modally and blocks until it is closed.
			SplashForm aboutBox = new SplashForm();
			aboutBox.ShowDialog();
		}
		// 入力ではないFieldであるかを返します。
		private bool IsLiteralField(Field field)
		{
			// Defined as the negation of IsInputField, so every field belongs to exactly one of
			// the two groups.
			return !IsInputField(field);
		}
		// 入力可能なFieldであるかを返します。
		private bool IsInputField(Field field)
		{
			// 数値入力欄の符号
			// 時刻入力欄の符号
			if (field.FieldImp.IsInputable 
				|| field is NumberSignField
				|| field is TimeSpanSignField)
			{
				// A field is treated as input if it is inputable, or if it is a number or
				// time-span sign field.
				return true;
			}
			return false;
		}
		// 入力ではないFieldの表示領域であるかを返します。
		private bool IsLiteralDisplayField(DisplayField displayField)
		{
			return !IsInputDisplayField(displayField);
		}
		// 入力可能なFieldの表示領域であるかを返します。
		private bool IsInputDisplayField(DisplayField displayField)
		{
			// 	数値入力欄の符号
			// 小数表示専用の場合
			// 金額表示専用の場合
			// 数値、法定通貨書式以外の表示書式の場合
			// 時刻入力欄の符号
			if (displayField.DisplayFieldImp.IsInputable 
				|| displayField is NumberSignDisplayField
				|| displayField is NumberDecimalGeneralFormatDisplayField 
				|| displayField is NumberMoneyPatternDisplayField 
				|| displayField is NumberSystemFormatDisplayField 
				|| displayField is TimeSpanSignDisplayField)
			{
				// True for inputable display fields and for the listed sign and number-format
				// display field types; everything else is literal.
				return true;
			}
			return false;
		}
		// Fieldの属するコントロールの活性スタイル セットを取得します。
		private FieldStyle GetActiveFieldStyleByField(Field field)
		{
			// The owning control is found through the field's owner's container, then looked up
			// among the registered controls.
			FieldsEditorControl control = field.FieldImp.Owner.Container as FieldsEditorControl;
			if (_activeFieldStyles.ContainsKey(control))
			{
				return _activeFieldStyles[control];
			}
			return null;
		}
		// スタイルを設定します。
		private void SetField(FieldStyle from, Field to)
		{
			// A null style, such as when the field's control has no registered active style,
			// leaves the field unchanged.
			if (from == null)
			{
				return;
			}
			// Each property is copied only if the style reports it as set. For example, a style
			// with only BackColor set changes just the background and keeps the field's font and
			// colors.
			if (from.ShouldSerializeBackColor())
				to.BackColor = from.BackColor;
			if (from.ShouldSerializeForeColor())
				to.ForeColor = from.ForeColor;
			if (from.ShouldSerializeFont())
				to.Font = from.Font;
			if (from.ShouldSerializeMargin())
				to.Margin = from.Margin;
			if (from.ShouldSerializePadding())
				to.Padding = from.Padding;
		}
		// スタイルを設定します。
		private void SetDisplayField(FieldStyle from, DisplayField to)
		{
			// There is no null check here; every caller has already returned on a null style.
			if (from.ShouldSerializeBackColor())
				to.BackColor = from.BackColor;
			if (from.ShouldSerializeForeColor())
				to.ForeColor = from.ForeColor;
			if (from.ShouldSerializeFont())
				to.Font = from.Font;
			if (from.ShouldSerializeMargin())
				to.Margin = from.Margin;
			if (from.ShouldSerializePadding())
				to.Padding = from.Padding;
		}
		// スタイルを既定値にリセットします。
		internal void ResetField(Field field)
		{
			// BackColor, Margin and Padding are set to fixed values, while ForeColor and Font use
			// their Reset methods.
			field.BackColor = Color.Transparent;
			field.ResetForeColor();
			field.ResetFont();
			field.Margin = new Padding(0);
			field.Padding = new Padding(0);
		}
		// スタイルを既定値にリセットします。
		internal void ResetDisplayField(DisplayField displayField)
		{
			displayField.BackColor = Color.Transparent;
			displayField.ResetForeColor();
			displayField.ResetFont();
			displayField.Margin = new Padding(0);
			displayField.Padding = new Padding(0);
		}
		// コントロールにフィールドをフォーカスインおよびフォーカスアウトすると
		// スタイルの切り替えるイベントを接続する。
		private void AddFieldEvent(FieldsEditorControl control)
		{
			if (control != null)
			{
				// Attached once per registered control; SetActiveFieldStyle guards against a
				// second attach.
				control.FieldEnter += OnFieldEnter;
				control.FieldLeave += OnFieldLeave;
			}
		}
		// コントロールにフィールドをフォーカスインおよびフォーカスアウトすると
		// スタイルの切り替えるイベントを削除する。
		private void RemoveFieldEvent(FieldsEditorControl control)
		{
			if (control != null)
			{
				// Detaches the same handler instances that AddFieldEvent attached.
				control.FieldEnter -= OnFieldEnter;
				control.FieldLeave -= OnFieldLeave;
			}
		}
		#endregion

		#region イベント処理

		private void OnFieldEnter(object sender, FieldEventArgs e)
		{
			// Builds a snapshot of the entered field's look before the active style overwrites it.
			Field field = e.Field;
			FieldStyle fieldStyle = new FieldStyle();
			// A ForeColor the field does not report as set is stored as Color.Empty rather than
			// the value it currently shows.
			if (field.ShouldSerializeForeColor())
			{
				fieldStyle.ForeColor = field.ForeColor;
			}
			else
			{
				fieldStyle.ForeColor = Color.Empty;
			}
			// Likewise, an unset Font is stored as null rather than the font currently in use.
			if (e.Field.ShouldSerializeFont())
			{
				fieldStyle.Font = field.Font;
			}
			else
			{
				fieldStyle.Font = null;
			}
			// BackColor, Margin and Padding are copied as they are, with no set/unset check.
			fieldStyle.BackColor = field.BackColor;
			fieldStyle.Margin = field.Margin;
			fieldStyle.Padding = field.Padding;
			// If the field is entered again without a leave in between, the old snapshot is
			// overwritten with the current look.
			if (!_backupFieldStyles.ContainsKey(field))
			{
				_backupFieldStyles.Add(field, fieldStyle);
			}
			else
			{
				_backupFieldStyles[field] = fieldStyle;
			}
			// The active style is applied only after the snapshot is stored; in the other order
			// the snapshot would hold the active style and the leave step could not restore the
			// field.
			SetField(GetActiveFieldStyleByField(field), e.Field);
		}

		private void OnFieldLeave(object sender, FieldEventArgs e)
		{
			Field field = e.Field;
			// True removes the snapshot, so each enter-leave pair adds one entry and then removes
			// it.
			RollBackField(field, true);
		}
		private void RollBackField(Field field, bool needRemoveField)
		{
			// A field with no snapshot, such as one entered before the style was registered, is
			// left unchanged.
			if (_backupFieldStyles.ContainsKey(field))
			{
				FieldStyle fieldStyle = _backupFieldStyles[field];
				if (needRemoveField)
				{
					// Removal comes before restoring, which is fine because the snapshot is
					// already held in a local variable.
					_backupFieldStyles.Remove(field);
				}
				// Restores the saved properties through the same copy used to apply styles.
				SetField(fieldStyle, field);
				// A ForeColor or Font the snapshot does not report as set is skipped by SetField,
				// so it is reset explicitly; otherwise the active style's value would stay on the
				// field.
				if (!fieldStyle.ShouldSerializeForeColor())
				{
					field.ResetForeColor();
				}
				if (!fieldStyle.ShouldSerializeFont())
				{
					field.ResetFont();
				}
			}
		}
		#endregion

		#region IExtenderProvider メンバ
		///<summary>
		///Extendee は FieldsEditorControl です。
		///</summary>
		public bool CanExtend(object extendee)
		{
			// Limits the ActiveFieldStyle extender property to FieldsEditorControl instances.
			if (extendee is FieldsEditorControl)
			{
				return true;
			}
			return false;
		}
		#endregion
	}
}
