/*
 * Kinds of number format section, numbered from zero with Unknown first.
 */
using GrapeCity.Documents.Excel.Core;
using System.Runtime.CompilerServices;

namespace GrapeCity.Documents.Excel
{
	enum NumberSectionKind
	{
		Unknown,
		Positive,
		Negative,
		PositiveOrZero,
		AllNumbers,
		Zero,
		Text,
		Useless
	}
}
