/*
 * Vertical and horizontal grid lines each keep a bounds rectangle, two cell lists for the cells on
 * either side, and previous/next links that let callers chain lines in order. The cell lists are
 * created only on first access through their properties. The other methods check the fields
 * directly, so they never create a list. Reset empties a line for reuse but keeps its list
 * objects, while Dispose empties the lists and drops them.
 */
using System;
using DataDynamics.Utility;
using System.Drawing;

namespace GrapeCity.QuaveRen.Document.Section
{
	internal sealed class VerticalLine : IDisposable
	{
		#region Fields

		private bool disposed;
		/// <summary>
		/// Stays null until LeftCells is first read. The null checks in Dispose, Reset and ToString
		/// rely on this.
		/// </summary>
		private System.Collections.ArrayList leftCells;
		private System.Collections.ArrayList rightCells;
		private RectangleF bounds;
		/// <summary>
		/// Neither Reset nor Dispose touches a neighbour, so the neighbour's link back to this line
		/// stays in place.
		/// </summary>
		private VerticalLine prevLine;
		private VerticalLine nextLine;

		#endregion Fields

		#region Constructors

		public VerticalLine()
		{ }
		
		#endregion Constructors

		#region Properties

		public System.Collections.ArrayList LeftCells
		{
			get
			{
				// Always returns a list. Reading this after Dispose creates a fresh, empty one.
				if ( leftCells == null )
				{
					leftCells = new System.Collections.ArrayList();
				}
				return leftCells;
			}
		}

		public System.Collections.ArrayList RightCells
		{
			get
			{
				if ( rightCells == null )
				{
					rightCells = new System.Collections.ArrayList();
				}
				return rightCells;
			}
		}

		public RectangleF Bounds
		{
			get { return bounds; }
			set { bounds = value; }
		}

		public VerticalLine PrevLine
		{
			get { return prevLine; }
			set { prevLine = value; }
		}

		public VerticalLine NextLine
		{
			get { return nextLine; }
			set { nextLine = value; }
		}
		
		#endregion Properties

		#region Methods

		public void Dispose()
		{
			// This object will be cleaned up by the Dispose method.
			// Therefore, you should call GC.SupressFinalize to
			// take this object off the finalization queue
			// and prevent finalization code for this object
			// from executing a second time.
			Dispose( true );
			GC.SuppressFinalize( this );
		}

		private void Dispose( bool disposing )
		{
			// The disposed flag makes a second call do nothing. With disposing false nothing is
			// released, since only managed lists and links are held.
			if ( disposing && !disposed )
			{
				if ( leftCells != null )
				{
					// Clearing before dropping also empties the list for any caller still holding
					// the reference taken from LeftCells.
					leftCells.Clear();
					leftCells = null;
				}
				if ( rightCells != null )
				{
					rightCells.Clear();
					rightCells = null;
				}
				prevLine = null;
				nextLine = null;
				disposed = true;
			}
		}

		/// <summary>
		/// Unlike Dispose, the list objects survive empty and disposed stays false, so the line can
		/// be filled and linked again.
		/// </summary>
		public void Reset()
		{
			if ( leftCells != null )
			{
				leftCells.Clear();
			}
			if ( rightCells != null )
			{
				rightCells.Clear();
			}
			bounds = RectangleF.Empty;
			prevLine = null;
			nextLine = null;
		}

		public override string ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.AppendFormat( "\tVertical Line, Bounds {0}\r\n", bounds );
			// Reads the field rather than the property, so a line whose lists were never touched
			// prints only its bounds.
			if ( leftCells != null )
			{
				sb.AppendFormat( "\tLeft Cells Count: {0}\r\n", leftCells.Count );
			}
			if ( rightCells != null )
			{
				sb.AppendFormat( "\tRight Cells Count: {0}\r\n", rightCells.Count );
			}			
			return sb.ToString();
		}

		#endregion Methods

	}
	
	/// <summary>
	/// Not sealed, and its disposed flag and Dispose(bool) are open to subclasses.
	/// </summary>
	internal class HorizontalLine : IDisposable
	{
		#region Fields

		protected bool disposed;
		private System.Collections.ArrayList upperCells;
		private System.Collections.ArrayList lowerCells;
		private RectangleF bounds;
		private HorizontalLine prevLine;
		private HorizontalLine nextLine;

		#endregion Fields

		#region Constructors

		public HorizontalLine()
		{ }

		#endregion Constructors

		#region Properties

		public System.Collections.ArrayList UpperCells
		{
			get
			{
				if ( upperCells == null )
				{
					upperCells = new System.Collections.ArrayList();
				}
				return upperCells;
			}
		}

		public System.Collections.ArrayList LowerCells
		{
			get
			{
				if ( lowerCells == null )
				{
					lowerCells = new System.Collections.ArrayList();
				}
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

		#endregion Properties

		#region Methods

		public void Dispose()
		{
			// This object will be cleaned up by the Dispose method.
			// Therefore, you should call GC.SupressFinalize to
			// take this object off the finalization queue
			// and prevent finalization code for this object
			// from executing a second time.
			Dispose( true );
			GC.SuppressFinalize( this );
		}

		/// <summary>
		/// An override that does not call this method leaves the lists and links in place and the
		/// flag unset.
		/// </summary>
		protected virtual void Dispose( bool disposing )
		{
			if ( disposing && !disposed )
			{
				if ( upperCells != null )
				{
					upperCells.Clear();
					upperCells = null;
				}
				if ( lowerCells != null )
				{
					lowerCells.Clear();
					lowerCells = null;
				}
				prevLine = null;
				nextLine = null;
				disposed = true;
			}
		}

		public void Reset()
		{
			if ( upperCells != null )
			{
				upperCells.Clear();
			}
			if ( lowerCells != null )
			{
				lowerCells.Clear();
			}
			bounds = RectangleF.Empty;
			prevLine = null;
			nextLine = null;
		}

		/// <summary>
		/// Cell counts appear only for lists that exist, so a missing line means the list was never
		/// created, not that it is empty.
		/// </summary>
		public override string ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.AppendFormat( "\tHorizontal Line, Bounds {0}\r\n", bounds );
			if ( upperCells != null )
			{
				sb.AppendFormat( "\tUpper Cell Count: {0}\r\n", upperCells.Count );
			}
			if ( lowerCells != null )
			{
				sb.AppendFormat( "\tLower Cell Count: {0}\r\n", lowerCells.Count );
			}
			return sb.ToString();
		}
		#endregion Methods
	}
}
