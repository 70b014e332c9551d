/*
 * Identifies RDL XML namespaces; Default is zero, and the dated schema versions ascend from
 * Rdl2003 to Rdl2016.
 */
using SmartAssembly.Attributes;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl
{
    [DoNotObfuscateType]
    internal enum NamespaceUriIdentifier
    {
        Default = 0,
        Rdl2003 = 1,
        Snippet = 2,
        RdlExtension = 3,
        Rdl2005 = 4,
        Rdl2008 = 5,
        Rdl2010 = 6,
        Rdl2016 = 7,
    }
}
