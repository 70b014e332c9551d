/*
 * Runs a callback under an asserted code access permission and tells it, through its bool
 * argument, whether the assert took effect.
 */
using System;

namespace GrapeCity.QuaveRen {
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class AssertionHelper
	{
		public static void ExecuteWithMemberAccessAssert(Action<bool> action)
		{
			// The lambda only forwards the flag, so the callback gets the result of asserting
			// member-access reflection permission.
			ExecuteWithAssert(new System.Security.Permissions.ReflectionPermission(System.Security.Permissions.ReflectionPermissionFlag.MemberAccess), access => action(access));
		}

		[System.Security.SecuritySafeCritical]
		public static void ExecuteWithAssert(System.Security.CodeAccessPermission permission, Action<bool> action)
		{
			if (permission == null)
			throw new ArgumentNullException("permission");
			if (action == null)
			throw new ArgumentNullException("action");
			bool flag = false;
			bool flag2 = false;
			try
			{
				permission.Assert();
				flag = true;
				flag2 = true;
				action.Invoke(true);
			}
			catch (System.Security.SecurityException)
			{
				action.Invoke(false);
			}
			catch (System.InvalidOperationException)
			{
				if (flag2)
				{
					throw;
				}
				action.Invoke(false);
			}
			finally
			{
				// Reverts only when Assert succeeded, so a failed assert never reverts an assert
				// made elsewhere.
				if (flag)
				{
					System.Security.CodeAccessPermission.RevertAssert();
				}
			}
		}
	}
}
