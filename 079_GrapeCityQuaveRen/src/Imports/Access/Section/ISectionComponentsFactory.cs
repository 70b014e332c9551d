/*
 * Creates a section component of type T identified by a name.
 */
namespace GrapeCity.QuaveRen.Imports.Access.Section
{
    internal interface ISectionComponentsFactory
    {
        T CreateComponent<T>(string name);
    }
}
