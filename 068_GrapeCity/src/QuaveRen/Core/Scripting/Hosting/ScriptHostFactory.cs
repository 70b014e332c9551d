/*
 * Creates a CustomCodeHost through the supplied assembly loader and has it load the report's
 * custom code, returning whatever LoadCustomCode yields or null. Build validates its inputs first:
 * a null loader is traced and turned into InvalidOperationException, and a null customCode raises
 * ArgumentNullException. Empty custom code returns null before any host is created. CreateProxy
 * builds the host under a member-access assert. Build then calls LoadCustomCode, wrapping that
 * call in an unrestricted permission assert only when Code text is present.
 */
using System;
using System.Reflection;
using System.Security;
using System.Security.Permissions;
using GrapeCity.QuaveRen.Expressions.Remote;
using GrapeCity.QuaveRen.ReportsCore.Tools;

namespace GrapeCity.QuaveRen.Core.Scripting.Hosting
{
    static class ScriptHostFactory
    {
        public static object Build(
            IAssemblyLoader assemblyLoader,
            CustomCode customCode,
            IInstanceFactory instanceFactory)
        {
            if (assemblyLoader == null)
            {
                System.Diagnostics.Trace.TraceError("assemblyLoader is null.");
                throw new InvalidOperationException("IAssemblyLoader is not available"); //// should never happen
            }

            if (customCode == null)
                throw new ArgumentNullException(nameof(customCode));

            if (customCode.IsEmpty)
                return null;

            // The proxy is created only after the empty check, so empty input never causes a host
            // instance to be built.
            CustomCodeHost proxy = CreateProxy(assemblyLoader, instanceFactory);

            if (!String.IsNullOrEmpty(customCode.Code))
            {
                // The assert stays in effect only for this call, because the finally block reverts
                // it even when LoadCustomCode throws.
                new PermissionSet(PermissionState.Unrestricted).Assert();

                try
                {
                    return proxy.LoadCustomCode(customCode);
                }
                catch (SecurityException)
                {
                    // Only SecurityException is turned into a null result; any other exception
                    // from loading propagates to the caller.
                    return null;
                }
                finally
                {
                    PermissionSet.RevertAssert();
                }
            }

            // Reached when Code is null or empty but modules or class instances exist; this call
            // runs without the permission assert.
            return proxy.LoadCustomCode(customCode);
        }

        private static CustomCodeHost CreateProxy(
            IAssemblyLoader assemblyLoader,
            IInstanceFactory instanceFactory)
        {
            CustomCodeHost proxy = null;

            PermissionAssert.ExecuteWithMemberAccessAssert(_ =>
            {
                // The host type is named by assembly and type full name, and the loader and
                // instance factory are passed as its constructor arguments.
                proxy = (CustomCodeHost)assemblyLoader.CreateInstanceAndUnwrap(
                    typeof(CustomCodeHost).GetTypeInfo().Assembly.FullName,
                    typeof(CustomCodeHost).FullName,
                    new object[] { assemblyLoader, instanceFactory });
            });

            return proxy;
        }
    }
}
