/*
 * Wraps IEnumerator.Reset so a caller can try to rewind any enumerator, silently ignoring every
 * exception Reset throws.
 */
using System.Collections;
using System.Windows;
using System.Collections.Generic;

namespace C1.WPF.SpreadSheet.DorviRo
{
    static class DataUtils
    {

        public static void TryReset(IEnumerator enumerator)
        {
            try
            {
                enumerator.Reset();
            }
            catch
            {
            }
        }
    }
}
