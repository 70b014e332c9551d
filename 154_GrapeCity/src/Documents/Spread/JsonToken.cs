/*
 * Token kinds for JSON reading or writing; None is zero, so a default value means no token.
 */
namespace GrapeCity.Documents.Spread
{
    internal enum JsonToken
    {
        None = 0,
        StartObject = 1,
        StartArray = 2,
        StartConstructor = 3,
        PropertyName = 4,
        Comment = 5,
        Raw = 6,
        Integer = 7,
        Float = 8,
        String = 9,
        Boolean = 10,
        Null = 11,
        Undefined = 12,
        /// <summary>
        /// Each End member is exactly twelve above its Start member: 1 and 13, 2 and 14, 3 and 15.
        /// </summary>
        EndObject = 13,
        EndArray = 14,
        EndConstructor = 15,
        Date = 16,
        Bytes = 17,
    }
}
