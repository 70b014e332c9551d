/*
 * Sets an installer property to 'yes' or 'no', depending on whether a specific Newtonsoft.Json
 * assembly loads from the global assembly cache.
 */
using System;
using System.Reflection;
using Microsoft.Deployment.WindowsInstaller;

namespace Custom
{
    public class GacHelper
    {
        [CustomAction]
        public static ActionResult CheckNewtonsoftJsonInGac(Session session)
        {
            // CustomActionData holds the name of the property to set, not the value to store.
            var sessionPropertyName = session["CustomActionData"];

            try
            {
                const string assemblyName = "Newtonsoft.Json, Version=7.0.0.0, Culture=neutral, PublicKeyToken=30ad4fe6b2a6aeed";
                var assembly = Assembly.ReflectionOnlyLoad(assemblyName);
                var inGac = assembly.GlobalAssemblyCache;
                session[sessionPropertyName] = inGac ? "yes" : "no";
            }
            catch (Exception)
            {
                // Any load failure, including an absent assembly, reports 'no', and the action
                // still returns Success.
                session[sessionPropertyName] = "no";
            }
            return ActionResult.Success;
        }
    }
}
