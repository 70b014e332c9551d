/*
 * Combo box cell type settings as properties over a lazily created ColumnSpec tagged "7": the
 * editor value type, items, item height, editability and the number of drop-down items. Unset
 * values read as Text, 0, false and 0.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Excel.AutoIo.Styles;

namespace GrapeCity.Documents.Excel
{

	public class ComboBoxCellType : BaseCellType
	{
		private ColumnSpec styleData;

		internal ColumnSpec StyleData
		{
			get
			{
				if (styleData == null)
				{
					styleData = new ColumnSpec
					{
						Identifier = "7"
					};
				}
				return styleData;
			}
		}

		internal ComboBoxCellType(ColumnSpec source)
		{
			styleData = source;
		}

		public ComboBoxCellType()
		{
		}

		/// <summary>
		/// Stored as an int in MinValue and converted to and from the enum by cast.
		/// </summary>
		public EditorValueType EditorValueType
		{
			get
			{
				if (!StyleData.MinValue.HasValue)
				{
					return EditorValueType.Text;
				}
				return (EditorValueType)StyleData.MinValue.Value;
			}
			set
			{
				StyleData.MinValue = (int)value;
			}
		}

		/// <summary>
		/// There is no setter; BuildComboItems builds the items from the spec on every read.
		/// </summary>
		public IList<object> Items
		{
			get
			{
				return StyleData.BuildComboItems();
			}
		}

		public int ItemHeight
		{
			get
			{
				if (!StyleData.MaxValue.HasValue)
				{
					return 0;
				}
				return StyleData.MaxValue.Value;
			}
			set
			{
				StyleData.MaxValue = value;
			}
		}

		public bool Editable
		{
			get
			{
				if (!StyleData.Required.HasValue)
				{
					return false;
				}
				return StyleData.Required.Value;
			}
			set
			{
				StyleData.Required = value;
			}
		}

		public int MaxDropDownItems
		{
			get
			{
				if (!StyleData.Order.HasValue)
				{
					return 0;
				}
				return StyleData.Order.Value;
			}
			set
			{
				StyleData.Order = value;
			}
		}
	}
}
