using System.Resources;
using System.Reflection;

namespace GrapeCity.SharpCells
{
    internal class Resources
    {
        static readonly ResourceManager manager = new GrapeCity.QuaveRen.Rdl.AssemblyResources.KeyResourceManager( "GrapeCity.QuaveRen.Export.Excel.Page.AssemblyResources.Strings", Assembly.GetExecutingAssembly());
        
        public static string GetString(string id) 
        {
            return manager.GetString(id);
        }
    }

    /// <summary>
    /// The engine's error messages by name, from the same table as Resources.
    /// </summary>
    internal static class ErrorMessages
    {
        public static string GetString(string id)
        {
            return Resources.GetString(id);
        }
    }
}
