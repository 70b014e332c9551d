using GrapeCity.Documents.Excel.Core;
using GrapeCity.Documents.Excel.Expressions;
using GrapeCity.Documents.Excel.Functions;
using GrapeCity.Documents.ExcelTemplate.Utility;

namespace GrapeCity.Documents.Excel.Template
{
}
