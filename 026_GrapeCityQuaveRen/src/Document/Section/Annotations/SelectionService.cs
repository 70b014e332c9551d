using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;

namespace GrapeCity.QuaveRen.Document.Section.Annotations
{
	/// <summary>
	/// The selected annotations of one page, without a designer host. The first selected
	/// component is the primary selection unless the selection type says otherwise.
	/// </summary>
	internal sealed class SelectionService : ISelectionService
	{
		private readonly List<object> _selection = new List<object>();

		public event EventHandler SelectionChanging;
		public event EventHandler SelectionChanged;

		public object PrimarySelection => _selection.Count > 0 ? _selection[0] : null;

		public int SelectionCount => _selection.Count;

		public bool GetComponentSelected(object component) => _selection.Contains(component);

		public ICollection GetSelectedComponents() => _selection.ToArray();

		public void SetSelectedComponents(ICollection components) => SetSelectedComponents(components, SelectionTypes.Replace);

		public void SetSelectedComponents(ICollection components, SelectionTypes selectionType)
		{
			var items = (components ?? new object[0]).Cast<object>().ToList();
			SelectionChanging?.Invoke(this, EventArgs.Empty);
			if ((selectionType & SelectionTypes.Toggle) != 0)
			{
				foreach (var item in items)
					if (!_selection.Remove(item))
						_selection.Add(item);
			}
			else if ((selectionType & SelectionTypes.Add) != 0)
			{
				_selection.AddRange(items.Where(item => !_selection.Contains(item)));
			}
			else if ((selectionType & SelectionTypes.Remove) != 0)
			{
				_selection.RemoveAll(items.Contains);
			}
			else if ((selectionType & SelectionTypes.Primary) != 0 && items.Count > 0)
			{
				_selection.Remove(items[0]);
				_selection.Insert(0, items[0]);
			}
			else
			{
				_selection.Clear();
				_selection.AddRange(items.Distinct());
			}
			SelectionChanged?.Invoke(this, EventArgs.Empty);
		}
	}
}
