/*
 * Lets any object read a named member by passing that name to DynamicDispatch.Invoke with no
 * arguments.
 */
using System;

namespace GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation
{
    public static class ObjectExtensions
    {
        public static object GetProperty(this Object target, string propertyName)
        {
            return DynamicDispatch.Invoke(propertyName, target, null);
        }
    }
}
