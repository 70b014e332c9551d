/*
 * Runs a callback under an asserted code-access permission and passes it a flag telling whether
 * the assert took effect. If the assert itself is refused, the callback still runs with false. The
 * assert is reverted in the finally block only if it succeeded.
 */
using System;
using System.Security;
using System.Security.Permissions;

namespace GrapeCity.QuaveRen.Web.Internal
{
    /// <summary>
    /// A util class for SandBox.
    /// </summary>
    internal class SecurityAssert
    {
        public static void ExecuteWithMemberAccessAssert(Action<bool> action)
        {
            // Asserts reflection member access for the callback.
            ExecuteWithAssert(new ReflectionPermission(ReflectionPermissionFlag.MemberAccess), access => action(access));
        }

        [SecuritySafeCritical]
        public static void ExecuteWithAssert(CodeAccessPermission permission, Action<bool> action)
        {
            if (permission == null)
                throw new ArgumentNullException(nameof(permission));
            if (action == null)
                throw new ArgumentNullException(nameof(action));
            bool permissionAsserted = false;
            // Set only after Assert returns, so exceptions thrown by the callback itself are
            // rethrown instead of running it a second time.
            bool throwSecurityException = false;
            try
            {
                permission.Assert();
                permissionAsserted = true;
                throwSecurityException = true;
                action(true);
            }
            catch (SecurityException)
            {
                // A SecurityException before the assert took effect means the assert was denied,
                // so the action runs without elevated rights.
                if (throwSecurityException)
                    throw;
                action(false);
            }
            catch (InvalidOperationException)
            {
                // Assert also throws this when an assert is already active in the calling frame;
                // it is handled like a refusal.
                if (throwSecurityException)
                    throw;
                action(false);
            }
            finally
            {
                // Reverting only after a successful assert avoids reverting an assert this method
                // did not make.
                if (permissionAsserted)
                    CodeAccessPermission.RevertAssert();
            }
        }
    }
}
