using System;

namespace GrapeCity.SpreadBuilder.Printing
{
	/// <summary>Enum specifying print order for a page.</summary>
	public enum PagePrintOrder
	{
		/// <summary>Print down to bottom then over.</summary>
		DownThenOver = 0,
		/// <summary>Print over first then down.</summary>
		OverThenDown = 1
	}

	/// <summary>Enum specifying orientation for a page.</summary>
	public enum PagePrintOrientation
	{
		/// <summary>Portrait formatting.</summary>
		Portrait = 1,
		/// <summary>Landscape formatting.</summary>
		Landscape = 2,
	}
}
