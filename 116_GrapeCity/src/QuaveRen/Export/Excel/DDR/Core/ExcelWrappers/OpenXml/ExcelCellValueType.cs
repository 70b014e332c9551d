namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers.OpenXml
{	internal enum ExcelCellValueType { Unknown,  String , SharedString,   Number,      Boolean ,   Error }
}
