/*
 * Declares DecorationMarker as an empty class with no members or state.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class DecorationMarker;
