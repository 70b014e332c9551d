/*
 * Presents a check box cell type's caption, state texts, alignment, three-state flag and box size
 * as properties over a lazily created ColumnSpec tagged "5". Unset values read as right alignment,
 * not three-state, and box size 12. BoxSize and AutoBoxSize share the spec's Value slot, which
 * holds either a number or the text "auto".
 */
using System;
using GrapeCity.Documents.Excel.AutoIo;
using GrapeCity.Documents.Excel.AutoIo.Styles;

namespace GrapeCity.Documents.Excel
{

	public class CheckBoxCellType : BaseCellType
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
						Identifier = "5"
					};
				}
				return styleData;
			}
		}

		internal CheckBoxCellType(ColumnSpec source)
		{
			styleData = source;
		}

		public CheckBoxCellType()
		{
		}

		public string Caption
		{
			get
			{
				if (StyleData.Font == null)
				{
					return null;
				}
				return StyleData.Font.Caption;
			}
			// Creates the nested font data on the first write so the caption has somewhere to
			// live; the getter returns null rather than creating it.
			set
			{
				if (StyleData.Font == null)
				{
					StyleData.Font = new JsonTableData();
				}
				StyleData.Font.Caption = value;
			}
		}

		public string TextTrue
		{
			get
			{
				return StyleData.Color;
			}
			set
			{
				StyleData.Color = value;
			}
		}

		public string TextFalse
		{
			get
			{
				return StyleData.Alignment;
			}
			set
			{
				StyleData.Alignment = value;
			}
		}

		public string TextIndeterminate
		{
			get
			{
				return StyleData.Pattern;
			}
			set
			{
				StyleData.Pattern = value;
			}
		}

		public CheckBoxAlign TextAlign
		{
			get
			{
				if (!StyleData.Index.HasValue)
				{
					return CheckBoxAlign.Right;
				}
				return (CheckBoxAlign)StyleData.Index.Value;
			}
			set
			{
				StyleData.Index = (int)value;
			}
		}

		public bool IsThreeState
		{
			get
			{
				if (!StyleData.Wrap.HasValue)
				{
					return false;
				}
				return StyleData.Wrap.Value;
			}
			set
			{
				StyleData.Wrap = value;
			}
		}

		public int BoxSize
		{
			get
			{
				// Reads 12 when nothing is stored or the size is automatic; a stored 14.0 reads as
				// 14.
				if (StyleData.Value == null || AutoBoxSize)
				{
					return 12;
				}
				return Convert.ToInt32(DoubleOrTextValue.ToDouble(StyleData.Value));
			}
			set
			{
				// Zero or negative sizes are ignored, and the stored value stays as it was.
				if (value > 0)
				{
					StyleData.Value = new DoubleOrTextValue
					{
						DoubleValue = value
					};
					AutoBoxSize = false;
				}
			}
		}

		public bool AutoBoxSize
		{
			get
			{
				if (StyleData.Value != null)
				{
					return StyleData.Value.TextValue == "auto";
				}
				return false;
			}
			// Turning auto on replaces any numeric size. Turning it off only clears the text on
			// the existing value.
			set
			{
				if (value)
				{
					StyleData.Value = new DoubleOrTextValue
					{
						TextValue = "auto"
					};
				}
				else if (StyleData.Value != null)
				{
					StyleData.Value.TextValue = null;
				}
			}
		}
	}
}
