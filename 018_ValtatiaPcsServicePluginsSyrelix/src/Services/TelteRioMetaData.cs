/*
 * Bundles two string-keyed lookup tables, SMS product areas and PCS product locations, given once
 * at construction and exposed through read-only properties.
 */
using Valtatia.PcsServicePlugins.Syrelix.Database.PCS;
using Valtatia.PcsServicePlugins.Syrelix.Database.SMS;
using System.Collections.Generic;

namespace Valtatia.PcsServicePlugins.Syrelix.Services
{
    public class TelteRioMetaData
    {
        public TelteRioMetaData(Dictionary<string, DbSmsProductArea> smsProductAreas, Dictionary<string, DbPcsProductLocation> pcsProductLocations)
        {
            // The caller's dictionaries are kept by reference, so changes made through either side
            // are seen by both.
            this.smsProductAreas = smsProductAreas;
            this.pcsProductLocations = pcsProductLocations;
        }
        private Dictionary<string, DbSmsProductArea> smsProductAreas;
        /// <summary>
        /// Getter-only: the dictionary cannot be swapped out, but its entries can still be changed.
        /// </summary>
        public Dictionary<string, DbSmsProductArea> SmsProductAreas => smsProductAreas;

        private Dictionary<string, DbPcsProductLocation> pcsProductLocations;
        public Dictionary<string, DbPcsProductLocation> PcsProductLocations => pcsProductLocations;
    }
}
