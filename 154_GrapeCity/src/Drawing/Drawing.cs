using System;
using System.Collections.Generic;
using GrapeCity.Spreadsheet;
using GrapeCity.Drawing;
using GrapeCity.CalcEngine;
using GrapeCity.Drawing.Effects;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Drawing
{
    #region Drawing
    /// <summary>
    /// Defines a drawing, which is a logical representation of an UI object in the spreadsheet. This class is intended to be used for internal use only.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public abstract class Drawing : IDisposable
    {
        #region Fields

        private bool _disposLock;
        bool _bitmapCacheable;
        bool _effectSupported;

        #endregion

        protected Drawing()
        {
            // Both flags start true; subclasses turn them off when caching or effects do not
            // apply.
            EffectSupported = BitmapCacheable = true;
        }

        /// <summary>
        /// The finalizer releases only unmanaged resources; the flag stops a second release after
        /// Dispose has already run.
        /// </summary>
        ~Drawing()
        {
            if (!IsDisposed)
            {
                Dispose(false);
                IsDisposed = true;
            }
        }

        public void Dispose()
        {
            if (!IsDisposed)
            {
                Dispose(true);
                IsDisposed = true;
            }
            // Called even when already disposed; suppressing finalization twice has no effect.
            GC.SuppressFinalize(this);
        }

        protected abstract void Dispose(bool disposing);
        protected internal abstract void ApplyTransform(IShape shape, Rectangle rect);
        protected internal abstract void RotateTransform(double angle, Point origin);

        #region properties

        protected bool IsDisposed
        {
            get { return _disposLock; }
            private set { _disposLock = value; }
        }

        public bool BitmapCacheable
        {
            get { return _bitmapCacheable; }
            set { _bitmapCacheable = value; }
        }

        public bool EffectSupported
        {
            get { return _effectSupported; }
            set { _effectSupported = value; }
        }

        #endregion
    }
    #endregion // Drawing

    #region GeometryDrawing
    /// <summary>
    /// Represents an element that can contain purely vector graphic drawings. This class is intended to be used for internal use only.
    /// </summary>
    public abstract class GeometryDrawing : Drawing
    {
        #region Fields
        /// <summary>
        /// Extra width added around an outline, in the same units as the drawing bounds.
        /// </summary>
        public const int EXTRA_OUTLINE_WIDTH = 8;
        private DynamicArray<GeometryDrawing> _children;
        private DynamicArray<GeometryDrawing> _siblings;

        #endregion

        protected GeometryDrawing()
        {
            // Children and siblings start out sharing one empty array, so adding to either list
            // also adds to the other until one of them is reassigned.
            _children = _siblings = new DynamicArray<GeometryDrawing>(0);
            Effects = EmptyArray<Effect>.Instance;
            IsStrokeAvailable = true;

            Extrusion3D = true;
            AntiAlias = true;
        }

        public virtual bool IsTextBlock
        {
            get;
            internal set;
        }

        public Rectangle Bounds
        {
            get;
            set;
        }

        public bool HorizontalClipped
        {
            get;
            protected internal set;
        }

        public bool VerticalClipped
        {
            get;
            protected internal set;
        }

        public Effect[] Effects
        {
            get;
            set;
        }

        public Brush Fill
        {
            get;
            set;
        }

        public bool PaintEffectsOnly
        {
            get;
            internal set;
        }

        public abstract IDrawingContext CreateDrawingContext(Workbook workbook);

        public abstract bool HitTest(double x, double y, Shape shape, Rectangle shapeRect);

        public Pen Stroke
        {
            get;
            set;
        }

        protected internal abstract void MoveTo(Point point);

        protected internal abstract void LineTo(Point point);

        protected internal abstract void ArcTo(double radiusX, double radiusY, double startAngle, double swingAngle);

        protected internal abstract void Close();

        protected internal abstract void CubicBezierTo(Point point1, Point point2, Point point3);

        protected internal abstract void QuadraticBezierTo(Point point1, Point point2);

        protected internal abstract void TextOut(IDrawingContext drawingContext, string text, bool cjk, Rectangle textRect, TextFormat format, bool wordWrap,
            TextAlign textAlign, Spreadsheet.Drawing.VerticalAnchor verticalAnchor, TextOrientation textOrientation,
            TextOverflowType horizontalOverflow, TextOverflowType verticalOverflow, Spreadsheet.Workbook workbook);

        public bool AntiAlias
        {
            get;
            internal set;
        }

        public bool Extrusion3D
        {
            get;
            internal set;
        }

        public Rotation ThreeDRotation
        {
            get;
            internal set;
        }


        public GrapeCity.Spreadsheet.Drawing.GeometryFillMode FillMode
        {
            get;
            internal set;
        }

        public bool IsStrokeAvailable { get; internal set; }

        public bool IsClosedPath { get; internal set; }

        protected internal abstract bool ShowOutline { get; }

        public int SiblingCount
        {
            get { return _siblings._size; }
        }

        public GeometryDrawing this[int index]
        {
            get { return _children._innerArray[index]; }
        }

        /// <summary>
        /// Get sibling by index. 
        /// </summary>
        /// <param name="index">The sibling index.</param>
        /// <returns>A GeometryDrawing which is the sibling.</returns>
        public GeometryDrawing GetSibling(int index)
        {
            return _siblings._innerArray[index];
        }

        protected internal virtual void AddSibling(GeometryDrawing geometryDrawing)
        {
            _siblings.Add(geometryDrawing);
        }

        public int ChildCount
        {
            get { return _children._size; }
        }

        protected internal virtual void AddChild(GeometryDrawing geometryDrawing)
        {
            geometryDrawing.Parent = this;
            _children.Add(geometryDrawing);
        }

        public GeometryDrawing Parent
        {
            get;
            private set;
        }

        internal GeometryDrawing LastChild { get; set; }
        internal void AppendChild(GeometryDrawing drawing)
        {
            AddChild(drawing);
            // LastChild is set only here, not by AddChild, so callers that add through AddChild
            // leave it unchanged.
            LastChild = drawing;
        }

        public virtual void ResetCachedBitmap() { }

        /// <summary>
        /// Sealed so every subclass releases its own resources through DisposeCore first, then
        /// siblings and children are disposed and emptied.
        /// </summary>
        protected sealed override void Dispose(bool disposing)
        {
            DisposeCore(disposing);
            if (disposing)
            {
                var siblings = _siblings;
                for (int i = 0, n = siblings._size; i < n; i++)
                {
                    siblings._innerArray[i].Dispose();
                }
                siblings.Clear();

                var children = _children;
                for (int i = 0, n = children._size; i < n; i++)
                {
                    children._innerArray[i].Dispose();
                }
                children.Clear();
            }
        }

        /// <summary>
        /// Disposes the resources. 
        /// </summary>
        /// <remarks>
        /// Override this method in order to dispose resources in a derived class.
        /// </remarks>
        /// <param name="disposing">A bool value to indicate whether this method is called by Dispose method.</param>
        protected virtual void DisposeCore(bool disposing)
        {
        }

        /// <summary>
        /// Coordinates come in x,y pairs: the first pair starts the path, each later pair adds a
        /// line, and the path is closed at the end. For example (0,0,10,0,10,10) draws a triangle.
        /// An odd count throws on the last x.
        /// </summary>
        internal void DrawPath(params double[] v)
        {
            MoveTo(new Point(v[0], v[1]));
            for (int i = 2; i < v.Length; i += 2)
            {
                LineTo(new Point(v[i], v[i + 1]));
            }
            Close();
        }
    }
    #endregion // GeometryDrawing

    #region ImageDrawing
    /// <summary>
    /// Represents an element that draws an image within the bounds of the element. This class is intended to be used for internal use only.
    /// </summary>
    public abstract class ImageDrawing : GeometryDrawing
    {
        protected ImageDrawing() { }

        #region Properties

        public Rectangle SourceRect { get; set; }

        /// <summary>
        /// Gets width of the actual image.The value is used for calculating image position.
        /// For example, it shouldn't include transparent area included in the image.
        /// </summary>
        public abstract int Width { get; }

        /// <summary>
        /// Gets height of the actual image.The value is used for calculating image position.
        /// For example, it shouldn't include transparent area included in the image.
        /// </summary>
        public abstract int Height { get; }
        /// <summary>
        /// Gets a handle of image metafile that is convereted from the image.
        /// The metafile cache is created when the image is drawn at first.
        /// So you must draw the image once to use the metafile cache leavaing the method.
        /// The metafile cache is managed the ImageDrawing.You don't need to dispose the metafile.
        ///  It will be destroyed when the ImageDrawing is disposed.
        ///  Return zero when you don't have the metafile cache.]
        /// </summary>
        public virtual IntPtr GetEnhanceMetafileHandle() => IntPtr.Zero;


        /// <summary>
        /// Gets a handle of compatible image(bitmap) that is conveted from the image.
        /// The bitmap cache is created when the image is drawn at first.
        /// So you must draw the image once to use the bitmap cache leavaing the method.
        /// You are responsible for the disposal of the bitmap.
        /// Return zero when you don't have the bitmap cache.]
        /// </summary>
        public virtual IntPtr GetCompatibleBitmapHandle() => IntPtr.Zero;

        /// <summary>
        /// Gets a brush object converted from the image.Return null when conversion failed
        /// </summary>
        /// <returns></returns>
        public virtual ImageBrush ToBrush() => null;

        public bool RotateWithShape { get; internal set; }
        #endregion

        #region internal field
        /// <summary>
        /// Gets transparency of the image.the value is from 0 to 1.
        /// transparency changed by effect is not included.
        /// </summary>
        public double Transparency { get; internal set; }
        #endregion

    }
    #endregion // ImageDrawing

}

/// <summary>
/// Represents cell style or table style base class. This class is intended to be used for internal use only.
/// </summary>
internal abstract class NamedItemCollection<T> where T : NamedItem
{
    // Fields

    private T[] items;
    private Dictionary<string, int> indexes;
    private int itemCount;
    private T defaultItem;

    internal NamedItemCollection<T> Clone()
    {
        var comparer = indexes.Comparer;
        // The clone keeps case-insensitive lookup only when the source used the ordinal
        // ignore-case comparer.
        var result = this.CreateInstance(comparer == StringComparer.OrdinalIgnoreCase);

        var count = itemCount;
        var source = items;
        T[] copy = new T[count];
        var dictionary = new Dictionary<string, int>(comparer);
        for (int i = 0; i < count; i++)
        {
            // Each item is copied by its own copy method, so the clone and the source share no
            // items; the clone array is trimmed to the item count.
            copy[i] = (T)source[i]._b();
            dictionary.Add(items[i].Name, i);
        }
        result.items = copy;
        result.itemCount = count;
        result.indexes = dictionary;
        return result;
    }
    // Methods

    protected virtual T CreateDefaultItem()
    {
        return default;
    }

    public NamedItemCollection(bool f)
    {
        items = EmptyArray<T>.Instance;
        indexes = new Dictionary<string, int>(f ? StringComparer.OrdinalIgnoreCase : StringComparer.Ordinal);
        defaultItem = CreateDefaultItem();
    }

    protected abstract NamedItemCollection<T> CreateInstance(bool f);

    // Indexers

    public T this[int index]
    {
        get { return items[index]; }
    }

    /// <summary>
    /// An unknown name returns default rather than throwing.
    /// </summary>
    public virtual T this[string name]
    {
        get
        {
            int num;
            return indexes.TryGetValue(name, out num) ? items[num] : default;
        }
    }

    // Properties

    public int Count
    {
        get { return itemCount; }
    }

    // Methods

    /// <summary>
    /// Registers the style.
    /// </summary>
    public bool TryAdd(T style)
    {
        var name = style.Name;
        // Names are unique under the collection's comparer; a duplicate is rejected and the
        // existing item is kept.
        if (indexes.TryGetValue(name, out int _))
            return false;
        AddItem(style);
        return true;
    }

    internal void AddItem(T style)
    {
        if (itemCount == items.Length)
        {
            // Capacity doubles, starting at 1 from empty, and new slots are filled with the
            // default item.
            Array.Resize(ref items, System.Math.Max(1, itemCount << 1));
            for (int i = itemCount; i < items.Length; i++)
                items[i] = defaultItem;
        }
        items[itemCount] = style;
        // This throws on a duplicate name, so TryAdd is the checked path.
        indexes.Add(style.Name, itemCount);            
        itemCount++;
    }

    /// <summary>
    /// Clears and removes all styles.
    /// </summary>
    public void Clear()
    {
        items = EmptyArray<T>.Instance;
        itemCount = 0;
        indexes.Clear();
    }

    public bool Contains(string name)
    {
        return indexes.TryGetValue(name, out int _);
    }

    public int IndexOf(string name)
    {
        return !indexes.TryGetValue(name, out int num) ? -1 : num;
    }

    public void Remove(string name)
    {
        if (indexes.TryGetValue(name, out var value))
        {
            RemoveAt(value);
        }
    }

    public void RemoveAt(int index)
    {
        if (index >= 0 && index < itemCount)
        {
            var array = items;
            indexes.Remove(array[index].Name);
            var num = index + 1;
            if (num < itemCount)
            {
                var target = index;
                // Every later item moves down one slot, so its stored index is lowered to match
                // before the array is shifted.
                for (var i = num; i < itemCount; i++)
                {
                    indexes[array[i].Name] = target;
                    target++;
                }
                Array.Copy(array, num, array, index, itemCount - num);
            }
            // The freed last slot is set to default, not to the default item used when growing.
            array[--itemCount] = default;
        }
    }

    public void DeleteAll()
    {
        var value = items;
        int num = itemCount;
        // Items are visited from last to first; the collection itself is not emptied here.
        while ((num = --num) != -1)
        {
            value[num].Delete();
        }
    }
}
