/*
 * Factory whose CreateServices returns a set of IExcelServices.
 */
namespace GrapeCity.Documents.Excel
{
    internal interface IExcelServicesFactory
    {
        IExcelServices CreateServices();
    }
}
