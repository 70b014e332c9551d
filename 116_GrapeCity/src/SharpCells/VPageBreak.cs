using System;
using Impl = GrapeCity.SharpCells.MSApi;

namespace GrapeCity.SharpCells
{
	/// <summary>
	/// Represents a vertical page break.
	/// </summary>
	internal sealed class VPageBreak
	{
		/// <summary>
		/// Forwards to the page break object of the same name in the MSApi namespace.
		/// </summary>
		private Impl.VPageBreak impl;

		internal VPageBreak(Impl.VPageBreak impl)
		{
			this.impl = impl;
		}

		/// <summary>
		/// Returns the extent of the page break.
		/// </summary>
		public PageBreakExtent Extent
		{
			get { return this.impl.Extent; }
		}

		/// <summary>
		/// Returns a range object representing the cell of the page break.
		/// </summary>
		public Range Location
		{
			get { return new Range(this.impl.Location); }
		}

		/// <summary>
		/// Gets or sets page break type.
		/// </summary>
		public PageBreak Type
		{
			get { return this.impl.Type; }
			set { this.impl.Type = value; }
		}

		/// <summary>
		/// Removes the page break from the worksheet.
		/// </summary>
		public void Delete()
		{
			this.impl.Delete();
		}
	}
}
