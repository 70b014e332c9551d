/*
 * Kinds of ordinal mapping for XML data, from child data sets to single, multiple, simple values.
 */
using SmartAssembly.Attributes;

namespace GrapeCity.BI.Data.DataProviders.Xml
{
    [DoNotObfuscateType]
    internal enum OrdinalMapKind
    {
        ChildDataSetOnly = 0x0001,
        SingleValue = 0x0002,
        MultpleValues = 0x0004,
        SimpleValue = 0x0008,
        DataReader = 0x0010
    }
}
