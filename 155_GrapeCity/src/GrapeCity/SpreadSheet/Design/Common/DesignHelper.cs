/*
 * Queues an action onto the Visual Studio shell's UI thread through reflection, so no
 * Microsoft.VisualStudio.Shell assembly has to be referenced at build time. The caller's version
 * string picks which shell assembly's ThreadHelper type is loaded. The static Generic instance of
 * that type is then read, and its BeginInvoke(Action) overload is called with the action.
 */
using System;
using System.Reflection;

namespace GrapeCity.SpreadSheet.Design.Common
{
    public static class DesignHelper
    {
        public static void VS11OR12ThreadHelperBeginInvoke(Action action, string version)
        {
            string threadHelperTypeFullName = "Microsoft.VisualStudio.Shell.ThreadHelper, Microsoft.VisualStudio.Shell.11.0, Version=11.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a";
            // Only "12.0", "14.0" and "15.0" switch assemblies; any other value, null included,
            // keeps the 11.0 name.
            if (version == "12.0")
            {
                threadHelperTypeFullName = "Microsoft.VisualStudio.Shell.ThreadHelper, Microsoft.VisualStudio.Shell.12.0, Version=12.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a";
            }
            else if (version == "14.0")
            {
                threadHelperTypeFullName = "Microsoft.VisualStudio.Shell.ThreadHelper, Microsoft.VisualStudio.Shell.14.0, Version=14.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a";
            }
            else if (version == "15.0")
            {
                threadHelperTypeFullName = "Microsoft.VisualStudio.Shell.ThreadHelper, Microsoft.VisualStudio.Shell.15.0, Version=15.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a";
            }
            var type = Type.GetType(threadHelperTypeFullName);
            var employedMethod = type.GetMethod("BeginInvoke",
            new Type[] { typeof(System.Action) });
            var employedProperty = type.GetProperty("Generic");
            // If either member is absent, the action is not queued and no error is raised.
            if (employedMethod != null && employedProperty != null)
            {
                var generic = employedProperty.GetValue(null, null);
                employedMethod.Invoke(generic, new object[] { action });
            }
        }
    }
}
