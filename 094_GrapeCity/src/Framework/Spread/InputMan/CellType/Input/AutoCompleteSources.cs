using System.Runtime.InteropServices;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Input
{
    /// <summary>The shell's list of the URLs in the history (CLSID_ACLHistory), a source for IAutoComplete.</summary>
    [ComImport]
    [Guid("00BB2764-6A77-11D0-A535-00C04FD7D062")]
    internal class ACLHistory
    {
    }

    /// <summary>The shell's list of the most recently used entries (CLSID_ACLMRU), a source for IAutoComplete.</summary>
    [ComImport]
    [Guid("6756A641-DE71-11D0-831B-00AA005B4383")]
    internal class ACLMRU
    {
    }

    /// <summary>The shell's list of file system paths (CLSID_ACListISF), a source for IAutoComplete.</summary>
    [ComImport]
    [Guid("03C036F1-A186-11D0-824A-00AA005B4383")]
    internal class ACListISF
    {
    }
}
