/*
 * Resolves a service object by its System.Type and returns it as an object.
 */
namespace GrapeCity.Documents.Excel
{
    internal interface IServiceHost
    {
        object GetService(System.Type serviceType);
    }
}
