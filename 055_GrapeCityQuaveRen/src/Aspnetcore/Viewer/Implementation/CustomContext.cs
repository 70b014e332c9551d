/*
 * Pairs a dictionary of named custom-context callbacks with an optional cleanup action;
 * RdlDocument exposes the callbacks and calls DisposeDomain, which does nothing when no action was
 * given.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Rendering;


namespace GrapeCity.QuaveRen.Aspnetcore.Viewer.Implementation
{
    internal class CustomContext
    {
        public Dictionary<string, Func<CustomContextArgs, object>> Context { get; private set; }

        readonly Action _disposeDomain;

        public CustomContext(Dictionary<string, Func<CustomContextArgs, object>> customContext, Action disposeDomain)
        {
            Context = customContext;
            this._disposeDomain = disposeDomain;
        }

        public void DisposeDomain() => _disposeDomain?.Invoke();
    }
}
