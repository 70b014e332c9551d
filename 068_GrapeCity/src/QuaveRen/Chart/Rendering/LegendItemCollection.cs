/*
 * Typed list of LegendItem2 over CollectionBase.
 */
using System;
namespace GrapeCity.QuaveRen.Chart.Rendering
{
    internal class LegendItemCollection : System.Collections.CollectionBase
    {
        public int Add(LegendItem2 anObject)
        {
            return base.List.Add ( anObject );
        }

        public void RemoveItem (LegendItem2 a)
        {
            List.Remove (a);
        }

        /// <summary>
        /// Casts the stored item; an index outside 0..Count-1 throws.
        /// </summary>
        public LegendItem2 GetItem (int a)
        {
            return ((LegendItem2) (List[ a ]));
        }

        /// <summary>
        /// Returns -1 when a is not in the list.
        /// </summary>
        public int IndexOfItem (LegendItem2 a)
        {
            return base.List.IndexOf( a );
        }
    }
}
