/*
 * Holds the PCS and SMS database connection strings, set once in the constructor and read-only
 * after, and exposes them to callers through IPluginDatabaseService.
 */
using PlantControlSystem.Service.DataContracts;

namespace Valtatia.PcsServicePlugins.OpenText.Dto
{
    public class ConnectionStrings : IPluginDatabaseService
    {
        public ConnectionStrings(string pcsConnectionString, string smsConnectionString) 
        {
            PcsConnectionString = pcsConnectionString;
            SmsConnectionString = smsConnectionString;
        }
        public string PcsConnectionString { get; }
        public string SmsConnectionString { get; }
    }
}
