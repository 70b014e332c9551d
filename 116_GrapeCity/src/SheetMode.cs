using System;

namespace GrapeCity.QuaveRen.Export .Excel .Page 
{
	/// <summary>
	/// The sheet mode of the resulting excel output.  This controls how content is scaled and placed onto sheets, orientated
	/// sheets and named sheets.
	/// </summary>
	public enum SheetMode
	{
		/// <summary>
		/// All pages will be exported to a single sheet, sheets are not orientated to await pages.
		/// </summary>
		SingleSheet,
		/// <summary>
		/// A single section is exported per single sheet.
		/// </summary>
		SectionPerSheet,
		/// <summary>
		/// A single page is exported per single sheet.  Output is scaled to fit as per printing configuration.
		/// </summary>
		PagePerSheet,
	}
}
