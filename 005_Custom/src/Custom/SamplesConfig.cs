/*
 * Custom actions that unpack Samples.cab into the site root directory given to the callback, and
 * that later delete that directory. Each action runs through the inherited Execute helper with a
 * label and a callback.
 */
using System.IO;
using Microsoft.Deployment.WindowsInstaller;

namespace Custom
{
	/// <summary>
    /// Custom actions for installer Samples.
	/// </summary>
	public sealed class SamplesConfig : Custom
	{
        [CustomAction]
        public static ActionResult ExtractSamples(Session session)
        {
            return Execute(session, "ExtractSamples ", (s, siteRootDir) =>
            {
                var cab = Path.Combine(siteRootDir, "Samples.cab");
                var cabarc = Path.Combine(siteRootDir, "cabarc.exe");

                // The relative ".\\" target and the cab name rely on cwd being the
                // site root.
                Executor.Run(new FileInfo(cabarc), "-r -p -o x Samples.cab .\\", session.Log,
                    cwd: siteRootDir);
                // The archive and the extractor are deleted once extraction returns, so neither
                // stays in the site folder.
                File.Delete(cab);
                File.Delete(cabarc);
            });
        }

        [CustomAction]
        public static ActionResult RemoveSamplesContent(Session session)
        {
            return Execute(session, "RemoveSamplesContent", (s, siteRootDir) =>
            {
                // The whole tree is deleted recursively, and only if it exists.
                if (Directory.Exists(siteRootDir))
                    Directory.Delete(siteRootDir, true);
            });
        }
	}
}
