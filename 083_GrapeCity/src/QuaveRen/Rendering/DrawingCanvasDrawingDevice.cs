/*
 * Adapts an IDrawingCanvas to the barcode engine's drawing and text-measuring interfaces. The
 * constructor creates a font and a solid brush from the given font info and color. A nested
 * StateUpdater then pushes the canvas state and multiplies the base class Transform into the
 * canvas transform, so later fills, ellipses and strings are drawn in that transformed space. Text
 * is measured through the metrics provider with fixed no-wrap layout settings, and strings are
 * drawn without wrapping.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.BarCodes.BarEngine;
using GrapeCity.QuaveRen.BarCodes.Drawing;
using GrapeCity.QuaveRen.Document.Section.RText;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;
using GrapeCity.QuaveRen.Rendering.Text;
using WrapMode = GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.WrapMode;

namespace GrapeCity.QuaveRen.Rendering
{
    internal sealed class DrawingCanvasDrawingDevice : DrawingDeviceBase, IDrawingDevice, ITextMeasurer
    {
        private readonly IDrawingCanvas _canvas;
        private readonly ITextMetricsProvider _metricsProvider;
        /// <summary>
        /// Owned by this device: Dispose casts it to IDisposable and disposes it, and MeasureString
        /// returns an empty size once it is null.
        /// </summary>
        private IFontInfo _fontInfo;
        private FontEx _font;
        private BrushEx _brush;
        private StateUpdater _updater;

        public DrawingCanvasDrawingDevice(
            IDrawingCanvas canvas,
            ITextMetricsProvider metricsProvider,
            IFontInfo fontInfo,
            Color color,
            Direction direction,
            RectangleF bounds) : base(direction, bounds)
        {
            _canvas = canvas;
            _metricsProvider = metricsProvider;
            _fontInfo = fontInfo;
            _font = _canvas.CreateFont(_fontInfo);
            _brush = canvas.CreateSolidBrush(ColorEx.FromArgb(color.A, color.R, color.G, color.B));
            // Built after the base constructor has set Transform; disposing it pops the state
            // pushed here.
            _updater = new StateUpdater(_canvas, Transform);
        }

        public SizeF MeasureString(string text)
        {
            if (_fontInfo == null)
                return SizeF.Empty;

            TextMetrics size;
            // The shared GenericTypographic format is cloned so that the using block disposes only
            // the copy.
            using (var format = (StringFormat)StringFormat.GenericTypographic.Clone())
            {
                size = _metricsProvider.MeasureString(_fontInfo, text, BarcodeTextLayoutSettings.Instance, format,
                    0f, 0f);
            }

            // Ceiling rounds fractional metrics up, so 12.2 by 8.01 becomes 13 by 9 and the
            // reported box never falls short of the measured text.
            return new SizeF((float) Math.Ceiling(size.Width), (float) Math.Ceiling(size.Height));
        }

        public void FillRectangle(RectangleF bounds)
        {
            _canvas.FillRectangle(_brush, bounds.X, bounds.Y, bounds.Width, bounds.Height);
        }

        public void FillPolygon(PointF[] bounds)
        {
            // Each System.Drawing point is copied into the canvas point type in the same order
            // before filling.
            var temp = new PointFEx[bounds.Length];
            for (int i = 0; i < bounds.Length; i++)
            {
                var point = bounds[i];
                temp[i] = new PointFEx(point.X, point.Y);
            }
            _canvas.FillPolygon(_brush, temp);
        }

        public void DrawEllipse(PointF center, float rx, float ry, float width)
        {
            using (var pen = _canvas.CreatePen(_brush, width))
            {
                // rx and ry are radii, so the box starts at center minus radius and spans twice
                // each; center (10,10) with rx 4 and ry 2 gives (6,8,8,4).
                _canvas.DrawEllipse(pen, new RectangleFEx(center.X - rx, center.Y - ry, rx * 2, ry * 2));
            }
        }

        public void DrawString(string text, RectangleF bounds)
        {
            if (string.IsNullOrEmpty(text))
                return;
            var rect = new RectangleFEx(bounds.X, bounds.Y, bounds.Width, bounds.Height);
            using (var format = (StringFormat)StringFormat.GenericTypographic.Clone())
            {
                using (var formatEx = _canvas.CreateStringFormat(format))
                {
                    // When the canvas yields no format, the wrap setting is skipped and null is
                    // passed on to DrawString.
                    if (formatEx != null)
                        formatEx.WrapMode = WrapMode.NoWrap;
                    _canvas.DrawString(text, _font, _brush, rect, formatEx);
                }
            }
        }

        public override void Dispose()
        {
            if (_fontInfo != null)
            {
                ((IDisposable)_fontInfo).Dispose();
                _fontInfo = null;
            }
            // Disposing the updater pops the canvas state, restoring the transform in place before
            // construction; setting each field to null makes a repeated Dispose skip members
            // already released.
            if (_updater != null)
            {
                _updater.Dispose();
                _updater = null;
            }
            if (_font != null)
            {
                _font.Dispose();
                _font = null;
            }
            if (_brush != null)
            {
                _brush.Dispose();
                _brush = null;
            }
            base.Dispose();
        }

        private sealed class StateUpdater: IDisposable
        {
            private readonly IDrawingCanvas _canvas;

            /// <summary>
            /// State is pushed before the transform changes so that PopState in Dispose brings back
            /// the earlier transform; the new transform is the canvas transform multiplied by the
            /// device transform.
            /// </summary>
            public StateUpdater(IDrawingCanvas canvas, Matrix transform)
            {
                _canvas = canvas;
                _canvas.PushState();
                var current = _canvas.Transform;
                current.Multiply(new MatrixEx(transform));
                _canvas.Transform = current;
            }

            public void Dispose() => _canvas.PopState();
        }

        private sealed class BarcodeTextLayoutSettings : ITextLayoutSettings
        {
            /// <summary>
            /// One shared instance, since the constructor is private; TabStops and EllipsisTrimming
            /// keep their defaults, null and false, because nothing calls their private setters.
            /// </summary>
            public static readonly ITextLayoutSettings Instance = new BarcodeTextLayoutSettings();
            public IEnumerable<TabStop> TabStops { get; private set; }
            public bool EllipsisTrimming { get; private set; }
            public bool IsJustified => false;
            public TextJustify TextJustify => TextJustify.Left;
            public Length LineSpacing => Length.Empty;
            public Length CharacterSpacing => Length.Empty;
            public WrapMode WrapMode => WrapMode.NoWrap;
            private BarcodeTextLayoutSettings()
            {
            }
        }
    }
}
