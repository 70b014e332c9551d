using GrapeCity.QuaveRen.Design.DataBindingWizard.ViewModels;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.Design.ArDesigner
{
    /// <summary>
    /// Type Library Interface
    /// </summary>
    [ComImport]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Guid("2BF36FB6-DF2F-402E-81F5-345DDC8AC88F")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IPackageService : ICodeDomPackageService
    {
        /// <summary>
        /// Hosts are added and removed in pairs.
        /// </summary>
        void AddHost(IDesignerHost host);
        void RemoveHost(IDesignerHost host);
        /// <summary>
        /// immediateUpdate chooses between refreshing the command UI now and refreshing it later.
        /// </summary>
        void UpdateCommandUI(bool immediateUpdate);
        string Version { get; }
        /// <summary>
        /// Writes the collected errors to the output window.
        /// </summary>
        void OutputWindow(ArrayList errors);

        /// <summary>
        /// Gives the theme manager that is used for designer styling.
        /// </summary>
        IThemeManager ThemeManager { get; }

        /// <summary>
        /// Gets the selectable components for current project type.
        /// </summary>
        /// <param name="allComponents">The list with all components.</param>
        /// <param name="isFPL">The value that shows if current project targets FPL.</param>
        /// <returns>Array selectable components.</returns>
        IComponent[] FilterSelectableComponents(IEnumerable<IComponent> allComponents, bool isFPL);

        /// <summary>
        /// Reloads the current active document.
        /// </summary>
        void ReloadActiveDocument();

        /// <summary>
        /// Method allows to find referenced assemblies. 
        /// </summary>
        /// <returns>Returns list of referenced assemblies info.</returns>
        List<ReferenceInfo> FindReferencedAssemblies();

        /// <summary>
        /// Method allows to get classes in the assembly. 
        /// </summary>
        /// <param name="assemblyPath">The path to the assembly.</param>
        /// <returns>Returns list of names of classes in the assembly.</returns>
        IList<string> GetClasses(string assemblyPath);

        /// <summary>
        /// Method allows to get class properties. 
        /// </summary>
        /// <param name="assemblyPath">The path to the assembly.</param>
        /// <param name="fullClassName">Full name of the class for which needed to get properties.</param>
        /// <returns>Returns list of property names.</returns>
        IList<string> GetClassProperties(string assemblyPath, string fullClassName);

        /// <summary>
        /// Method allows to get connection string settings. 
        /// </summary>
        /// <returns>Returns list of connection string settings.</returns>
        IList<ConnectionStringSettings> GetConnectionStringSettings();

        /// <summary>
        /// Method allows to register a data provider. 
        /// </summary>
        void RegisterDataProvider(object project, string name, string displayName, string type);
    }
}
