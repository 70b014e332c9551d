namespace PlantControlSystem.Service.DataContracts
{
    /// <summary>
    /// The connection strings of the PCS and SMS databases the service is set up for.
    /// </summary>
    public interface IPluginDatabaseService
    {
        string PcsConnectionString { get; }

        string SmsConnectionString { get; }
    }
}
