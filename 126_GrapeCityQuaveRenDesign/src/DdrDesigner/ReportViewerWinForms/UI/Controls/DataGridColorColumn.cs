/*
 * Provides a DataGridView column whose cells edit a string through a combo box. Opening the
 * drop-down runs the bound property's UI type editor on the current row's data item. Validation
 * converts the typed text with the property's type converter and writes the result back to the
 * item. Conversion errors are posted to an optional message provider, and clicks are ignored while
 * an error stands. When that message is closed, the property of the row that held the error is
 * reset to DefaultColor.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls
{
	internal class DataGridColorColumn : DataGridViewColumn
	{
		private readonly IServiceProvider _serviceProvider;

		public override DataGridViewCell CellTemplate
		{
			get
			{
				return base.CellTemplate;
			}
			set
			{
				if (value != null && !value.GetType().IsAssignableFrom(typeof(ComboboxCell)))
				{
					throw new InvalidCastException("Must be a ComboboxCell");
				}
				base.CellTemplate = value;
			}
		}

		/// <summary>
		/// The column starts with a ComboboxCell template. The service provider is kept so each
		/// cell's editing control can reach it through OwningColumn.
		/// </summary>
		public DataGridColorColumn(IServiceProvider serviceProvider) : base(new ComboboxCell())
		{
			_serviceProvider = serviceProvider;
		}

		public class ComboboxCell : DataGridViewTextBoxCell
		{
			public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
			{
				base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
				ComboboxEditingControl comboboxEditingControl = (ComboboxEditingControl)base.DataGridView.EditingControl;
				// A cell with no stored value falls back to DefaultNewRowValue, which is null.
				comboboxEditingControl.Text = (string)base.GetValue(rowIndex) ?? (string)DefaultNewRowValue;
				// Runs on every edit start; Init drops any earlier MessageClosed handler before
				// subscribing, so a reused editing control keeps only one.
				comboboxEditingControl.Init(((DataGridColorColumn)base.OwningColumn)._serviceProvider);
			}

			/// <summary>
			/// The grid creates or reuses an instance of this type as its editing control, and
			/// InitializeEditingControl casts to it, so the two types must match.
			/// </summary>
			public override Type EditType
			{
				get
				{
					return typeof(ComboboxEditingControl);
				}
			}

			public override Type ValueType
			{
				get
				{
					return typeof(string);
				}
			}

			public override object DefaultNewRowValue
			{
				get
				{
					return null;
				}
			}
		}

		internal sealed class ComboboxEditingControl : ComboBox, IDataGridViewEditingControl
		{
			private IServiceProvider _serviceProvider;

			private IUserMessageProvider _userMessageProvider;

			public string DefaultColor = "Black";

			/// <summary>
			/// Set by SetErrorMessage and cleared by OnErrorClosed; while it is true, OnClick does
			/// not reach the base combo box.
			/// </summary>
			private bool _hasError;

			/// <summary>
			/// Row index recorded in OnEnter and reset to -1 at the end of OnValidated;
			/// SetErrorMessage copies it into _errorRow when an error is reported.
			/// </summary>
			private int _lastRow = -1;

			/// <summary>
			/// Row whose property OnErrorClosed resets; -1 means there is no row to reset.
			/// </summary>
			private int _errorRow = -1;

			public DataGridView EditingControlDataGridView { get; set; }

			public object EditingControlFormattedValue
			{
				get
				{
					return Text;
				}
				set
				{
					Text = value != null ? value.ToString() : null;
				}
			}

			public int EditingControlRowIndex { get; set; }

			public bool EditingControlValueChanged { get; set; }

			public Cursor EditingPanelCursor
			{
				get
				{
					return Cursor;
				}
			}

			public bool RepositionEditingControlOnValueChange
			{
				get
				{
					return false;
				}
			}

			public void Init(IServiceProvider provider)
			{
				_serviceProvider = provider;
				// The message provider is optional; without one, no message is shown.
				if (_userMessageProvider != null)
				{
					_userMessageProvider.MessageClosed -= OnErrorClosed;
				}
				_userMessageProvider = (_serviceProvider.GetService(typeof(IUserMessageProvider)) as IUserMessageProvider);
				if (_userMessageProvider != null)
				{
					_userMessageProvider.MessageClosed += OnErrorClosed;
				}
			}

			protected override void OnClick(EventArgs e)
			{
				// Clicks are swallowed until the error message is closed.
				if (!_hasError)
				{
					base.OnClick(e);
				}
			}

			protected override void OnDropDown(EventArgs e)
			{
				base.OnDropDown(e);
				// Every drop-down also opens the property's type editor on the current value.
				ShowUITypeEditor();
			}

			/// <summary>
			/// Finds the row's data item and builds a property accessor from the column's
			/// DataPropertyName. The item must be an IServiceProvider offering an
			/// IServiceContainer, or nothing happens. The editor receives a child container that
			/// adds an IWindowsFormsEditorService backed by this control. Its result is written
			/// both to the property and to Text.
			/// </summary>
			private void ShowUITypeEditor()
			{
				DataGridView editingControlDataGridView = EditingControlDataGridView;
				DataGridViewRow dataGridViewRow = editingControlDataGridView != null ? editingControlDataGridView.CurrentRow : null;
				if (dataGridViewRow == null)
				{
					return;
				}
				object context = GetDataItem();
				if (context == null)
				{
					return;
				}
				ComponentProperty componentProperty = ComponentProperty.Create(context, ColumnPropertyName);
				IServiceProvider serviceProvider = context as IServiceProvider;
				IServiceContainer serviceContainer = (serviceProvider != null ? serviceProvider.GetService(typeof(IServiceContainer)) : null) as IServiceContainer;
				if (serviceContainer == null)
				{
					return;
				}
				ServiceContainer serviceContainer2 = new ServiceContainer(serviceContainer);
				// promote: false keeps the editor service in the child container, so the item's
				// own container is not changed.
				serviceContainer2.AddService(typeof(IWindowsFormsEditorService), new TypedValueEditControlFactory.UIEditorComboBoxControl.EditorService(this), promote: false);
				string errorMessage;
				TypeEditorTypeDescriptorContext typeEditorTypeDescriptorContext = new TypeEditorTypeDescriptorContext(serviceProvider, componentProperty);
				try
				{
					// On a conversion failure, ConvertFromSafely has already reported the error
					// and returns the raw Text, so the editor still opens with it.
					object value = ConvertFromSafely(componentProperty, typeEditorTypeDescriptorContext, Text, out errorMessage);
					object obj = UITypeEditorEditValue(componentProperty, typeEditorTypeDescriptorContext, serviceContainer2, ExpressionInfo.FromString(value.ToString()));
					componentProperty.SetValue(obj.ToString());
					Text = obj.ToString();
				}
				catch (Exception ex)
				{
					errorMessage = ex.Message;
					SetErrorMessage(errorMessage);
				}
				// Reached after the editor succeeds or throws, but not after the early returns
				// above; the cell is marked dirty either way.
				EditingControlValueChanged = true;
				EditingControlDataGridView.NotifyCurrentCellDirty(dirty: true);
			}

			/// <summary>
			/// Prefers the row's DataBoundItem. Otherwise it indexes a DataSource that is an IList
			/// by the row index, which assumes rows and list entries line up. It returns null when
			/// neither is available.
			/// </summary>
			private object GetDataItem()
			{
				object obj = EditingControlDataGridView.CurrentRow.DataBoundItem;
				if (obj == null)
				{
					IList list = EditingControlDataGridView.DataSource as IList;
					obj = list != null ? list[EditingControlDataGridView.CurrentRow.Index] : null;
				}
				return obj;
			}

			private string ColumnPropertyName
			{
				get
				{
					// Uses the current cell's column, so the name is that of the property the
					// edited cell is bound to.
					return EditingControlDataGridView.Columns[EditingControlDataGridView.CurrentCell.ColumnIndex].DataPropertyName;
				}
			}

			private static object UITypeEditorEditValue(ComponentProperty componentProperty, TypeEditorTypeDescriptorContext typeDescriptorContext, IServiceProvider serviceProvider, object value)
			{
				if (componentProperty.UITypeEditor != null)
				{
					return componentProperty.UITypeEditor.EditValue(typeDescriptorContext, serviceProvider, value);
				}
				// Without a UI type editor, the value passes through unchanged.
				return value;
			}

			/// <summary>
			/// With no converter, the value is returned unchanged with an empty message. If the
			/// converter throws, the message is recorded and posted, and the original value is
			/// returned. The invariant culture keeps the parse independent of the user's locale.
			/// </summary>
			public object ConvertFromSafely(ComponentProperty componentProperty, TypeEditorTypeDescriptorContext typeDescriptorContext, object value, out string errorMessage)
			{
				TypeConverter typeConverter = componentProperty.TypeConverter;
				if (typeConverter == null)
				{
					errorMessage = "";
					return value;
				}
				try
				{
					errorMessage = "";
					return componentProperty.TypeConverter.ConvertFrom(typeDescriptorContext, CultureInfo.InvariantCulture, value);
				}
				catch (Exception ex)
				{
					errorMessage = ex.Message;
					SetErrorMessage(errorMessage);
					return value;
				}
			}

			private void SetErrorMessage(string errorMessage)
			{
				// An empty message gives the default kind and clears _hasError. A non-empty one
				// gives Error, sets _hasError and ties the error to _lastRow. For example, a
				// failure while editing row 3 leaves _errorRow at 3.
				MessageKind kind = errorMessage.Length > 0 ? MessageKind.Error : default(MessageKind);
				UserMessage message = new UserMessage(kind, errorMessage, this);
				if (_userMessageProvider != null)
				{
					_userMessageProvider.SetMessage(message);
				}
				_hasError = (kind == MessageKind.Error);
				if (_hasError)
				{
					_errorRow = _lastRow;
				}
			}

			protected override void OnEnter(EventArgs e)
			{
				base.OnEnter(e);
				if (EditingControlDataGridView.CurrentCell != null)
				{
					// Records the row now so an error reported during later validation can be tied
					// to it.
					_lastRow = EditingControlDataGridView.CurrentCell.RowIndex;
				}
			}

			/// <summary>
			/// Converts Text with the property's converter and turns the result back into a string.
			/// If that string equals Text, the property is left alone. Otherwise the property gets
			/// that string, or DefaultColor when the string is null or empty.
			/// </summary>
			protected override void OnValidated(EventArgs e)
			{
				DataGridView editingControlDataGridView = EditingControlDataGridView;
				DataGridViewRow dataGridViewRow = editingControlDataGridView != null ? editingControlDataGridView.CurrentRow : null;
				if (dataGridViewRow == null)
				{
					return;
				}
				object obj = null;
				try
				{
					obj = GetDataItem();
				}
				catch
				{
					// If the data item cannot be found, validation ends without conversion or any
					// error update.
					base.OnValidated(e);
					return;
				}
				ComponentProperty componentProperty = ComponentProperty.Create(obj, ColumnPropertyName);
				TypeEditorTypeDescriptorContext typeDescriptorContext = new TypeEditorTypeDescriptorContext(obj as IServiceProvider, componentProperty);
				string errorMessage;
				try
				{
					object value = ConvertFromSafely(componentProperty, typeDescriptorContext, Text, out errorMessage);
					string text = new StringExpressionInfoConverter().ConvertToString(value);
					if (!string.Equals(Text, text))
					{
						string value2 = string.IsNullOrEmpty(text) ? DefaultColor : text;
						componentProperty.SetValue(value2);
					}
				}
				catch (Exception ex)
				{
					errorMessage = ex.Message;
				}
				// Also called on success with an empty message, which clears an earlier error
				// flag.
				SetErrorMessage(errorMessage);
				// Reset only after SetErrorMessage, so an error found in this validation still
				// records its row.
				_lastRow = -1;
				EditingControlValueChanged = true;
				EditingControlDataGridView.NotifyCurrentCellDirty(dirty: true);
				base.OnValidated(e);
			}

			/// <summary>
			/// Clears the error flag and takes _errorRow. When that row is still within RowCount,
			/// its property is reset to DefaultColor; -1 or a row that no longer exists just
			/// returns.
			/// </summary>
			private void OnErrorClosed(object sender, EventArgs e)
			{
				_hasError = false;
				int errorRow = _errorRow;
				_errorRow = -1;
				if (errorRow < 0 || errorRow >= EditingControlDataGridView.RowCount)
				{
					return;
				}
				// Uses the item of the row that held the error, even if the selection has moved.
				IList list = EditingControlDataGridView.DataSource as IList;
				object item = EditingControlDataGridView.Rows[errorRow].DataBoundItem ?? (list != null ? list[errorRow] : null);
				ComponentProperty.Create(item, ColumnPropertyName).SetValue(DefaultColor);
				EditingControlValueChanged = true;
				EditingControlDataGridView.NotifyCurrentCellDirty(dirty: true);
			}

			protected override void Dispose(bool disposing)
			{
				if (disposing && _userMessageProvider != null)
				{
					// Unsubscribes so the message provider no longer holds this control through
					// the handler.
					_userMessageProvider.MessageClosed -= OnErrorClosed;
				}
				base.Dispose(disposing);
			}

			public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
			{
				Font = dataGridViewCellStyle.Font;
				ForeColor = dataGridViewCellStyle.ForeColor;
				BackColor = dataGridViewCellStyle.BackColor;
			}

			public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
			{
				// Paging, Home, End, arrow keys and F4 always stay with the combo box. Any other
				// key goes to it only when the grid does not want that key.
				switch (keyData & Keys.KeyCode)
				{
				case Keys.PageUp:
				case Keys.PageDown:
				case Keys.End:
				case Keys.Home:
				case Keys.Left:
				case Keys.Up:
				case Keys.Right:
				case Keys.Down:
				case Keys.F4:
					return true;
				default:
					return !dataGridViewWantsInputKey;
				}
			}

			public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
			{
				return EditingControlFormattedValue;
			}

			public void PrepareEditingControlForEdit(bool selectAll)
			{
			}
		}
	}
}
