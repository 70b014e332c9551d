/*
 * Presents the annotations of a section document as one observable item list per page and keeps
 * each list in two-way sync with that page's native annotation collection. Pages are built on
 * demand through a factory keyed by page index, and the page count is read from the document on
 * every access. Each page wraps its native annotations in RdfAnnotationItem objects that relay
 * native property changes. Edits on the managed side are pushed to the native collection, and
 * native add, remove and clear events are mirrored back, with guards that stop a change from
 * echoing a second time. Disposing a page detaches its native event handlers and those of its
 * items.
 */
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Document.Section.Annotations;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Implementation;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Annotations;
using GrapeCity.Viewer.Common.Tools;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using AnnotationLine = GrapeCity.QuaveRen.Document.Section.Annotations.AnnotationLine;
using Rect = GrapeCity.Viewer.Common.Rect;


namespace GrapeCity.QuaveRen.Viewer.Common.Rdf
{
	internal sealed class AnnotationBookImpl : AnnotationBook
	{
		/// <summary>
		/// Builds one AnnotationsPageImpl per page index on demand, and is kept so it can be
		/// disposed with the book.
		/// </summary>
		private readonly WeakCacheFactory<int, AnnotationsPage> _pagesFactory;

		/// <summary>
		/// The factory is created once here and handed to the private constructor, so the same
		/// instance feeds the base page collection and is stored for disposal.
		/// </summary>
		public AnnotationBookImpl(RdfDocumentModel document)
			: this(CreateFactory(document), document)
		{ }

		private AnnotationBookImpl(WeakCacheFactory<int, AnnotationsPage> pagesFactory, RdfDocumentModel document)
			: base(CreatePagesCollection(pagesFactory, document))
		{
			_pagesFactory = pagesFactory;
		}

		private static WeakCacheFactory<int, AnnotationsPage> CreateFactory(RdfDocumentModel document)
		{
			// If the page at index i is not a Page, the cast yields null and the
			// AnnotationsPageImpl constructor throws ArgumentNullException.
			return new WeakCacheFactory<int, AnnotationsPage>(i => new AnnotationsPageImpl(document.Document.Pages[i] as Page));
		}

		protected override void Dispose(bool disposing)
		{
			if (!disposing)
				return;

			// The factory is disposed before the base class.
			_pagesFactory.Dispose();
			base.Dispose(disposing);
		}

		private static IItemCollection<AnnotationsPage> CreatePagesCollection(WeakCacheFactory<int, AnnotationsPage> factory, RdfDocumentModel document)
		{
			// The count lambda re-reads the document's page count on each call, so pages added
			// later appear without rebuilding the collection.
			return ItemCollectionExtensions.FromLambda(() => document.Document.Pages.Count, i => factory[i]);
		}

		/// <summary>
		/// Creates a detached item around a new native annotation of the matching type with the
		/// given bounds; Square maps to AnnotationRectangle, and any kind not listed throws
		/// NotImplementedException.
		/// </summary>
		public override AnnotationItem Create(AnnotationKind type, Rect bounds)
		{
			switch (type)
			{
				case AnnotationKind.Arrow:
					return RdfAnnotationItem.Create<AnnotationArrow>(bounds);
				case AnnotationKind.Balloon:
					return RdfAnnotationItem.Create<AnnotationBalloon>(bounds);
				case AnnotationKind.Circle:
					return RdfAnnotationItem.Create<AnnotationCircle>(bounds);
				case AnnotationKind.Image:
					return RdfAnnotationItem.Create<AnnotationImage>(bounds);
				case AnnotationKind.Line:
					return RdfAnnotationItem.Create<AnnotationLine>(bounds);
				case AnnotationKind.Square:
					return RdfAnnotationItem.Create<AnnotationRectangle>(bounds);
				case AnnotationKind.Text:
					return RdfAnnotationItem.Create<AnnotationText>(bounds);
				default:
					throw new NotImplementedException();
			}
		}

		/// <summary>
		/// Must list exactly the kinds Create handles, so callers can check here before calling
		/// Create.
		/// </summary>
		public override bool CanCreate(AnnotationKind type)
		{
			switch (type)
			{
				case AnnotationKind.Arrow:
				case AnnotationKind.Balloon:
				case AnnotationKind.Circle:
				case AnnotationKind.Image:
				case AnnotationKind.Line:
				case AnnotationKind.Square:
				case AnnotationKind.Text:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// One page's item list, filled from the page's native annotations at construction and kept
		/// in sync with them through the native collection's events.
		/// </summary>
		private class AnnotationsPageImpl : AnnotationsPage, IDisposable
		{
			private readonly AnnoItems _items;
			private readonly AnnotationCollection _annotations;

			public AnnotationsPageImpl(Page page)
			{
				if (page == null)
					throw new ArgumentNullException(nameof(page));

				var native = page.Annotations.Cast<Annotation>().Select(a => new RdfAnnotationItem(a));

				_items = new AnnoItems(page, native.Cast<AnnotationItem>().ToList());
				_annotations = page.Annotations;

				page.Annotations.AnnotationAdded -= OnNativeAnnotationAdded;
				page.Annotations.AnnotationRemoved -= OnNativeAnnotationRemoved;
				page.Annotations.CollectionCleared -= OnAnnotationsCollectionCleared;

				page.Annotations.AnnotationAdded += OnNativeAnnotationAdded;
				page.Annotations.AnnotationRemoved += OnNativeAnnotationRemoved;
				page.Annotations.CollectionCleared += OnAnnotationsCollectionCleared;
			}

			public void Dispose()
			{
				_annotations.AnnotationAdded -= OnNativeAnnotationAdded;
				_annotations.AnnotationRemoved -= OnNativeAnnotationRemoved;
				_annotations.CollectionCleared -= OnAnnotationsCollectionCleared;

				_items.Dispose();
			}

			private void OnAnnotationsCollectionCleared()
			{
				// Clearing the items also clears the native collection, which raises
				// CollectionCleared again; by then the items are empty, so this check ends the
				// loop.
				if (_items.Count != 0)
					_items.Clear();
			}

			private void OnNativeAnnotationAdded(AnnotationCollection _, Annotation a)
			{
				// An item added on the managed side enters the list before its native annotation
				// is added, so the resulting AnnotationAdded event finds it here and no second
				// wrapper is made.
				var alreadyAttached = _items.FirstOrDefault(ai => ai.NativeItem == a) != null;
				if (!alreadyAttached)
					_items.Add(new RdfAnnotationItem(a));
			}

			private void OnNativeAnnotationRemoved(AnnotationCollection _, Annotation a)
			{
				// When removal starts on the managed side, the item leaves the list before its
				// native annotation is removed, so this lookup returns null and nothing is removed
				// twice.
				var managedItem = _items.FirstOrDefault(ai => ai.NativeItem == a);
				if (managedItem != null)
					_items.Remove(managedItem);
			}

			public override ObservableCollection<AnnotationItem> Items => _items;
		}

		/// <summary>
		/// Item list that mirrors its changes into the page's native annotation collection; only
		/// appending, removing and clearing are supported.
		/// </summary>
		private class AnnoItems : ObservableCollection<AnnotationItem>, IDisposable
		{
			private readonly AnnotationCollection _annotations;

			public AnnoItems(Page page, IList<AnnotationItem> items)
				: base(items)
			{
				_annotations = page.Annotations;
			}

			/// <summary>
			/// Disposes every item and empties the list through the base ClearItems, bypassing the
			/// override so the native annotations stay on the page.
			/// </summary>
			public void Dispose()
			{
				DisposeItems();
				base.ClearItems();
			}

			private void DisposeItems()
			{
				foreach (var ai in Items)
					((RdfAnnotationItem)ai).Dispose();
			}

			/// <summary>
			/// A managed-side Clear removes the page's native annotations too, after the items have
			/// been disposed and the list emptied.
			/// </summary>
			protected override void ClearItems()
			{
				DisposeItems();
				base.ClearItems();
				_annotations.Clear();
			}

			protected override void SetItem(int index, AnnotationItem item)
			{
				throw new NotImplementedException("Not allowed for Rdf document");
			}

			protected override void InsertItem(int index, AnnotationItem item)
			{
				// Appending only keeps list positions equal to native positions, which RemoveItem
				// relies on.
				if (index != Count)
					throw new NotImplementedException("Rdf document only allows adding annotations (no insertions)");

				base.InsertItem(index, item);
				var native = ((RdfAnnotationItem)item).NativeItem;
				// Skips the native add when the insert came from a native AnnotationAdded event,
				// because the annotation is already in the collection.
				if (!_annotations.Cast<Annotation>().Contains(native))
					_annotations.Add(native);
			}

			protected override void RemoveItem(int index)
			{
				// The native annotation is removed only when it sits at the same index as the
				// item; e.g. item 2 wrapping native 2 disposes the item, removes it, then removes
				// native 2.
				var itemRelatedToAnnotation = index < _annotations.Count && Items[index].NativeItem == _annotations[index];
				if (itemRelatedToAnnotation)
					((RdfAnnotationItem)Items[index]).Dispose();

				base.RemoveItem(index);
				if (itemRelatedToAnnotation)
					_annotations.RemoveAt(index);
			}
		}

		private class RdfAnnotationItem : AnnotationItem, IDisposable
		{
			/// <summary>
			/// Native property names whose changes are all reported as Bounds and PaintBounds
			/// changes.
			/// </summary>
			private static readonly HashSet<string> __boundProps = new HashSet<string>(new[] { nameof(Annotation.Bounds),
				nameof(Annotation.X), nameof(Annotation.Y), nameof(Annotation.Width), nameof(Annotation.Height) });
			private readonly Annotation _nativeItem;

			/// <summary>
			/// The new native annotation belongs to no page until the item is added to a page's
			/// item list.
			/// </summary>
			public static AnnotationItem Create<T>(Rect bounds) where T : Annotation, new()
			{
				var native = new T();
				native.Bounds = bounds.ToSystem();
				return new RdfAnnotationItem(native);
			}

			public RdfAnnotationItem(Annotation nativeItem)
				: base(Caps.Move | Caps.Resize | Caps.PropertiesAndDelete, nativeItem)
			{
				if (nativeItem == null)
					throw new ArgumentNullException(nameof(nativeItem));

				_nativeItem = nativeItem;
				// The handler stays attached until Dispose, which the item list calls when the
				// item is removed or cleared.
				_nativeItem.PropertyChanged += NativeItemOnPropertyChanged;
			}

			public void Dispose()
			{
				_nativeItem.PropertyChanged -= NativeItemOnPropertyChanged;
			}

			private void NativeItemOnPropertyChanged(object sender, PropertyChangedEventArgs args)
			{
				if (__boundProps.Contains(args.PropertyName))
				{
					RaisePropertyChanged(() => Bounds);
					RaisePropertyChanged(() => PaintBounds);
				}
				else
				{
					RaisePropertyChanged(args.PropertyName);
					// A line's paint area depends on its arrow caps, line width and text width, so
					// any other property change may move it.
					if (_nativeItem is AnnotationLine)
						RaisePropertyChanged(() => PaintBounds);
				}
			}

			public Annotation NativeItem => _nativeItem;

			public override Rect Bounds
			{
				get { return NativeItem.Bounds.ToRect(); }
				set { NativeItem.Bounds = value.ToSystem(); }
			}

			public override Rect PaintBounds
			{
				get
				{
					var res = base.PaintBounds;
					if (_nativeItem is AnnotationLine line)
					{
						if (line.ShowArrowCaps != AnnotationLine.ShowArrowCap.None)
						{
							// Cap width times line width over the horizontal screen resolution;
							// e.g. cap width 3 and line width 2 at 96 give 6/96 = 0.0625 added
							// vertically.
							float gmArrowCapW = line.ArrowCapWidth * line.LineWidth / GraphicsPageView.ScreenResolution.X;
							res = res.Inflate(0, gmArrowCapW);
						}
						// Text wider than the bounds widens the paint area; e.g. text width 2.5
						// against bounds width 2 inflates horizontally by 0.5.
						var dx = line.TextWidth - Bounds.Width;
						if (dx > 0)
							res = res.Inflate(dx, 0);
					}

					return res;
				}
			}
		}
	}
}
