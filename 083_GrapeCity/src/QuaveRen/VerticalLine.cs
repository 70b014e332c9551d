/*
 * Acts as a reusable node in a doubly linked chain of lines, with cell lists created on first
 * access. Reset empties the lists and clears the bounds and links so the object can be used again;
 * Dispose drops the lists and links for good. ToString reports the bounds, plus cell counts only
 * for lists that already exist.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

namespace GrapeCity.QuaveRen
{
	/// <summary>
	/// Keeps track of the table cells on the left and right of a
	/// vertical border line, together with the line's bounds and its
	/// neighbouring lines.
	/// </summary>
	internal sealed class VerticalLine : IDisposable
	{
		private RectangleF bounds;
		private bool disposed;
		private ArrayList leftCells;
		private VerticalLine nextLine;
		private VerticalLine prevLine;
		private ArrayList rightCells;

		public VerticalLine()
		{
		}

		public ArrayList LeftCells
		{
			get
			{
				if (leftCells == null)
					leftCells = new ArrayList();
				return leftCells;
			}
		}

		public ArrayList RightCells
		{
			get
			{
				if (rightCells == null)
					rightCells = new ArrayList();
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


		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
			// Only releases the references; the cells and the neighbouring lines themselves are
			// not disposed.
			if (disposing && ! disposed)
			{
				if (leftCells != null)
				{
					leftCells.Clear();
					leftCells = null;
				}
				if (rightCells != null)
				{
					rightCells.Clear();
					rightCells = null;
				}
				prevLine  = null;
				nextLine = null;
				disposed = true;
			}
		}

		/// <summary>
		/// Unlike Dispose, this keeps the list instances, so LeftCells and RightCells reuse them
		/// afterwards.
		/// </summary>
		public void Reset()
		{
			if (leftCells != null)
				leftCells.Clear();
			if (rightCells != null)
				rightCells.Clear();
			bounds = RectangleF.Empty;
			prevLine = null;
			nextLine = null;
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("\tVertical Line, Bounds {0}\r\n", bounds);
			if (leftCells != null)
				sb.AppendFormat("\tLeft Cells Count: {0}\r\n", leftCells.Count);
			if (rightCells != null)
				sb.AppendFormat("\tRight Cells Count: {0}\r\n", rightCells.Count);
			return sb.ToString();
		}

	}
}
