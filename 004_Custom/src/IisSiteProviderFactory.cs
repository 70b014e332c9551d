/*
 * Chooses the site provider from the IIS major version in the local machine registry and keeps the
 * one provider it builds in a static field, so later calls return it without reading the registry
 * again.
 */
using System;
using Microsoft.Win32;

namespace Custom
{
	public static class IisSiteProviderFactory
	{
		private static ISiteProvider _instance;

		public static ISiteProvider Create()
		{
			if (_instance == null)
			{
				var key = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\InetStp");
				if (key == null) throw new Exception("IIS version could not be resolved.");

				var majorVersion = key.GetValue("MajorVersion");
				if (majorVersion == null || !(majorVersion is int)) throw new Exception("IIS version could not be resolved.");

				var version = (int)majorVersion;

				if (version >= 7)
				{
					return _instance = new IisSiteProvider();
				}

				throw new Exception("Unsupported IIS version.");
			}
			return _instance;
		}
	}
}
