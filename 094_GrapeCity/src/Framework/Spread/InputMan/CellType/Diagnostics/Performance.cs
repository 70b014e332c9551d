/*
 * Estimates what a type costs: the managed memory one new instance keeps alive, and the time taken
 * to construct it. Both estimates go through the general Memory and Time helpers, which accept any
 * delegate.
 */
using System;
using System.Runtime.CompilerServices;
using System.Diagnostics;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Diagnostics
{
    internal static class Performance
    {
        public static long InstanceSize<T>() where T : new()
        {
            return InstanceSize<T>(null);
        }

        public static long InstanceSize<T>(Action<T> initialize) where T : new()
        {
            // Runs the static constructor first so memory allocated during type initialization is
            // not counted against the instance.
            RuntimeHelpers.RunClassConstructor(typeof(T).TypeHandle);
            return Memory(delegate()
            {
                T target = Activator.CreateInstance<T>();
                if (initialize != null)
                    initialize(target);
                return target;
            });
        }

        public static TimeSpan ConstructingSpeed<T>() where T : new()
        {
            return ConstructingSpeed<T>(null);
        }

        public static TimeSpan ConstructingSpeed<T>(Action<T> initialize) where T : new()
        {
            // Times a single construction, plus initialize when one is given.
            return Time(delegate(object a)
            {
                if (initialize != null)
                    initialize(Activator.CreateInstance<T>());
                else
                    Activator.CreateInstance<T>();
            });
        }

        public static long Memory(Function<object> consume)
        {
            if (consume == null)
                return 0;

            // Forcing a full collection before each reading leaves mostly what the delegate
            // allocated and kept. For example, 1,000,000 bytes before and 1,000,048 after gives
            // 48.
            long before = GC.GetTotalMemory(true);
            object target = consume();
            long after = GC.GetTotalMemory(true);
            // Keeps the result reachable until after the second reading; otherwise that collection
            // could reclaim it and the size would come out near zero.
            GC.KeepAlive(target);
            return after - before;
        }

        public static TimeSpan Time(Action<object> consume)
        {
            if (consume == null)
                return TimeSpan.Zero;

            // Stopwatch measures elapsed wall-clock time for one call of the delegate, which
            // receives null.
            Stopwatch st = new Stopwatch();
            st.Start();
            consume(null);
            st.Stop();

            return st.Elapsed;
        }
    }
}
