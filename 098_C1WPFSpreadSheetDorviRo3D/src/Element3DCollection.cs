/*
 * Groups 3D elements so they render as one: each child is rendered against the same view and their
 * projections are joined in child order, without sorting.
 */
using System.Collections.Generic;
using System.Windows;

namespace C1.WPF.SpreadSheet.DorviRo3D
{
    internal class Element3DCollection : IElement3D
    {
        List<IElement3D> _children = new List<IElement3D>();
        internal List<IElement3D> Children
        {
            get
            {
                return _children;
            }
        }

        /// <summary>
        /// Children is the live backing list, so anything added to it before this call is rendered.
        /// An empty group returns an empty list.
        /// </summary>
        IList<Element3DProjection> IElement3D.Render(IView3D view)
        {
            List<Element3DProjection> list = new List<Element3DProjection>();
            foreach (IElement3D item in Children)
            {
                IList<Element3DProjection> list2 = item.Render(view);
                foreach (Element3DProjection item2 in list2)
                {
                    list.Add((Element3DProjection)item2);
                }
            }
            return list;
        }
    }
}
