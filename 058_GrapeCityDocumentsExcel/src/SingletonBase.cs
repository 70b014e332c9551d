/*
 * Gives each derived type T one lazily created instance through double-checked locking. The
 * unlocked volatile read skips the lock once the instance is set. The second check under the lock
 * stops two threads from both creating it.
 */
#nullable enable
using System;

namespace GrapeCity.Documents.Excel
{
    internal abstract class SingletonBase<T>
        where T : SingletonBase<T>, new()
    {
        private static volatile T instance;

        private static readonly object syncRoot = new();

        public static T Instance
        {
            get
            {
                if ((object) SingletonBase<T>.instance != null)
                    return SingletonBase<T>.instance;
                lock (SingletonBase<T>.syncRoot)
                {
                    if ((object) SingletonBase<T>.instance == null)
                        SingletonBase<T>.instance = Activator.CreateInstance<T>();
                }

                return SingletonBase<T>.instance;
            }
        }
    }
}
