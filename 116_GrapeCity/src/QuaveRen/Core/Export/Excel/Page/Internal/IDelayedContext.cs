/*
 * Returned by IExcelRange.GetDelayedContext; declares one SetValue taking any object.
 */
namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal interface IDelayedContext
    {
        void SetValue(object value);
    }
}
