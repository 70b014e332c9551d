namespace GrapeCity.DataVisualization.TypeScript
{
    /// <summary>
    /// Provides  <see cref="System.Array" /> like functionalities.
    /// </summary>
    public sealed class Array
    {
        /// <summary>
        /// Determine if the specified <paramref name="obj"/> is an <see cref="System.Array" /> type.
        /// </summary>
        public static bool isArray(object obj)
        {
            if (obj == null) return false;
            return obj.GetType().Name == "Object[]";
        }
    }
}
