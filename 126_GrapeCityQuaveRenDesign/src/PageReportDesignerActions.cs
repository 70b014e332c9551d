/*
 * Page actions as flags; All is 0x1F, the OR of the five values 1 through 0x10.
 */
using System;

namespace GrapeCity.QuaveRen.Design
{
	[Flags]
	public enum PageReportDesignerActions
	{
		None = 0,
		All = 0x1F,
		AddPage = 1,
		DeletePage = 2,
		DuplicatePage = 4,
		InsertPage = 8,
		RearrangePage = 0x10
	}
}
