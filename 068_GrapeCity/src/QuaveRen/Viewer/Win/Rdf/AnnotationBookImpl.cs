/*
 * Adapts an RDF document's native page annotations to the viewer's common annotation model. The
 * book exposes pages through a collection whose count is read from the document on each access and
 * whose items come from a WeakCacheFactory keyed by page index. Each page wrapper mirrors its
 * native AnnotationCollection in an observable list. Native add, remove and clear events update
 * the list, and list add, remove and clear write back to the native collection, with membership
 * checks on both sides that stop a change from echoing back. Item wrappers forward native property
 * changes and widen paint bounds for lines.
 */
namespace GrapeCity.QuaveRen.Viewer.Win.Rdf
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Drawing;
  using System.Linq;
  using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
  using GrapeCity.QuaveRen.Interfaces;
  using GrapeCity.QuaveRen.Viewer.Win.Rendering;
  using GrapeCity.Viewer.Common;
  using GrapeCity.Viewer.Common.Implementation;
  using GrapeCity.Viewer.Common.Model;
  using GrapeCity.Viewer.Common.Model.Annotations;
  using GrapeCity.Viewer.Common.ViewModel;
  using GrapeCity.QuaveRen.Document.Section;
  using GrapeCity.QuaveRen.Document.Section.Annotations;

  internal sealed class AnnotationBookImpl : GrapeCity.Viewer.Common.Model.Annotations.AnnotationBook
  {
    private readonly WeakCacheFactory<int, GrapeCity.Viewer.Common.Model.Annotations.AnnotationsPage> _pagesFactory;

    /// <summary>
    /// Builds the factory once so the same instance feeds the base pages collection and is kept in
    /// _pagesFactory for disposal.
    /// </summary>
    public AnnotationBookImpl(RdfDocumentModel document)
      : this(CreateFactory(document), document)
    {
    }

    private AnnotationBookImpl(
      WeakCacheFactory<int, GrapeCity.Viewer.Common.Model.Annotations.AnnotationsPage> pagesFactory,
      RdfDocumentModel document)
        : base(CreatePagesCollection(pagesFactory, document))
    {
      _pagesFactory = pagesFactory;
    }

    private static WeakCacheFactory<int, GrapeCity.Viewer.Common.Model.Annotations.AnnotationsPage> CreateFactory(
      RdfDocumentModel document)
    {
      // The index comes from the pages collection, so it runs from 0 to Pages.Count - 1 of the
      // native document.
      return new WeakCacheFactory<int, GrapeCity.Viewer.Common.Model.Annotations.AnnotationsPage>(
        i => new AnnotationsPageImpl(document.Document.Pages[i]));
    }

    protected override void Dispose(bool disposing)
    {
      // On the finalizer path nothing is released, and base.Dispose is not called either.
      if (!disposing)
        return;
      _pagesFactory.Dispose();
      base.Dispose(disposing);
    }

    private static IItemCollection<GrapeCity.Viewer.Common.Model.Annotations.AnnotationsPage> CreatePagesCollection(
      WeakCacheFactory<int, GrapeCity.Viewer.Common.Model.Annotations.AnnotationsPage> factory,
      RdfDocumentModel document)
    {
      // Count is a lambda, so it is re-read from the document on every access rather than fixed at
      // construction.
      return ItemCollectionExtensions
        .FromLambda(() => document.Document.Pages.Count, i => factory[i]);
    }

    public override GrapeCity.Viewer.Common.Model.Annotations.AnnotationItem Create(
      AnnotationKind type, GrapeCity.Viewer.Common.Rect bounds)
    {
      // Square maps to AnnotationRectangle. Any kind outside these seven throws, so callers should
      // check CanCreate, which accepts the same seven kinds.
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
      return type == AnnotationKind.Arrow
        || type == AnnotationKind.Balloon
        || type == AnnotationKind.Circle
        || type == AnnotationKind.Image
        || type == AnnotationKind.Line
        || type == AnnotationKind.Square
        || type == AnnotationKind.Text;
    }

    private class AnnotationsPageImpl : GrapeCity.Viewer.Common.Model.Annotations.AnnotationsPage, IDisposable
    {
      private readonly AnnoItems _items;
      private readonly AnnotationCollection _annotations;

      public AnnotationsPageImpl(Page page)
      {
        if (page == null)
          throw new ArgumentNullException(nameof(page));

        // Existing native annotations are wrapped in native order, so list index i starts out
        // matching native index i, which RemoveItem relies on.
        var items = page.Annotations.Cast<Annotation>().Select(a => new RdfAnnotationItem(a)).ToList();
        _items = new AnnoItems(page, items.Cast<GrapeCity.Viewer.Common.Model.Annotations.AnnotationItem>().ToList());
        _annotations = page.Annotations;
        page.Annotations.AnnotationAdded -= OnNativeAnnotationAdded;
        page.Annotations.AnnotationRemoved -= OnNativeAnnotationRemoved;
        page.Annotations.CollectionCleared -= OnAnnotationsCollectionCleared;
        // These subscriptions keep this wrapper reachable from the native collection until Dispose
        // removes them.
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
        // The Count check stops re-entry: ClearItems calls the native Clear, which raises
        // CollectionCleared again, and by then the list is empty.
        if (_items.Count != 0)
          _items.Clear();
      }

      private void OnNativeAnnotationAdded(AnnotationCollection b, Annotation a)
      {
        // When the add began in the list, InsertItem has already stored the wrapper, so a second
        // one is not created.
        if (_items.FirstOrDefault(ai => ai.NativeItem == a) == null)
          _items.Add(new RdfAnnotationItem(a));
      }

      private void OnNativeAnnotationRemoved(AnnotationCollection b, Annotation a)
      {
        // The lookup is by native reference, so a removal that began in the list finds nothing
        // here and does nothing.
        var item = _items.FirstOrDefault(ai => ai.NativeItem == a);
        if (item != null)
          _items.Remove(item);
      }

      public override ObservableCollection<GrapeCity.Viewer.Common.Model.Annotations.AnnotationItem> Items => _items;
    }

    /// <summary>
    /// Observable list that writes its appends, removals and clears through to the page's native
    /// annotation collection.
    /// </summary>
    private class AnnoItems : ObservableCollection<GrapeCity.Viewer.Common.Model.Annotations.AnnotationItem>, IDisposable
    {
      private readonly AnnotationCollection _annotations;

      public AnnoItems(Page page, IList<GrapeCity.Viewer.Common.Model.Annotations.AnnotationItem> items) : base(items)
      {
        _annotations = page.Annotations;
      }

      public void Dispose()
      {
        // Calls base.ClearItems, not the override, so disposing leaves the native annotations in
        // place.
        DisposeItems();
        base.ClearItems();
      }

      private void DisposeItems()
      {
        // Assumes every item is an RdfAnnotationItem; any other AnnotationItem makes the cast
        // throw InvalidCastException.
        foreach (var ann in Items)
          ((RdfAnnotationItem)ann).Dispose();
      }

      protected override void ClearItems()
      {
        DisposeItems();
        base.ClearItems();
        // The list is emptied before the native Clear, so the CollectionCleared handler sees Count
        // 0 and returns.
        _annotations.Clear();
      }

      protected override void SetItem(int index, GrapeCity.Viewer.Common.Model.Annotations.AnnotationItem item)
      {
        throw new NotImplementedException("Not allowed for Rdf document");
      }

      protected override void InsertItem(int index, GrapeCity.Viewer.Common.Model.Annotations.AnnotationItem item)
      {
        // Only appends are accepted: with Count 3, index 3 succeeds and index 1 throws.
        if (index != Count)
          throw new NotImplementedException("Rdf document only allows adding annotations (no insertions)");

        // The wrapper is stored before the native Add, so OnNativeAnnotationAdded finds it and
        // skips adding a duplicate.
        base.InsertItem(index, item);

        var anno = ((RdfAnnotationItem) item).NativeItem;
        // Already present when this insert came from OnNativeAnnotationAdded, so adding it again
        // is skipped.
        if (_annotations.Cast<Annotation>().Contains(anno))
          return;
        _annotations.Add(anno);
      }

      protected override void RemoveItem(int index)
      {
        // Removes natively only when both collections hold the same annotation at this index. For
        // native [A,B,C] with B removed natively, giving [A,C], removing list index 1 compares B
        // with C, so nothing further is removed natively. If C had been removed instead, index 2
        // is not below Count 2.
        bool matched = index < _annotations.Count && Items[index].NativeItem == _annotations[index];
        if (matched)
          ((RdfAnnotationItem)Items[index]).Dispose();
        base.RemoveItem(index);
        if (!matched)
          return;
        _annotations.RemoveAt(index);
      }
    }

    private class RdfAnnotationItem : GrapeCity.Viewer.Common.Model.Annotations.AnnotationItem, IDisposable
    {
      /// <summary>
      /// Creates a new native annotation of type T, sets its bounds and wraps it.
      /// </summary>
      public static GrapeCity.Viewer.Common.Model.Annotations.AnnotationItem Create<T>(GrapeCity.Viewer.Common.Rect bounds)
        where T : Annotation, new()
      {
        var item = new T();
        item.Bounds = bounds.ToSystem();
        return new RdfAnnotationItem(item);
      }

      private readonly Annotation _nativeItem;

      public RdfAnnotationItem(Annotation nativeItem)
        : base(Caps.Move
            | Caps.Resize
            | Caps.PropertiesAndDelete, nativeItem)
      {
        if (nativeItem == null)
          throw new ArgumentNullException(nameof(nativeItem));
        _nativeItem = nativeItem;
        // Dispose detaches this handler.
        _nativeItem.PropertyChanged += NativeItemOnPropertyChanged;
      }

      public void Dispose()
      {
        _nativeItem.PropertyChanged -= NativeItemOnPropertyChanged;
      }

      /// <summary>
      /// Native property names that change geometry and are reported as Bounds and PaintBounds.
      /// </summary>
      private static readonly HashSet<string> __boundProps = new HashSet<string>(new[]
      {
        "Bounds",
        "X",
        "Y",
        "Width",
        "Height"
      });

      private void NativeItemOnPropertyChanged(object sender, PropertyChangedEventArgs args)
      {
        // Non-geometry names are forwarded unchanged. Lines also raise PaintBounds, because their
        // paint area depends on caps, line width and text width.
        if (!__boundProps.Contains(args.PropertyName))
        {
          RaisePropertyChanged(args.PropertyName);
        }
        else
        {
          RaisePropertyChanged(() => Bounds);
          this.RaisePropertyChanged(() => PaintBounds);
          return;
        }
        if (_nativeItem is AnnotationLine)
          this.RaisePropertyChanged(() => PaintBounds);
      }

      public Annotation NativeItem => _nativeItem;

      public override GrapeCity.Viewer.Common.Rect Bounds
      {
        get => NativeItem.Bounds.ToRect();
        set => NativeItem.Bounds = value.ToSystem();
      }

      public override GrapeCity.Viewer.Common.Rect PaintBounds
      {
        get
        {
          // Starts from the base paint area and only ever inflates it.
          GrapeCity.Viewer.Common.Rect bounds = base.PaintBounds;
          var item = _nativeItem as AnnotationLine;
          if (item != null)
          {
            if (item.ShowArrowCaps != AnnotationLine.ShowArrowCap.None)
            {
              // Example: ArrowCapWidth 4, LineWidth 2 and a horizontal screen resolution of 96
              // give 8 / 96, about 0.083, added vertically.
              var inflateDelta = item.ArrowCapWidth * item.LineWidth /
                                 Rendering.GraphicsPageView.ScreenResolution.X;
              bounds = bounds.Inflate(0d, inflateDelta);
            }

            // Example: TextWidth 3 with Bounds.Width 2 gives a delta of 1, added horizontally.
            // Text no wider than the bounds adds nothing.
            var deltaWidth = (double) item.TextWidth - Bounds.Width;
            if (deltaWidth > 0)
              bounds = bounds.Inflate(deltaWidth, 0);
          }

          return bounds;
        }
      }
    }
  }
}
