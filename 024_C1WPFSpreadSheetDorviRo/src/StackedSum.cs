/*
 * Keeps, for each group index sg from 0 to nsg minus 1, a running total of y values keyed by x.
 * Add accumulates into a total, the indexer reads or overwrites one total, and GetYs copies out
 * every total of one group.
 */
using System;
using System.Collections.Generic;

namespace C1.WPF.SpreadSheet.DorviRo
{
    class StackedSum
	{
        Dictionary<double, double>[] _dicts;
        int _nsg = 0;

		public StackedSum(int nsg)
		{
            _nsg = nsg;
            _dicts = new Dictionary<double, double>[nsg];
            for (int i = 0; i < nsg; i++)
                _dicts[i] = new Dictionary<double, double>();
		}

        /// <summary>
        /// Returns true only for 0 &lt;= sg &lt; nsg; an out-of-range value returns false, or
        /// throws ArgumentOutOfRangeException when throwException is set.
        /// </summary>
        bool Check(int sg, bool throwException = false)
        {
          if (sg >= 0 && sg < _nsg)
              return true;
          else
          {
              if (throwException)
                  throw new ArgumentOutOfRangeException();
              return false;
          }
      }

		public void Add(int sg, double x, double y)
		{
			Check(sg);
			Dictionary<double, double> dict = _dicts[sg];
            // A repeated x adds to its total: Add(0, 1, 2) followed by Add(0, 1, 3) leaves 5
            // stored at x = 1.
            if (dict.ContainsKey(x))
                dict[x] += y;
            else
                dict[x] = y;
		}

        public double[] GetYs(int sg)
        {
            Check(sg);

            Dictionary<double, double> dict = _dicts[sg];
            // The values come out in the dictionary's enumeration order, which is not sorted by x.
            double[] arr = new double[dict.Values.Count];
            dict.Values.CopyTo(arr, 0);
            return arr;
        }

        public double this[int sg, double x]
        {
            get
            {
                Check(sg);
                Dictionary<double, double> dict = _dicts[sg];
                // An x that was never added reads as 0 rather than throwing.
                if (dict.ContainsKey(x))
                    return dict[x];
                else
                    return 0;
            }
            set
            {
                Check(sg);
                Dictionary<double, double> dict = _dicts[sg];
                // Assignment replaces the stored total instead of adding to it.
                dict[x] = value;
            }
        }
    }
}
