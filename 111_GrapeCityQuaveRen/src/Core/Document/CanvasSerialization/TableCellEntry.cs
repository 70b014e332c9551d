using System;
using System.Collections;
using System.Drawing;
using System.Text;

namespace GrapeCity.QuaveRen.Core.Document.CanvasSerialization
{
	/// <summary>
	/// Summary description for HLine.
	/// </summary>
	internal class TableCellEntry: IDisposable
	{
		private RectangleF bounds = new RectangleF();
		protected bool disposed = false;

		private ArrayList lowerCells;
		private TableCellEntry nextLine = null;
		private TableCellEntry prevLine = null;
		private ArrayList upperCells;		// upper cells are used if some cells overlap this cell

		#region Constructor
		public TableCellEntry() : base() 
		{
		}
		
		#endregion

		#region Properties
		public ArrayList UpperCells
		{
			get
			{
				// Created on first access, so the field stays null while no cell overlaps this
				// line; code that must not allocate checks the field instead.
				if (this.upperCells == null) this.upperCells = new ArrayList();
				return this.upperCells;
			}
		}
		public ArrayList LowerCells
		{
			get
			{
				if (this.lowerCells == null) this.lowerCells = new ArrayList();
				return this.lowerCells;
			}
		}
		public TableCellEntry PrevLine
		{
			get { return this.prevLine; }
			set { this.prevLine = value; }
		}
		public TableCellEntry NextLine
		{
			get { return this.nextLine; }
			set { this.nextLine = value; }
		}
		public RectangleF Bounds
		{
			get { return this.bounds; }
			set { this.bounds = value; }
		}
		#endregion

		#region Methods
		/// <summary>
		/// IDisposable.Dispose implementation.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Protected implementation of Dispose pattern.
		/// </summary>
		protected virtual void Dispose(bool isDisposing)
		{
			// A second call does nothing once disposed is set. Afterwards the getters would still
			// create fresh empty lists.
			if (isDisposing == true)
			{
				if (this.disposed == false)
				{
					// dispose managed objects

					// UpperCells array is initialized only if some cells overlap this cell
					if (this.upperCells != null)
					{
						this.upperCells.Clear();
						this.upperCells = null;
					}
					if (this.lowerCells != null)
					{
						this.lowerCells.Clear();		// clear only! this doesn't handle cell's memory clear
						this.lowerCells = null;
					}

					// Only this line's links are cut; the previous and next lines still point to
					// this one.
					this.prevLine = null;			// this doesn't handle cell's memory clear
					this.nextLine = null;			// this doesn't handle cell's memory clear

					// finish
					this.disposed = true;			//prevent from disposing more than once	

				}
			}
		}
        /// <summary>
        /// Keeps the list instances for reuse, unlike Dispose, which drops them. The disposed flag
        /// is left as it is.
        /// </summary>
        public void Reset()
        {
            if (this.upperCells != null)
            {
                this.upperCells.Clear();
            }
            if (this.lowerCells != null)
            {
                this.lowerCells.Clear();		// clear only! this doesn't handle cell's memory clear
            }
            this.bounds = System.Drawing.RectangleF.Empty;

            this.prevLine = null;			// this doesn't handle cell's memory clear
            this.nextLine = null;			// this doesn't handle cell's memory clear
        }
		#endregion

		#region Helper Methods

		public override string ToString()
		{
			StringBuilder buf = new StringBuilder();
			buf.AppendFormat("\tHorizontal Line, Bounds {0}\r\n",this.bounds);
			// Reads the fields rather than the properties, so describing a line never creates
			// lists; a list never touched gets no count line.
			if (this.upperCells != null) buf.AppendFormat("\tUpper Cell Count: {0}\r\n",this.upperCells.Count);
			if (this.lowerCells != null) buf.AppendFormat("\tLower Cell Count: {0}\r\n",this.lowerCells.Count);
			return buf.ToString();
		}
		#endregion
	}
}
