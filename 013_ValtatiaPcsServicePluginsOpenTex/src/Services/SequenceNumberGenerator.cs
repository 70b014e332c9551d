using Valtatia.PcsServicePlugins.OpenText.Config;
using Valtatia.PcsServicePlugins.OpenText.Database.SMS;
using Valtatia.PcsServicePlugins.OpenText.Dto;
using PlantControlSystem.Service.DataContracts;
using System;
using System.Collections.Concurrent;
using System.Data.SqlClient;
using System.Threading;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.OpenText.Services;

/// <summary>
/// Provides a service for generating sequence numbers for the EDI address.
/// </summary>
public class SequenceNumberGenerator
{
    /// <summary>
    /// Numbers outgoing interchanges for this EDI address, continuing on from the highest number
    /// already stored in SMSEDIControlMessages.
    /// </summary>
    private readonly EdiMetaData _ediMetaData;
    private readonly IPluginDatabaseService _pluginDatabaseService;
    private readonly OpenTextConfig _openTextConfig;
    private long _initial;

    public SequenceNumberGenerator(
        EdiMetaData ediMetaData,
        IPluginDatabaseService pluginDatabaseService,
        OpenTextConfig openTextConfig)
    {
        _ediMetaData = ediMetaData;
        _pluginDatabaseService = pluginDatabaseService;
        _openTextConfig = openTextConfig;
    }

    /// <summary>
    /// Get the next number.
    /// </summary>
    public long GetNextNumber()
    {
        // Interlocked makes concurrent callers each get a distinct value; before Init runs the
        // count starts from 0.
        return Interlocked.Increment(ref _initial);
    }

    /// <summary>
    /// Load the initial value relative to records in the db
    /// </summary>
    public async Task Init()
    {
        await GetCurrentHighest();
    }

    /// <summary>
    /// Get the highest number from the database relative to records in SMSEDIControlMessages
    /// </summary>
    private async Task GetCurrentHighest()
    {
        using var sqlConnection = new SqlConnection(_pluginDatabaseService.SmsConnectionString);
        await sqlConnection.OpenAsync();
        
        // Only rows inside the configured date window are considered, so numbers used outside it
        // can be issued again.
        var highest = await DbSMSEDIControlMessages.GetNextHighestSequenceNumberFrom(
            _ediMetaData.EdiAddress, 
            DateTime.Now.AddDays(-_openTextConfig.EdiNumberLowerBoundCutOff), 
            DateTime.Now.AddDays(_openTextConfig.EdiNumberUpperBoundCutOff), 
            sqlConnection);
        
        _initial = highest;
    }
}
