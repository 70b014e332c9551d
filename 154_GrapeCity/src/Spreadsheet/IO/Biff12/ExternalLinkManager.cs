using GrapeCity.Spreadsheet.Office;
using GrapeCity.Spreadsheet.Office.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.Cloud;
using GrapeCity.Spreadsheet.Xml;
namespace GrapeCity.Spreadsheet.IO.Biff12
{
}
