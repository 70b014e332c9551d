/*
 * Pairs a list of Product objects with a totalCount. Neither setter checks or syncs them, so
 * totalCount need not equal list.Count, and list starts null.
 */
using System.Collections.Generic;


namespace Valtatia.PcsServicePlugins.WelvaLix.Model
{
    public class Products
    {
        private List<Product> _list;
        private int _totalCount;

        public List<Product> list
        {
            get { return _list; }
            set { _list = value; }
        }

        public int totalCount
        {
            get { return _totalCount; }
            set { _totalCount = value; }
        }
    }
}
