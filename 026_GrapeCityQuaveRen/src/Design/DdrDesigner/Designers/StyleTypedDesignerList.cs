/*
 * Holds StyleTypedDesigner instances and subscribes to each one's name events while it is in the
 * list. Before a member is renamed, the list rejects any new name already used by another member.
 * After a rename, it forwards the event through ItemNameChanged. Remove, Clear and Dispose
 * unsubscribe, so removed designers no longer reach this list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal class StyleTypedDesignerList : IEnumerable<StyleTypedDesigner>, IDisposable
	{
		private readonly List<StyleTypedDesigner> _styleTypedDesigners = new List<StyleTypedDesigner>();

		internal event StyleTypedDesigner.NameChageEventHandler ItemNameChanged;

		public int Count
		{
			get
			{
				return _styleTypedDesigners.Count;
			}
		}

		/// <summary>
		/// Subscribing here means the duplicate-name check covers every designer added.
		/// </summary>
		public void Add(StyleTypedDesigner styleTypedDesigner)
		{
			AttachEvents(styleTypedDesigner);
			_styleTypedDesigners.Add(styleTypedDesigner);
		}

		public void Remove(StyleTypedDesigner styleTypedDesigner)
		{
			DetachEvents(styleTypedDesigner);
			_styleTypedDesigners.Remove(styleTypedDesigner);
		}

		public void Clear()
		{
			foreach (var styleTypedDesigner in _styleTypedDesigners)
				DetachEvents(styleTypedDesigner);

			_styleTypedDesigners.Clear();
		}

		/// <summary>
		/// The current designer is excluded and names are compared with ordinal ==, so renaming a
		/// style to its own name passes. With styles "A" and "B", renaming B to "A" throws here,
		/// before B's name is assigned.
		/// </summary>
		private void StyleTypedDesignerOnNameChanging(object sender, StyleTypedDesigner.NameChangeEventArgs e)
		{
			var styleTypedDesigner = (StyleTypedDesigner)sender;
			var duplicateDesigner = _styleTypedDesigners.Any(s => s != styleTypedDesigner && s.Name == e.NewName);
			if (duplicateDesigner)
				throw new Exception(StyleSheetResources.ErrorDuplicateStyleName);
		}

		/// <summary>
		/// Re-raises the rename with the list as sender and the original event args.
		/// </summary>
		private void StyleTypedDesignerOnNameChanged(object sender, StyleTypedDesigner.NameChangeEventArgs e)
		{
			ItemNameChanged?.Invoke(this, e);
		}

		private void AttachEvents(StyleTypedDesigner styleTypedDesigner)
		{
			styleTypedDesigner.NameChanging += StyleTypedDesignerOnNameChanging;
			styleTypedDesigner.NameChanged += StyleTypedDesignerOnNameChanged;
		}

		private void DetachEvents(StyleTypedDesigner styleTypedDesigner)
		{
			styleTypedDesigner.NameChanging -= StyleTypedDesignerOnNameChanging;
			styleTypedDesigner.NameChanged -= StyleTypedDesignerOnNameChanged;
		}

		public IEnumerator<StyleTypedDesigner> GetEnumerator()
		{
			return _styleTypedDesigners.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Disposing only unsubscribes from and empties the list; the designers themselves are not
		/// disposed.
		/// </summary>
		public void Dispose()
		{
			Clear();
		}
	}
}
