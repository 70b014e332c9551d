/*
 * Composes action handlers. Chain builds a handler that offers each action to the first handler
 * and falls back to the second, and Null accepts nothing, which makes it a neutral element for
 * chains.
 */
using System;

namespace GrapeCity.Viewer.Common.Model.Interactivity
{
    public static class HandlerExtensions
    {
        public static IActionHandler Chain(this IActionHandler h1, IActionHandler h2)
        {
            return new ChainHandler(h1, h2);
        }

        public static IActionHandler Null = new NullHandler();

        /// <summary>
        /// Both parts are required, and a missing one throws at construction rather than on first
        /// use.
        /// </summary>
        private class ChainHandler : IActionHandler
        {
            private readonly IActionHandler _h1;
            private readonly IActionHandler _h2;

            internal ChainHandler(IActionHandler h1, IActionHandler h2)
            {
                if (h1 == null)
                {
                    throw new ArgumentNullException("h1");
                }
                if (h2 == null)
                {
                    throw new ArgumentNullException("h2");
                }
                _h1 = h1;
                _h2 = h2;
            }

            public bool ProcessAction(IAction action)
            {
                // The || operator short-circuits, so the second handler runs only when the first
                // returns false; chained with Null, a handler behaves just as it does alone.
                return _h1.ProcessAction(action) || _h2.ProcessAction(action);
            }

            public bool Drillthrough(DrillthroughAction action)
            {
                return _h1.Drillthrough(action) || _h2.Drillthrough(action);
            }
        }

        private class NullHandler : IActionHandler
        {
            public bool ProcessAction(IAction action)
            {
                return false;
            }

            public bool Drillthrough(DrillthroughAction action)
            {
                return false;
            }
        }
    }
}
