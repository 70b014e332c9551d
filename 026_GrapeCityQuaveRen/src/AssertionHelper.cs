using System;
using System.ComponentModel;
using System.Security;
using System.Security.Permissions;

namespace GrapeCity.QuaveRen
{
	/// <summary>
	/// Provides methods for executing actions with asserted permissions.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class AssertionHelper
	{
		/// <summary>
		/// Executes the specified <paramref name="action"/> with member access
		/// reflection permission granted.
		/// </summary>
		/// <param name="action">Specified action to execute.</param>
		public static void ExecuteWithMemberAccessAssert(Action<bool> action)
		{
			ExecuteWithAssert(new ReflectionPermission(ReflectionPermissionFlag.MemberAccess), access => action(access));
		}

		/// <summary>
		/// Executes the specified <paramref name="action"/> with the specified permission granted.
		/// </summary>
		/// <param name="permission">Permission to grant while executing <paramref name="action"/>.</param>
		/// <param name="action">Specified action to execute.</param>
		[SecuritySafeCritical]
		public static void ExecuteWithAssert(CodeAccessPermission permission, Action<bool> action)
		{
			if (permission == null) throw new ArgumentNullException("permission");
			if (action == null) throw new ArgumentNullException("action");

			// The flags tell whether a failure came before or after the assert took effect.
			bool assert = false, throwInvalidOperationException = false;

			try
			{
				permission.Assert();

				assert = true;
				// From here on an InvalidOperationException comes from the action itself and is
				// rethrown, not treated as a failed assert.
				throwInvalidOperationException = true;

				action(true);
			}
			catch (SecurityException)
			{
				// A SecurityException makes the action run again with false, whether the assert
				// failed or the action threw it after having already run with true.
				action(false);
			}
			catch (InvalidOperationException)
			{
				if (throwInvalidOperationException)
				{
					throw;
				}

				// Before the assert succeeded, this exception means the assert could not be made,
				// so the action runs without the permission.
				action(false);
			}
			finally
			{
				// RevertAssert is called only when Assert succeeded, leaving the frame unchanged
				// otherwise.
				if (assert)
				{
					CodeAccessPermission.RevertAssert();
				}
			}
		}
	}
}
