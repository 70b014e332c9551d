/*
 * Kinds of XML ordinal mapping; the values 1, 2 and 4 are distinct bits.
 */
namespace GrapeCity.BI.Data.DataProviders.Xml
{
    internal enum OrdinalMapKind
    {
        ByElement = 1,
        ByAttribute,
        ByText = 4
    }
}
