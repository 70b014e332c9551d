/*
 * Runs an action under an asserted code-access permission, passing true when the assert held and
 * false when it was refused, then reverts the assert.
 */
using System;
using System.Security;
using System.Security.Permissions;

namespace GrapeCity.QuaveRen
{
	internal class AssertionHelper
	{
		[SecuritySafeCritical]
		public static void ExecuteWithAssert(CodeAccessPermission permission, Action<bool> action)
		{
			if (permission == null)
				throw new ArgumentNullException("permission");
			if (action == null)
				throw new ArgumentNullException("action");
			bool flag1 = false;
			bool flag2 = false;
			try
			{
				permission.Assert();
				flag1 = true;
				flag2 = true;
				action(true);
			}
			catch (SecurityException ex)
			{
				action(false);
			}
			catch (InvalidOperationException ex)
			{
				// Set only after Assert succeeds, so an InvalidOperationException from the action
				// itself is rethrown, while one from Assert falls back to action(false).
				if (flag2)
					throw;
				else
					action(false);
			}
			finally
			{
				if (flag1)
					CodeAccessPermission.RevertAssert();
			}
		}

		public static void ExecuteWithMemberAccessAssert(Action<bool> action)
		{
			ExecuteWithAssert(new ReflectionPermission(ReflectionPermissionFlag.MemberAccess), access => action(access));
		}
	}
}
