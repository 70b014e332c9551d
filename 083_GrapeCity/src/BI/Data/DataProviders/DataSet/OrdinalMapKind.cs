/*
 * Kinds of ordinal mapping for data set fields and relations, each a distinct power of two.
 */
using SmartAssembly.Attributes;

namespace GrapeCity.BI.Data.DataProviders.DataSet
{
    [DoNotObfuscateType]
    internal enum OrdinalMapKind
    {
        FieldOnly = 0x0001,
        RelationOnly = 0x0002,
        FieldWithSingleRelation = 0x0004,
        FieldWithNestedRelations = 0x0008
    }
}
