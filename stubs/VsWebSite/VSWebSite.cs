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
    }

    /// <summary>The web site's assembly references; enumerating yields VsWebSite.AssemblyReference items.</summary>
    public interface AssemblyReferences : IEnumerable
    {
        void AddFromGAC(string assemblyName);

        void AddFromFile(string path);
    }
}
