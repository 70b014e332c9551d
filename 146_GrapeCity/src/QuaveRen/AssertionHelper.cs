using System;
using System.Security;
using System.Security.Permissions;

namespace GrapeCity.QuaveRen
{
    /// <summary>
    /// Provides utility methods for work with <see cref="CodeAccessPermission"/>
    /// </summary>
    internal class AssertionHelper
    {
        /// <summary>
        /// Asserts a request for reflection member access during the call to specified <paramref name="action"/>.
        /// </summary>
        /// <param name="action">A method to perform action with specified assert.</param>
        public static void ExecuteWithMemberAccessAssert(Action<bool> action)
        {
            // The wrapper lambda only forwards the flag; action receives true when the assert
            // succeeded and false when it was refused.
            ExecuteWithAssert(new ReflectionPermission(ReflectionPermissionFlag.MemberAccess), new Action<bool>(access =>
                {
                    action(access);
                }));
        }
        /// <summary>
        /// Asserts a request for the specified permission during the call to specified <paramref name="action"/>.
        /// </summary>
        /// <param name="permission">The permission to assert.</param>
        /// <param name="action">A method to perform action with specified assert.</param>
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
            // stackWalked records that Assert succeeded, so RevertAssert runs only when there is
            // an assert to revert.
            bool stackWalked = false;
            bool demand = false;
            try
            {
                permission.Assert();
                stackWalked = true;
                // Once demand is set, exceptions come from action itself rather than from Assert.
                demand = true;
                action(true);
            }
            catch (SecurityException)
            {
                // A refused assert falls back to calling action(false), so callers must cope
                // without the permission.
                action(false);
            }
            catch (InvalidOperationException)
            {
                // InvalidOperationException thrown by action is rethrown; only one raised by
                // Assert (for example, an assert already active on this frame) leads to the
                // fallback.
                if (demand)
                {
                    throw;
                }
                action(false);
            }
            finally
            {
                if (stackWalked)
                {
                    CodeAccessPermission.RevertAssert();
                }
            }
        }
    }
}
