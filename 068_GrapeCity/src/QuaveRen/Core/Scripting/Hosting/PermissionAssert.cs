/*
 * Runs a callback with a code access permission asserted and tells it through its bool argument
 * whether the assert succeeded. A SecurityException, whether from the assert or from the action,
 * leads to a second call with false. An InvalidOperationException raised after the assert is
 * rethrown. The assert is reverted only if it was made.
 */
namespace GrapeCity.QuaveRen.Core.Scripting.Hosting
{
	using System;
	using System.ComponentModel;
	using System.Security;
	using System.Security.Permissions;

	/// <summary>Used internally</summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal static class PermissionAssert
	{
		public static void ExecuteWithMemberAccessAssert(Action<bool> action)
		{
			// This is a shortcut that asserts reflection member access.
			ExecuteWithAssert(new ReflectionPermission(ReflectionPermissionFlag.MemberAccess), access => action(access));
		}

		/// <summary>
		/// Executes action with permission asserted.
		/// </summary>
		[System.Security.SecuritySafeCritical]
		public static void ExecuteWithAssert(CodeAccessPermission permission, Action<bool> action)
		{
			if(permission == null)
				throw new ArgumentNullException(nameof(permission));
			if(action == null)
				throw new ArgumentNullException(nameof(action));

			bool asserted = false;
			bool performed = false;
			try
			{
				permission.Assert();
				asserted = true;
				performed = true;
				action(true);
			}
			catch(SecurityException)
			{
				action(false);
			}
			catch(System.InvalidOperationException)
			{
				// This most likely is the action exception.
				if(performed) throw;
				action(false);
			}
			finally
			{
				if(asserted)
					CodeAccessPermission.RevertAssert();
			}
		}
	}
}
