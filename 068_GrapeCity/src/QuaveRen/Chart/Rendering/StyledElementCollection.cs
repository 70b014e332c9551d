/*
 * Typed list of StyledElement over CollectionBase; GetElement casts the stored item and throws for
 * an index out of range, and IndexOfElement gives -1 when the element is absent.
 */
using System;
namespace GrapeCity.QuaveRen.Chart.Rendering
{
    internal class StyledElementCollection : System.Collections.CollectionBase
    {
        public int Add(StyledElement anObject)
        {
            return base.List.Add ( anObject );
        }

        public void RemoveElement (StyledElement a)
        {
            List.Remove (a);
        }

        public StyledElement GetElement (int a)
        {
            return ((StyledElement) (List[ a ]));
        }

        public int IndexOfElement (StyledElement a)
        {
            return base.List.IndexOf( a );
        }
    }
}
