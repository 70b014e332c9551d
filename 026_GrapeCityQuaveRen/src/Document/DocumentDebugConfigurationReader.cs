/*
 * Reads the DocumentDebug configuration section as a dictionary into the Log flag and Filename;
 * when the section is absent both keep false and null.
 */
using System.Collections.Generic;
using System.Configuration;

namespace GrapeCity.QuaveRen.Document
{
    internal sealed class DocumentDebugConfigurationReader
    {
        private string filename;
        private bool isLog;

		public string Filename { get { return filename; } }
		public bool Log { get { return isLog; } }

        public void ReadSettings()
        {
            try
            {
                System.Collections.IDictionary ConfigSettings = (System.Collections.IDictionary)System.Configuration.ConfigurationSettings.GetConfig( "DocumentDebug" );
                if ( ConfigSettings != null )
                {
                    // Only ConfigurationException is caught, so a missing or non-boolean Log value
                    // throws out of ReadSettings, and Filename is then not set.
                    isLog = bool.Parse( ( string )ConfigSettings[ "Log" ] );
                    filename = ( string )ConfigSettings[ "Filename" ];
                }
            }
            catch ( ConfigurationException )
            {
            }
        }
    }
}
