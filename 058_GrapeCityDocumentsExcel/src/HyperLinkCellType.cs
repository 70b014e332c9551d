/*
 * Hyperlink cell type settings as properties over a lazily created ColumnSpec tagged "8": link
 * colors, text, tooltip, target, and whether the link activates on click. Colors and texts are
 * plain strings with no default. The target defaults to Blank, and ActiveOnClick defaults to true.
 */
using GrapeCity.Documents.Excel.AutoIo.Styles;

namespace GrapeCity.Documents.Excel
{

	public class HyperLinkCellType : BaseCellType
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
						Identifier = "8"
					};
				}
				return styleData;
			}
		}

		internal HyperLinkCellType(ColumnSpec source)
		{
			styleData = source;
		}

		public HyperLinkCellType()
		{
		}

		public string LinkColor
		{
			get
			{
				return StyleData.Title;
			}
			set
			{
				StyleData.Title = value;
			}
		}

		public string VisitedLinkColor
		{
			get
			{
				return StyleData.Subtitle;
			}
			set
			{
				StyleData.Subtitle = value;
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

		public string LinkToolTip
		{
			get
			{
				return StyleData.Note;
			}
			set
			{
				StyleData.Note = value;
			}
		}

		/// <summary>
		/// Stored as an int in Count and cast back to the enum on read.
		/// </summary>
		public HyperLinkTargetType Target
		{
			get
			{
				if (!StyleData.Count.HasValue)
				{
					return HyperLinkTargetType.Blank;
				}
				return (HyperLinkTargetType)StyleData.Count.Value;
			}
			set
			{
				StyleData.Count = (int)value;
			}
		}

		public bool ActiveOnClick
		{
			get
			{
				if (!StyleData.Visible.HasValue)
				{
					return true;
				}
				return StyleData.Visible.Value;
			}
			// Writing false stores it explicitly, so the value no longer falls back to the true
			// default.
			set
			{
				StyleData.Visible = value;
			}
		}
	}
}
