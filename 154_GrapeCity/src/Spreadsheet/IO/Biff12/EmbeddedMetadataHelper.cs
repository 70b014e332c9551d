using GrapeCity.Spreadsheet.IO.OpenXml;
namespace GrapeCity.Spreadsheet.IO.Biff12
{
}
