/*
 * An object whose members are read or invoked by name at run time.
 */
namespace GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation
{
    public interface IDynamicObject
    {
        object GetValue(string name);
        object Invoke(string name, object[] args);
    }
}
