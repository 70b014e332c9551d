using System;
using System.ComponentModel;
using System.Globalization;
using System.Xml;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Slicers
{
    /// <summary>
    /// A slicer: the graphic a GraphicFrame holds on a sheet that shows the items of its slicer cache.
    /// The cache lists its slicers and the workbook's slicer caches find them by name; a slicer read
    /// before its cache keeps the cache name, and one whose style is not in the workbook keeps the
    /// style name, until they can be resolved.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class Slicer : GraphicObject, ISlicer
    {
        /// <summary>
        /// The default row height of the x14 slicer element, 241300 EMU (0.26 inch).
        /// </summary>
        private const long DEFAULT_ROW_HEIGHT_EMU = 241300;

        internal SlicerCache _slicerCache;
        internal string _slicerCacheName;
        internal string _caption;
        internal string _tmpStyleName;
        private ITableStyle _style;
        private int _startItemIndex;
        private int _numberOfColumns = 1;
        private double _rowHeight;
        private double _columnWidth;
        private bool _displayHeader = true;
        private bool _locked;
        private bool _disableMoveResizeUI;
        private bool _multiSelect;

        internal override ShapeType ShapeType => ShapeType.Slicer;

        /// <summary>
        /// Gets or sets the header text; without one of its own the slicer shows its cache's source name.
        /// </summary>
        public string Caption
        {
            get { return _caption ?? _slicerCache?.SourceName; }
            set { _caption = value; }
        }

        public bool DisplayHeader
        {
            get { return _displayHeader; }
            set { _displayHeader = value; }
        }

        public bool DisableMoveResizeUI
        {
            get { return _disableMoveResizeUI; }
            set { _disableMoveResizeUI = value; }
        }

        /// <summary>
        /// Gets or sets whether the slicer is locked; the slicer keeps it itself, so it can be read in
        /// before a frame holds it.
        /// </summary>
        public override bool Locked
        {
            get { return _locked; }
            set { _locked = value; }
        }

        public int NumberOfColumns
        {
            get { return _numberOfColumns; }
            set { _numberOfColumns = value; }
        }

        public double ColumnWidth
        {
            get { return _columnWidth; }
            set { _columnWidth = value; }
        }

        /// <summary>
        /// Gets or sets the height of an item row in pixels.
        /// </summary>
        public double RowHeight
        {
            get { return _rowHeight; }
            set { _rowHeight = value; }
        }

        /// <summary>
        /// Gets or sets the index of the first item shown (the slicer's scroll position).
        /// </summary>
        internal int StartItemIndex
        {
            get { return _startItemIndex; }
            set { _startItemIndex = value; }
        }

        /// <summary>
        /// Gets or sets whether clicking an item adds it to the selection instead of replacing it.
        /// </summary>
        internal bool MultiSelect
        {
            get { return _multiSelect; }
            set { _multiSelect = value; }
        }

        public ISlicerCache SlicerCache => _slicerCache;

        public IShape Shape => _parent as IShape;

        public ITableStyle Style
        {
            get { return _style; }
            set { _style = value; }
        }

        /// <summary>
        /// Readies a new slicer of the sheet's workbook: without a style it takes the workbook's
        /// default slicer style.
        /// </summary>
        internal void Init(Worksheet worksheet)
        {
            if (_style == null && _tmpStyleName == null)
                _style = worksheet._workbook.DefaultSlicerStyle;
        }

        /// <summary>
        /// Joins the slicer to the workbook's cache of that name, or keeps the name while there is none.
        /// </summary>
        internal void ImportSlicerCache(Workbook workbook, string cacheName)
        {
            var cache = workbook._slicerCaches?.FindSlicerCache(cacheName);
            if (cache != null)
            {
                _slicerCacheName = null;
                cache.Attach(this);
            }
            else
            {
                _slicerCacheName = cacheName;
            }
        }

        /// <summary>
        /// Takes the workbook's table style of that name, or keeps the name while there is none.
        /// </summary>
        internal void ImportStyle(Workbook workbook, string styleName)
        {
            _style = null;
            _tmpStyleName = styleName;
            RefineStyleAfterImport(workbook);
        }

        /// <summary>
        /// Resolves a style name kept on import against the workbook's table styles.
        /// </summary>
        internal void RefineStyleAfterImport(Workbook workbook)
        {
            if (_style != null || string.IsNullOrEmpty(_tmpStyleName))
                return;
            var style = workbook._styles._workbookStyleStorage._tableStyles?[_tmpStyleName];
            if (style != null)
            {
                _style = style;
                _tmpStyleName = null;
            }
        }

        /// <summary>
        /// Reads the x14 slicer element the reader is on (name, cache, caption, startItem,
        /// columnCount, showCaption, style, lockedPosition, rowHeight) and leaves the reader on its end.
        /// </summary>
        internal void Import(XmlReader reader, UnitConverter unitConverter, Worksheet sheet)
        {
            var workbook = sheet._workbook;
            var name = reader.GetAttribute("name");
            if (name != null)
                Name = name;
            var caption = reader.GetAttribute("caption");
            if (caption != null)
                _caption = caption;
            var value = reader.GetAttribute("startItem");
            if (value != null)
                _startItemIndex = int.Parse(value, CultureInfo.InvariantCulture);
            value = reader.GetAttribute("columnCount");
            if (value != null)
                _numberOfColumns = int.Parse(value, CultureInfo.InvariantCulture);
            value = reader.GetAttribute("showCaption");
            if (value != null)
                _displayHeader = XmlConvert.ToBoolean(value);
            value = reader.GetAttribute("lockedPosition");
            if (value != null)
                _locked = XmlConvert.ToBoolean(value);
            value = reader.GetAttribute("rowHeight");
            _rowHeight = unitConverter.EmusToPixels(value != null ? long.Parse(value, CultureInfo.InvariantCulture) : DEFAULT_ROW_HEIGHT_EMU);
            var cacheName = reader.GetAttribute("cache");
            if (cacheName != null)
                ImportSlicerCache(workbook, cacheName);
            var styleName = reader.GetAttribute("style");
            if (styleName != null)
                ImportStyle(workbook, styleName);
            reader.IgnoreReadingElement();
        }

        /// <summary>
        /// Writes the x14 slicer element Import reads: name, cache and rowHeight always, the others
        /// only where they differ from the schema's defaults. Cache and style go by name, a name still
        /// waiting to be resolved included.
        /// </summary>
        internal void ExportCore(XmlWriter writer, ExportContext context)
        {
            var ci = CultureInfo.InvariantCulture;
            writer.WriteStartElement("slicer", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main");
            writer.WriteAttributeString("name", Name);
            writer.WriteAttributeString("cache", _slicerCache?.Name ?? _slicerCacheName);
            if (_caption != null)
                writer.WriteAttributeString("caption", _caption);
            if (_startItemIndex != 0)
                writer.WriteAttributeString("startItem", _startItemIndex.ToString(ci));
            if (_numberOfColumns != 1)
                writer.WriteAttributeString("columnCount", _numberOfColumns.ToString(ci));
            if (!_displayHeader)
                writer.WriteAttributeString("showCaption", "0");
            var styleName = _style?.Name ?? _tmpStyleName;
            if (styleName != null)
                writer.WriteAttributeString("style", styleName);
            if (_locked)
                writer.WriteAttributeString("lockedPosition", "1");
            writer.WriteAttributeString("rowHeight", context.UnitConverter.PixelsToEmus(_rowHeight).ToString(ci));
            writer.WriteEndElement();
        }

        /// <summary>
        /// Gives the target this slicer's settings and style (by name too, for another workbook to
        /// resolve) and, when asked, joins it to this slicer's cache.
        /// </summary>
        internal void CopyTo(Slicer target, bool shouldAttach)
        {
            CopySettingsTo(target);
            if (shouldAttach && _slicerCache != null)
                _slicerCache.Attach(target);
        }

        private void CopySettingsTo(Slicer target)
        {
            target._caption = _caption;
            target._displayHeader = _displayHeader;
            target._disableMoveResizeUI = _disableMoveResizeUI;
            target._locked = _locked;
            target._numberOfColumns = _numberOfColumns;
            target._columnWidth = _columnWidth;
            target._rowHeight = _rowHeight;
            target._startItemIndex = _startItemIndex;
            target._style = _style;
            target._tmpStyleName = _style?.Name ?? _tmpStyleName;
            target._slicerCacheName = _slicerCache?.Name ?? _slicerCacheName;
        }

        private protected override void CopyTo(DrawingObject drawingObject)
        {
            base.CopyTo(drawingObject);
            CopySettingsTo((Slicer)drawingObject);
        }

        private protected override DrawingObject CreateInstance() => new Slicer();

        /// <summary>
        /// The cache's items changed: the slicer is painted again.
        /// </summary>
        internal void OnSlicerCacheChanged(SlicerCache.ChangeReasons reason, bool notifyUI)
        {
            if (notifyUI && _parent != null)
                NotifyUI(true, true, true);
        }

        /// <summary>
        /// The slicer has no geometry of its own: its frame measures and fills its rectangle.
        /// </summary>
        internal override IVisualShape DrawShape(Workbook workbook, IDrawingContext drawingContext, Size shapeSize)
        {
            return null;
        }

        public void Copy()
        {
            ((IShape)_parent).Copy();
        }

        public void Cut()
        {
            ((IShape)_parent).Cut();
        }

        public void Delete()
        {
            Delete(true, true);
        }
    }
}
