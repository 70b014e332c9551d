/*
 * Builds the path a message travels from a source element down to a destination element. The Fall
 * policy climbs Parent links from the destination and returns the elements outermost first.
 */
using System.Collections.Generic;
namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows
{
    internal abstract class MessageRoutePolicy
    {
        public static readonly MessageRoutePolicy Fall = new FallMessageRoutePolicy();
        private class FallMessageRoutePolicy : MessageRoutePolicy
        {
            /// <summary>
            /// The source itself is left out of the route. If S has child A and A has child D, the
            /// route is [A, D]; if S equals D it is [D]. If the parent chain ends before reaching
            /// S, the result is null, but a D that has no parent at all gives [D].
            /// </summary>
            public override IElement[] GetRoute(IElement sourceElement, IElement destinationElement)
            {
                List<IElement> list = new List<IElement>();
                list.Add(destinationElement);
                if (destinationElement != sourceElement)
                {
                    IElement parent = destinationElement.Parent;
                    while (parent != sourceElement && parent != null)
                    {
                        list.Insert(0, parent);
                        parent = parent.Parent;
                        if (parent == null)
                        {
                            return null;
                        }
                    }
                }
                return list.ToArray();
            }
        }
        protected MessageRoutePolicy()
        {
        }

        public abstract IElement[] GetRoute(IElement sourceElement, IElement destinationElement);
    }
}
