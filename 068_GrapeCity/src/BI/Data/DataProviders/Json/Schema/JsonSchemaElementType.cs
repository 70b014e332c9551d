/*
 * Names the seven value types a JSON schema element can declare.
 */
namespace GrapeCity.BI.Data.DataProviders.Json.Schema
{
    internal enum JsonSchemaElementType
    {
        Null,
        Object,
        Array,
        Boolean,
        Integer,
        Number,
        String
    }
}
