/*
 * Presents a designer selection service's current selection as a non-generic collection, reading a
 * fresh snapshot from the service on every count, index, copy or enumeration, while Select and
 * Clear write back through SetSelectedComponents.
 */
using System;
using System.Collections;
using System.ComponentModel.Design;

#pragma warning disable 1591

namespace GrapeCity.QuaveRen.Design
{
	public class Selection : ICollection, IEnumerable
	{
		private readonly ISelectionService _selectionService;

		public Selection(ISelectionService selectionService)
		{
			if (selectionService == null)
				throw new ArgumentNullException("selectionService");

			_selectionService = selectionService;
		}

		#region Members

		public bool IsSynchronized
		{
			get { return false; }
		}

	    public int Count
		{
			get { return _selectionService.SelectionCount; }
		}

		public object this[int index]
		{
			get
			{
				// Copies the whole selection to reach one item; an index outside 0..Count-1 throws
				// IndexOutOfRangeException.
				var objectArray = new object[_selectionService.SelectionCount];
			    var o = _selectionService.GetSelectedComponents();
                o.CopyTo(objectArray, 0);
			    return objectArray[index];
			}
		}

		public void Select(object selectedObject)
		{
			Select(selectedObject, false);
		}

		public void Select(object selectedObject, bool continuous)
		{
			// The new object goes first and, when continuous, the prior selection follows:
			// selecting C over [A, B] gives [C, A, B].
			var selectedComponents = new ArrayList();
			selectedComponents.Add(selectedObject);
			if (continuous)
			{
                if (_selectionService.GetSelectedComponents() != null)
                {
                    selectedComponents.AddRange(_selectionService.GetSelectedComponents());
                }
			}
			_selectionService.SetSelectedComponents(selectedComponents, SelectionTypes.Replace);
		}

		public void Clear()
		{
			_selectionService.SetSelectedComponents(new object[1], SelectionTypes.Click);
		}

        public void CopyTo(Array array, int index)
		{
			var objectArray = new object[_selectionService.SelectionCount];
			var o = _selectionService.GetSelectedComponents();
			o.CopyTo(objectArray, 0);
			// A null array, negative index or too little room makes this a silent no-op.
			if (array != null && index >= 0 && index + objectArray.Length <= array.Length)
				objectArray.CopyTo(array, index);
		}

		public object SyncRoot
		{
			get { return null; }
		}

		public IEnumerator GetEnumerator()
		{
			// Enumerates a copy, so later selection changes don't affect this enumerator.
			var list = new ArrayList(_selectionService.GetSelectedComponents());
			return list.GetEnumerator();
		}

		#endregion
	}
}
