/*
 * Custom actions that copy an installer property into HKLM and later restore it to the session
 * while deleting the stored value. Both actions read deferred data shaped as "path;propertyName",
 * log the current value, use the private registry helpers, and turn any exception into a logged
 * NotExecuted result.
 */
using System;
using System.Linq;
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Win32;
using Newtonsoft.Json;

namespace Custom
{
    public class RegistryActions
    {
        /// <summary>
        /// Save property to registry "path" should be relative to HKLM
        /// </summary>
        [CustomAction]
		public static ActionResult PushPropertyToRegistry(Session session)
		{
			try
			{
                var customActionData = session["CustomActionData"];
                // With data such as "SOFTWARE\App;PROP", path becomes "SOFTWARE\App" and the name
                // becomes "PROP". Data with no ';' throws IndexOutOfRangeException, which the
                // catch turns into NotExecuted.
                string[] mas = customActionData.Split(';');
                var path= mas[0];
                var propertyName = mas[1];
                session.Log("PutPropertyToRegistry: session[{0}] = '{1}'", propertyName, session[propertyName]);
                PutToRegistry(path, propertyName, session[propertyName]);
			}
			catch (Exception e)
			{
				session.Log(@"Failed to PutPropertyToRegistry : {0}{1}", Environment.NewLine, e);
				return ActionResult.NotExecuted;
			}
			return ActionResult.Success;
		}

        /// <summary>
        /// Restore property from registry and remove it there, "path" should be relative to HKLM
        /// </summary>
        [CustomAction]
		public static ActionResult PopPropertyFromRegistry(Session session)
		{
			try
			{
                var customActionData = session["CustomActionData"];
                string[] mas = customActionData.Split(';');
                var path = mas[0];
                var propertyName = mas[1];

                session.Log("BEFORE GetPropertyFromRegistry: session[{0}] = '{1}'", propertyName, session[propertyName]);
                // The value is read before it is removed, so it is not lost. If the value is
                // absent, GetValue returns null and ToString throws, so nothing is deleted and the
                // session stays unchanged.
                var value = GetFromRegistry(path, propertyName);
                RemoveFromRegistry(path, propertyName);
                session[propertyName] = value ;
                session.Log("After GetPropertyFromRegistry: session[{0}] = '{1}'", propertyName, session[propertyName]);
			}
			catch (Exception e)
			{
				session.Log(@"Failed to PutPropertyToRegistry : {0}{1}", Environment.NewLine, e);
				return ActionResult.NotExecuted;
			}
			return ActionResult.Success;
		}

		private static string GetFromRegistry(string path, string name) {
			var rk = Registry.LocalMachine.OpenSubKey(path);
			if (rk == null)
			{
				throw new Exception("Could not find such path");
			}
			return rk.GetValue(name).ToString();
		}

		private static void PutToRegistry(string path, string name, string value) {
			// The key is opened writable, or created if it does not exist yet.
			var rk = Registry.LocalMachine.OpenSubKey(path, true) ?? Registry.LocalMachine.CreateSubKey(path);
			rk.SetValue(name, value);
		}

        private static void RemoveFromRegistry(string path, string name) {
			var rk = Registry.LocalMachine.OpenSubKey(path, true) ?? Registry.LocalMachine.CreateSubKey(path);
            if (rk==null)
                return;
			// Passing false means an already missing value is not an error.
			rk.DeleteValue(name, false);
		}


    }
}
