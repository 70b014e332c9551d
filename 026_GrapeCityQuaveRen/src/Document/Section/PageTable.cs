using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections;
using System.Drawing.Design;
using DataDynamics.QuaveRen;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary> 
	/// The PageTable class wraps a table placed on a page and exposes its
	/// attributes, rows, columns and layout operations.
	/// </summary> 
	/// <seealso cref="Table"/>
	public class PageTable
    {
        private System.Drawing.RectangleF bounds;
        private Table table;
        
		//-------------------------------------------------------------------
        internal PageTable(Table table)
        {
            this.table = table;
        }
        //-------------------------------------------------------------------
        /// <summary> 
        /// Summary of the table used by non-visual devices.
		/// </summary> 
        /// <seealso cref="PageTable"/>
        [Category("Data")]
        public System.String Summary
        {
            get 
            {
                return this.table.Attributes.Summary;
            }
            set
            {
                this.table.Attributes.Summary = value;
            }
        }
        //-------------------------------------------------------------------
        /// <summary> 
        /// Picture elements between the cell wall and cell contents.
        /// Setting the value to -1 resets the cell padding to default.
		/// </summary> 
        /// <seealso cref="Table"/> 
        /// <seealso cref="PageTable"/> 
        [Category("Data")]
        public float CellPadding
        {
            get 
            {
                return this.table.Attributes.CellPadding.Value;
            }
            set
            {
                if (value == -1)
                {
                    this.table.Attributes.CellPadding.Type = UnitType.Auto;
                    return;
                }
                this.table.Attributes.CellPadding.Value = value;
				this.table.Attributes.CellPadding.Type = UnitType.Inches;

            }
        }
        //-------------------------------------------------------------------
        /// <summary> 
        /// Picture elements between the cell walls.
        /// Setting the value to -1 resets the cell spacing to default.
		/// </summary> 
        /// <seealso cref="Table"/> 
        /// <seealso cref="PageTable"/> 
        [DefaultValue(-1)][Category("Data")]
        public float CellSpacing
        {
            get 
            {
                return this.table.Attributes.CellSpacing.Value;
            }
            set
            {
                if (value == -1)
                {
                    this.table.Attributes.CellSpacing.Type = UnitType.Auto;
                    return;
                }
                this.table.Attributes.CellSpacing.Value = value;
				this.table.Attributes.CellSpacing.Type = UnitType.Inches;
            }
        }

		//-------------------------------------------------------------------
		/// <summary> 
		/// The rules interior to the table. The values that can be set to the property are 
		/// listed in the <see cref="Border"/> properties table.
		/// </summary> 
        /// <seealso cref="Table"/> 
        /// <seealso cref="PageTable"/> 
        [Category("Appearance")]
		public Border Rules
		{
			get { return this.table.Attributes.Rules; }
			set { this.table.Attributes.Rules = value; }
		}

		//-------------------------------------------------------------------
        /// <summary> 
        /// The borders of the table. The values that can be set to the property are 
        /// predefined arrays of the <see cref="Border"/> class. These values are listed in the <see cref="Border"/> properties table.
        /// </summary> 
        /// <seealso cref="Table"/> 
        /// <seealso cref="PageTable"/> 
        [Category("Appearance")]
		public Border Border
		{
			get { return this.table.Attributes.Border; }
			set { this.table.Attributes.Border = value; }
		}
		//-------------------------------------------------------------------
		/// <summary> 
		/// Represents specified table attributes.
		/// </summary>
		/// <seealso cref="Table"/> 
		/// <seealso cref="PageTable"/> 
        /// <seealso cref="TableAttributes"/> 
		public TableAttributes Attributes
		{
			get { return table.Attributes; }
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// The row collection details of the object in the <see cref="RowCollection"/> class.
		/// </summary>
		/// <seealso cref="Table"/> 
		/// <seealso cref="PageTable"/> 
		public RowCollection Rows
		{
			get { return table.Rows; }
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// The column collection details of the object in the <see cref="ColumnCollection"/> class.
		/// </summary>
		/// <seealso cref="Table"/> 
		/// <seealso cref="PageTable"/> 
		public ColumnCollection Columns
		{
			get { return table.BaseTable.Columns; }
		}
		//-------------------------------------------------------------------
		/// <summary> 
		/// Represents specified bounds and size of table.
		/// </summary>
		/// <seealso cref="Table"/> 
        /// <seealso cref="PageTable"/> 
		public System.Drawing.RectangleF Bounds
		{
			get { return this.bounds; }
			set { this.bounds = value; }
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Construction of lines and breaks of table edges.
		/// </summary>
		/// <seealso cref="Table"/>
        /// <seealso cref="PageTable"/> 
		public System.Collections.ArrayList BorderLines
		{
			set
			{
				this.table.BorderLines = value;
			}
		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Suspends the layout logic for the <see cref="Table"/> object.
		/// This is typically used before performing several 
		/// changes to the table that could affect the table's layout. 
		/// </summary>
		/// <remarks> The method suspends the layout logic and allows to set 
		/// new attributes in any sequence without performing unnecessary
		/// layout operations.
		/// </remarks>
		/// <seealso cref="Table"/>
		/// <seealso cref="ResumeLayout"/>
		/// <seealso cref="PageTable"/>
		public void SuspendLayout()
		{ this.table.BaseTable.SuspendLayout(); }
		/// <summary>
		/// Resumes usage of the layout logic and performs the layout.
		/// </summary>
		/// <seealso cref="Table"/>
		/// <seealso cref="SuspendLayout"/>
		/// <seealso cref="PageTable"/>
		public void ResumeLayout()
		{
			table.BaseTable.ResumeLayout();
			table.BaseTable.PerformLayout();

		}
		//-------------------------------------------------------------------
		/// <summary>
		/// Forces the layout for the table object, which is useful for recording 
		/// any changes into it that need to occur at a specific time.
		/// </summary>
		/// <seealso cref="Table"/>
		/// <seealso cref="SuspendLayout"/>
		/// <seealso cref="ResumeLayout"/>
		/// <seealso cref="PageTable"/>
		public void PerformLayout()
		{	
			table.BaseTable.PerformLayout();
		}
	}
}
