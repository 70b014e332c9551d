using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	/// <summary>
	/// Edits the combo box cell's ListDefaultColumn in a property grid, as the columns page's
	/// collection editor edits each ListColumnInfo; every edit in the grid raises ValueChanged.
	/// </summary>
	internal class DefaultColumnInfoControl : UserControl, IPropertyBindable
	{
		private PropertyGrid _propertyGrid;
		private object _restoredValue;
		private bool _readOnly;

		public DefaultColumnInfoControl()
			: base()
		{
			_propertyGrid = new PropertyGrid();
			_propertyGrid.Dock = DockStyle.Fill;
			_propertyGrid.ToolbarVisible = false;
			_propertyGrid.PropertyValueChanged += new PropertyValueChangedEventHandler(PropertyGrid_PropertyValueChanged);
			Controls.Add(_propertyGrid);
		}

		public event EventHandler ValueChanged;

		/// <summary>
		/// The column the grid edits; edits change this object itself.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public DefaultListColumnInfo DefaultColumn
		{
			get { return _propertyGrid.SelectedObject as DefaultListColumnInfo; }
			set { _propertyGrid.SelectedObject = value; }
		}

		/// <summary>
		/// Shows the cell's own ListDefaultColumn.
		/// </summary>
		public void SetDefaultValue(GcComboBoxCellType cellType)
		{
			DefaultColumn = cellType.ListDefaultColumn;
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public object Value
		{
			get { return DefaultColumn; }
			set { DefaultColumn = value as DefaultListColumnInfo; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public bool ReadOnly
		{
			get { return _readOnly; }
			set
			{
				Enabled = !value;
				_readOnly = value;
			}
		}

		[Browsable(false)]
		public Type[] CanBindTypes
		{
			get { return new Type[] { typeof(DefaultListColumnInfo) }; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public object RestoredValue
		{
			get { return _restoredValue; }
			set { _restoredValue = value; }
		}

		private void PropertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
		{
			if (ValueChanged != null)
			{
				ValueChanged(this, EventArgs.Empty);
			}
		}
	}
}
