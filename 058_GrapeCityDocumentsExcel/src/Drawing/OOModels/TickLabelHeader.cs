/*
 * TickLabelElement subtype that adds no members.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

#nullable disable
internal class TickLabelHeader : TickLabelElement
{
}
