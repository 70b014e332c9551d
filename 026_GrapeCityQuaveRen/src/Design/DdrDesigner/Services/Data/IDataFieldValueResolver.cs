/*
 * Resolves a report item to a value expression for a data field, handing back a label expression
 * and the data set name through out parameters.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data
{
    public interface IDataFieldValueResolver
    {
        bool IsDataField();
        ExpressionInfo ResolveDataFieldValue(ReportItem reportItem, bool aggregate, bool isNumeral, out ExpressionInfo label, out string dataSetName);
    }
}
