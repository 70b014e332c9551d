using System.Resources;
using System.Reflection;

namespace GrapeCity.SharpCells
{
    internal class Resources
    {
        static readonly ResourceManager manager = new ResourceManager( "GrapeCity.QuaveRen.Export.Excel.Page.AssemblyResources.Strings", Assembly.GetExecutingAssembly());
        
        public static string GetString(string id) 
        {
            return manager.GetString(id);
        }
    }
}
