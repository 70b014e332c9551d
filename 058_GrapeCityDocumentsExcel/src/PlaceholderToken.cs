/*
 * Reference token with a source span but no way to be copied or written. CreateInstance and Write
 * both throw NotSupportedException, so CloneTree fails on any tree that holds one.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    internal class PlaceholderToken : ReferenceToken
    {
        public PlaceholderToken(int startIndex, int endIndex) : base(startIndex, endIndex) 
        { 
        }

        public override FormulaToken2 CreateInstance()
        {
            throw new NotSupportedException();
        }

        public override void Write(FragmentBuilder builder, FormulaCell context)
        {
            throw new NotSupportedException();
        }
    }
}
