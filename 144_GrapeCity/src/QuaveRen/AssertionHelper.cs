/*
 * Runs a callback under an asserted code-access permission and tells the callback whether the
 * assert took effect. The assert is reverted in all cases once it has succeeded.
 */
using System;

namespace GrapeCity.QuaveRen
{
	internal class AssertionHelper
	{
		/// <summary>
		/// Shortcut that asserts reflection MemberAccess; the callback receives true if the assert
		/// succeeded.
		/// </summary>
		public static void ExecuteWithMemberAccessAssert(Action<bool> action)
		{
			ExecuteWithAssert(
				new System.Security.Permissions.ReflectionPermission(System.Security.Permissions.ReflectionPermissionFlag.MemberAccess),
				access =>
				{
					action(access);
				}
			);
		}

		[System.Security.SecuritySafeCritical]
		public static void ExecuteWithAssert(System.Security.CodeAccessPermission permission, Action<bool> action)
		{
			if (permission == null)
			{
				throw new System.ArgumentNullException("permission");
			}
			else if (action == null)
			{
				throw new System.ArgumentNullException("action");
			}
			else
			{
				bool asserted = false;
				bool hasAssert = false;
				try
				{
					// Both flags are set only after Assert returns, so an exception from Assert
					// itself leaves them false.
					permission.Assert();
					asserted = true;
					hasAssert = true;
					action(true);
				}
				catch (System.Security.SecurityException)
				{
					// A SecurityException thrown by the callback itself also lands here, so the
					// callback can run a second time with false.
					action(false);
				}
				catch (InvalidOperationException)
				{
					// An InvalidOperationException raised after the assert came from the callback
					// and is rethrown; one raised by Assert itself makes the callback run without
					// the assert.
					if (hasAssert)
					{
						throw;
					}
					else
					{
						action(false);
					}
				}
				finally
				{
					if (asserted)
					{
						// Reverting only after a successful assert keeps the handler from touching
						// an assert it did not make.
						System.Security.CodeAccessPermission.RevertAssert();
					}
				}
			}
		}
	}
}
