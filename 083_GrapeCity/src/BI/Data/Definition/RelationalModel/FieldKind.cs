/*
 * Tells a plain data field from a calculated one.
 */
using SmartAssembly.Attributes;

namespace GrapeCity.BI.Data.Definition.RelationalModel
{
    [DoNotObfuscateType]
    internal enum FieldKind
    {
        Data,
        Calculated
    }
}
