using System;

namespace GrapeCity.QuaveRen.Expressions.Remote
{
	// This appdomain builder uses current domain.
	// If you want to use another domain, you can implement this interface.
	internal class DefaultAppDomainBuilder : IAppDomainBuilder
	{
		/// <summary>
		/// Always the current domain, so custom code loads next to the caller.
		/// </summary>
		public AppDomain GetAppDomain()
		{
			return AppDomain.CurrentDomain;
		}
		
		/// <summary>
		/// Nothing to release, since the current domain must not be unloaded.
		/// </summary>
		public void ReleaseAppDomain(){ }
	}
}
