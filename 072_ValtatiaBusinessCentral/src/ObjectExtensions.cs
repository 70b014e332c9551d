using System;

namespace PlantControlSystem.Development.Shared
{
    /// <summary>
    /// The text of a value read from a data reader, as DbPcsProduct.2.cs reads the merge's action
    /// column: null and DBNull give an empty string, so the caller can go on with ToLower().
    /// </summary>
    internal static class ObjectExtensions
    {
        public static string ToStringSafe(this object objValue)
        {
            return objValue == null || objValue is DBNull ? string.Empty : objValue.ToString();
        }
    }
}
