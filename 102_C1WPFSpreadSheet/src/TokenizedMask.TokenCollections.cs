using System.Collections.Generic;

namespace C1.WPF.SpreadSheet
{
    // simply derives from List<MaskToken>
    internal class MaskTokenCollection : List<MaskToken>
    {
    }
}
