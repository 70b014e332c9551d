using SmartAssembly.Attributes;

namespace GrapeCity.QuaveRen.ReportsCore.Data.DataProviders.Json.Schema
{
    /// <summary>
    /// Null is zero, so a default-initialized value reads as Null. Integer and Number are separate
    /// members, as in JSON Schema type keywords.
    /// </summary>
    [DoNotObfuscateType]
    internal enum JsonSchemaElementType
    {
        /// <summary>
        /// The value is of type null
        /// </summary>
        Null = 0,

        /// <summary>
        /// The value is of type object
        /// </summary>
        Object = 1,
        /// <summary>
        /// The value is of type array
        /// </summary>
        Array = 2,
        /// <summary>
        /// The value is of type boolean
        /// </summary>
        Boolean = 3,
        /// <summary>
        /// The value is of type integer
        /// </summary>
        Integer = 4,
        /// <summary>
        /// The value is of type number
        /// </summary>
        Number = 5,
        /// <summary>
        /// The value is of type string
        /// </summary>
        String = 6,
    }
}
