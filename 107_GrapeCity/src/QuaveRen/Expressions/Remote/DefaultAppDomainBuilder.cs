/*
 * Creates one secondary AppDomain on the first GetAppDomain call and returns that same domain on
 * later calls. ReleaseAppDomain unloads it, and the next GetAppDomain call builds a fresh one.
 */
using System;
using System.ComponentModel;
using System.Security;

namespace GrapeCity.QuaveRen.Expressions.Remote
{
	/// <summary>
	/// Builder which wraps app domain creation logic.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class DefaultAppDomainBuilder : IAppDomainBuilder
	{
		private AppDomain _customAppDomain;

		public AppDomain GetAppDomain()
		{
			if (this._customAppDomain == null)
			{
				var currentDomain = AppDomain.CurrentDomain;
				var currentSetup = currentDomain.SetupInformation;
				var currentEvidence = currentDomain.Evidence;

				// Assembly probing in the new domain starts at the folder of the executing
				// assembly's file, not at the current domain's base.
				var binpath = new System.IO.FileInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).Directory.FullName;
				var setupInformation = new AppDomainSetup
				{
					ApplicationBase = binpath, // ignore other base paths
					ApplicationName = currentSetup.ApplicationName,
					ConfigurationFile = currentSetup.ConfigurationFile,
					PrivateBinPath = currentSetup.PrivateBinPath,
				};
				// The hex tick count gives domains created at different times distinct names.
				var adName = string.Format(
					"Restricted Domain: {0:x}",
					DateTime.Now.Ticks);
				this._customAppDomain = AppDomain.CreateDomain(adName, currentEvidence, setupInformation, new System.Security.PermissionSet(System.Security.Permissions.PermissionState.Unrestricted));
			}
			return this._customAppDomain;
		}

		public void ReleaseAppDomain()
		{
			if (this._customAppDomain != null)
			{
				AppDomain.Unload(this._customAppDomain);
				// Clearing the field makes a second release do nothing.
				this._customAppDomain = null;
			}
		}
	}
}
