/*
 * Checks an assembly argument: null throws ArgumentNullException, and any other assembly makes
 * IsAuthorizationAssembly return true.
 */
using System;
using System.Reflection;

namespace GrapeCity.Win.Core
{
    internal sealed class CodeAccessAuthorization
    {
        internal static bool IsAuthorizationAssembly(Assembly callingAssembly)
        {
            if (null == callingAssembly)
            {
                throw new ArgumentNullException("callingAssembly");
            }

            return true;
        }

    }
}
