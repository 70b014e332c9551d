using System;

namespace FarPoint.Win.Spread
{
    public delegate void QueryValueHandler(object sender, QueryValueEventArgs e);

    /// <summary>A value a picker hands to its handler (the colour picked, for one).</summary>
    public class QueryValueEventArgs : EventArgs
    {
        public QueryValueEventArgs(object result)
        {
            Result = result;
        }

        public object Result { get; }
    }
}
