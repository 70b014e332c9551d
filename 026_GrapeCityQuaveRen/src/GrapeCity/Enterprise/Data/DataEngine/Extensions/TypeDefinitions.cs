/*
 * Small helpers. GetTypeInfo returns the Type itself. ExceptionEx is a general exception with the
 * standard constructors. Lazy<T> runs its initializer on the first read of Value, optionally under
 * a lock, and Lazy.New builds one with T inferred from the initializer.
 */
using System;
using System.Runtime.Serialization;
using GrapeCity.Enterprise.Data.Expressions;
using DA = GrapeCity.Enterprise.Data.DataEngine.Aggregates;

namespace GrapeCity.Enterprise.Data.DataEngine.Extensions
{
    internal static class TypeExtensions
    {
        public static Type GetTypeInfo(this Type type)
        {
            // Returns the same Type, so call sites written against GetTypeInfo work directly on
            // Type.
            return type;
        }
    }

    public class ExceptionEx : Exception
    {
        public ExceptionEx()
        {
        }

        public ExceptionEx(string message)
            : base(message)
        {
        }

        public ExceptionEx(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Serialization constructor, which passes the serialized state to Exception.
        /// </summary>
        protected ExceptionEx(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    internal class Lazy<T>
    {
        private readonly bool _threadSafe;
        private readonly object _lockObj = new object();
        private T _value;
        /// <summary>
        /// Cleared once the value is created, so null here doubles as the created flag.
        /// </summary>
        private Func<T> _initializer;

        public Lazy(Func<T> initializer, bool threadSafe = false)
        {
            if (initializer == null)
                throw new ArgumentNullException("initializer");
            _initializer = initializer;
            _threadSafe = threadSafe;
        }

        public bool IsValueCreated { get { return _initializer == null; } }

        public T Value
        {
            get
            {
                if (IsValueCreated)
                    return _value;

                // Creation is checked again inside the lock, so a thread that waited does not run
                // the initializer a second time.
                if (_threadSafe)
                    lock (_lockObj)
                    {
                        if (!IsValueCreated)
                        {
                            // If the initializer throws, _initializer stays set and the next read
                            // calls it again.
                            _value = _initializer();
                            _initializer = null;
                        }
                    }
                else
                {
                    // There is no lock here, so concurrent first reads may each run the
                    // initializer.
                    _value = _initializer();
                    _initializer = null;
                }

                return _value;
            }
        }
    }

    internal class Lazy
    {
        /// <summary>
        /// A static generic method lets T be inferred from the initializer, which a constructor
        /// call cannot do.
        /// </summary>
        public static Lazy<T> New<T>(Func<T> initializer, bool threadSafe = false)
        {
            return new Lazy<T>(initializer, threadSafe);
        }
    }
}
