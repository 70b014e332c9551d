/*
 * Holds a mutable set of names in a public HashSet using the default case-sensitive string
 * comparer.
 */
namespace GrapeCity.Documents.Excel
{
    using System.Collections.Generic;

    internal class NameRegistry
    {
        public HashSet<string> Names = new HashSet<string>();
    }
}
