// Stand-in for Visual Studio's web-site automation interface (VsWebSite.Interop): the object that
// EnvDTE.Project.Object is for a web site project. Only the members the web-design helpers call.
// The reference items themselves are the project's own VsWebSite.AssemblyReference (073).
using System.Collections;

namespace VsWebSite
{
    public interface VSWebSite
    {
        EnvDTE.Project Project { get; }

        AssemblyReferences References { get; }

        /// <summary>Returns once the web site has finished its pending work (reference updates).</summary>
        void WaitUntilReady();

        /// <summary>Rereads the web site's folder, so files changed on disk show as project items.</summary>
        void Refresh();
    }

    /// <summary>
    /// What EnvDTE.ProjectItem.Object is for a file of a web site: the converter loads the item's
    /// generated parts before editing it and unloads them after.
    /// </summary>
    public interface VSWebProjectItem
    {
        EnvDTE.ProjectItem ProjectItem { get; }

        /// <summary>The item's dependent files (code-behind, designer file), indexed from 1.</summary>
        RelatedFiles RelatedFiles { get; }

        void Load();

        void Unload();
    }

    public interface RelatedFiles
    {
        int Count { get; }

        EnvDTE.ProjectItem Item(int index);
    }

    /// <summary>The web site's assembly references; enumerating yields VsWebSite.AssemblyReference items.</summary>
    public interface AssemblyReferences : IEnumerable
    {
        void AddFromGAC(string assemblyName);

        void AddFromFile(string path);
    }
}
