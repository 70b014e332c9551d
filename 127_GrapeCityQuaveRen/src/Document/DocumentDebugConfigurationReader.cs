/*
 * Reads the optional "DocumentDebug" configuration section into a log flag and a file name. Until
 * ReadSettings is called, or when the section is absent, Filename stays null and Log stays false.
 */
using System.Collections;
using System.Configuration;

namespace GrapeCity.QuaveRen.Document
{
	internal sealed class DocumentDebugConfigurationReader
	{
		public string Filename
		{
			get { return this.filename; }
		}
		public bool Log
		{
			get { return this.isLog; }
		}
		
		public void ReadSettings()
		{
			try
			{
				IDictionary section = (IDictionary) ConfigurationSettings.GetConfig("DocumentDebug");
				if(section != null)
				{
					this.isLog = bool.Parse((string)section["Log"]);
					this.filename = (string) section["Filename"];
				}
			}
			catch(ConfigurationException)
			{	/* silent trap: Default config is used */}
		}
		string filename = null;
		bool   isLog     = false;
	}
}
