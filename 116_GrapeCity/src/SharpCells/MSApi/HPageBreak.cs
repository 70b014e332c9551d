/*
 * Wraps one horizontal page break for the API. Location exposes it as a one-row range across the
 * break's columns on its worksheet, and setting Type to None removes it through the owning
 * collection.
 */
using System;

using GrapeCity.SharpCells.Implementation;

namespace GrapeCity.SharpCells.MSApi
{
	internal class HPageBreak
	{
		private WorksheetData ws;
		private HPageBreaks owner;
		internal Implementation.HPageBreak impl;
		public HPageBreak(Implementation.HPageBreak impl, HPageBreaks owner, WorksheetData ws)
		{
			this.impl = impl;
			this.owner = owner;
			this.ws = ws;
		}

		public PageBreakExtent Extent
		{
			get { return PageBreakExtent.Full; }
		}

		public Range Location
		{
			get
			{
				return Range.GetRange(ws, impl.Row, impl.FirstColumn, impl.Row, impl.LastColumn);
			}
			set
			{
				// Only the row moves; the break's column span is kept.
				impl.Row = value.Row;
			}
		}

		public PageBreak Type
		{
			get
			{
				return PageBreak.Manual;
			}
			set
			{
				if (value == PageBreak.None)
				{
					Delete();
				}
			}
		}

		public void Delete()
		{
			owner.Remove(this);
		}


	}
}
