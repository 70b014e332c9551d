/*
 * Custom actions copy an agent installer executable into a target folder and delete it again. Each
 * public entry point hands a worker method to the inherited Execute helper, and that helper
 * supplies the data string the worker parses.
 */
using System;
using System.IO;
using Microsoft.Deployment.WindowsInstaller;

namespace Custom
{
    public class AgentInstaller : Custom
    {
        /// <summary>
        /// The copy target and the removal both use this file name, so the two actions always refer
        /// to the same file.
        /// </summary>
        private const string AgentInstallerName = "QuaveRen 12 Server Agent.exe";

        [CustomAction]
        public static ActionResult AddAgentInstaller(Session session)
        {
            return Execute(session, "AddAgentInstaller", DoAddAgentInstaller);
        }

        [CustomAction]
        public static ActionResult RemoveAgentInstaller(Session session)
        {
            return Execute(session, "RemoveAgentInstaller", DoRemoveAgentInstaller);
        }

        static void DoAddAgentInstaller(Session session, string data)
        {
            // Data has the form 'destinationFolder;sourcePath', and a string with fewer than two
            // parts throws IndexOutOfRangeException.
            var arr = data.Split(';');
            var sourcePath = arr[1];
            // A source that is not found as given is tried again relative to the current
            // directory.
            var from = File.Exists(sourcePath) ? new FileInfo(sourcePath) : new FileInfo(Path.Combine(Directory.GetCurrentDirectory(), sourcePath));
            var destinationPath = arr[0];
            var to = new FileInfo(Path.Combine(destinationPath, AgentInstallerName));
            if (to.Directory != null && !to.Directory.Exists) to.Directory.Create();
            session.Log("Copy agent installed from {0} to {1}", from.FullName, to.FullName);
            // Overwrite is true, so running the action again replaces an existing copy.
            File.Copy(from.FullName, to.FullName, true);
        }

        static void DoRemoveAgentInstaller(Session session, string data)
        {
            var toFileName = Path.Combine(data, AgentInstallerName);
            // A missing file is skipped, so removal succeeds even if the add step never ran.
            if (File.Exists(toFileName)) File.Delete(toFileName);
        }
    }
}
