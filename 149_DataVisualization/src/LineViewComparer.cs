using System.Collections.Generic;
using DataVisualization.models;
using DataVisualization.options;
using System.Collections;

namespace DataVisualization
{
        /// <summary>
        /// Orders axis lines so that the Y type comes last. Lines of equal type compare equal,
        /// and any two different types other than Y compare as -1 in both directions.
        /// </summary>
        internal class LineViewComparer : IComparer<_LineAxis>
        {
                public int Compare(_LineAxis a,_LineAxis b)
                {
                        if (a._type() == b._type())
                        {
                                return 0;
                        }
                        if (a._type() == AxisType.Y)
                        {
                                return 1;
                        }
                        return -1;
        }
        }
}
