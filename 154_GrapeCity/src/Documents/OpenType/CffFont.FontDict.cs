/*
 * Bundles one FDArray entry as ReadFontDicts builds it: the font dictionary's operator map, the
 * private dictionary it points to, and that private dictionary's local subroutines, all exposed
 * through getters to CharStringState and the writer.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.OpenType
{
    public partial class CffFont
    {
        public class FontDict
        {
            private readonly Dictionary<DictOperator, ListNode[]> fontDict;
            private readonly Dictionary<DictOperator, ListNode[]> privateDict;
            /// <summary>
            /// Null when there is no private dictionary, when its size is zero, when it has no
            /// Subrs, or when the Subrs INDEX is empty.
            /// </summary>
            private readonly CharString2[] localSubrs;

            internal FontDict(Dictionary<DictOperator, ListNode[]> fontDict, Dictionary<DictOperator, ListNode[]> privateDict, CharString2[] localSubrs)
            {
                this.fontDict = fontDict;
                this.privateDict = privateDict;
                this.localSubrs = localSubrs;
            }

            public Dictionary<DictOperator, ListNode[]> FontDict2 => this.fontDict;
            public Dictionary<DictOperator, ListNode[]> PrivateDict => this.privateDict;
            public CharString2[] LocalSubrs => this.localSubrs;
        }
    }
}
