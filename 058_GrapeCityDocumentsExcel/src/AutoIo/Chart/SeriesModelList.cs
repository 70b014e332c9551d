/*
 * Names SingleOrListContainer<SeriesModel> as its own type and adds no members.
 */
using GrapeCity.Documents.Excel.AutoIo;
using GrapeCity.Documents.Excel.AutoIo.Drawing;
namespace GrapeCity.Documents.Excel.AutoIo.Chart;

internal class SeriesModelList : SingleOrListContainer<SeriesModel>
{
}
