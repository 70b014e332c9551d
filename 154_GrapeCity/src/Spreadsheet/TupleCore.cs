/*
 * Holds two, three or four items in value-type tuples with public fields, so a caller can read or
 * assign an item in place without going through a property.
 */
namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// No equality or hashing is defined here, so comparisons use the default struct behavior.
    /// </summary>
    internal struct TupleCore<T1, T2>
    {
        public T1 Item1;
        public T2 Item2;

        public TupleCore(T1 t1, T2 t2)
        {
            Item1 = t1;
            Item2 = t2;
        }
    }

    internal struct TupleCore<T1, T2, T3>
    {
        public T1 Item1;
        public T2 Item2;
        public T3 Item3;

        public TupleCore(T1 t1, T2 t2, T3 t3)
        {
            Item1 = t1;
            Item2 = t2;
            Item3 = t3;
        }
    }

    internal struct TupleCore<T1, T2, T3, T4>
    {
        public T1 Item1;
        public T2 Item2;
        public T3 Item3;
        public T4 Item4;

        public TupleCore(T1 t1, T2 t2, T3 t3, T4 t4)
        {
            Item1 = t1;
            Item2 = t2;
            Item3 = t3;
            Item4 = t4;
        }
    }
}
