using System;
using System.Security;
using System.Security.Permissions;
using System.ComponentModel;

namespace GrapeCity.QuaveRen
{
    /// <summary>
    /// Provides helpers methods for asserting security and permissions.
    /// For internal use only.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class AssertionHelper
    {
        /// <summary>
        /// Executes the specified <paramref name="action"/> within the ReflectionPermission assert if possible.
        /// <para>
        /// An <paramref name="action" /> receives a value indicating whether the assert is successful
        /// (true - success, otherwise false).
        /// If the assert is unsuccessful, the <paramref name="action"/> should implement partial trust behavior that
        /// does not require the assert.
        /// </para>
        /// </summary>
        /// <param name="action">The action to execute.</param>
        public static void ExecuteWithMemberAccessAssert(Action<bool> action)
        {
            // The action receives true only when the assert succeeded and member access beyond
            // normal visibility is permitted.
            ExecuteWithAssert(new ReflectionPermission(ReflectionPermissionFlag.MemberAccess), access => action(access));
        }

        /// <summary>
        /// Executes the specified <paramref name="action"/> with the specified
        /// <paramref name="permission"/> assert.
        /// </summary>
        /// <param name="permission">The permission to assert.</param>
        /// <param name="action">The action to execute.</param>
        [System.Security.SecuritySafeCritical]
        public static void ExecuteWithAssert(CodeAccessPermission permission, Action<bool> action)
        {
            if (permission == null)
                throw new ArgumentNullException("permission");
            if (action == null)
                throw new ArgumentNullException("action");

            // permissionOverridden ensures RevertAssert runs only after a successful Assert.
            // checkException tells whether an InvalidOperationException came from Assert or from
            // the action.
            bool permissionOverridden = false;
            bool checkException = false;
            try
            {
                permission.Assert();
                permissionOverridden = true;
                checkException = true;
                // Exceptions from the action propagate, except SecurityException, after which the
                // action runs again with false. The action may therefore run twice and should
                // tolerate a partial first run.
                action(true);
            }
            catch (SecurityException)
            {
                action(false);
            }
            catch (InvalidOperationException)
            {
                // Assert throws InvalidOperationException when an assert is already active in this
                // frame, so that case falls back to action(false). The same exception from the
                // action is rethrown unchanged.
                if (checkException)
                    throw;
                action(false);
            }
            finally
            {
                // Removes the assert from this frame so the elevated permission does not outlive
                // the call.
                if (permissionOverridden)
                    CodeAccessPermission.RevertAssert();
            }
        }
    }
}
