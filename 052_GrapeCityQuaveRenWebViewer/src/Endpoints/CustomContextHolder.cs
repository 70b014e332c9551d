/*
 * Pairs a dictionary of named context factories with an optional cleanup callback, so whoever owns
 * resources shared by those factories can release them later through DisposeDomain.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Rendering;

namespace GrapeCity.QuaveRen.Web.Viewer.Endpoints
{
    internal class CustomContextHolder
    {
        private readonly Action disposeDomain;

        public Dictionary<string, Func<CustomContextArgs, object>> Context { get; private set; }

        public CustomContextHolder(Dictionary<string, Func<CustomContextArgs, object>> customContext, Action disposeDomain)
        {
            Context = customContext;
            this.disposeDomain = disposeDomain;
        }

        public void DisposeDomain()
        {
            // A null callback makes this a no-op.
            disposeDomain?.Invoke();
        }
    }
}
