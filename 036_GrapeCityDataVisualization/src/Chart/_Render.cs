/*
 * Wraps an optional render engine so that chart code can draw shapes and text and set style
 * without null checks, and picks pluggable text and donut render APIs. When the engine is null,
 * every draw call does nothing, measurements come back as zero sizes, and style reads return null.
 * The constructor asks the singleton builder collection, once per API name, for a plugin-built
 * API, and falls back to a built-in one when none of the right type comes back. Style state lives
 * in the engine itself, and beginTransform/restoreTransform save and restore it through a snapshot
 * stack that beginRender/endRender bracket.
 */
using static GrapeCity.DataVisualization.Chart._RenderApiNames;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Facade over IRenderEngine that also answers style queries (IStyle) and interface queries;
    /// geometry calls go straight to the engine, while text measuring and drawing and donut drawing
    /// go through the APIs chosen at construction.
    /// </summary>
    public class _Render : IRender, IQueryInterface, IStyle, IRenderPolicies
    {
        /// <summary>
        /// The six API fields are fixed for the object's lifetime by the constructor; none of them
        /// is null after construction, because each falls back to a built-in instance.
        /// </summary>
        private readonly IMeasureSingleLineStringRenderApi _measureSingleLineStringRenderApi;
        private readonly IMeasureMultiLineStringRenderApi _measureMultiLineStringRenderApi;
        private readonly IDrawSingleLineStringRenderApi _drawSingleLineStringRenderApi;
        private readonly IDrawMultiLineStringRenderApi _drawMultiLineStringRenderApi;
        private readonly IDrawMultiLinesRenderApi _drawMultiLinesRenderApi;
        private readonly IDrawDonutRenderApi _drawDonutRenderApi;
        /// <summary>
        /// Style snapshots pushed by beginTransform and popped by restoreTransform; pushes and pops
        /// must stay balanced, or restoreTransform throws.
        /// </summary>
        private readonly List<IStyle> _stack = new List<IStyle>();
        /// <summary>
        /// 渲染引擎
        /// </summary>
        private IRenderEngine _renderEngine;
        /// <summary>
        /// May hold null; every public member checks it before touching the engine, so a _Render
        /// without an engine is a silent no-op renderer.
        /// </summary>
        public IRenderEngine renderEngine
        {
            get { return _renderEngine; }
            private set { _renderEngine = value; }
        }

        /// <summary>
        /// Optional arguments default to null: a null wordWrapPolicy is replaced by the
        /// plugin-or-built-in policy, and null plugin options or collection are passed through
        /// unchanged to the builder lookups.
        /// </summary>
        public _Render(IRenderEngine renderEngine,
            IStringWrapPolicy wordWrapPolicy = null,
            List<IConfigPluginOption> pluginOptions = null,
            PluginCollection pluginCollection = null
        )
        {
            this.renderEngine = renderEngine;

            //先检查有没有自定义的换行策略插件，没有再用默认的。
            wordWrapPolicy = wordWrapPolicy ?? _BuildInStringWrapPolicyBuilderCollection._buildInStringWrapPolicyBuilders()._stringWrapPolicy(pluginOptions, pluginCollection);

            //检查自定义的测量单行文字的支持的api，没有就用内置的。
            var gApi = _BuildInRenderApiBuilderCollection._buildInRenderApiBuilders().renderApi(_renderApi_name_measureSingleLineString, pluginOptions, pluginCollection);
            // The type test discards an API that was built under this name but does not implement
            // the expected interface, so the built-in singleton is used instead of a cast failure.
            _measureSingleLineStringRenderApi = gApi != null && gApi is IMeasureSingleLineStringRenderApi ? (IMeasureSingleLineStringRenderApi)gApi : _MeasureSingleLineStringRenderApi._measureSingleLineStringRenderApi;

            //检查自定义的测量多行文字的支持的api，没有就用内置的。
            gApi = _BuildInRenderApiBuilderCollection._buildInRenderApiBuilders().renderApi(_renderApi_name_measureMultiLineString, pluginOptions, pluginCollection);
            // Only the built-in multi-line measurer receives the wrap policy resolved above; if a
            // plugin supplies this API, its own policy is what the wordWrapPolicy property later
            // reports.
            _measureMultiLineStringRenderApi = gApi != null && gApi is IMeasureMultiLineStringRenderApi ? (IMeasureMultiLineStringRenderApi)gApi : new _MeasureMultiLineStringRenderApi(wordWrapPolicy);

            //检查自定义的绘制单行文字的支持的api，没有就用内置的。
            gApi = _BuildInRenderApiBuilderCollection._buildInRenderApiBuilders().renderApi(_renderApi_name_drawSingleLineString, pluginOptions, pluginCollection);
            _drawSingleLineStringRenderApi = gApi != null && gApi is IDrawSingleLineStringRenderApi ? (IDrawSingleLineStringRenderApi)gApi : _DrawSingleLineStringRenderApi._drawSingleLineStringRenderApi;

            //检查自定义的绘制多行文字的支持的api，没有就用内置的。
            gApi = _BuildInRenderApiBuilderCollection._buildInRenderApiBuilders().renderApi(_renderApi_name_drawMultiLineString, pluginOptions, pluginCollection);
            // The built-in multi-line drawer gets the plugin collection rather than a policy; the
            // wrap policy reaches it per call in drawMultiLineString.
            _drawMultiLineStringRenderApi = gApi != null && gApi is IDrawMultiLineStringRenderApi ? (IDrawMultiLineStringRenderApi)gApi : new _DrawMultiLineStringRenderApi(pluginCollection);

            //检查容错的绘制预处理过的多行文字的支持的api，没有就用内置的。
            gApi = _BuildInRenderApiBuilderCollection._buildInRenderApiBuilders().renderApi(_renderApi_name_drawMultiLines, pluginOptions, pluginCollection);
            _drawMultiLinesRenderApi = gApi != null && gApi is IDrawMultiLinesRenderApi ? (IDrawMultiLinesRenderApi)gApi : _DrawMultiLinesRenderApi._drawMultiLinesRenderApi;

            //检查自定义的绘制饼图的支持的api，没有就用内置的。
            gApi = _BuildInRenderApiBuilderCollection._buildInRenderApiBuilders().renderApi(_renderApi_name_drawDonut, pluginOptions, pluginCollection);
            _drawDonutRenderApi = gApi != null && gApi is IDrawDonutRenderApi ? (IDrawDonutRenderApi)gApi : _DrawDonutRenderApi._drawDonutRenderApi;

        }

        /// <summary>
        /// Snapshots the style before the engine starts, and endRender undoes the two steps in
        /// reverse order, so a render pass leaves style as it found it. The snapshot is pushed even
        /// with no engine, which keeps the stack balanced.
        /// </summary>
        public void beginRender()
        {
            beginTransform();
            renderEngine?.beginRender();
        }
        /// <summary>
        /// Must pair with an earlier beginRender; otherwise restoreTransform finds an empty stack
        /// and throws.
        /// </summary>
        public void endRender()
        {
            renderEngine?.endRender();
            restoreTransform();
        }
        public void setViewportSize(double width, double height)
        {
            renderEngine?.setViewportSize(width, height);
        }

        public void beginTransform()
        {
            // Clones the current style values of this object, which are read through the
            // pass-through properties, so the clone reflects the engine's state at this moment.
            _stack.push(_StyleCloneMaker._styleCloneMaker._cloneOf(this));
        }
        /// <summary>
        /// Pops the newest snapshot and copies it back onto this object, which through the property
        /// setters writes it into the engine; nested begin/restore pairs therefore unwind last-in,
        /// first-out.
        /// </summary>
        public void restoreTransform()
        {
            // An unbalanced restore is reported as an AssertError carrying the (empty) stack as
            // context instead of failing inside pop.
            if (_stack.Count <= 0) throw new AssertError(_ErrorCode._render_invalid_render_state, _stack);
            IStyle saveStyle = _stack.pop();
            _StyleUtility._copyAllStyle(this, saveStyle);
        }

        /// <summary>
        /// 获取给定文字的基线字符的宽高。
        /// </summary>
        public ISize measureSingleLineString(string s)
        {
            // With no engine the result is a 0 by 0 size, so layout code can still run and simply
            // reserves no space for text.
            if (renderEngine == null)
            {
                return new _Size(_ChangeTypeUtility._changeIntToDouble(0), _ChangeTypeUtility._changeIntToDouble(0));
            }
            return this._measureSingleLineStringRenderApi.measureSingleLineString(renderEngine, s);
        }

        /// <summary>
        /// 获取多行文字在容器内的可视行字符宽高。
        /// </summary>
        public IMultiLineStringMetricsResult measureMultiLineString(string s, double limit, TextOverflow overflow, List<string> separators = null)
        {
            // With no engine the result has no lines and a 0 by 0 size; limit, overflow and
            // separators are ignored in that case.
            if (renderEngine == null) return new _MultiLineStringMetricsResult(new List<ILineStringMetricsResult>(), new _Size(_ChangeTypeUtility._changeIntToDouble(0), _ChangeTypeUtility._changeIntToDouble(0)));
            return this._measureMultiLineStringRenderApi.measureMultiLineString(renderEngine, s, limit, overflow, separators);
        }

        /// <summary>
        /// 创建一个互为引用的组。
        /// </summary> 
        public IReferenceGroupRenderEngineElement createGroup(string className, IRegion clipping, IMatrix transform, IRectangle viewport, double width, double height, double offsetX, double offsetY, CallbackGroupContentDraw callbackDrawContent = null)
        {
            // Groups need an IPrimitivesRenderEngine; with any other engine or none, the result is
            // null and the callback is not run.
            if (renderEngine == null || !(renderEngine is IPrimitivesRenderEngine))
            {
                return null;
            }
            var g = ((IPrimitivesRenderEngine)renderEngine).createGroup(className, clipping, transform, viewport, width, height);
            // If the engine returns no group, offsets are not set, content is not drawn and
            // endGroup is not called, since no group was opened.
            if (g != null)
            {
                g.offsetX = offsetX;
                g.offsetY = offsetY;
                if (callbackDrawContent != null)
                {
                    // The callback draws into the group while it is still open, and endGroup then
                    // closes it; content drawn after this method returns is outside the group.
                    callbackDrawContent(this);
                }
                renderEngine.endGroup();
            }
            return g;
        }
        /// <summary>
        /// 入栈读栈分组。
        /// </summary>
        public void drawGroup(string className = null, IRegion clipping = null, IMatrix transform = null, CallbackGroupContentDraw callbackDrawContent = null)
        {
            if (renderEngine == null)
            {
                return;
            }
            // A group is opened only when it would carry something, namely a non-empty class name,
            // a clipping region or a transform. For example, all-null arguments skip
            // startGroup/endGroup and just run the callback.
            if(!_NativeExtension._isNullOrEmptyString(className) || clipping != null || transform != null)
            {
                renderEngine.startGroup(className, clipping, transform);
                callbackDrawContent(this);
                renderEngine.endGroup();
                return;
            }
            callbackDrawContent(this);
        }
        /// <summary>
        /// 绘制路径。
        /// </summary>
        public void drawPath(IPath path, PathFillType fillType, LineCap lineCap, LineJoin lineJoin, IRegion clipping = null, IMatrix transform = null)
        {
            if (renderEngine == null)
            {
                return;
            }
            renderEngine.drawPath(path, fillType, lineCap, lineJoin, clipping, transform);
        }
        /// <summary>
        /// 绘制矩形。
        /// </summary>
        public void drawRect(double x, double y, double w, double h, IRegion clipping = null, IMatrix transform = null)
        {
            if (renderEngine == null)
            {
                return;
            }
            // Degenerate rectangles are dropped: w or h equal to 0 or negative (for example w = 0,
            // h = 10) sends nothing to the engine.
            if (w > 0 && h > 0)
            {
                renderEngine.drawRect(x, y, w, h, clipping, transform);
            }
        }
        /// <summary>
        /// 绘制单线段。
        /// </summary>
        public void drawLine(double x1, double y1, double x2, double y2, IRegion clipping = null, IMatrix transform = null)
        {
            if (renderEngine == null)
            {
                return;
            }
            // A zero-length segment, where both end points coincide exactly, is skipped; the exact
            // double comparison means nearly equal points are still drawn.
            if (x1 == x2 && y1 == y2)
            {
                return;
            }
            renderEngine.drawLine(x1, y1, x2, y2, clipping, transform);
        }
        /// <summary>
        /// 绘制多线段。
        /// </summary>
        public void drawLines(List<double> xs, List<double> ys, IRegion clipping = null, IMatrix transform = null)
        {
            if (renderEngine == null)
            {
                return;
            }
            // The coordinate lists go to the engine as given; pairing xs[i] with ys[i] and any
            // length check are left to the engine.
            renderEngine.drawLines(xs, ys, clipping, transform);
        }
        /// <summary>
        /// 绘制多边形。
        /// </summary>
        public void drawPolygon(List<double> xs, List<double> ys, IRegion clipping = null, IMatrix transform = null)
        {
            if (renderEngine == null)
            {
                return;
            }
            renderEngine.drawPolygon(xs, ys, clipping, transform);
        }
        /// <summary>
        /// 绘制椭圆。
        /// </summary>
        public void drawEllipse(double cx, double cy, double rx, double ry, IRegion clipping = null, IMatrix transform = null)
        {
            if (renderEngine == null)
            {
                return;
            }
            renderEngine.drawEllipse(cx, cy, rx, ry, clipping, transform);
        }
        /// <summary>
        /// 绘制图像。
        /// </summary>
        public void drawImage(IImageInfo image, double x, double y, double w, double h, IRegion clipping = null, IMatrix transform = null)
        {
            if (renderEngine == null)
            {
                return;
            }
            renderEngine.drawImage(image, x, y, w, h, clipping, transform);
        }

        /// <summary>
        /// 绘制单行文字（该行文字无论多长都不会被截断）。
        /// </summary>
        public void drawSingleLineString(string s, double x, double y, IRegion clipping = null, IMatrix transform = null)
        {
            if (renderEngine == null)
            {
                return;
            }
            this._drawSingleLineStringRenderApi.drawSingleLineString(renderEngine, s, x, y, clipping, transform);
        }
        /// <summary>
        /// 绘制多行文字（多余的字符根据overflow参数进行处理）。
        /// </summary>
        public void drawMultiLineString(string s, IRectangle rectangle, TextOverflow overflow, HAlign alignment, IRegion clipping = null, IMatrix transform = null, List<string> separators = null)
        {
            if (renderEngine == null)
            {
                return;
            }
            // Passing the measurer's policy keeps drawing wrapped the same way as
            // measureMultiLineString measured it, so line breaks match the measured size.
            this._drawMultiLineStringRenderApi.drawMultiLineString(renderEngine, wordWrapPolicy, s, rectangle, overflow, alignment, clipping, transform, separators);
        }
        /// <summary>
        /// 绘制多行文字（用于internal，简化多次调用measureMultiLineString方法的调用次数）。
        /// </summary>
        public void drawMultiLines(List<ILineStringMetricsResult> lines, IRectangle rectangle, HAlign alignment, IRegion clipping = null, IMatrix transform = null)
        {
            if (renderEngine == null)
            {
                return;
            }
            // Draws lines that were measured already, for example the line list from a
            // measureMultiLineString result, so the text is not wrapped and measured a second
            // time.
            this._drawMultiLinesRenderApi.drawMultiLines(renderEngine, lines, rectangle, alignment, clipping, transform);
        }

        /// <summary>
        /// 绘制饼图。
        /// </summary>
        public void drawDonut(double cx, double cy, double radius, double innerRadius, double startAngle, double sweepAngle, IRegion clipping = null, IMatrix transform = null)
        {
            if (renderEngine == null)
            {
                return;
            }
            // Angles and radii go to the chosen donut API unchanged; how innerRadius 0 or a full
            // sweep is drawn is up to that API.
            this._drawDonutRenderApi.drawDonut(renderEngine, cx, cy, radius, innerRadius, startAngle, sweepAngle, clipping, transform);
        }

        /// <summary>
        /// 开始引用分组
        /// </summary>
        public void startReferenceGroup(IReferenceGroupRenderEngineElement referenceGroupElement)
        {
            // Like createGroup, reference groups need an IPrimitivesRenderEngine; otherwise both
            // start and end are silent no-ops, so they stay paired.
            if (renderEngine == null || !(renderEngine is IPrimitivesRenderEngine))
            {
                return;
            }
            (renderEngine as IPrimitivesRenderEngine).startReferenceGroup(referenceGroupElement);
        }
        /// <summary>
        /// 结束引用分组
        /// </summary>
        public void endReferenceGroup()
        {
            if (renderEngine == null || !(renderEngine is IPrimitivesRenderEngine))
            {
                return;
            }
            (renderEngine as IPrimitivesRenderEngine).endReferenceGroup();
        }
        /// <summary>
        /// Each style property passes straight through to the engine: without one, the getter
        /// returns null and the setter discards the value, so style set before an engine exists is
        /// lost.
        /// </summary>
        public double? fillOpacity
        {
            get
            {
                return renderEngine != null ? renderEngine.fillOpacity : null;
            }
            set
            {
                if (renderEngine != null) renderEngine.fillOpacity = value;
            }
        }
        public IColor fill
        {
            get
            {
                return renderEngine != null ? renderEngine.fill : null;
            }
            set
            {
                if (renderEngine != null) renderEngine.fill = value;
            }
        }
        public double? strokeOpacity
        {
            get
            {
                return renderEngine != null ? renderEngine.strokeOpacity : null;
            }
            set
            {
                if (renderEngine != null) renderEngine.strokeOpacity = value;
            }
        }
        public IColor stroke
        {
            get
            {
                return renderEngine != null ? renderEngine.stroke : null;
            }
            set
            {
                if (renderEngine != null) renderEngine.stroke = value;
            }
        }
        public double? strokeWidth
        {
            get
            {
                return renderEngine != null ? renderEngine.strokeWidth : null;
            }
            set
            {
                if (renderEngine != null) renderEngine.strokeWidth = value;
            }
        }
        public string strokeDasharray
        {
            get
            {
                return renderEngine != null ? renderEngine.strokeDasharray : null;
            }
            set
            {
                if (renderEngine != null) renderEngine.strokeDasharray = value;
            }
        }
        public bool? scalingStroke
        {
            get
            {
                return renderEngine != null ? renderEngine.scalingStroke : null;
            }
            set
            {
                if (renderEngine != null) renderEngine.scalingStroke = value;
            }
        }
        public string fontFamily
        {
            get
            {
                return renderEngine != null ? renderEngine.fontFamily : null;
            }
            set
            {
                if (renderEngine != null) renderEngine.fontFamily = value;
            }
        }
        public string fontSize
        {
            get
            {
                return renderEngine != null ? renderEngine.fontSize : null;
            }
            set
            {
                if (renderEngine != null) renderEngine.fontSize = value;
            }
        }
        public string fontWeight
        {
            get
            {
                return renderEngine != null ? renderEngine.fontWeight : null;
            }
            set
            {
                if (renderEngine != null) renderEngine.fontWeight = value;
            }
        }
        public FontStyle? fontStyle
        {
            get
            {
                // Unlike the other style getters, fontStyle falls back to FontStyle.normal rather
                // than null when there is no engine.
                return renderEngine != null ? renderEngine.fontStyle : FontStyle.normal;
            }
            set
            {
                if (renderEngine != null) renderEngine.fontStyle = value;
            }
        }
        public double? textOpacity
        {
            get
            {
                return renderEngine != null ? renderEngine.textOpacity : null;
            }
            set
            {
                if (renderEngine != null) renderEngine.textOpacity = value;
            }
        }
        public string textFill
        {
            get
            {
                return renderEngine != null ? renderEngine.textFill : null;
            }
            set
            {
                if (renderEngine != null) renderEngine.textFill = value;
            }
        }
        public bool? textOverline
        {
            get
            {
                return renderEngine != null ? renderEngine.textOverline : null;
            }
            set
            {
                if (renderEngine != null) renderEngine.textOverline = value;
            }
        }
        public bool? textLineThrough
        {
            get
            {
                return renderEngine != null ? renderEngine.textLineThrough : null;
            }
            set
            {
                if (renderEngine != null) renderEngine.textLineThrough = value;
            }
        }
        public bool? textUnderline
        {
            get
            {
                return renderEngine != null ? renderEngine.textUnderline : null;
            }
            set
            {
                if (renderEngine != null) renderEngine.textUnderline = value;
            }
        }
        public TextWritingMode? textWritingMode
        {
            get
            {
                return renderEngine != null ? renderEngine.textWritingMode : null;
            }
            set
            {
                if (renderEngine != null) renderEngine.textWritingMode = value;
            }
        }
        /// <summary>
        /// Read from the multi-line measurer, so it is the constructor's resolved policy with the
        /// built-in measurer, or whatever a plugin measurer exposes.
        /// </summary>
        public IStringWrapPolicy wordWrapPolicy => this._measureMultiLineStringRenderApi.wordWrapPolicy;
        /// <summary>
        /// Answers only for the two measuring API names, returning this object, which supplies both
        /// measure methods; any other name gives null.
        /// </summary>
        public IQueryInterface queryInterface(string name)
        {
            if (name == _QueryInterface._measureSingleLineStringRenderApi || name == _QueryInterface._measureMultiLineStringRenderApi) return this;
            return null;
        }
    }
    /// <summary>
    /// Registry of plugin-provided IRenderApiBuilder objects, reached through a lazily created
    /// process-wide instance.
    /// </summary>
    public class _BuildInRenderApiBuilderCollection : _BuildInObjectCollection<IRenderApiBuilder>
    {
        private static _BuildInRenderApiBuilderCollection _myself = null;
        public const string _pluginType = "RenderApi";
        /// <summary>
        /// Synchronized makes concurrent first calls wait on one lock, so only one instance is ever
        /// created and stored in _myself.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static _BuildInRenderApiBuilderCollection _buildInRenderApiBuilders()
        {
            // The instance starts with no built-in builders, so every API comes from plugins; with
            // no matching plugin, renderApi returns null and _Render uses its built-ins.
            if (_myself == null) _myself = new _BuildInRenderApiBuilderCollection(new List<IRenderApiBuilder>(), _plugin_type_render);
            return _myself;
        }
        public _BuildInRenderApiBuilderCollection(List<IRenderApiBuilder> objects, string type) : base(objects, type)
        {
        }
        /// <summary>
        /// Plugins that are not render API builders map to null.
        /// </summary>
        protected override IRenderApiBuilder _convert(IPlugin plugin)
        {
            return plugin is IRenderApiBuilder ? plugin as IRenderApiBuilder : null;
        }
        /// <summary>
        /// Asks each builder, in the order _objects yields them and with that builder's own option,
        /// to build the named API. The first non-null result wins, so an earlier plugin shadows
        /// later ones; null means no builder handled the name.
        /// </summary>
        public IRenderApi renderApi(string api, List<IConfigPluginOption> pluginOptions = null, PluginCollection pluginCollection = null)
        {
            foreach (var a in this._objects(pluginOptions, pluginCollection))
            {
                var _api = a.item.buildRenderApi(api, a.option);
                if (_api == null) continue;
                return _api;
            }
            return null;
        }
    }
}
