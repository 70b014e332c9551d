/*
 * Exposes the annotations of each page of an Rdf document to the shared viewer annotation model
 * and keeps the two sides in step. Pages are produced on demand from the document's page list.
 * Each page is wrapped so that its native annotation collection is mirrored by an observable list
 * of wrapper items. Edits made through the observable list are pushed into the native collection,
 * and native add, remove and clear events update the list; checks on both sides keep a change from
 * being applied twice. New annotations are created from an annotation kind and initial bounds.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Document.Section.Annotations;
using GrapeCity.QuaveRen.Viewer.Win.Rendering;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Implementation;
using GrapeCity.Viewer.Common.Model.Annotations;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdf
{
	internal sealed class AnnotationBookImpl
		: AnnotationBook
	{
		public AnnotationBookImpl(RdfDocumentModel document) : base(CreatePagesCollection(document))
		{
		}

		/// <summary>
		/// Count and items are read through lambdas, so the collection follows the document's
		/// current page count. A null PageCount counts as zero pages.
		/// </summary>
		private static IItemCollection<AnnotationsPage> CreatePagesCollection(RdfDocumentModel document)
		{
			var pagesSrc = ItemCollectionExtensions.FromLambda(
				getCount: () => document.PageCount ?? 0,
				getIterm: i => document.Document.Pages[i]
				);
			return pagesSrc.Map(page => new AnnotationsPageImpl(page));
		}

		#region AnnotationsPageImpl
		private class AnnotationsPageImpl : AnnotationsPage
		{
			readonly GrapeCity.QuaveRen.Document.Section.Page _page;
			readonly AnnoItems _items;

			/// <summary>
			/// Builds wrappers for the annotations already on the page, then subscribes to native
			/// changes so that later edits made directly on the page show up in Items.
			/// </summary>
			public AnnotationsPageImpl(GrapeCity.QuaveRen.Document.Section.Page page)
			{
				if (page == null)
					throw new ArgumentNullException("page");
				_page = page;
				var srcItems = page.Annotations.Cast<GrapeCity.QuaveRen.Document.Section.Annotations.Annotation>().Select(a => new RdfAnnotationItem(a));
				_items = new AnnoItems(page, srcItems.Cast<AnnotationItem>().ToList());
				_page.Annotations.AnnotationAdded += OnNativeAnnotationAdded;
				_page.Annotations.AnnotationRemoved += OnNativeAnnotationRemoved;
				_page.Annotations.CollectionCleared += OnAnnotationsCollectionCleared;
			}

			/// <summary>
			/// Clearing the list also clears the native collection, which raises this event again.
			/// The Count check stops that second pass.
			/// </summary>
			private void OnAnnotationsCollectionCleared()
			{
				if (_items.Count != 0)
				{
					_items.Clear();
				}
			}

			private void OnNativeAnnotationAdded(GrapeCity.QuaveRen.Document.Section.Annotations.AnnotationCollection collection,
				GrapeCity.QuaveRen.Document.Section.Annotations.Annotation annotation)
			{
				// An add made through Items has already put the wrapper in the list before the
				// native collection raises this event. A wrapper is therefore created only for
				// annotations added from elsewhere.
				var item = _items.FirstOrDefault(ai => ai.NativeItem == annotation);
				if (item == null)
				{
					_items.Add(new RdfAnnotationItem(annotation));
				}
			}

			private void OnNativeAnnotationRemoved(GrapeCity.QuaveRen.Document.Section.Annotations.AnnotationCollection collection,
				GrapeCity.QuaveRen.Document.Section.Annotations.Annotation annotation)
			{
				// When the list itself started the removal, the wrapper is already gone and
				// nothing happens.
				var item = _items.FirstOrDefault(ai => ai.NativeItem == annotation);
				if (item != null)
				{
					_items.Remove(item);
				}
			}

			public override ObservableCollection<AnnotationItem> Items
			{
				get { return _items; }
			}
		}
		#endregion AnnotationsPageImpl

		#region AnnoItems
		/// <summary>
		/// Observable list whose edits are forwarded to the page's native annotation collection.
		/// Only appending, removing and clearing are supported, and replacing an item throws.
		/// </summary>
		private class AnnoItems : ObservableCollection<AnnotationItem>
		{
			readonly GrapeCity.QuaveRen.Document.Section.Annotations.AnnotationCollection _annotations;

			public AnnoItems(GrapeCity.QuaveRen.Document.Section.Page page, IList<AnnotationItem> items)
				: base(items)
			{
				_annotations = page.Annotations;
			}

			protected override void ClearItems()
			{
				base.ClearItems();
				_annotations.Clear();
			}

			protected override void SetItem(int index, AnnotationItem item)
			{
				throw new NotImplementedException("Not allowed for Rdf document");
			}

			/// <summary>
			/// Only appends are allowed. The native annotation is added unless it is already
			/// present, which is the case when the insert came from OnNativeAnnotationAdded.
			/// </summary>
			protected override void InsertItem(int index, AnnotationItem item)
			{
				if (index != this.Count)
                    throw new NotImplementedException("Rdf document only allows adding annotations (no insertions)");
				base.InsertItem(index, item);
				var natAnno = ((RdfAnnotationItem)item).NativeItem;
				if (!_annotations.Cast<GrapeCity.QuaveRen.Document.Section.Annotations.Annotation>().Contains(natAnno))
					_annotations.Add(natAnno);
			}

			protected override void RemoveItem(int index)
			{
				// This is checked before the base removal, because afterwards Items[index] would
				// be the next item. The native entry is removed only when the same annotation sits
				// at the same index. That also skips it when the native side has already removed
				// it and the call came from OnNativeAnnotationRemoved.
				bool removeFromAnnotations = index < _annotations.Count && this.Items[index].NativeItem == _annotations[index];
				base.RemoveItem(index);
				if (removeFromAnnotations)
				{
					_annotations.RemoveAt(index);
				}
			}
		}
		#endregion AnnoItems

		#region Create
		/// <summary>
		/// Maps each kind to a native annotation class, with Square mapped to AnnotationRectangle.
		/// Any other kind throws, and CanCreate accepts exactly these seven kinds.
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
			}
			throw new NotImplementedException();
		}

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
			}
			return false;
		}
		
		private class RdfAnnotationItem : AnnotationItem
        {
			/// <summary>
			/// The new native annotation is not attached to any page here. It reaches a page's
			/// native collection when the item is appended to that page's Items.
			/// </summary>
			public static AnnotationItem Create<T>(Rect bounds) where T : Annotation, new()
			{
				var nativeItem = new T();
				nativeItem.Bounds = bounds.ToSystem();
				return new RdfAnnotationItem(nativeItem);
			}

			public RdfAnnotationItem(Annotation nativeItem)
				: base(AnnotationItem.Caps.Move | Caps.Resize | Caps.PropertiesAndDelete, nativeItem)
			{
				if (nativeItem == null)
					throw new ArgumentNullException("nativeItem");
				nativeItem.PropertyChanged += NativeItemOnPropertyChanged;
			}

			/// <summary>
			/// Native properties that change geometry. Each is reported as a change to Bounds and
			/// PaintBounds instead of under its own name.
			/// </summary>
			private static readonly HashSet<string> __boundProps = new HashSet<string>(new[] {"Bounds", "X", "Y", "Width", "Height"});
			private void NativeItemOnPropertyChanged(object sender, PropertyChangedEventArgs args)
			{
				if (__boundProps.Contains(args.PropertyName))
				{
					RaisePropertyChanged(() => this.Bounds);
					RaisePropertyChanged(() => this.PaintBounds);
				}
				else
				{
					RaisePropertyChanged(args.PropertyName);
					// Any other line property may change PaintBounds, which depends on the line's
					// arrow caps, widths and text width.
					if (_nativeItem is AnnotationLine)
					{
						RaisePropertyChanged(() => this.PaintBounds);
					}
				}
			}

			public Annotation NativeItem
			{
				get { return (Annotation)this._nativeItem; }
			}

			public override Rect Bounds
			{
				get
				{
					return NativeItem.Bounds.ToRect();
				}
				set
				{
					NativeItem.Bounds = value.ToSystem();
				}
			}

			/// <summary>
			/// A line can paint outside its bounds. Arrow caps inflate them vertically by capDelta:
			/// cap width 3 times line width 2 over a screen resolution of 96 gives 0.0625. Text
			/// wider than the bounds inflates them horizontally by the excess: text width 2.5 on a
			/// width of 2 adds 0.5.
			/// </summary>
			public override Rect PaintBounds
			{
				get
				{
					var bounds = base.PaintBounds;
					var line = _nativeItem as AnnotationLine;
					if (line != null)
					{
						if(line.ShowArrowCaps != AnnotationLine.ShowArrowCap.None)
						{
							double capDelta = line.ArrowCapWidth*line.LineWidth/GraphicsPageView.ScreenResolution.X;
							bounds = bounds.Inflate(0.0, capDelta);
						}
						double wFixDelta = line.TextWidth - this.Bounds.Width;
						if (wFixDelta > 0) 
							bounds = bounds.Inflate(wFixDelta, 0.0);
					}
					return bounds;
				}
			}
		}
		#endregion Create
	}
}
