/*
 * Loads two optional debug settings, a logging flag and a target file name, from the DocumentDebug
 * configuration section. Log and Filename stay false and null until ReadSettings has run.
 */
using System.Collections;
using System.Configuration;

namespace GrapeCity.QuaveRen.Document
{
    /// <summary>
    /// Reads the document debug settings from the application configuration.
    /// </summary>
    internal sealed class DocumentDebugConfigurationReader
    {
        private string filename;
        private bool isLog;

        public string Filename
        {
            get { return filename; }
        }

        public bool Log
        {
            get { return isLog; }
        }

        public void ReadSettings()
        {
            try
            {
                // When the section is absent, GetConfig returns null and both fields keep their
                // defaults. A ConfigurationException is swallowed in the same way.
                var settings = (IDictionary)ConfigurationSettings.GetConfig("DocumentDebug");
                if (settings != null)
                {
                    isLog = bool.Parse((string)settings["Log"]);
                    filename = (string)settings["Filename"];
                }
            }
            catch (ConfigurationException)
            {
            }
        }
    }
}
