/*
 * Two image markers: None, the zero default, and IntersectsWithText, valued one.
 */
using GrapeCity.Documents.Pdf.TextMap;

namespace GrapeCity.Documents.Pdf.Recognition.Core
{
	internal enum ImageFlags
	{
		None,
		IntersectsWithText
	}
}
