/*
 * Exposes the annotations on each page of a loaded document to the viewer, and keeps the viewer's
 * view and the document's own annotations in step in both directions. A per-page wrapper is built
 * on demand from the page index and cached by a factory that the book disposes with itself. Each
 * page wrapper listens to the native annotation collection's add, remove and clear events and
 * mirrors them into an observable list. Changes made through that list are written back to the
 * native collection. Each viewer item wraps one native annotation and turns the native property
 * changes into Bounds and PaintBounds notifications.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Core;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Document.Section.Annotations;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Viewer.Win.Rendering;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Implementation;
using GrapeCity.Viewer.Common.Model.Annotations;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdf
{
  internal sealed class AnnotationBookImpl : AnnotationBook
  {
    private readonly WeakCacheFactory<int, AnnotationsPage> _pagesFactory;

    public AnnotationBookImpl(RdfDocumentModel document)
      : this(CreateFactory(document), document)
    {
    }

    private AnnotationBookImpl(WeakCacheFactory<int, AnnotationsPage> pagesFactory, RdfDocumentModel document)
      : base(CreatePagesCollection(pagesFactory, document))
    {
      _pagesFactory = pagesFactory;
    }

    private static WeakCacheFactory<int, AnnotationsPage> CreateFactory(RdfDocumentModel document)
    {
      // The lambda runs only when an index is first requested, so page wrappers are built lazily;
      // the index goes straight into the document's page list.
      return new WeakCacheFactory<int, AnnotationsPage>(i => new AnnotationsPageImpl(document.Document.Pages[i]));
    }

    protected override void Dispose(bool disposing)
    {
      if (!disposing)
      {
        return;
      }

      _pagesFactory.Dispose();
      base.Dispose(disposing);
    }

    private static IItemCollection<AnnotationsPage> CreatePagesCollection(WeakCacheFactory<int, AnnotationsPage> factory, RdfDocumentModel document)
    {
      // The count is read on every call rather than captured, so pages added to the document later
      // become visible through the collection.
      return ItemCollectionExtensions.FromLambda(() => document.Document.Pages.Count, i => factory[i]);
    }

    public override AnnotationItem Create(AnnotationKind type, GrapeCity.Viewer.Common.Rect bounds)
    {
      // Square maps to the native rectangle type; the kinds handled here are the same seven that
      // CanCreate accepts, and any other kind throws.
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

    public override bool CanCreate(AnnotationKind type)
    {
      switch (type)
      {
        case AnnotationKind.Text:
        case AnnotationKind.Line:
        case AnnotationKind.Square:
        case AnnotationKind.Circle:
        case AnnotationKind.Balloon:
        case AnnotationKind.Arrow:
        case AnnotationKind.Image:
          return true;
        default:
          return false;
      }
    }

    private class AnnotationsPageImpl : AnnotationsPage, IDisposable
    {
      private readonly AnnoItems _items;
      private readonly AnnotationCollection _annotations;

      public AnnotationsPageImpl(Page page)
      {
        if (page == null)
        {
          throw new ArgumentNullException("page");
        }
        // Wraps every native annotation already on the page, so the list starts with the same
        // items in the same order as the native collection.
        var items = page.Annotations.Cast<Annotation>()
          .Select(a => new RdfAnnotationItem(a));

        _items = new AnnoItems(page, items.Cast<AnnotationItem>().ToList());
        _annotations = page.Annotations;
        // Removing each handler before adding it means this instance is attached to each event
        // exactly once.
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
        // The Count check stops a loop: clearing the list clears the native collection, which
        // raises CollectionCleared again, but by then the list is already empty.
        if (_items.Count != 0)
        {
          _items.Clear();
        }
      }

      private void OnNativeAnnotationAdded(AnnotationCollection b, Annotation a)
      {
        // Adds made through the list insert the item before pushing the native annotation, so this
        // lookup finds it and no duplicate wrapper is created.
        if (_items.FirstOrDefault(ai => ai.NativeItem == a) == null)
        {
          _items.Add(new RdfAnnotationItem(a));
        }
      }

      private void OnNativeAnnotationRemoved(AnnotationCollection b, Annotation a)
      {
        var item = _items.FirstOrDefault(ai => ai.NativeItem == a);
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

    private class AnnoItems : ObservableCollection<AnnotationItem>, IDisposable
    {
      private readonly AnnotationCollection _annotations;

      public AnnoItems(Page page, IList<AnnotationItem> items)
        : base(items)
      {
        _annotations = page.Annotations;
      }

      public void Dispose()
      {
        DisposeItems();
        base.ClearItems();
      }

      private void DisposeItems()
      {
        foreach (var item in Items)
        {
          ((RdfAnnotationItem)item).Dispose();
        }
      }

      /// <summary>
      /// Items are disposed to detach their handlers before the list is emptied; only then is the
      /// native collection cleared, so the clear event that follows sees an empty list.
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
        // Only appends are allowed, so list positions stay aligned with positions in the native
        // collection, and RemoveItem relies on that.
        if (index != Count)
        {
          throw new NotImplementedException("Rdf document only allows adding annotations (no insertions)");
        }

        base.InsertItem(index, item);
        var nativeItem = ((RdfAnnotationItem)item).NativeItem;
        // When the add came from the native collection's own event, the annotation is already
        // there and is not added a second time.
        if (!_annotations.Cast<Annotation>().Contains(nativeItem))
        {
          _annotations.Add(nativeItem);
        }
      }

      protected override void RemoveItem(int index)
      {
        // sync is true only when the native collection still holds this item's annotation at the
        // same index, meaning the removal started in the viewer and must also be applied natively.
        bool sync = index < _annotations.Count && Items[index].NativeItem == _annotations[index];

        if (sync)
        {
          ((RdfAnnotationItem)Items[index]).Dispose();
        }

        base.RemoveItem(index);

        if (sync)
        {
          _annotations.RemoveAt(index);
        }
      }
    }

    private class RdfAnnotationItem : AnnotationItem, IDisposable
    {
      private readonly Annotation _nativeItem;

      /// <summary>
      /// Native property names that change geometry; any of them is reported as a change to Bounds
      /// and PaintBounds instead of under its own name.
      /// </summary>
      private static readonly HashSet<string> __boundProps = new HashSet<string>
      {
        "Bounds",
        "X",
        "Y",
        "Width",
        "Height"
      };

      public static AnnotationItem Create<T>(GrapeCity.Viewer.Common.Rect bounds) where T : Annotation, new()
      {
        T t = new T();
        t.Bounds = bounds.ToSystem();
        return new RdfAnnotationItem(t);
      }

      public RdfAnnotationItem(Annotation nativeItem)
        : base(Caps.Move | Caps.Resize | Caps.PropertiesAndDelete, nativeItem)
      {
        if (nativeItem == null)
        {
          throw new ArgumentNullException("nativeItem");
        }

        _nativeItem = nativeItem;
        _nativeItem.PropertyChanged += NativeItemOnPropertyChanged;
      }

      public void Dispose()
      {
        _nativeItem.PropertyChanged -= NativeItemOnPropertyChanged;
      }

      /// <summary>
      /// Forwards native changes under the viewer's names; for a line, any other change such as
      /// text or arrow settings can also alter the painted area, so PaintBounds is raised too.
      /// </summary>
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
          if (_nativeItem is AnnotationLine)
          {
            RaisePropertyChanged(() => PaintBounds);
          }
        }
      }

      public Annotation NativeItem
      {
        get { return _nativeItem; }
      }

      public override GrapeCity.Viewer.Common.Rect Bounds
      {
        get { return NativeItem.Bounds.ToRect(); }
        set { NativeItem.Bounds = value.ToSystem(); }
      }

      public override GrapeCity.Viewer.Common.Rect PaintBounds
      {
        get
        {
          // For a line, the area grows vertically to fit arrow caps and horizontally when the text
          // is wider than the line. For example, ArrowCapWidth 4, LineWidth 2 and a resolution of
          // 96 give a cap of 8/96 ≈ 0.083 as the vertical inflation. TextWidth 3 against
          // Bounds.Width 2 gives delta 1 as the horizontal inflation.
          var rc = base.PaintBounds;
          var line = _nativeItem as AnnotationLine;
          if (line != null)
          {
            if (line.ShowArrowCaps != AnnotationLine.ShowArrowCap.None)
            {
              //dpi aware
              var cap = line.ArrowCapWidth*line.LineWidth / GraphicsPageView.ScreenResolution.X;
              rc = rc.Inflate(0, cap);
            }

            var delta = line.TextWidth - Bounds.Width;
            if (delta > 0)
            {
              rc = rc.Inflate(delta, 0);
            }
          }

          return rc;
        }
      }
    }
  }
}
