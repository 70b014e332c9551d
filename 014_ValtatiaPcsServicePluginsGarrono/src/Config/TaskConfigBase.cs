/*
 * Base for every task configuration. Its constructor reads the endpoint parts and looks up two
 * employee records in the SMS database, so building any derived config needs a reachable database
 * and valid employee codes. Derived constructors run their own parameter reads only after this
 * succeeds, and any failure here aborts construction before them.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Microsoft.Win32;
using PlantControlSystem.Service.DataContracts;
using Valtatia.PcsServicePlugins.Syrelix.Database.SMS;
using Microsoft.Extensions.Http;

namespace Valtatia.PcsServicePlugins.Garronor.Config
{
    public class TaskConfigBase
    {
        public DbSmsEmployee SmsEmployee { get; set; }    
        public DbSmsEmployee SmsSalesRep { get; set; }
        public bool EnablePayloadLogging { get; set; }
        public string Scheme { get; set; }
        public string Path { get; set; }
        public int? Port { get; set; }
        public string BaseUri { get; set; }

        /// <summary>
        /// Runs before the body of every derived constructor, so the database lookups and their
        /// exceptions happen before any derived parameter is read.
        /// </summary>
        public TaskConfigBase(Dictionary<string, string> parameters, IPluginDatabaseService dbPluginService)
        {
            Initialise(parameters, dbPluginService);
        }

        private void Initialise(Dictionary<string, string> parameters, IPluginDatabaseService dbPluginService)
        {
            // These required URI parts are read before the connection opens, so a missing key
            // fails without touching the database.
            BaseUri = ParamsHelper.GetParamString(parameters, "BaseUri");
            Scheme = ParamsHelper.GetParamString(parameters, "Scheme");
            Path = ParamsHelper.GetParamString(parameters, "Path");
            // Optional: stays null when the key is absent or blank.
            Port = ParamsHelper.GetNonRequiredParamInt(parameters, "Port");
            
            // The connection is opened once and shared by both employee lookups, then closed when
            // the using block ends.
            using (var smsConnection = new SqlConnection(dbPluginService.SmsConnectionString))
            {
                smsConnection.Open();
                
                // The parameter must be an integer employee code; non-numeric text throws before
                // any query runs.
                var intSmsRep = ParamsHelper.GetParamInt(parameters, "SmsEmployee");
                SmsEmployee = DbSmsEmployee.LoadByCode(intSmsRep, smsConnection, null);
                
                // A code that matches no employee is treated as a configuration error, so
                // construction stops here.
                if (SmsEmployee == null)
                {
                    throw new ApplicationException($"Employee code {intSmsRep} was not found in the SMS database");
                }
                
                intSmsRep = ParamsHelper.GetParamInt(parameters, "SmsSalesRep");
                SmsSalesRep = DbSmsEmployee.LoadByCode(intSmsRep, smsConnection, null);
                
                if (SmsSalesRep == null)
                {
                    throw new ApplicationException($"Sales rep code {intSmsRep} was not found in the SMS database");
                }
                
                // Optional, defaulting to false when the key is absent.
                EnablePayloadLogging = ParamsHelper.GetParamBool(parameters, "EnablePayloadLogging", false);
            }
        }
    }
}
