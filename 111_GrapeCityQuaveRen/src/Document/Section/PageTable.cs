using System.Drawing;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.JaldaFen.Table;
using System.ComponentModel;
using System.Collections;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Wrapper over a table placed on a <see cref="Page" />.
	/// </summary>
	public class PageTable
    {
	    /// <summary>
	    /// The device info is kept from construction and is used every time PerformLayout runs.
	    /// </summary>
	    internal DeviceInfo DeviceInfo { get; private set; }

        internal PageTable(DeviceInfo deviceInfo, Table table)
		{
			DeviceInfo = deviceInfo;
            this.table = table;
		}
	    
        private RectangleF bounds;
        private Table table;
        /// <summary>
		/// Short description of the table, used by accessibility tools
		/// </summary>
		[Category("Data")]
		public string Summary
		{
			get => table.Attributes.Summary;
		    set => table.Attributes.Summary = value;
		}


		/// <summary>
		/// Space between cell content and border (left, top, right, bottom).
		/// </summary>
		[Category("Data")]
		public float CellPadding
		{
			get => table.Attributes.CellPadding.Value;
		    set
			{
				// -1 only switches the unit to Auto and leaves the stored value as it is. Any
				// other value is stored in inches.
				if (-1 == value)
				{
                    table.Attributes.CellPadding.Type = UnitType.Auto;
				}
				else
				{
                    table.Attributes.CellPadding.Value = value;
                    table.Attributes.CellPadding.Type = UnitType.Inches;
				}
			}
		}


		/// <summary>
		/// Space between the borders of cells (similar to HTML cell spacing).
		/// </summary>
		[Category("Data"), DefaultValue(-1)]
		public float CellSpacing
		{
			get => table.Attributes.CellSpacing.Value;
		    set
			{
				// This works like CellPadding: -1 switches to Auto, and any other value is stored
				// in inches.
				if (-1 == value)
				{
                    table.Attributes.CellSpacing.Type = UnitType.Auto;
				}
				else
				{
                    table.Attributes.CellSpacing.Value = value;
                    table.Attributes.CellSpacing.Type = UnitType.Inches;
				}
			}
		}

		/// <summary>
		/// Internal rules of the table: MajorGroups for horiztonal rules, MinorGroups for vertical ones.
		/// </summary>
		[Category("Appearance")]
		public Border Rules
		{
			get => table.Attributes.Rules;
		    set => table.Attributes.Rules = value;
		}


		/// <summary>
		/// Border of the Table.
		/// </summary>
		[Category("Appearance")]
		public Border Border
		{
			get => table.Attributes.Border;
		    set => table.Attributes.Border = value;
		}

		/// <summary>
		/// All attributes of this table, like ruling, padding, background color, background image, etc
		/// </summary>
		public TableAttributes Attributes => table.Attributes;

		/// <summary>
		/// Collection of rows in the table. Each row has a collection of table cells. In a single row there can be different number of cells.
		/// </summary>
		public RowCollection Rows
		{
			get { return table.Rows; }
		}

		/// <summary>
		/// Collections of columns of this table
		/// </summary>
		public ColumnCollection Columns
		{
            get { return table.BaseTable.Columns; }
		}

		/// <summary>
		/// Physical size of the table, calculated by layout
		/// </summary>
		public RectangleF Bounds
		{
			get => bounds;
            // These bounds are stored only on this wrapper and are not passed to the table.
            set { bounds = value;}
		}

		public ArrayList BorderLines
		{
		    set { table.BorderLines = value; }
		}

		/// <summary>
		/// Suspends layout recalculation
		/// </summary>
		public void SuspendLayout()
		{
            // This suspends layout on the underlying base table. Pair it with ResumeLayout, which
            // lays the table out again right away.
            table.BaseTable.SuspendLayout();
		}
		/// <summary>
		/// Resumes layout recalculation
		/// </summary>
		public void ResumeLayout()
		{
            table.BaseTable.ResumeLayout();
			// A layout pass runs straight away, so changes made while layout was suspended show up
			// without a separate call.
			PerformLayout();
		}

		/// <summary>
		/// Performs table layout now
		/// </summary>
		public void PerformLayout()
		{
            table.BaseTable.PerformLayout(DeviceInfo);
		}
    }
}
