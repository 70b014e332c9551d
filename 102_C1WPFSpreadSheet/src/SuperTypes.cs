/*
 * Shared helpers for the spreadsheet controls. TypedEnumerableWrapper exposes a non-generic
 * sequence as IEnumerable<T>, handing out a TypedEnumeratorWrapper that casts each item as it is
 * read. VisualStateHelper rethrows any visual-state failure with the state and control named.
 * VTreeHelper searches the visual tree downward for children or upward for ancestors of given
 * types. WeakEvent keeps its handlers through weak references and prunes collected ones when
 * invoked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace C1.WPF.SpreadSheet
{
	//////////////////////////////////////////////////////////////////////

	#region Collection wrapper classes

	internal static class TypedCollectionWrapperExtensions
	{
		/// <summary>
		/// Wraps lazily: nothing is enumerated or cast until the result is iterated, and a null
		/// source throws ArgumentNullException.
		/// </summary>
		public static IEnumerable<TItem> GetTypedEnumerableWrapper<TItem>(this IEnumerable baseEnumerable)
		{
			return new TypedEnumerableWrapper<TItem>(baseEnumerable);
		}

		public static IEnumerable<UIElement> GetTypedUIElementCollectionWrapper(this UIElementCollection collection)
		{
			return new TypedEnumerableWrapper<UIElement>(collection);
		}
	}

	internal class TypedEnumerableWrapper<TItem> : IEnumerable<TItem>
	{
		private readonly IEnumerable _baseEnumerable;

		public TypedEnumerableWrapper(IEnumerable baseEnumerable)
		{
			if (baseEnumerable == null) throw new ArgumentNullException("baseEnumerable");
			_baseEnumerable = baseEnumerable;
		}

		protected IEnumerable BaseEnumerable
		{
			get { return _baseEnumerable; }
		}

		public IEnumerator<TItem> GetEnumerator()
		{
			return new TypedEnumeratorWrapper<TItem>(BaseEnumerable.GetEnumerator());
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			// The non-generic path hands back the base enumerator uncast.
			return BaseEnumerable.GetEnumerator();
		}
	}

	internal class TypedEnumeratorWrapper<TItem> : IEnumerator<TItem>
	{
		private readonly IEnumerator _baseEnumerator;

		public TypedEnumeratorWrapper(IEnumerator baseEnumerator)
		{
			if (baseEnumerator == null) throw new ArgumentNullException("baseEnumerator");
			_baseEnumerator = baseEnumerator;
		}

		public TItem Current
		{
			// A base item that is not a TItem makes this cast throw, so bad items surface while
			// iterating, not when wrapping.
			get { return (TItem)_baseEnumerator.Current; }
		}

		public bool MoveNext()
		{
			return _baseEnumerator.MoveNext();
		}

		public void Reset()
		{
			_baseEnumerator.Reset();
		}

		object IEnumerator.Current
		{
			get { return _baseEnumerator.Current; }
		}

		void IDisposable.Dispose()
		{
			// Disposal is forwarded only when the base enumerator supports it.
			var disposable = _baseEnumerator as IDisposable;
			if (disposable != null) disposable.Dispose();
		}
	}

	#endregion

	//////////////////////////////////////////////////////////////////////

	#region VisualStateHelper

	internal static class VisualStateHelper
	{
		public static void GoToState(Control control, string stateName, bool useTransitions)
		{
			// Any failure is rethrown as InvalidOperationException naming the state and the
			// control type, with the original as its inner exception.
			try
			{
				VisualStateManager.GoToState(control, stateName, useTransitions);
			}
			catch (Exception e)
			{
				throw new InvalidOperationException(string.Format(System.Globalization.CultureInfo.CurrentCulture,
					"Cannot go to state {0} in {1}.\nPlease verify you have this state in the Style and all the storyboards reference existing elements in the template.", stateName, control.GetType().Name), e);
			}
		}
	}

	#endregion

	//////////////////////////////////////////////////////////////////////

	#region VisualTreeHelper

	/// <summary>
	/// Provides static helper methods for traversing the visual tree.
	/// </summary>
	public static class VTreeHelper
	{

		//////////////////////////////////////////////////////////////////////

		#region Public API

		/// <summary>
		/// Recursively gets the child of the specified type from the reference object's visual tree.
		/// </summary>
		/// <param name="reference">The object to search in.</param>
		/// <param name="type">The type of object to search for.</param>
		/// <returns>The <see cref="DependencyObject"/> of the specified type, if one was found, and null if one was not.</returns>
		public static DependencyObject GetChildOfType(DependencyObject reference, Type type)
		{
			DependencyObject returnObject = null;
			// Follows only the first child at each level: for Border > Grid(A, B) it tests Border,
			// Grid, then down A's first-child chain, never B. Reference itself is not tested.
			if (VisualTreeHelper.GetChildrenCount(reference) > 0)
			{
				returnObject = VisualTreeHelper.GetChild(reference, 0);
				while (returnObject != null)
				{
					if (type.IsAssignableFrom(returnObject.GetType()))
					{
						return returnObject;
					}
					else
					{
						if (VisualTreeHelper.GetChildrenCount(returnObject) > 0)
						{
							returnObject = VisualTreeHelper.GetChild(returnObject, 0);
						}
						else
						{
							break;
						}
					}
				}
			}
			return null;
		}

		public static void GetChildrenOfType(DependencyObject reference, Type type, ref IList<DependencyObject> list)
		{
			DependencyObject returnObject = null;
			int count = VisualTreeHelper.GetChildrenCount(reference);
			// Depth-first over every child, appending matches in tree order; the list must already
			// exist.
			for (int i = 0; i < count; i++)
			{
				returnObject = VisualTreeHelper.GetChild(reference, i);
				if (returnObject != null)
				{
					// A matching element is not searched further, so matches nested inside a match
					// are not added.
					if (type.IsAssignableFrom(returnObject.GetType()))
					{
						list.Add(returnObject);
					}
					else if (VisualTreeHelper.GetChildrenCount(returnObject) > 0)
					{
						GetChildrenOfType(returnObject, type, ref list);
					}
				}
			}
		}

		/// <summary>
		/// Recursively gets the parent of the specified type from the reference object's visual tree.
		/// </summary>
		/// <param name="reference">The object to search in.</param>
		/// <param name="type">The type of object to search for.</param>
		/// <returns>The <see cref="DependencyObject"/> of the specified type, if one was found, and null if one was not.</returns>
		public static DependencyObject GetParentOfType(DependencyObject reference, Type type)
		{
			return GetParentOfType(reference, type, null, false);
		}

		public static DependencyObject GetParentOfType(DependencyObject reference, Type type, DependencyObject endObject)
		{
			return GetParentOfType(reference, type, endObject, false);
		}

		public static DependencyObject GetParentOfType(DependencyObject reference, Type type, bool lookOutsideVisualTree)
		{
			return GetParentOfType(reference, type, null, lookOutsideVisualTree);
		}

		public static DependencyObject GetParentOfType(DependencyObject reference, Type type, DependencyObject endObject, bool lookOutsideVisualTree)
		{
			if (reference == null) return null;
			var returnObject = reference;
			while (true)
			{
				// Starts from the parent, so reference itself never matches. When the visual
				// parent is null and lookOutsideVisualTree is set, the logical Parent is tried
				// instead.
				var parent = VisualTreeHelper.GetParent(returnObject);
				if (parent == null && lookOutsideVisualTree)
				{
					var frameworkElement = returnObject as FrameworkElement;
					if (frameworkElement != null)
					{
						parent = frameworkElement.Parent;
					}
				}
				// endObject ends the search without being tested, so reaching it returns null even
				// when its type matches.
				if (parent == null || parent == endObject)
				{
					return null;
				}
				if (type.IsAssignableFrom(parent.GetType()))
				{
					return parent;
				}
				returnObject = parent;
			}
		}
		#endregion

		public static DependencyObject GetFirstParent(DependencyObject reference, IList<Type> types, DependencyObject endObject)
		{
			// Like GetParentOfType but visual-only, returning the nearest ancestor assignable to
			// any type in types; with an empty list it walks to the root and returns null.
			while (reference != null)
			{
				var parent = VisualTreeHelper.GetParent(reference);

				if (parent == null || parent == endObject)
				{
					return null;
				}

				var parentType = parent.GetType();

				foreach (var type in types)
				{
					if (type.IsAssignableFrom(parentType))
					{
						return parent;
					}
				}

				reference = parent;
			}

			return null;
		}

	}
	#endregion

	//////////////////////////////////////////////////////////////////////

	#region WeakEvent

	internal class WeakEvent<T> where T : class
	{
		/// <summary>
		/// Handlers are held only by weak references, so one stays registered just while something
		/// else references the same delegate instance.
		/// </summary>
		List<WeakReference> _handlers = new List<WeakReference>();

		public WeakEvent()
		{
			// A non-delegate T throws here; Delegate itself also fails, since IsSubclassOf
			// excludes the type itself.
			if (!typeof(T).IsSubclassOf(typeof(Delegate)))
			{
				throw new InvalidOperationException(typeof(T).Name + " is not a delegate type");
			}
		}

		public void Add(T handler)
		{
			// Duplicates are kept, so a handler added twice runs twice per Invoke.
			_handlers.Add(new WeakReference(handler));
		}

		public void Remove(T handler)
		{
			// Removes the first entry whose target is the same instance; the object cast forces
			// reference comparison. With no match, Remove(null) changes nothing.
			_handlers.Remove(_handlers.FirstOrDefault(w => w.Target == (object)handler));
		}

		public object Invoke(params object[] args)
		{
			object ret = null;
			// Iterates a snapshot so dead entries can be removed mid-loop. Returns the last live
			// handler's result, or null if none ran; a throwing handler surfaces as
			// TargetInvocationException and stops the rest.
			foreach (var hand in _handlers.ToList())
			{
				var target = hand.Target as Delegate;
				if (target != null)
				{
					ret = target.DynamicInvoke(args);
				}
				else
				{
					_handlers.Remove(hand);
				}
			}
			return ret;
		}
	}

	#endregion
}
