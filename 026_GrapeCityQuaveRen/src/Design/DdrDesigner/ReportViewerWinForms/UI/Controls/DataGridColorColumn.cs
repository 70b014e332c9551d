/*
 * Lets a grid cell hold a value that is edited through the bound item's property UI type editor,
 * opened from a combo box drop-down. The cell passes the column's service provider to the hosted
 * editing control each time editing starts. On drop-down and on validation, the control finds the
 * current row's data item, converts the text with the property's type converter, writes the result
 * back and marks the cell dirty. Conversion or editor errors go to a user message provider; while
 * one stands, clicks are swallowed, and closing it writes DefaultColor to the row that held it.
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
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls
{
	internal class DataGridColorColumn : DataGridViewColumn
	{
		private readonly IServiceProvider _serviceProvider;

		/// <summary>
		/// The ComboboxCell passed to the base becomes the cell template, so new rows get cells
		/// that host a ComboboxEditingControl.
		/// </summary>
		public DataGridColorColumn(IServiceProvider serviceProvider) : base(new ComboboxCell())
		{
			_serviceProvider = serviceProvider;
		}

		public override DataGridViewCell CellTemplate
		{
			get => base.CellTemplate;
			set
			{
				if (value != null && !value.GetType().IsAssignableFrom(typeof(ComboboxCell)))
					throw new InvalidCastException("Must be a ComboboxCell");
				base.CellTemplate = value;
			}
		}

		public class ComboboxCell : DataGridViewTextBoxCell
		{
			public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
			{
				base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
				var editor = (ComboboxEditingControl)DataGridView.EditingControl;
				// If the cell holds null, the fallback DefaultNewRowValue is null as well, so the
				// editor starts with empty text.
				editor.Text = (string)GetValue(rowIndex) ?? (string)DefaultNewRowValue;
				// Init runs on every edit start against the same hosted control; it drops any
				// earlier MessageClosed handler, so only one stays subscribed.
				editor.Init(((DataGridColorColumn)OwningColumn)._serviceProvider);
			}

			public override Type EditType => typeof(ComboboxEditingControl);

			public override Type ValueType => typeof(string);

			public override object DefaultNewRowValue => null;
		}

		internal sealed class ComboboxEditingControl : ComboBox, IDataGridViewEditingControl
		{
			private IServiceProvider _serviceProvider;
			private TypeEditorTypeDescriptorContext _typeDescriptorContext;

			private ErrorProvider _errorProvider;
			private IUserMessageProvider _userMessageProvider;
			/// <summary>
			/// Set by SetErrorMessage and cleared by OnErrorClosed; while it is true, OnClick does
			/// not reach the base combo box.
			/// </summary>
			private bool _hasError;

			public string DefaultColor = "Black";

			public void Init(IServiceProvider provider)
			{
				_serviceProvider = provider;

				if (_userMessageProvider != null)
					_userMessageProvider.MessageClosed -= OnErrorClosed;
				// GetService may return null; every later use of the provider is null-conditional.
				_userMessageProvider = _serviceProvider.GetService(typeof(IUserMessageProvider)) as IUserMessageProvider;
				if (_userMessageProvider != null)
				{
					_userMessageProvider.MessageClosed += OnErrorClosed;
				}
			}

			protected override void OnClick(EventArgs e)
			{
				if (!_hasError)
					base.OnClick(e);
			}

			protected override void OnDropDown(EventArgs e)
			{
				base.OnDropDown(e);
				// Runs after the base drop-down handling, so the type editor opens each time the
				// list is dropped.
				ShowUITypeEditor();
			}

			private void ShowUITypeEditor()
			{
				if (EditingControlDataGridView?.CurrentRow == null)
				{
					return;
				}

				var component = GetDataItem();
				if (component == null)
				{
					return;
				}

				var componentProperty = ComponentProperty.Create(component, ColumnPropertyName);

				var serviceProvider = component as IServiceProvider;
				// The data item must itself be an IServiceProvider that offers an
				// IServiceContainer; otherwise no editor opens and the cell is not marked dirty.
				var serviceContainer = serviceProvider?.GetService(typeof(IServiceContainer)) as IServiceContainer;
				if (serviceContainer == null)
					return;

				// Using the item's container as parent lets this control answer
				// IWindowsFormsEditorService while other lookups go to the parent; passing false
				// keeps the service from being promoted to the parent.
				var serviceContainerHostDecorator = new System.ComponentModel.Design.ServiceContainer(serviceContainer);
				serviceContainerHostDecorator.AddService(typeof(IWindowsFormsEditorService), new TypedValueEditControlFactory.UIEditorComboBoxControl.EditorService(this), false);

				string err;

				var typeDescriptorContext = new TypeEditorTypeDescriptorContext(serviceProvider, componentProperty);
				try
				{
					// A failed conversion is reported inside ConvertFromSafely and the raw text is
					// returned, so the editor still receives a value.
					var editValue = ConvertFromSafely(componentProperty, typeDescriptorContext, Text, out err);
					var value = UITypeEditorEditValue(componentProperty, typeDescriptorContext, serviceContainerHostDecorator,
						ExpressionInfo.FromString(editValue.ToString()));
					componentProperty.SetValue(value.ToString());
					Text = value.ToString();
				}
				catch (Exception ex)
				{
					err = ex.Message;
					SetErrorMessage(err);
				}

				// The cell is marked dirty even when editing failed, so the grid treats the cell
				// as changed.
				EditingControlValueChanged = true;
				EditingControlDataGridView.NotifyCurrentCellDirty(true);
			}

			private object GetDataItem()
			{
				var dataItem = EditingControlDataGridView.CurrentRow.DataBoundItem;
				if (dataItem == null)
					dataItem = (EditingControlDataGridView.DataSource as IList)?[EditingControlDataGridView.CurrentRow.Index];
				return dataItem;
			}

			/// <summary>
			/// Depends on the grid's current cell, so it is only valid while a cell is current.
			/// </summary>
			private string ColumnPropertyName => EditingControlDataGridView.Columns[EditingControlDataGridView.CurrentCell.ColumnIndex].DataPropertyName;

			private static object UITypeEditorEditValue(ComponentProperty componentProperty,
				TypeEditorTypeDescriptorContext typeDescriptorContext, IServiceProvider serviceProvider, object value)
			{
				// With no UI type editor, the value is returned unchanged.
				if (componentProperty.UITypeEditor != null)
				{
					value = componentProperty.UITypeEditor.EditValue(typeDescriptorContext, serviceProvider, value);
				}

				return value;
			}

			/// <summary>
			/// Converter exceptions are caught and reported, and the input comes back unchanged; on
			/// success the error message is empty. The invariant culture keeps parsing independent
			/// of the user's locale.
			/// </summary>
			public object ConvertFromSafely(ComponentProperty componentProperty,
				TypeEditorTypeDescriptorContext typeDescriptorContext, object value, out string errorMessage)
			{
				if (componentProperty.TypeConverter == null)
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

			/// <summary>
			/// An empty message posts a None-kind message and clears _hasError; a non-empty one
			/// posts an Error and copies _lastRow into _errorRow, e.g. a failure while row 3 is
			/// edited sets _errorRow to 3.
			/// </summary>
			private void SetErrorMessage(string errorMessage)
			{
				var kind = MessageKind.None;

				if ((errorMessage.Length > 0) && errorMessage.Length > 0)
				{
					kind = MessageKind.Error;
				}

				var msg = new UserMessage(kind, errorMessage, this, true);
				_userMessageProvider?.SetMessage(msg);
				_hasError = kind == MessageKind.Error;
				if (_hasError)
				{
					_errorRow = _lastRow;
				}
			}

			/// <summary>
			/// -1 means no row; _lastRow is set on entering the control and reset after validation.
			/// </summary>
			private int _lastRow = -1;
			private int _errorRow = -1;

			protected override void OnEnter(EventArgs e)
			{
				base.OnEnter(e);
				if (EditingControlDataGridView.CurrentCell != null)
				{
					_lastRow = EditingControlDataGridView.CurrentCell.RowIndex;
				}
			}

			protected override void OnValidated(EventArgs e)
			{
				if (EditingControlDataGridView?.CurrentRow == null)
				{
					return;
				}

				var dataItem = GetDataItem();
				var componentProperty = ComponentProperty.Create(dataItem, ColumnPropertyName);

				var typeDescriptorContext = new TypeEditorTypeDescriptorContext(dataItem as IServiceProvider, componentProperty);
				string err;
				try
				{
					var value = ConvertFromSafely(componentProperty, typeDescriptorContext, Text, out err);
					var converter = new StringExpressionInfoConverter();
					// The converted value is turned back into a string and written only if it
					// differs from Text. A conversion that yields an empty string writes
					// DefaultColor instead.
					var convertedValue = converter.ConvertToString(value);
					if (!string.Equals(Text, convertedValue))
					{
						var newValue = string.IsNullOrEmpty(convertedValue) ? DefaultColor : convertedValue;
						componentProperty.SetValue(newValue);
					}
				}
				catch (Exception ex)
				{
					err = ex.Message;
				}

				// Also runs on success with an empty message, which clears any earlier error and
				// _hasError.
				SetErrorMessage(err);

				// Reset only after SetErrorMessage, so an error raised during this validation
				// still records its row.
				_lastRow = -1;
				EditingControlValueChanged = true;
				EditingControlDataGridView.NotifyCurrentCellDirty(true);

				base.OnValidated(e);
			}

			/// <summary>
			/// Closing the error message replaces the property value of the row that held the
			/// error with DefaultColor, once.
			/// </summary>
			private void OnErrorClosed(object sender, EventArgs e)
			{
				_hasError = false;
				// Copying and clearing first means a second close of the message changes nothing.
				var errorRow = _errorRow;
				_errorRow = -1;
				// Guards against rows removed after the error was recorded.
				if (errorRow < 0 || errorRow >= EditingControlDataGridView.RowCount)
					return;

				var dataItem = EditingControlDataGridView.Rows[errorRow].DataBoundItem ?? (EditingControlDataGridView.DataSource as IList)?[errorRow];
				var componentProperty = ComponentProperty.Create(dataItem, ColumnPropertyName);
				componentProperty.SetValue(DefaultColor);
				EditingControlValueChanged = true;
				EditingControlDataGridView.NotifyCurrentCellDirty(true);
			}

			protected override void Dispose(bool disposing)
			{
				// Unsubscribing stops the message provider from calling into a disposed control.
				if (disposing && _userMessageProvider != null)
					_userMessageProvider.MessageClosed -= OnErrorClosed;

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
				Keys keyCode = keyData & Keys.KeyCode;
				// PageUp through Down covers PageUp, PageDown, End, Home and the four arrows;
				// these and F4 stay with the combo box. Any other key goes to it only when the
				// grid does not want it.
				if ((keyCode >= Keys.PageUp && keyCode <= Keys.Down) || keyCode == Keys.F4)
				{
					return true;
				}

				return !dataGridViewWantsInputKey;
			}

			public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
			{
				return EditingControlFormattedValue;
			}

			public void PrepareEditingControlForEdit(bool selectAll)
			{
			}

			public DataGridView EditingControlDataGridView { get; set; }

			public object EditingControlFormattedValue
			{
				get => Text;
				// A null value clears the text.
				set => Text = value != null ? value.ToString() : null;
			}

			public int EditingControlRowIndex { get; set; }

			public bool EditingControlValueChanged { get; set; }

			public Cursor EditingPanelCursor => Cursor;

			public bool RepositionEditingControlOnValueChange => false;
		}
	}
}
