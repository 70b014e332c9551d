/*
 * Maps each canvas item type to the renderer class that draws it, and hands out renderer instances
 * on demand. The constructor fills a fixed table from canvas type to renderer class. GetRenderer
 * looks a type up in that table, builds the renderer with Activator.CreateInstance on the first
 * request and caches it, so later calls for the same canvas type return the same instance.
 * CanvasRendererFactoryCreator keeps one factory, built on first use, and returns it to every
 * caller.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Document.Section.CanvasRenderers
{
    internal sealed class CanvasRendererFactory : ICanvasRendererFactory
    {
        /// <summary>
        /// Renderers already built, keyed by canvas type; the dictionary is also the lock object
        /// for GetRenderer. Because the key is the canvas type and not the class, types that share
        /// a class each get their own instance: AlignLeft and AlignRight get two separate
        /// AlignRenderer objects.
        /// </summary>
        private readonly Dictionary<CanvasType, ICanvasRenderer> _rendererCache;
        /// <summary>
        /// Filled only in the constructor and read afterwards. It decides which renderer class
        /// serves each canvas type, and a type with no entry here makes GetRenderer throw.
        /// </summary>
        private readonly Dictionary<CanvasType, Type> _canvasTypeMap;

        public CanvasRendererFactory()
        {
            _rendererCache = new Dictionary<CanvasType, ICanvasRenderer>();
            _canvasTypeMap = new Dictionary<CanvasType, Type>();

            // Several item types share one renderer class. Each class listed must have a public
            // parameterless constructor, since GetRenderer builds it with
            // Activator.CreateInstance(Type).
            _canvasTypeMap[CanvasType.ControlInfo] = typeof(NullRenderer);
            _canvasTypeMap[CanvasType.ControlInfoEnd] = typeof(NullRenderer);
            _canvasTypeMap[CanvasType.SectionInfoEnd] = typeof(NullRenderer);
            _canvasTypeMap[CanvasType.SectionInfo] = typeof(NullRenderer);
            _canvasTypeMap[CanvasType.EnhMeta] = typeof(ResourcedCanvasRenderer);
            _canvasTypeMap[CanvasType.EnhMetaLink] = typeof(ResourcedCanvasRenderer);
            _canvasTypeMap[CanvasType.JPEG] = typeof(ResourcedCanvasRenderer);
            _canvasTypeMap[CanvasType.JPEGLink] = typeof(ResourcedCanvasRenderer);
            _canvasTypeMap[CanvasType.PING] = typeof(ResourcedCanvasRenderer);
            _canvasTypeMap[CanvasType.PINGLink] = typeof(ResourcedCanvasRenderer);
            _canvasTypeMap[CanvasType.Table] = typeof(TableCanvasRenderer);
            _canvasTypeMap[CanvasType.DrawTextLink] = typeof(DrawTextLinkRenderer);
            _canvasTypeMap[CanvasType.DrawText] = typeof(DrawTextRenderer);
            _canvasTypeMap[CanvasType.DrawText2] = typeof(DrawText2Renderer);
            _canvasTypeMap[CanvasType.TextOut] = typeof(TextOutRenderer);
            _canvasTypeMap[CanvasType.TextInfo] = typeof(NullRenderer);
            _canvasTypeMap[CanvasType.TextBoundsRange] = typeof(NullRenderer);
            _canvasTypeMap[CanvasType.LineItem] = typeof(LineItemRenderer);
            _canvasTypeMap[CanvasType.FillRect] = typeof(FillRectRenderer);
            _canvasTypeMap[CanvasType.Rect] = typeof(RectRenderer);
            _canvasTypeMap[CanvasType.IntersectClip] = typeof(IntersectClipRenderer);
            _canvasTypeMap[CanvasType.Ellipse] = typeof(EllipseRenderer);
            _canvasTypeMap[CanvasType.RoundRect] = typeof(RoundRectRenderer);
            _canvasTypeMap[CanvasType.RoundRectEx] = typeof(RoundRectExRenderer);
            _canvasTypeMap[CanvasType.ForeColor] = typeof(ForeColorRenderer);
            _canvasTypeMap[CanvasType.BackColor] = typeof(BackColorRenderer);
            _canvasTypeMap[CanvasType.TextAngle] = typeof(TextAngleRenderer);
            _canvasTypeMap[CanvasType.PopClipRect] = typeof(ClipRectRenderer);
            _canvasTypeMap[CanvasType.PushClipRect] = typeof(ClipRectRenderer);
            _canvasTypeMap[CanvasType.AlignLeft] = typeof(AlignRenderer);
            _canvasTypeMap[CanvasType.AlignRight] = typeof(AlignRenderer);
            _canvasTypeMap[CanvasType.AlignCenter] = typeof(AlignRenderer);
            _canvasTypeMap[CanvasType.AlignTop] = typeof(AlignRenderer);
            _canvasTypeMap[CanvasType.AlignMiddle] = typeof(AlignRenderer);
            _canvasTypeMap[CanvasType.AlignBottom] = typeof(AlignRenderer);
            _canvasTypeMap[CanvasType.AlignJustify] = typeof(AlignRenderer);
            _canvasTypeMap[CanvasType.JustifyDistribute] = typeof(AlignRenderer);
            _canvasTypeMap[CanvasType.JustifyDistributeAllLines] = typeof(AlignRenderer);
            _canvasTypeMap[CanvasType.RightToLeft] = typeof(RTLRenderer);
            _canvasTypeMap[CanvasType.LeftToRight] = typeof(RTLRenderer);
            _canvasTypeMap[CanvasType.BackStyleTransparent] = typeof(BackStyleRenderer);
            _canvasTypeMap[CanvasType.BackStyleOpaque] = typeof(BackStyleRenderer);
            _canvasTypeMap[CanvasType.WordWrapOn] = typeof(WordWrapRenderer);
            _canvasTypeMap[CanvasType.WordWrapOff] = typeof(WordWrapRenderer);
            _canvasTypeMap[CanvasType.WrapMode] = typeof(WrapModeRenderer);
            _canvasTypeMap[CanvasType.SelectFont] = typeof(SelectFontRenderer);
            _canvasTypeMap[CanvasType.VerticalText] = typeof(VerticalTextRenderer);
            _canvasTypeMap[CanvasType.PenStyle] = typeof(PenStyleRenderer);
            _canvasTypeMap[CanvasType.PenWidth] = typeof(PenWidthRenderer);
            _canvasTypeMap[CanvasType.Border] = typeof(BorderRenderer);
            _canvasTypeMap[CanvasType.Extension] = typeof(NullRenderer);
            _canvasTypeMap[CanvasType.ResetContext] = typeof(ResetContextRenderer);
            _canvasTypeMap[CanvasType.EvaluationStart] = typeof(NullRenderer);
            _canvasTypeMap[CanvasType.EvaluationEnd] = typeof(NullRenderer);
            _canvasTypeMap[CanvasType.SetCharacterSpacing] = typeof(SetCharacterSpacingRenderer);
            _canvasTypeMap[CanvasType.SetScaleX] = typeof(SetScaleXRenderer);
            _canvasTypeMap[CanvasType.SetLineSpacing] = typeof(SetLineSpacingRenderer);
            _canvasTypeMap[CanvasType.SetPadding] = typeof(SetPaddingRenderer);
            _canvasTypeMap[CanvasType.TextRenderHint] = typeof(TextRenderHintItemRenderer);
            _canvasTypeMap[CanvasType.TabStops] = typeof(TabStopsRenderer);
        }

        public ICanvasRenderer GetRenderer(CanvasType canvasType)
        {
            // The lock covers lookup, creation and insertion together. Without it, two threads
            // missing on the same type could both build a renderer, and the second Dictionary.Add
            // would throw on the duplicate key.
            lock (_rendererCache)
            {
                ICanvasRenderer renderer;
                if (!_rendererCache.TryGetValue(canvasType, out renderer))
                {
                    Type type;
                    // An unmapped type throws ArgumentException. A mapped class that does not
                    // implement ICanvasRenderer makes the as-cast give null, which is rejected
                    // with a plain Exception below.
                    if (_canvasTypeMap.TryGetValue(canvasType, out type))
                        renderer = Activator.CreateInstance(type) as ICanvasRenderer;
                    else
                        throw new ArgumentException("Cannot find renderer: unknown canvas item " + canvasType);

                    if (renderer == null)
                        throw new Exception("Failed to create CanvasItemRenderer for canvas item " + canvasType);

                    // Only renderers that were created successfully are cached, so a failed type
                    // fails again on every request.
                    _rendererCache.Add(canvasType, renderer);
                }
                return renderer;
            }
        }
    }

    internal static class CanvasRendererFactoryCreator
    {
        /// <summary>
        /// Stays null until the first GetFactory call, which builds the factory; later calls return
        /// that same object.
        /// </summary>
        private static CanvasRendererFactory __rendererFactory;

        public static ICanvasRendererFactory GetFactory()
        {
            return __rendererFactory ?? (__rendererFactory = new CanvasRendererFactory());
        }
    }
}
