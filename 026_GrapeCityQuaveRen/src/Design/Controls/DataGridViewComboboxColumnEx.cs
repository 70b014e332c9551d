using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.Controls
{
	/// <summary>
	/// A grid column whose cells hold text and are edited in a combo box listing DropDownItems.
	/// With the DropDown style any text may be typed; the cell keeps the text as its value.
	/// </summary>
	internal class DataGridViewComboboxColumnEx : DataGridViewColumn
	{
		private object[] _dropDownItems = new object[0];

		/// <summary>
		/// The height a grid row needs to show the combo box editor.
		/// </summary>
		public static int ComboHeight
		{
			get
			{
				using (var combo = new ComboBox())
					return combo.Height + 3;
			}
		}

		/// <summary>
		/// Used by <see cref="DataGridViewColumn.Clone"/>, which creates columns through the parameterless constructor.
		/// </summary>
		public DataGridViewComboboxColumnEx() : this(null)
		{
		}

		public DataGridViewComboboxColumnEx(IServiceProvider serviceProvider) : base(new ComboboxCellEx())
		{
			ServiceProvider = serviceProvider;
		}

		internal IServiceProvider ServiceProvider { get; private set; }

		public object[] DropDownItems
		{
			get { return _dropDownItems; }
			set { _dropDownItems = value ?? new object[0]; }
		}

		public ComboBoxStyle DropDownStyle { get; set; } = ComboBoxStyle.DropDownList;

		public override object Clone()
		{
			var column = (DataGridViewComboboxColumnEx)base.Clone();
			column.ServiceProvider = ServiceProvider;
			column.DropDownItems = DropDownItems;
			column.DropDownStyle = DropDownStyle;
			return column;
		}

		private sealed class ComboboxCellEx : DataGridViewTextBoxCell
		{
			public override Type EditType => typeof(ComboboxEditingControlEx);

			public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
			{
				base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
				var combo = DataGridView.EditingControl as ComboboxEditingControlEx;
				var column = OwningColumn as DataGridViewComboboxColumnEx;
				if (combo == null || column == null)
					return;
				combo.DropDownStyle = column.DropDownStyle;
				combo.Items.Clear();
				combo.Items.AddRange(column.DropDownItems);
				combo.Text = Convert.ToString(initialFormattedValue);
				if (combo.DropDownStyle == ComboBoxStyle.DropDownList)
					combo.SelectedItem = initialFormattedValue;
			}
		}

		private sealed class ComboboxEditingControlEx : ComboBox, IDataGridViewEditingControl
		{
			public ComboboxEditingControlEx()
			{
				TabStop = false;
			}

			public DataGridView EditingControlDataGridView { get; set; }

			public object EditingControlFormattedValue
			{
				get { return Text; }
				set { Text = Convert.ToString(value); }
			}

			public int EditingControlRowIndex { get; set; }

			public bool EditingControlValueChanged { get; set; }

			public Cursor EditingPanelCursor => Cursors.Default;

			public bool RepositionEditingControlOnValueChange => false;

			public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
			{
				Font = dataGridViewCellStyle.Font;
				ForeColor = dataGridViewCellStyle.ForeColor;
				BackColor = dataGridViewCellStyle.BackColor;
			}

			public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
			{
				switch (keyData & Keys.KeyCode)
				{
					case Keys.Down:
					case Keys.Up:
					case Keys.Home:
					case Keys.End:
					case Keys.Left:
					case Keys.Right:
					case Keys.Delete:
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
				if (selectAll && DropDownStyle != ComboBoxStyle.DropDownList)
					SelectAll();
			}

			protected override void OnTextChanged(EventArgs e)
			{
				base.OnTextChanged(e);
				NotifyChanged();
			}

			protected override void OnSelectedIndexChanged(EventArgs e)
			{
				base.OnSelectedIndexChanged(e);
				NotifyChanged();
			}

			private void NotifyChanged()
			{
				if (EditingControlDataGridView == null)
					return;
				EditingControlValueChanged = true;
				EditingControlDataGridView.NotifyCurrentCellDirty(true);
			}
		}
	}
}
