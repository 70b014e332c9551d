using GrapeCity.Documents.Excel.Core;
using GrapeCity.Documents.Excel.Expressions;
using GrapeCity.Documents.Excel.Functions;

namespace GrapeCity.Documents.Excel.Template
{
}
