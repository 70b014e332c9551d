/*
 * Combines action handlers. Chain builds a handler that first offers each action to the first
 * handler and passes it to the second only when the first returns false. Null declines every
 * action. Chains nest: a.Chain(b).Chain(c) tries a, then b, then c.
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

        private class ChainHandler : IActionHandler
        {
            private readonly IActionHandler _h1;
            private readonly IActionHandler _h2;

            internal ChainHandler(IActionHandler h1, IActionHandler h2)
            {
                // Both parts are required, so a chain never holds a null link.
                if (h1 == null) throw new ArgumentNullException("h1");
                if (h2 == null) throw new ArgumentNullException("h2");

                _h1 = h1;
                _h2 = h2;
            }

            public bool ProcessAction(IAction action)
            {
                // Because || short-circuits, _h2 never sees an action that _h1 has already
                // handled.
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

        public static IActionHandler Null = new NullHandler();
    }
}
