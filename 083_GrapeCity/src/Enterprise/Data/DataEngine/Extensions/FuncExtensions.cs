/*
 * Wraps a one-argument function so that each distinct argument is computed once, with the result
 * reused from a dictionary captured by the returned delegate; each Memoize call gets its own
 * cache. The thread-safe variant locks only around the lookup and the store. As a result func runs
 * outside the lock, two threads may compute the same key, and the later write wins.
 */
using System.Collections.Generic;

namespace GrapeCity.Enterprise.Data.DataEngine.Extensions
{
    using System;

    internal static class FuncExtensions
    {
        public static Func<T, TResult> Memoize<T, TResult>(this Func<T, TResult> func, bool threadSafe = false)
        {
            var mem = new Dictionary<T, TResult>();
            if (threadSafe)
            {
                return x =>
                {
                    TResult res;
                    lock (mem)
                    {
                        if (mem.TryGetValue(x, out res))
                        {
                            return res;
                        }
                    }
                    res = func(x);
                    lock (mem)
                    {
                        mem[x] = res;
                    }
                    return res;
                };
            }
            return x =>
            {
                if (mem.TryGetValue(x, out TResult res))
                {
                    return res;
                }
                res = func(x);
                mem.Add(x, res);
                return res;
            };
        }
    }
}
