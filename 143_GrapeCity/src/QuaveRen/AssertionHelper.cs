/*
 * Runs a callback under an asserted code-access permission, and its bool argument tells the
 * callback whether the assert took effect. The assert is reverted in finally only if it succeeded.
 */
using System;
using System.Security;
using System.Security.Permissions;

namespace GrapeCity.QuaveRen
{
	internal class AssertionHelper
	{
		public static void ExecuteWithMemberAccessAssert(System.Action<bool> action)
		{
			ExecuteWithAssert(new ReflectionPermission(ReflectionPermissionFlag.MemberAccess), (bool access) =>
			{
				action(access);
			});
		}

		[System.Security.SecuritySafeCritical]
		public static void ExecuteWithAssert(CodeAccessPermission permission, System.Action<bool> action)
		{
            if (permission == null)
			{
				throw new System.ArgumentNullException("permission");
			}
			if (action == null)
			{
				throw new System.ArgumentNullException("action");
			}
			// flag records an assert that must be reverted. flag2 marks that the callback is
			// running, so an InvalidOperationException from the callback is rethrown, while one
			// from Assert makes the callback run with false.
			bool flag = false;
			bool flag2 = false;
			try
			{
                permission.Assert();
				flag = true;
				flag2 = true;
				action.Invoke(true);
			}
			catch (SecurityException)
			{
				// This also catches a SecurityException thrown by the callback after a successful
				// assert, in which case the callback runs a second time with false.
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
				if (flag)
				{
					System.Security.CodeAccessPermission.RevertAssert();
				}
			}
		}
	}
}
