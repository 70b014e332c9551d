/*
 * Holds one settable INumberParser, exposed as the Section property.
 */
using GrapeCity.Documents.Excel.Core;

namespace GrapeCity.Documents.Excel
{
	#region IClosableFormat

	internal interface IFormatSectionHolder
	{
		INumberParser Section { get; set; }
	}

	#endregion IClosableFormat
}
