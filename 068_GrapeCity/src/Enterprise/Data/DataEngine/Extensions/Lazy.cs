/*
 * Holds a value computed by a delegate on the first read of Value and cached afterwards. The
 * initializer field doubles as the created flag: it is set to null once the value is stored, which
 * also releases the delegate. With threadSafe, double-checked locking runs the initializer once;
 * otherwise reads do no synchronisation.
 */
using System;

namespace GrapeCity.Enterprise.Data.DataEngine.Extensions
{
  internal class Lazy<T> {
    Func<T> _initializer;
    readonly object _lockObj = new object();
    readonly bool _threadSafe;
    T _value;

    public Lazy(Func<T> initializer, bool threadSafe = false) {
      if (initializer == null) {
        throw new ArgumentNullException("initializer");
      }
      this._initializer = initializer;
      this._threadSafe = threadSafe;
    }

    public bool IsValueCreated { get { return _initializer == null; } }

    public T Value {
      get {
        if (IsValueCreated)
          return _value;

        // Inside the lock IsValueCreated is checked again, so only one of the threads that pass
        // the check above runs the initializer.
        if (_threadSafe) {
          lock (_lockObj) {
            if (IsValueCreated)
              return _value;
            // If the initializer throws, _initializer stays set, so the next read of Value tries
            // again.
            _value = _initializer();
            _initializer = null;
          }
        } else {
          _value = _initializer();
          _initializer = null;
        }

        return _value;
      }
    }
  }

  internal class Lazy {
    public static Lazy<T> New<T>(Func<T> initializer, bool threadSafe = false)
    {
      return new Lazy<T>(initializer, threadSafe);
    }
  }
}
