/*
 * Shared viewer helpers: a disposable page-view base, an ARGB colour value, delegate-based
 * commands, a collection that disposes a group of objects once, a search service that falls back
 * to no results, and small sequence extensions. DelegateCommand<TParm> casts the untyped command
 * parameter to TParm before calling its delegates. DelegateCommand adapts parameterless delegates
 * onto it, and DoubleDelegateCommand forwards calls to whichever inner command is currently set
 * while relaying that command's CanExecuteChanged. DisposablesCollection disposes its members
 * through the ForEach extension defined here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Viewer.Common.Implementation;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.Viewer.Common
{

	public abstract class CachedPageView : PageView, IDisposable
	{
		protected CachedPageView()
		{ }

		protected CachedPageView(DeviceKind device)
			: base(device)
		{ }

		public abstract void Dispose();
	}

    /// <summary>
    /// Colour packed into the low 32 bits of a long: alpha in bits 24–31, red 16–23, green 8–15,
    /// blue 0–7. A separate flag lets Empty differ from Transparent, although both have the value
    /// 0.
    /// </summary>
    public struct Color
    {
        public static readonly Color Empty = new Color(true);
        public static readonly Color Blue = new Color(0xff0000ff);
        public static readonly Color Transparent = new Color(0x0);
        public static readonly Color White = new Color(0xffffffff);
        public static readonly Color Black = new Color(0xff000000);
        public static readonly Color Red = new Color(0xffff0000);
        public static readonly Color Gray = new Color(0xff808080);
        public static readonly Color DarkBlue = new Color(0xff00008b);
        /// <summary>
        /// Only the private constructor can set this flag to true. So default(Color) has the flag
        /// false and value 0, which makes it equal to Transparent, not Empty.
        /// </summary>
        private readonly bool _empty;
        private readonly long _value;

        private Color(bool empty)
        {
            _empty = empty;
            _value = 0;
        }

        /// <summary>
        /// The value is stored as given. Bits above 32 still count in Value and in equality, but
        /// ToArgb and the channel getters drop them.
        /// </summary>
        public Color(long value)
        {
            _value = value;
            _empty = false;
        }

        public long Value
        {
            get { return _value; }
        }

        public byte R
        {
            // Shift, then mask one byte. For example, Gray (0xff808080) gives R = 0x80 = 128.
            get { return (byte)((Value >> 16) & (0xFF /*255*/)); }
        }

        public byte G
        {
            get { return (byte)((Value >> 8) & (0xFF /*255*/)); }
        }

        public byte B
        {
            get { return (byte)((Value >> 0) & (0xFF /*255*/)); }
        }

        public byte A
        {
            get { return (byte)((Value >> 24) & (0xFF /*255*/)); }
        }

        public bool IsEmpty
        {
            get { return _empty; }
        }

        public static bool operator !=(Color color1, Color color2)
        {
            // Both the value and the empty flag are compared, so Empty != Transparent even though
            // both values are 0.
            return color1.Value != color2.Value
                || !color1._empty.Equals(color2._empty);
        }

        public static bool operator ==(Color color1, Color color2)
        {
            return !(color1 != color2);
        }

        public static implicit operator uint(Color color)
        {
            // Reinterprets the 32 ARGB bits as unsigned. For example, Black gives 0xff000000 and
            // not a negative number.
            return (uint)color.ToArgb();
        }

        /// <summary>
        /// An int with the high bit set, such as unchecked((int)0xff000000), is masked to its low
        /// 32 bits, so Value and equality match a colour built from the same bits as a positive long.
        /// </summary>
        public static Color FromArgb(int value)
        {
            return new Color(value & (0xffffffff /*4294967295*/));
        }

        public int ToArgb()
        {
            // The cast to int can give a negative result. For example, White (0xffffffff) gives
            // -1.
            return (int)(Value & (0xffffffff /*4294967295*/));
        }

        private static long MakeArgb(byte alpha, byte red, byte green, byte blue)
        {
            // The bytes are promoted to int, so an alpha of 0x80 or more sets the sign bit and the
            // int is negative. It widens to a negative long, and the mask brings it back to 32
            // unsigned bits. For example, alpha 0xff with all other channels 0 gives 0xff000000.
            return ((red << 16) | (green << 8) | blue | (alpha << 0x18)) & (0xffffffff /*4294967295*/);
        }

        public static Color FromArgb(int a, Color c)
        {
            // Keeps the RGB of c and replaces its alpha. This resolves to the four-int overload,
            // so a is cut to a byte: 256 becomes 0. The empty flag of c is not carried over, so
            // passing Empty gives a non-empty colour.
            return FromArgb(a, c.R, c.G, c.B);
        }

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color(MakeArgb(a, r, g, b));
        }

        public static Color FromArgb(int r, int g, int b)
        {
            // Alpha is fixed at 255. The casts make out-of-range values wrap, so 300 becomes 44.
            return new Color(MakeArgb(0xff /*255*/, (byte)r, (byte)g, (byte)b));
        }

        public static Color FromArgb(int a, int r, int g, int b)
        {
            return new Color(MakeArgb((byte)a, (byte)r, (byte)g, (byte)b));
        }

        public bool Equals(Color obj)
        {
            return obj._empty.Equals(_empty) && obj._value == _value;
        }

        public override bool Equals(object obj)
        {
            // The exact type must match, so a boxed value of any other type is never equal to a
            // Color.
            if (obj == null || obj.GetType() != typeof(Color)) return false;
            return Equals((Color)obj);
        }

        public override int GetHashCode()
        {
            // Combines the same two fields that Equals compares, so equal colours always have
            // equal hash codes.
            return (_empty.GetHashCode() * 0x18d) ^ _value.GetHashCode();
        }
    }
}


namespace GrapeCity.Viewer.Common
{

    /// <summary>
    /// Adapts parameterless delegates. The parameter is ignored, and because TParm is object the
    /// base cast accepts any parameter, including null.
    /// </summary>
    public sealed class DelegateCommand : DelegateCommand<object>
    {
        /// <summary>
        /// Shared instance that never runs and always reports false from CanExecute.
        /// DoubleDelegateCommand starts with it.
        /// </summary>
        public static readonly IDelegateCommand NullCommand = new NullDelegateCommand();

        /// <summary>
        /// canExecute must not be null. It is wrapped in a non-null lambda, so the base treats it
        /// as a predicate and calls it.
        /// </summary>
        public DelegateCommand(Action executeAction, Func<bool> canExecute)
            : base(o => executeAction(), o1 => canExecute())
        { }

        /// <summary>
        /// No predicate is passed on, so CanExecute always returns true. executeAction is wrapped
        /// too, so the base null check cannot catch a null action.
        /// </summary>
        public DelegateCommand(Action executeAction)
            : base(o => executeAction())
        { }
    }

    public sealed class NullDelegateCommand : IDelegateCommand
	{
		public void Execute(object parameter)
		{ }

		public bool CanExecute(object parameter)
		{
			return false;
		}

		/// <summary>
		/// Handlers are neither stored nor called, so subscribing keeps no reference to the
		/// subscriber.
		/// </summary>
		public event EventHandler CanExecuteChanged
		{
			add { }
			remove { }
		}

		public void RaiseCanExecuteChanged()
		{ }
	}
}


namespace GrapeCity.Viewer.Common
{

    public class DelegateCommand<TParm> : IDelegateCommand
    {
        /// <summary>
        /// When this is null, the command can always execute.
        /// </summary>
        private readonly Predicate<TParm> _canExecute;
        private readonly Action<TParm> _execute;

        public DelegateCommand(Action<TParm> executeAction, Predicate<TParm> canExecute)
        {
            if (executeAction == null)
            {
                throw new ArgumentNullException("executeAction");
            }
            _execute = executeAction;
            _canExecute = canExecute;
        }

        public DelegateCommand(Action<TParm> executeAction)
            : this(executeAction, null)
        { }

        public bool CanExecute(object parameter)
        {
            // A parameter of another type throws InvalidCastException. A null parameter throws
            // when TParm is a value type.
            return _canExecute == null || _canExecute((TParm)parameter);
        }

        public void Execute(object parameter)
        {
            _execute((TParm)parameter);
        }

        public event EventHandler CanExecuteChanged;

        protected virtual void OnCanExecuteChanged(EventArgs e)
        {
            // Copies the delegate to a local first, so a handler removed between the null check
            // and the call cannot leave a null reference.
            var handler = CanExecuteChanged;
            if (handler != null)
            {
                handler.Invoke(this, e);
            }
        }

        public void RaiseCanExecuteChanged()
        {
            // Nothing re-evaluates the predicate on its own. Callers must call this whenever
            // _canExecute might now give a different answer.
            OnCanExecuteChanged(EventArgs.Empty);
        }
    }
}


namespace GrapeCity.Viewer.Common
{

  internal static class DesignModeDetector
  {
    public static bool IsInDesignTool
    {
      get
      {
        // Always false here, which means NotInDesignTool is always true.
        return false;
      }
    }

    public static bool NotInDesignTool
    {
      get { return !IsInDesignTool; }
    }
  }
}


namespace GrapeCity.Viewer.Common
{

    public sealed class DisposablesCollection : IEnumerable<IDisposable>, IDisposable
    {
        private bool _isDisposed;
        /// <summary>
        /// Each Add replaces this with a new list instead of changing it in place, so an enumerator
        /// taken earlier keeps walking the old list.
        /// </summary>
        private IList<IDisposable> _list = new List<IDisposable>();
        private readonly object _mutex = new object();

        public void Add(params IDisposable[] disposables)
        {
            // Items are added in order. Nulls and duplicates are kept; a duplicate is disposed
            // once for each time it appears.
            _list = new List<IDisposable>(_list.Concat(disposables));
        }

        public void Add(IDisposable disposable)
        {
            Add(new[] { disposable });
        }

        public void Add(params Action[] disposables)
        {
            // Each action is wrapped in a DisposeAction<bool> so that it can sit in the list next
            // to the other disposables.
            var disposableActions = disposables.Select(action => new DisposeAction<bool>(b => action(), true))
                .ToArray();

            Add(disposableActions);
        }

        public void Dispose()
        {
            // Quick exit without taking the lock. The lock then makes sure only one caller sets
            // the flag and goes on, and the items are disposed outside the lock.
            if (_isDisposed)
            {
                return;
            }
            lock (_mutex)
            {
                if (_isDisposed)
                {
                    return;
                }

                _isDisposed = true;
            }
            // Skips nulls and the collection itself, so adding the collection to itself cannot
            // cause endless recursion. If one Dispose throws, the loop stops: later items are not
            // disposed and the list is not cleared.
            _list.Where(d => d != null && d != this)
                .ForEach(d => d.Dispose());
            _list.Clear();
        }

        public static DisposablesCollection From(params IDisposable[] disposables)
        {
            // The collection initializer calls the matching params Add overload.
            return new DisposablesCollection { disposables };
        }

        public static DisposablesCollection From(params Action[] actions)
        {
            return new DisposablesCollection { actions };
        }

        public IEnumerator<IDisposable> GetEnumerator()
        {
            // Returns the current list, which is empty after Dispose.
            return _list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }
    }
}


namespace GrapeCity.Viewer.Common
{

    public sealed class DocumentSearchService : ISearchService
    {
        public void Find(DocumentModel document, FindOptions findOptions, SearchResult startFrom, int maxCount, Action<DocumentModel, IEnumerable<SearchResult>> handler)
        {
            if (handler == null)
            {
                throw new ArgumentNullException("handler");
            }
            // A document that is null, is not an ISearchableDocument, or returns null from Find
            // gives an empty sequence. The handler is still called, synchronously, with that empty
            // sequence.
            IEnumerable<SearchResult> result = (document as ISearchableDocument)?.Find(findOptions, startFrom)
                ?? Enumerable.Empty<SearchResult>();
            handler(document, result);
        }
    }
}


    namespace GrapeCity.Viewer.Common
    {

        public sealed class DoubleDelegateCommand : IDelegateCommand, IDisposable
        {
            /// <summary>
            /// Starts as NullCommand, so CanExecute returns false until Command is set.
            /// </summary>
            private IDelegateCommand _command = DelegateCommand.NullCommand;

            public IDelegateCommand Command
            {
                get { return _command; }
                // Unsubscribes from the old command before swapping, so its events stop reaching
                // this object. Then raises CanExecuteChanged so listeners query again. Setting
                // null is allowed; after that, Execute does nothing and CanExecute returns false.
                set
                {
                    if (_command != null)
                    {
                        _command.CanExecuteChanged -= CommandOnCanExecuteChanged;
                    }
                    _command = value;
                    if (_command != null)
                    {
                        _command.CanExecuteChanged += CommandOnCanExecuteChanged;
                    }
                    RaiseCanExecuteChanged();
                }
            }

            private void CommandOnCanExecuteChanged(object sender, EventArgs args)
            {
                RaiseCanExecuteChanged();
            }

            private void OnCanExecuteChanged(EventArgs e)
            {
                var handler = CanExecuteChanged;
                if (handler != null)
                {
                    handler(this, e);
                }
            }

            public void Execute(object parameter)
            {
                if (_command != null)
                {
                    _command.Execute(parameter);
                }
            }

            public bool CanExecute(object parameter)
            {
                if (_command == null) return false;
                return _command.CanExecute(parameter);
            }

            public event EventHandler CanExecuteChanged;

            public void RaiseCanExecuteChanged()
            {
                OnCanExecuteChanged(EventArgs.Empty);
            }

            public void Dispose()
            {
                // Detaches from the inner command and clears it, so the object behaves as if no
                // command were set. Its own CanExecuteChanged subscribers are not removed.
                if (_command != null)
                {
                    _command.CanExecuteChanged -= CommandOnCanExecuteChanged;
                    _command = null;
                }
            }
        }
    }


namespace GrapeCity.Viewer.Common
{

    public static class EnumerableExtensions
    {
        /// <summary>
        /// Runs straight away, not lazily. A null source throws when the foreach begins.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }
            foreach (T c in source)
            {
                action(c);
            }
        }

        /// <summary>
        /// Lazy; neither enumerator is created until iteration starts. It stops at the shorter
        /// sequence, so lengths 3 and 5 give 3 results. source2 is not advanced once source1 has
        /// ended.
        /// </summary>
        public static IEnumerable<TResult> ZipEx<TSource1, TSource2, TResult>(this IEnumerable<TSource1> source1, IEnumerable<TSource2> source2, Func<TSource1, TSource2, TResult> selector)
        {
            using (var enum1 = source1.GetEnumerator())
            using (var enum2 = source2.GetEnumerator())
            {
                while (enum1.MoveNext() && enum2.MoveNext())
                {
                    yield return selector(enum1.Current, enum2.Current);
                }
            }
        }

        /// <summary>
        /// Depth-first, each item before its descendants. For example, A with children B and C,
        /// where B has child D, gives A, B, D, C. selector must return a sequence, empty for
        /// leaves; null throws, and a cycle never ends.
        /// </summary>
        public static IEnumerable<T> GetRecursive<T>(this IEnumerable<T> source, Func<T, IEnumerable<T>> selector)
        {
            foreach (T item in source)
            {
                yield return item;
                foreach (T val in GetRecursive(selector(item), selector))
                {
                    yield return val;
                }
            }
        }
    }
}

namespace GrapeCity.Viewer.Common
{
	/// <summary>
	/// Associates a renderer type with a document type.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
	public class DocumentRendererAttribute : Attribute
	{
		/// <summary>
		/// Stored as given, with no null check. Because Inherited is true, a derived class gets its
		/// base class's renderer unless it declares its own.
		/// </summary>
		private readonly Type _rendererType;

		public DocumentRendererAttribute(Type rendererType)
		{
			_rendererType = rendererType;
		}

		public Type RendererType
		{
			get { return _rendererType; }
		}
	}
}
