/*
 * Adds an assembly reference to a Visual Studio web site or project, choosing between a GAC
 * reference by full name and a reference to the file itself, and classifies projects by their Kind
 * and extender names. Both AddReference overloads follow the same path. They build "name.dll",
 * call LoadAssembly to resolve it, and add by full name when the assembly came from the GAC,
 * falling back to the file if that throws. The IsWebSiteProject overloads chain from a service
 * provider to its ProjectItem and then to the containing Project. ComponentAddedFromGAC scans
 * existing references for one library that sits on a GAC path.
 */
using EnvDTE;
using System;
using System.IO;
using System.Reflection;
using System.Web;
using VsWebSite;

namespace GrapeCity.QuaveRen.Web.Design
{
    public static class ProjectReferenceHelper
    {
        /// <summary>
        /// webSiteObject must be a VSWebSite, or the cast throws. Example: referencesPath "C:\refs"
        /// exists and referenceName is "GrapeCity.QuaveRen", so path is
        /// "C:\refs\GrapeCity.QuaveRen.dll". The return value is whatever LoadAssembly found,
        /// possibly null; in that case the reference is still added by file.
        /// </summary>
        public static Assembly AddReference(object webSiteObject, string referencesPath, string referenceName)
        {
            var webSite = (VSWebSite)webSiteObject;
            var file = string.Format("{0}.dll", referenceName);
            Assembly filteredAssembly = null;
            if (!string.IsNullOrEmpty(referencesPath) && Directory.Exists(referencesPath))
            {
                var path = Path.Combine(referencesPath, file);
                filteredAssembly = LoadAssembly(referenceName, path);
                // An assembly loaded from the GAC is referenced by its full name. Any exception
                // from that call switches to the file path.
                if (filteredAssembly != null && filteredAssembly.GlobalAssemblyCache)
                {
                    try
                    {
                        webSite.References.AddFromGAC(filteredAssembly.FullName);
                    }
                    catch
                    {
                        webSite.References.AddFromFile(path);
                    }
                }
                else
                {
                    webSite.References.AddFromFile(path);
                }
            }
            else
            {
                // With no usable directory, LoadAssembly resolves by name only, and the file
                // fallback passes just "name.dll" with no folder.
                filteredAssembly = LoadAssembly(referenceName, null);
                if (filteredAssembly != null && filteredAssembly.GlobalAssemblyCache)
                {
                    try
                    {
                        webSite.References.AddFromGAC(filteredAssembly.FullName);
                    }
                    catch
                    {
                        webSite.References.AddFromFile(file);
                    }
                }
                else
                {
                    webSite.References.AddFromFile(file);
                }
            }
            // The site is given time to finish processing the reference before the project is
            // saved.
            webSite.WaitUntilReady();
            webSite.Project.Save(string.Empty);
            return filteredAssembly;
        }

        /// <summary>
        /// Makes the same choice as the web site overload but goes through References.Add, which
        /// receives either a full name or a path. Unlike that overload, it neither waits nor saves.
        /// </summary>
        public static Assembly AddReference(VSLangProj.VSProject project, string referencesPath, string referenceName)
        {
            var file = string.Format("{0}.dll", referenceName);
            Assembly filteredAssembly = null;
            if (!string.IsNullOrEmpty(referencesPath) && Directory.Exists(referencesPath))
            {
                var path = Path.Combine(referencesPath, file);
                filteredAssembly = LoadAssembly(referenceName, path);
                if (filteredAssembly != null && filteredAssembly.GlobalAssemblyCache)
                {
                    try
                    {
                        project.References.Add(filteredAssembly.FullName);
                    }
                    catch
                    {
                        project.References.Add(path);
                    }
                }
                else
                {
                    project.References.Add(path);
                }
            }
            else
            {
                filteredAssembly = LoadAssembly(referenceName, null);
                if (filteredAssembly != null && filteredAssembly.GlobalAssemblyCache)
                {
                    try
                    {
                        project.References.Add(filteredAssembly.FullName);
                    }
                    catch
                    {
                        project.References.Add(file);
                    }
                }
                else
                {
                    project.References.Add(file);
                }
            }
            return filteredAssembly;
        }

        /// <summary>
        /// Resolves in up to three steps: LoadFrom on fullPath, then Assembly.Load with the name
        /// from AssemblyNames.GetAssemblyFullName, then LoadWithPartialName. Only IOException and
        /// BadImageFormatException move on to the next step; other exceptions propagate. Null comes
        /// back only when the last step yields nothing.
        /// </summary>
        public static Assembly LoadAssembly(string referenceName, string fullPath)
        {
            Func<Assembly> LoadWithPartialName =
                () =>
                {
                    try
                    {
                        return Assembly.LoadWithPartialName(referenceName);
                    }
                    catch (IOException)
                    {
                    }
                    catch (BadImageFormatException)
                    {
                    }
                    return null;
                };
            Func<Assembly> loadAssemblyByName =
                () =>
                {
                    try
                    {
                        return Assembly.Load(AssemblyNames.GetAssemblyFullName(referenceName));
                    }
                    catch (IOException)
                    {
                        return LoadWithPartialName();
                    }
                    catch (BadImageFormatException)
                    {
                        return LoadWithPartialName();
                    }
                };
            // An empty or nonexistent path skips LoadFrom and goes straight to the name-based
            // load.
            if (!string.IsNullOrEmpty(fullPath) && File.Exists(fullPath))
            {
                try
                {
                    return Assembly.LoadFrom(fullPath);
                }
                catch (IOException)
                {
                    return loadAssemblyByName();
                }
                catch (BadImageFormatException)
                {
                    return loadAssemblyByName();
                }
            }
            return loadAssemblyByName();
        }

        /// <summary>
        /// A null provider, a missing service or a result that is not a ProjectItem all give false.
        /// </summary>
        public static bool IsWebSiteProject(IServiceProvider provider)
        {
            if (provider == null)
                return false;
            return IsWebSiteProject(provider.GetService(typeof(ProjectItem)) as ProjectItem);
        }

        public static bool IsWebSiteProject(ProjectItem item)
        {
            if (item == null)
                return false;
            if (item.ContainingProject == null)
                return false;
            return IsWebSiteProject(item.ContainingProject);
        }

        public static bool IsWebSiteProject(Project project)
        {
            if (project == null)
                return false;
            // Kind is compared case-insensitively against one fixed GUID string; any other Kind
            // gives false.
            if (project.Kind.Equals("{E24C65DC-7377-472B-9ABA-BC803B73C61A}", StringComparison.InvariantCultureIgnoreCase))
                return true;
            return false;
        }

        public static bool IsWebApplicationProject(Project project)
        {
            if (project == null)
                return false;
            // A first GUID match is accepted at once. Otherwise Kind must equal one of two other
            // GUIDs, and the first extender name must be exactly "WebApplication".
            if (project.Kind.Equals("{349c5851-65df-11da-9384-00065b846f21}", StringComparison.InvariantCultureIgnoreCase))
                return true;
            // The as-cast yields null when ExtenderNames is not a string array, and that case
            // returns false below.
            var extenderNames = project.ExtenderNames as string[];
            if (!project.Kind.Equals("{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}", StringComparison.InvariantCultureIgnoreCase) &&
                !project.Kind.Equals("{F184B08F-C81C-45F6-A57F-5ABD9991F28F}", StringComparison.InvariantCultureIgnoreCase))
                return false;
            if (extenderNames == null)
                return false;
            if (extenderNames.Length == 0)
                return false;
            if (extenderNames[0] == "WebApplication")
                return true;
            return false;
        }

        /// <summary>
        /// True when GrapeCity.QuaveRen.Web is referenced from a path containing "GAC". Web
        /// site references are checked first. A FileNotFoundException while reading them is ignored
        /// and the VSProject check still runs.
        /// </summary>
        public static bool ComponentAddedFromGAC(Project project)
        {
            try
            {
                if (project.Object is VSWebSite webSite && webSite.References != null)
                {
                    foreach (AssemblyReference reference in webSite.References)
                    {
                        var referenceName = reference.Name;
                        var path = reference.FullPath;
                        // The name must match exactly. "GAC" is a case-sensitive substring test,
                        // so a path containing only lower-case "gac" does not count.
                        if (referenceName == "GrapeCity.QuaveRen.Web" && path.Contains("GAC"))
                            return true;
                    }
                }
            }
            catch (FileNotFoundException)
            {
            }

            // Exceptions other than FileNotFoundException from either loop propagate to the
            // caller.
            if (project.Object is VSLangProj.VSProject vsProject && vsProject.References != null)
            {
                foreach (VSLangProj.Reference reference in vsProject.References)
                {
                    var referenceName = reference.Name;
                    var path = reference.Path;
                    if (referenceName == "GrapeCity.QuaveRen.Web" && path.Contains("GAC"))
                        return true;
                }
            }

            return false;
        }
    }
}
