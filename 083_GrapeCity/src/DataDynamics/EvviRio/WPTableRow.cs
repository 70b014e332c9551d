using GrapeCity.QuaveRen;

namespace DataDynamics.EvviRio
{

	#region WPTableRow Class

	/// <summary>
	/// This class will create an entity of type ITableRow
	/// </summary>
	internal class WPTableRow : Row
	{
		#region Fields

		private TableRowInfo m_tableRowInfo;
		private WPBorderWidth m_borderWidth = null;
		private Padding padding = null;
		private Spacing spacing = null;
		#region Added in 10.1.1d1
		/// <summary>
		///  Indicates that there are instances of ITableRow class that are the
		///   split parts of the instance that we make for represting this row.
		///	(this will be true for the first instance if it is to be split)
		///  </summary>
		internal bool hasSplit = false;
		/// <summary>
		///  True - On the first call to EOF of layout file only.
		///  Will be used to skip the first split, which will have all the contents.
		///  </summary>
		internal bool isFirstSplitDone = false;
		/// <summary>
		///  This will be the total number of split parts.
		///	 Only used when there has been a split and we are creating 
		///  the clone for the remaining portion.
		///  </summary>
		internal int splitCounter = 0;
		#endregion
		#endregion

		#region Constructor

		internal WPTableRow()
		{
			this.m_tableRowInfo = new TableRowInfo();
			this.m_borderWidth = new WPBorderWidth();
			this.padding = new Padding();
			this.spacing = new Spacing();
			this.Visible = true;
			// A new row always starts visible, with a border object and zero padding and spacing.
			this.Attributes.Border = new Border();
			this.padding.Value = 0;
			this.spacing.Value = 0;

		}

		#endregion

		#region Properties

		internal Padding CellPadding
		{
			get { return this.padding; }
			set { this.padding = value; }
		}

		internal Spacing CellSpacing
		{
			get { return this.spacing; }
			set { this.spacing = value; }
		}

		/// <summary>
		/// BorderWidth from all cell's border
		/// We need to record the border width from all cells including
		///     merged cells) and take the max value.
		/// This boder width will be used to update table width.
		/// </summary>
		internal WPBorderWidth BorderWidth
		{
			get { return this.m_borderWidth; }
			set { this.m_borderWidth = value; }
		}

		internal TableRowInfo TableRowInfo
		{
			get { return this.m_tableRowInfo; }
			set { this.m_tableRowInfo = value; }
		}

		#endregion

		#region Utility Methods

		/// <summary>
		/// Returns only the visible cells, so hidden cells are left out of the count. An empty row
		/// gives zero.
		/// </summary>
		internal int GetCellCount()
		{
			int count = this.Cells.Count;
			int visibleCount = 0;
			// The foreach casts every cell to WPTableCell and throws if the collection holds any
			// other cell type.
			foreach (WPTableCell cell in this.Cells)
			{
				if (((ITableCell)cell).Visible)
					visibleCount++;
			}
			return visibleCount;
		}

		/// <summary>
		/// Padding and spacing are assigned by reference, so the clone shares them with this row
		/// and a change to either one's value shows in both. Border width, row info and the split
		/// fields are not copied; the clone keeps its constructor defaults.
		/// </summary>
		public override Row Clone()
		{
			var clone = new WPTableRow();
			clone.cloned = true;
			clone.table = this.table;
			clone.Cells = this.Cells.Clone();
			clone.padding = this.padding;
			clone.spacing = this.spacing;
			// When this row has no attributes, the clone keeps the attributes set up in its own
			// constructor.
			if (this.Attributes != null)
				clone.Attributes = this.Attributes.Clone();
			return clone;
		}

		#endregion
	}

	#endregion
}
