/*
 * Holds an annotation document's page collection and its current selection, while subclasses
 * decide which annotation kinds can be created and how. NullInstance is a shared inert book with
 * zero pages that refuses creation and ignores PropertyChanged subscriptions. Disposing swaps the
 * pages for an empty collection, so later page lookups see zero pages.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.Viewer.Common.Implementation;

namespace GrapeCity.Viewer.Common.Model.Annotations
{
	public abstract class AnnotationBook : ActiveModel, IDisposable
	{
		public static readonly AnnotationBook NullInstance = new NullAnnotationBook();

		/// <summary>
		/// Has zero pages, returns null from Create, and reports false from CanCreate for every
		/// kind.
		/// </summary>
		private class NullAnnotationBook : AnnotationBook
		{
			public NullAnnotationBook() : base(ItemCollectionExtensions.FromLambda<AnnotationsPage>(() => 0, i => null))
			{
			}

			public override AnnotationItem Create(AnnotationKind type, Rect bounds)
			{
				return null;
			}

			public override bool CanCreate(AnnotationKind type)
			{
				return false;
			}

			protected override void AddPropertyChanged(PropertyChangedEventHandler value)
			{
			}

			protected override void RemovePropertyChanged(PropertyChangedEventHandler value)
			{
			}
		}

		private IItemCollection<AnnotationsPage> _pages;

		protected AnnotationBook(IItemCollection<AnnotationsPage> pages)
		{
			if (pages == null) throw new ArgumentNullException(nameof(pages));

			_pages = pages;
		}

		#region Disposing

		public void Dispose()
		{
			Dispose(true);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!disposing) return;

			// After disposal Pages.Count is 0, so GetPageSafe returns the null page for any index.
			_pages = ItemCollectionExtensions.FromLambda<AnnotationsPage>(() => 0, i => null);
		}

		#endregion Disposing

		#region Pages

		public IItemCollection<AnnotationsPage> Pages => _pages;

		/// <summary>
		/// Uses the static-range observer, so pages are subscribed and released only as the
		/// observed window moves.
		/// </summary>
		public IDisposable ObserveRange(Observable<Range> range, Func<AnnotationsPage, int, IDisposable> subscribeItem)
		{
			return Pages.ObserveRangeOnStaticCollection(range, subscribeItem);
		}

		#endregion Pages

		#region Selection

		private Selection _selection = Annotations.Selection.Empty;

		/// <summary>
		/// Null is stored as Empty, so Selection is never null.
		/// </summary>
		public Selection Selection { get { return _selection; } set { this.SetProperty(() => Selection, ref _selection, value ?? Annotations.Selection.Empty); } }

		/// <summary>
		/// An out-of-range index returns NullInstance instead of throwing. With Count 3, index 3 or
		/// -1 gives NullInstance.
		/// </summary>
		public AnnotationsPage GetPageSafe(int pageIndex)
		{
			if (pageIndex < 0 || pageIndex >= Pages.Count) return AnnotationsPage.NullInstance;
			return Pages[pageIndex];
		}

		public void ReplaceSelection(int pageIndex, AnnotationItem item)
		{
			ReplaceSelection(pageIndex, new[] { item });
		}

		public void ReplaceSelection(int pageIndex, IEnumerable<AnnotationItem> items)
		{
			// ToList copies the items, so later changes to the source sequence do not alter the
			// selection.
			Selection = new Selection(pageIndex, items.ToList().AsReadOnly());
		}

		public void ClearSelection()
		{
			Selection = Annotations.Selection.Empty;
		}

		#endregion Selection

		public abstract AnnotationItem Create(AnnotationKind type, Rect bounds);
		public abstract bool CanCreate(AnnotationKind type);
	}
}
