/*
 * Runs a callback under an asserted code access permission and tells it, through a boolean,
 * whether the assert took effect. ExecuteWithMemberAccessAssert only supplies a
 * ReflectionPermission for MemberAccess.
 */
using System;
using System.ComponentModel;
using System.Security;
using System.Security.Permissions;

namespace GrapeCity.QuaveRen.Core.Scripting
{
  /// <summary>
  /// Provides assertion methods.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  internal static class AssertionHelper
  {
    /// <summary>
    /// Executes the action in context with the ReflectionPermission/MemberAccess assert.
    /// </summary>
    public static void ExecuteWithMemberAccessAssert(Action<bool> action)
    {
      ExecuteWithAssert(
        new ReflectionPermission(ReflectionPermissionFlag.MemberAccess),
        access => action(access));
    }

    /// <summary>
    /// Executes the action in context with specified permission assert.
    /// </summary>
    [SecuritySafeCritical]
    public static void ExecuteWithAssert(CodeAccessPermission permission, Action<bool> action)
    {
      if (permission == null)
      {
        throw new ArgumentNullException(nameof(permission));
      }
      if (action == null)
      {
        throw new ArgumentNullException(nameof(action));
      }

      // wasAsserted turns true only after Assert returns. Below, this decides whether an
      // InvalidOperationException is rethrown or answered with a run without the assert.
      bool wasDemanded = false;
      bool wasAsserted = false;
      try
      {
        permission.Assert();
        wasDemanded = true;
        wasAsserted = true;
        action(true);
      }
      catch (SecurityException)
      {
        // A SecurityException from the callback itself also leads to a second run with false, so a
        // callback can execute twice.
        var fullyTrusted = AppDomain.CurrentDomain.IsFullyTrusted;
        action(false);
      }
      catch (InvalidOperationException)
      {
        var fullyTrusted = AppDomain.CurrentDomain.IsFullyTrusted;
        if (wasAsserted)
        {
          throw;
        }

        action(false);
      }
      finally
      {
        if (wasDemanded)
        {
          CodeAccessPermission.RevertAssert();
        }
      }
    }
  }
}
