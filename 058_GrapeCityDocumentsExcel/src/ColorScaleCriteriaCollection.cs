/*
 * Holds a fixed-size, read-only list of color scale criteria, one for each position, each built
 * from its index and the owning condition.
 */
using System;
namespace GrapeCity.Documents.Excel
{
    internal class ColorScaleCriteriaCollection : IColorScaleCriteria
    {
        private readonly ColorScaleCriterion[] _criterions;

        public ColorScaleCriteriaCollection(int nCount, FormatConditionBase cv)
        {
            // The size is fixed here; the list never grows or shrinks afterwards.
            _criterions = new ColorScaleCriterion[nCount];
            for (int n = 0; n < nCount; n++)
                _criterions[n] = new ColorScaleCriterion(n, cv);
        }
        public int Count
        {
            get
            {
                if (_criterions == null)
                    return 0;
                return _criterions.Length;
            }
        }
        public IColorScaleCriterion this[int Index]
        {
            get
            {
                // An out-of-range index throws rather than returning null. Valid indexes run from
                // 0 to nCount minus 1.
                if (Index < 0 || Index >= _criterions.Length)
                    throw new System.ArgumentOutOfRangeException();
                return _criterions[Index];
            }
        }
    }
}
