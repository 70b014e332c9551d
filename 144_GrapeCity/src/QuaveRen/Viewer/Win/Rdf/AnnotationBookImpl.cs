/*
 * Exposes a document's pages as annotation pages for the viewer and keeps each page's viewer items
 * in step with the page's native annotation collection in both directions. Page adapters are built
 * on demand through a weak cache factory keyed by page index, and the page count is read from the
 * document each time it is asked for. Each page wraps its native annotations in item adapters and
 * listens to native add, remove and clear events. Its item collection pushes viewer-side adds,
 * removals and clears back into the native collection. Item adapters relay native property
 * changes, so a bounds change also refreshes paint bounds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Document.Section.Annotations;
using GrapeCity.QuaveRen.Viewer.Win.Rendering;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Implementation;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Annotations;
using Rect = GrapeCity.Viewer.Common.Rect;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdf
{
	internal sealed class AnnotationBookImpl: AnnotationBook
	{
		/// <summary>
		/// The same cache instance serves the pages collection given to the base class, and it is
		/// released here on disposal.
		/// </summary>
		private readonly WeakCacheFactory<int, AnnotationsPage> _pagesFactory;

		/// <summary>
		/// Construction goes through a second constructor so that one factory instance can be
		/// passed to the base constructor and also stored in the field.
		/// </summary>
		public AnnotationBookImpl(RdfDocumentModel document):
			this(CreateFactory(document), document)
		{
		}

		private AnnotationBookImpl(WeakCacheFactory<int, AnnotationsPage> pagesFactory, RdfDocumentModel document):
			base(CreatePagesCollection(pagesFactory, document))
		{
			_pagesFactory = pagesFactory;
		}

		private static WeakCacheFactory<int, AnnotationsPage> CreateFactory(RdfDocumentModel document)
		{
			// A page adapter for index i is created the first time that index is requested and is
			// then held through the weak cache.
			return new WeakCacheFactory<int, AnnotationsPage>(i => new AnnotationsPageImpl(document.Document.Pages[i]));
		}

		/// <summary>
		/// The cache is released only on explicit disposal; on the finalizer path the method
		/// returns before anything is done, including the base call.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (!disposing)
				return;
			_pagesFactory.Dispose();
			base.Dispose(disposing);
		}

		private static IItemCollection<AnnotationsPage> CreatePagesCollection(WeakCacheFactory<int, AnnotationsPage> factory, RdfDocumentModel document)
		{
			// The count is a lambda, so the collection follows the document's current page count
			// without being rebuilt.
			return ItemCollectionExtensions.FromLambda(() => document.Document.Pages.Count, i => factory[i]);
		}

		/// <summary>
		/// Each supported kind maps to a new native annotation of the matching type with the given
		/// bounds, and Square maps to a rectangle annotation. Any other kind throws, so callers
		/// check CanCreate first.
		/// </summary>
		public override AnnotationItem Create(AnnotationKind type, Rect bounds)
		{
			switch(type)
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
		/// This must list the same seven kinds as the switch in Create, because Create throws for
		/// any kind not listed there.
		/// </summary>
		public override bool CanCreate(AnnotationKind type)
		{
			switch(type)
			{
				case AnnotationKind.Text:
				case AnnotationKind.Circle:
				case AnnotationKind.Square:
				case AnnotationKind.Arrow:
				case AnnotationKind.Balloon:
				case AnnotationKind.Line:
				case AnnotationKind.Image:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Items start as adapters for the annotations already on the page, and the native events
		/// keep them updated afterwards.
		/// </summary>
		private class AnnotationsPageImpl: AnnotationsPage, IDisposable
		{
			private readonly AnnoItems _items;
			private readonly AnnotationCollection _annotations;

			public AnnotationsPageImpl(Page page)
			{
				if(page == null)
					throw new ArgumentNullException("page");
				var items = page.Annotations.Cast<Annotation>().Select(a => new RdfAnnotationItem(a));
				_items = new AnnoItems(page, items.Cast<AnnotationItem>().ToList());
				_annotations = page.Annotations;
				page.Annotations.AnnotationAdded -= OnNativeAnnotationAdded; // guard against double subscription
				page.Annotations.AnnotationRemoved -= OnNativeAnnotationRemoved;
				page.Annotations.CollectionCleared -= OnAnnotationsCollectionCleared;
				page.Annotations.AnnotationAdded += OnNativeAnnotationAdded;
				page.Annotations.AnnotationRemoved += OnNativeAnnotationRemoved;
				page.Annotations.CollectionCleared += OnAnnotationsCollectionCleared;
			}

			/// <summary>
			/// AnnoItems.Dispose uses the base clear rather than ClearItems, so disposing a page
			/// leaves its native annotations in place.
			/// </summary>
			public void Dispose()
			{
				_annotations.AnnotationAdded -= OnNativeAnnotationAdded;
				_annotations.AnnotationRemoved -= OnNativeAnnotationRemoved;
				_annotations.CollectionCleared -= OnAnnotationsCollectionCleared;
				_items.Dispose();
			}

			private void OnAnnotationsCollectionCleared()
			{
				// When a clear starts on the item side, ClearItems has already emptied the list
				// before it clears the native collection. If that native clear raises this event,
				// the count is zero and no second clear runs.
				if(_items.Count != 0)
					_items.Clear();
			}

			public override ObservableCollection<AnnotationItem> Items => _items;

			private void OnNativeAnnotationAdded(AnnotationCollection b, Annotation a)
			{
				// For adds made on the item side, InsertItem adds the adapter before the native
				// annotation, so this lookup finds it and no duplicate is added.
				var added = _items.FirstOrDefault(ai => ai.NativeItem == a);
				if(added == null)
					_items.Add(new RdfAnnotationItem(a));
			}

			private void OnNativeAnnotationRemoved(AnnotationCollection b, Annotation a)
			{
				// For removals made on the item side, the adapter leaves the list before the
				// native RemoveAt runs, so nothing is found here and nothing is removed twice.
				var removed = _items.FirstOrDefault(ai => ai.NativeItem == a);
				if(removed != null)
					_items.Remove(removed);
			}	
		}

		/// <summary>
		/// This observable list forwards changes to the native collection and supports only
		/// appending, removing and clearing.
		/// </summary>
		private class AnnoItems: ObservableCollection<AnnotationItem>, IDisposable
		{
			private readonly AnnotationCollection _annotations;

			public AnnoItems(Page page, IList<AnnotationItem> items): base(items)
			{
				_annotations = page.Annotations;
			}

			/// <summary>
			/// Unlike ClearItems, this empties the list without touching the native annotations.
			/// </summary>
			public void Dispose()
			{
				DisposeItems();
				base.ClearItems();
			}

			private void DisposeItems()
			{
				// Every item must be an RdfAnnotationItem, because the cast throws for any other
				// type.
				foreach(var item in Items.Cast<RdfAnnotationItem>())
					item.Dispose();
			}

			/// <summary>
			/// Adapters are disposed first so they stop listening, then the list is emptied, then
			/// the native collection.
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
				// Only appends are allowed, so each item stays at the same index as its native
				// annotation, which RemoveItem relies on. For example, with 3 items index 3 is
				// accepted and index 1 throws.
				if(index != Count)
					throw new NotImplementedException("Rdf document only allows adding annotations (no insertions)");
				base.InsertItem(index, item);
				var nativeItem = ((RdfAnnotationItem)item).NativeItem;
				// The native add is skipped when the annotation is already present, as happens
				// when the add came from the native AnnotationAdded handler.
				if(!_annotations.Cast<Annotation>().Contains(nativeItem))
					_annotations.Add(nativeItem);
			}

			protected override void RemoveItem(int index)
			{
				// The native entry is removed, and the adapter disposed, only when the native
				// collection holds this item's annotation at the same index. For example, a
				// removal raised by native AnnotationRemoved finds that entry already gone, so the
				// positions no longer match and only the list item is removed.
				var noRemove = index >= _annotations.Count || Items[index].NativeItem != _annotations[index];
				if(!noRemove)
				{
					var item = (RdfAnnotationItem)Items[index];
					item.Dispose();
				}
				base.RemoveItem(index);
				if(!noRemove)
					_annotations.RemoveAt(index);
			}
		}

		/// <summary>
		/// This adapter allows move, resize and properties/delete, and relays property changes of
		/// its native annotation until it is disposed.
		/// </summary>
		private class RdfAnnotationItem: AnnotationItem, IDisposable
		{
			/// <summary>
			/// A change to any of these native properties is reported as both Bounds and
			/// PaintBounds.
			/// </summary>
			private static readonly HashSet<string> __boundProps = new HashSet<string>(new[]{"Bounds", "X", "Y", "Width", "Height"});
			private readonly Annotation _nativeItem;

			public static AnnotationItem Create<T>(Rect bounds)
				where T: Annotation, new()
			{
				var item = new T { Bounds = bounds.ToSystem() };
				return new RdfAnnotationItem(item);
			}

			public RdfAnnotationItem(Annotation nativeItem): base(Caps.Move| Caps.Resize| Caps.PropertiesAndDelete, nativeItem)
			{
				if(nativeItem == null)
					throw new ArgumentNullException("nativeItem");
				_nativeItem = nativeItem;
				_nativeItem.PropertyChanged += NativeItemOnPropertyChanged;
			}

			public void Dispose()
			{
				_nativeItem.PropertyChanged -= NativeItemOnPropertyChanged;
			}

			private void NativeItemOnPropertyChanged(object sender, PropertyChangedEventArgs args)
			{
				if(__boundProps.Contains(args.PropertyName))
				{
					RaisePropertyChanged(() => Bounds);
					RaisePropertyChanged(() => PaintBounds);
					return;
				}
				RaisePropertyChanged(args.PropertyName);
				// Any other change to a line also raises PaintBounds, because a line's text width
				// and arrow caps affect the paint area computed below.
				if(_nativeItem is AnnotationLine)
					RaisePropertyChanged(() => PaintBounds);
			}

			public Annotation NativeItem => _nativeItem;

			public override Rect Bounds
			{
				get { return NativeItem.Bounds.ToRect(); }
				set { NativeItem.Bounds = value.ToSystem(); }
			}

			/// <summary>
			/// The base paint area is grown for lines only: vertically by the arrow cap size when
			/// caps are shown, and horizontally by any text wider than the bounds. For example,
			/// ArrowCapWidth 4, LineWidth 2 and a screen resolution X of 96 add 8/96 vertically,
			/// and TextWidth 3 with a bounds width of 2 adds 1 horizontally.
			/// </summary>
			public override Rect PaintBounds
			{
				get
				{
					var res = base.PaintBounds;
					var line = _nativeItem as AnnotationLine;
					if(line != null)
					{
						if(line.ShowArrowCaps != AnnotationLine.ShowArrowCap.None)
						{
							var addV = line.ArrowCapWidth * line.LineWidth / GraphicsPageView.ScreenResolution.X;
							res = res.Inflate(0, addV);
						}
						var addH = line.TextWidth - Bounds.Width;
						if(addH > 0)
							res = res.Inflate(addH, 0);
					}
					return res;
				}
			}

		}
	}
}
