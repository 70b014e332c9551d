/*
 * Supplies a System.Data DataSet that holds template data.
 */
using System.Data;

namespace GrapeCity.Documents.Excel
{
    internal interface ITemplateSource
    {
        DataSet Data { get; }
    }
}
