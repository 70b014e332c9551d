/*
 * Holds one horizontal line for the border algorithm: its bounds, lists of the cells above and
 * below it, and links to the previous and next lines.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

namespace GrapeCity.QuaveRen
{
	/// <summary>
	/// This is the data structure used by the border algorithm to maintain the
	/// Horizontal line.
	/// </summary>
	internal class HorizontalLine : IDisposable
	{
		private RectangleF bounds = RectangleF.Empty;
		protected bool disposed;//=false

		private ArrayList lowerCells;
		private ArrayList upperCells;
		private HorizontalLine nextLine;
		private HorizontalLine prevLine;

		public HorizontalLine()
		{
		}

		/// <summary>
		/// Created on first read, so merely reading this property allocates a list; Dispose, Reset
		/// and ToString check the field instead.
		/// </summary>
		public ArrayList UpperCells
		{
			get { 
				if(upperCells==null)
					upperCells = new ArrayList();
				return upperCells; 
			}
		}
	
		public ArrayList LowerCells
		{
			get { 
				if(lowerCells==null)
					lowerCells = new ArrayList();
				return lowerCells; 
			}
		}

		public HorizontalLine PrevLine
		{
			get { return prevLine; }
			set { prevLine = value; }
		}

		public HorizontalLine NextLine
		{
			get { return nextLine; }
			set { nextLine = value; }
		}

		public RectangleF Bounds
		{
			get { return bounds; }
			set { bounds = value; }
		}

		/// <summary>
		/// Clears both lists and drops the neighbour links; once disposed is set, later calls do
		/// nothing.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			//Check for Is Disposed 
			if (disposing && !disposed)
			{
				//Dispose code
				if (upperCells != null)
				{
					upperCells.Clear();
					upperCells = null;
				}
				if (lowerCells != null)
				{
					lowerCells.Clear();
					lowerCells = null;
				}
				prevLine = null;
				nextLine = null;
				disposed = true;
			}//if
		}

		/// <summary>
		/// Unlike Dispose, this keeps the existing list objects and leaves disposed unchanged, so
		/// the line can be reused.
		/// </summary>
		public void Reset()
		{
			if (upperCells != null) 
				upperCells.Clear();
			if (lowerCells != null) 
				lowerCells.Clear();
			bounds = RectangleF.Empty;
			prevLine = null;
			nextLine = null;
		}

		/// <summary>
		/// Cell counts appear only for lists that have already been created.
		/// </summary>
		public override string ToString()
		{
			StringBuilder builder = new StringBuilder();
			builder.AppendFormat("\tHorizontal Line, Bounds {0}\r\n", bounds);
			if (upperCells != null) 
				builder.AppendFormat("\tUpper Cell Count: {0}\r\n", upperCells.Count);
			if (lowerCells != null) 
				builder.AppendFormat("\tLower Cell Count: {0}\r\n", lowerCells.Count);
			return builder.ToString();
		}

	}
}
