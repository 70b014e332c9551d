/*
 * Makes sure a project references a fixed list of three assemblies. For each one, the web site
 * route is tried first and the web application route second. AddWebSiteReference returns true for
 * any web site, whether or not it added anything, and that skips the second route. Both routes
 * skip an assembly already referenced by that exact name and hand the actual adding to
 * ProjectReferenceHelper.AddReference.
 */
using VSLangProj;

namespace GrapeCity.QuaveRen.Web.Design
{
    internal static class ReferencesEditor
    {
        private static readonly string[] ESSENTIAL_ASSEMBLIES_WEB = new string[]
        {
            "GrapeCity.QuaveRen",
            "GrapeCity.QuaveRen.Document",
            "GrapeCity.QuaveRen.Export.Pdf"
        };

        /// <summary>
        /// If the web site step throws FileNotFoundException, the same assembly still gets the
        /// project step. Any other exception ends the whole loop silently, and the remaining
        /// assemblies are not attempted.
        /// </summary>
        public static void AddReferences(EnvDTE.Project project, string referencesPath)
        {
            try
            {
                foreach (var AssemblyName in ESSENTIAL_ASSEMBLIES_WEB)
                {
                    try
                    {
                        if (AddWebSiteReference(project, referencesPath, AssemblyName))
                            continue;
                    }
                    catch (System.IO.FileNotFoundException)
                    {
                    }

                    AddReference(project, referencesPath, AssemblyName);
                }
            }
            catch
            {
            }
        }

        private static void AddReference(EnvDTE.Project project, string referencesPath, string assembly)
        {
            // Acts only when the project exposes a VSProject with references and passes
            // IsWebApplicationProject; otherwise nothing is added.
            if (!((project.Object is VSProject vsProject) && (vsProject.References != null) && ProjectReferenceHelper.IsWebApplicationProject(project)))
                return;
            var flag = false;
            foreach (Reference reference in vsProject.References)
            {
                if (reference.Name == assembly)
                {
                    flag = true;
                    break;
                }
            }
            if (flag)
                return;
            ProjectReferenceHelper.AddReference(vsProject, referencesPath, assembly);
        }

        private static bool AddWebSiteReference(EnvDTE.Project project, string referencesPath, string assembly)
        {
            // Returning false here lets the caller try the VSProject route instead.
            if (!(project.Object is VsWebSite.VSWebSite webSite) || webSite.References == null)
                return false;
            if (!ProjectReferenceHelper.IsWebSiteProject(project))
                return false;
            webSite.WaitUntilReady();
            var flag = false;
            foreach (VsWebSite.AssemblyReference reference in webSite.References)
            {
                if (reference.Name == assembly)
                {
                    flag = true;
                    break;
                }
            }
            if (flag)
                return true;
            ProjectReferenceHelper.AddReference(webSite, referencesPath, assembly);
            return true;
        }
    }
}
