/*
 * Exposes a button cell type's margins, text and background color as typed properties over one
 * lazily created ColumnSpec, which holds every value. A margin that was never set reads as 2.0.
 */
using GrapeCity.Documents.Excel.AutoIo.Styles;

namespace GrapeCity.Documents.Excel
{

	public class ButtonCellType : BaseCellType
	{
		private ColumnSpec styleData;

		/// <summary>
		/// Created on first read with Identifier "6" when no spec was supplied, so the setters on a
		/// default-built instance have a spec to write to.
		/// </summary>
		internal ColumnSpec StyleData
		{
			get
			{
				if (styleData == null)
				{
					styleData = new ColumnSpec
					{
						Identifier = "6"
					};
				}
				return styleData;
			}
		}

		internal ButtonCellType(ColumnSpec source)
		{
			styleData = source;
		}

		public ButtonCellType()
		{
		}

		/// <summary>
		/// Stored in the spec's Height slot; the other margins use Top, Left and Width.
		/// </summary>
		public double MarginLeft
		{
			get
			{
				if (!StyleData.Height.HasValue)
				{
					return 2.0;
				}
				return StyleData.Height.Value;
			}
			set
			{
				StyleData.Height = value;
			}
		}

		public double MarginRight
		{
			get
			{
				if (!StyleData.Top.HasValue)
				{
					return 2.0;
				}
				return StyleData.Top.Value;
			}
			set
			{
				StyleData.Top = value;
			}
		}

		public double MarginTop
		{
			get
			{
				if (!StyleData.Left.HasValue)
				{
					return 2.0;
				}
				return StyleData.Left.Value;
			}
			set
			{
				StyleData.Left = value;
			}
		}

		public double MarginBottom
		{
			get
			{
				if (!StyleData.Width.HasValue)
				{
					return 2.0;
				}
				return StyleData.Width.Value;
			}
			set
			{
				StyleData.Width = value;
			}
		}

		public string Text
		{
			get
			{
				return StyleData.Tooltip;
			}
			set
			{
				StyleData.Tooltip = value;
			}
		}

		public string ButtonBackColor
		{
			get
			{
				return StyleData.Caption;
			}
			set
			{
				StyleData.Caption = value;
			}
		}
	}
}
