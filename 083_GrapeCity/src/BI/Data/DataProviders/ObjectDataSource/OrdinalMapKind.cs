/*
 * Kinds of ordinal mapping for object data: base object, property or nested property.
 */
using SmartAssembly.Attributes;

namespace GrapeCity.BI.Data.DataProviders.ObjectDataSource
{
    [DoNotObfuscateType]
    internal enum OrdinalMapKind
    {
        BaseObjectOnly = 0x0001,
        PropertyOnly = 0x0002,
        NestedProperty = 0x0008
    }
}
