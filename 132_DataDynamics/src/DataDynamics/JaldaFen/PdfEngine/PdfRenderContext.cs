/*
 * Holds the drawing state used while PDF page content is written: fill and stroke colors, line
 * style and width, font and size, the clip flag and the rotation angle, alongside the writer,
 * caches, font pool and page fields. Most document-level settings are read straight from the
 * owning PdfRender. The graphics state is one struct value, so SaveState pushes a copy of it and
 * RestoreState pops it back, which gives nesting without shared references. Selecting a font
 * records it in that state and returns the text-font operator, and a table maps image cache
 * indices to resource IDs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using GrapeCity.QuaveRen.Export.Pdf;
using GrapeCity.QuaveRen.Export.Pdf.AR.PDFRender;
using GrapeCity.QuaveRen.Export.Pdf.Enums;

namespace DataDynamics.JaldaFen.PdfEngine
{
    internal sealed class PdfRenderContext
    {
        private readonly PdfRender _render;
        private PdfImageCache _imageCache;
        private PdfPatternCache _patternCache;
        private Stack<PdfState> _stack;
        private PdfState _state;

        #region ctor

        /// <summary>
        /// The caches and FontPool start out null and must be assigned before anything uses them.
        /// Reset sets the initial graphics state.
        /// </summary>
        public PdfRenderContext(PdfRender render)
        {
            if (render == null)
                throw new ArgumentNullException(nameof(render));

            _render = render;
            _imageCache = null;
            _patternCache = null;
            FontPool = null;
            Reset();
        }

        #endregion

        public PdfStreamWriter PdfWriter { get; set; }

        public PdfPatternCache PatternCache
        {
            get { return _patternCache; }
            set { _patternCache = value; }
        }

        public PdfImageCache ImageCache
        {
            get { return _imageCache; }
            set { _imageCache = value; }
        }

        public bool ClipActive
        {
            get { return _state.ClipActive; }
            set { _state.ClipActive = value; }
        }

        public float Angle
        {
            get { return _state.Angle; }
            set { _state.Angle = value; }
        }

        public Color FillColor
        {
            get { return _state.FillColor; }
            set { _state.FillColor = value; }
        }

        public Color StrokeColor
        {
            get { return _state.StrokeColor; }
            set { _state.StrokeColor = value; }
        }

        public DashStyle LineStyle
        {
            get { return _state.LineStyle; }
            set { _state.LineStyle = value; }
        }

        public float StrokeWidth
        {
            get { return _state.StrokeWidth; }
            set { _state.StrokeWidth = value; }
        }

        public PdfFonts.BaseFontId BaseFontId
        {
            get { return _state.BaseFontId; }
            set { _state.BaseFontId = value; }
        }

        public float FontSize
        {
            get { return _state.FontSize; }
            set { _state.FontSize = value; }
        }

        public bool RightToLeft { get; set; }

        public PdfStructureTreeRoot StructureTreeRoot
        {
            get { return _render.StructureTreeRoot; }
        }

        public bool IsProFeaturePermitted
        {
            get { return _render.IsProFeaturePermitted; }
        }

        /// <summary>
        /// Compression is turned off for the Pdf11 version whatever the Compress setting is.
        /// </summary>
        public bool Compress
        {
            get { return _render.Version != PdfVersion.Pdf11 && _render.Compress; }
        }

        /// <summary>
        /// CIDSet output follows the PDF/A-1 flag of the owning render.
        /// </summary>
        public bool WithCIDset
        {
            get { return _render.IsPdfA1; }
        }

        public bool IsPdfA1
        {
            get { return _render.IsPdfA1; }
        }

        public bool IsPdfA
        {
            get { return _render.IsPdfA; }
        }

        public bool IsPdfUA
        {
            get { return _render.IsPdfUA; }
        }

        internal PdfBookmarks Bookmarks
        {
            get { return _render.Bookmarks; }
        }

        public int CurrentPageId;
        public int CurrentPageIndex;
        public PdfFonts FontPool;
        public Graphics Graphics;

        public float PageHeight;
        
        public PdfVersion Version
        {
            get { return _render.Version; }
        }

        public ImageInterpolation ImageInterpolation
        {
            get { return _render.ImageInterpolation; }
        }

        /// <summary>
        /// Only the graphics state fields are reset. The saved-state stack, writer, caches, page
        /// fields and image resource table are left unchanged.
        /// </summary>
        public void Reset()
        {
            FillColor = Color.Empty;
            StrokeColor = Color.Empty;
            StrokeWidth = 0;
            LineStyle = DashStyle.Custom;
            FontSize = 0;
            BaseFontId = PdfFonts.BaseFontId.Empty;
            ClipActive = false;
            Angle = 0;
        }

        #region stacking

        /// <summary>
        /// The stack is created on first use. Because PdfState is a struct, the push stores a copy,
        /// and the current state keeps its values for further changes.
        /// </summary>
        public void SaveState()
        {
            if (_stack == null)
                _stack = new Stack<PdfState>();
            _stack.Push(_state);
        }

        /// <summary>
        /// A restore without a matching save is ignored and leaves the current state as it is.
        /// </summary>
        public void RestoreState()
        {
            if (_stack == null || _stack.Count == 0)
                return;
            _state = _stack.Pop();
        }

        private struct PdfState
        {
            public float Angle;
            public bool ClipActive;
            public Color FillColor;
            public PdfFonts.BaseFontId BaseFontId;
            public float FontSize;
            public DashStyle LineStyle;
            public Color StrokeColor;
            public float StrokeWidth;
        }

        #endregion

        /// <summary>
        /// Needs FontPool to be set. The font id becomes a one-based resource name and the size in
        /// the operator is always 1, while the real size is kept in FontSize. For example, an id
        /// whose ushort value is 4 gives "/F5 1 Tf".
        /// </summary>
        public string SelectFontToPS2(int fontIndex)
        {
            PdfFonts.FontInfo fi = FontPool.GetFontInfo(fontIndex);
            float size = fi.Size;
            BaseFontId = fi.BaseFontId;
            FontSize = size;
            return "/F" + ((ushort)(PdfFonts.Ident<ushort>)fi.BaseFontId + 1).ToString(CultureInfo.InvariantCulture) + " 1 Tf";
        }

        #region Image resource ids dictionary

        private readonly Hashtable _imageResIDs = new Hashtable();

        /// <summary>
        /// Returns -1 when no resource ID has been recorded for the cache index.
        /// </summary>
        public int GetImageResourceID(int cacheIndex)
        {
            if (_imageResIDs.Contains(cacheIndex))
                return (int)_imageResIDs[cacheIndex];
            return -1;
        }

        /// <summary>
        /// Setting an index that is already present replaces its previous resource ID.
        /// </summary>
        public void SetImageResourceID(int cacheIndex, int resourceID)
        {
            _imageResIDs[cacheIndex] = resourceID;
        }

        #endregion
    }
}
