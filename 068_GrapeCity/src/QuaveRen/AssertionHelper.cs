using System;
using System.ComponentModel;
using System.Security;
using System.Security.Permissions;

namespace GrapeCity.QuaveRen
{
	/// <summary>
	/// Contains assertion helper methods used in QuaveRen and in AR controls' .NET API. 
	/// Normal users should not use that class.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class AssertionHelper
	{
		/// <summary>
		/// Executes the action with the MemberAccess reflection assertion. Silently handles via callback parameter
		/// if the assertion has failed (eg. trusted code has added SecurityPermissionFlag.NoFlags setting to the NamedPermissionSet assigned to the AppDomain).
		/// </summary>
		/// <param name="action">The action that will be executed, callbacks with the assert result.</param>
		public static void ExecuteWithMemberAccessAssert(Action<bool> action)
		{
			// The wrapper lambda only forwards the flag; the action receives false when the assert
			// could not be made.
			ExecuteWithAssert(new ReflectionPermission(ReflectionPermissionFlag.MemberAccess), (bool access) => { action(access); });
		}

		/// <summary>
		/// Executes the action with provided asserted permission. Silently handles via callback parameter
		/// if the assertion has failed (eg. trusted code has added SecurityPermissionFlag.NoFlags setting to the NamedPermissionSet assigned to the AppDomain).
		/// </summary>
		/// <param name="permission">The permission to assert.</param>
		/// <param name="action">The action that will be executed, callbacks with the assert result.</param>
		[SecuritySafeCritical]
		public static void ExecuteWithAssert(CodeAccessPermission permission, Action<bool> action)
		{
			if (permission == null)
			{
				throw new ArgumentNullException("permission");
			}
			if (action == null)
			{
				throw new ArgumentNullException("action");
			}
			// The flags are set together once Assert returns, so an InvalidOperationException with
			// them still false came from Assert itself, not from the action.
			bool reverted = false;
			bool asserted = false;
			try
			{
				permission.Assert();
				asserted = true;
				reverted = true;

				// The action runs while the assert is active and sees true; a SecurityException it
				// throws is reported by calling it again with false.
				action(true);
			}
			catch (SecurityException)
			{
				action(false);
			}
			catch (InvalidOperationException)
			{
				// CodeAccessPermission.Assert throws InvalidOperationException if StackWalkPermission is missing for FullTrust permission. Can happen in Medium Trust.
				// https://msdn.microsoft.com/en-us/library/system.security.permissions.codeaccesspermission.assert%28v=vs.110%29.aspx
				// Rethrow the exception if the problem is in the action. Otherwise let the caller decide if the assertion failure is critical by setting asserted to false.
				if (reverted)
				{
					// The exception came from inside the action, so it propagates unchanged
					// instead of calling the action a second time.
					throw;
				}
				action(false);
			}
			finally
			{
				// RevertAssert is called only after a successful Assert, so a failed assert never
				// reverts a frame it did not modify.
				if (asserted)
				{
					CodeAccessPermission.RevertAssert();
				}
			}
		}
	}
}
