/*
 * Extension reading a member of any object by name through DynamicDispatch.Invoke, without
 * arguments.
 */
namespace GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation
{
    public static class ObjectExtensions
    {
        public static object GetProperty(this object target, string propertyName)
        {
            return DynamicDispatch.Invoke(propertyName, target, null);
        }
    }
}
