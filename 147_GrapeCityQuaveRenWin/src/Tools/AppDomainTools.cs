/*
 * Reports whether the current AppDomain runs with full trust, first demanding an unrestricted
 * permission set; a SecurityException from that demand is stored as false and returned directly on
 * later calls.
 */
using System.Security;
using System.Security.Permissions;

namespace GrapeCity.QuaveRen.Win.Tools
{
	internal static class AppDomainTools
	{
		private static bool? _isFullTrust;
		
		public static bool IsFullTrust
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				if (_isFullTrust.HasValue)
				{
					return _isFullTrust.Value;
				}
				try
				{
					new PermissionSet(PermissionState.Unrestricted).Demand();
					return System.AppDomain.CurrentDomain.IsFullyTrusted;
				}
				catch (SecurityException)
				{
					_isFullTrust = false;
				}
				return _isFullTrust.Value;
			}
		}
	}
}
