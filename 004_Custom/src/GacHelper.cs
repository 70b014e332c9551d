/*
 * Custom action that records in an installer property whether the named Newtonsoft.Json assembly
 * loads from the global assembly cache.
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
            // CustomActionData holds the name of the property to set, not the answer. Any load
            // failure sets that property to "no", and the action still succeeds.
            var ccaName = session["CustomActionData"];
            try
            {
                var assembly = Assembly.ReflectionOnlyLoad("Newtonsoft.Json, Version=7.0.0.0, Culture=neutral, PublicKeyToken=30ad4fe6b2a6aeed");
                var gac = assembly.GlobalAssemblyCache;

                session[ccaName] = gac ? "yes" : "no";
            }
            catch (Exception)
            {
                session[ccaName] = "no";
            }

            return Microsoft.Deployment.WindowsInstaller.ActionResult.Success;
        }
    }
}
