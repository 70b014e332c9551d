/*
 * Contract for reading one configuration value by key from a database.
 */
using System.Threading.Tasks;

namespace Valtatia.BusinessCentral
{
    public interface IPcsConfigService
    {
        Task<string> GetValue(string strConfigKey, string strConnectionString);
    }
}
