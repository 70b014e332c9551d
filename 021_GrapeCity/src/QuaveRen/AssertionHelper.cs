/*
 * Runs a callback under an asserted code-access permission, and passes it a bool that says whether
 * the assert took effect. ExecuteWithMemberAccessAssert passes a reflection member-access
 * permission to ExecuteWithAssert.
 */
using System;
using System.Security.Permissions;
using System.Security;

namespace GrapeCity.QuaveRen
{
    internal class AssertionHelper
    {
        public static void ExecuteWithMemberAccessAssert(Action<bool> action)
        {
            ExecuteWithAssert(new ReflectionPermission(ReflectionPermissionFlag.MemberAccess), (access) =>
                                                                                                {
                                                                                                    action(access);
                                                                                                });
        }

        [System.Security.SecuritySafeCritical]
        public static void ExecuteWithAssert(CodeAccessPermission permission, Action<bool> action)
        {
            if(permission == null)
                throw new ArgumentNullException("permission");

            if(action == null)
                throw new ArgumentNullException("action");

            // asserted controls the RevertAssert in finally; rethrow tells failures from Assert
            // apart from failures in the action.
            bool asserted = false;
            bool rethrow = false;
			
            try
            {
                permission.Assert();
                asserted = true;
                rethrow = true;
                action(true);
            }
            catch(SecurityException)
            {
                // A SecurityException from Assert or from action(true) runs the action again with
                // false.
                action(false);
            }
            catch(InvalidOperationException)
            {
                // Before the assert succeeds, an InvalidOperationException leads to action(false);
                // once rethrow is set, one from the action propagates.
                if(rethrow)
                    throw;
                action(false);
            }
            finally
            {
                // Reverts only an assert that actually succeeded.
                if(asserted)
                    CodeAccessPermission.RevertAssert();
            }
        }
	}
}
