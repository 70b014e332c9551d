using System;
using System.Collections;
using System.Reflection;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>A plug-in cell type: its settings by name ("DisplayName" among them) and a cell type it makes.</summary>
    public interface IPluginCellTypeSetting
    {
        object GetProperty(string name);

        ICellType CellType { get; }
    }
}

namespace FarPoint.Win.Spread
{
    public partial class RalraNo
    {
        /// <summary>
        /// The plug-in cell types of the loaded assemblies: one instance of each public class with a
        /// public parameterless constructor that implements IPluginCellTypeSetting; null when there is none.
        /// </summary>
        public static ArrayList LoadInputManPluginCellType()
        {
            var plugins = new ArrayList();
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type type in types)
                    if (type != null && type.IsPublic && !type.IsAbstract && typeof(CellType.IPluginCellTypeSetting).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
                        plugins.Add(Activator.CreateInstance(type));
            }
            return plugins.Count == 0 ? null : plugins;
        }
    }
}
