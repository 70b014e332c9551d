/*
 * Wraps a chart in a component that turns an option object into a view and lays out and draws that
 * view through a render engine. The constructor builds the data sources first, converting each
 * data item into a name-to-value dictionary, building a schema for it and applying the configured
 * transforms. It then builds a definition from them and creates the view. The view only receives
 * its data on the first read of Model or the first Layout, and only once. Paint runs Layout and
 * then Render. Both passes share one lazily created render object, and Dispose releases the view.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using GrapeCity.DataVisualization.Options;
    using GrapeCity.DataVisualization.TypeScript;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Text.Json;
    #region ## 类 FlexDV
    /// <summary>
    /// ToolboxItem(false) keeps the component out of the designer toolbox even though it derives
    /// from Component.
    /// </summary>
    [ToolboxItem(false)]
    public class FlexDV : System.ComponentModel.Component
    {
        private IDvOption option;
        private PluginCollection pluginCollection;
        private IDataSourceDictionary dataSourceDictionary;
        private IDvView view;
        private ISize viewportSize;
        private IRenderEngine renderEngine;
        private IRender render;

        #region ## 构造函数 FlexDV(option, size, renderEngine, pluginCollection, imageInfoBuilder))
        /// <summary>
        /// Runs Registry.Register once, before the first instance is created or any static member
        /// is used.
        /// </summary>
        static FlexDV()
        {
            Registry.Register();
        }

        /// <summary>
        /// Data sources are built before the definition because the definition is constructed from
        /// them. Data is not loaded into the view here; that is deferred to loadData. When a render
        /// engine is given, size is dereferenced for its width and height on every Layout and
        /// Render.
        /// </summary>
        public FlexDV(IDvOption option, ISize size, IRenderEngine renderEngine, PluginCollection pluginCollection = null, IImageInfoBuilder imageInfoBuilder = null)
        {
            this.option = option;

            this.pluginCollection = pluginCollection;

            this.dataSourceDictionary = this.buildDataSourceDictionary(this.option, pluginCollection);

            //创建 DV 定义
            IDvDefinition definition = this.buildDVDefinition(this.option, dataSourceDictionary, imageInfoBuilder, new List<IConfigPluginOption>(), this.pluginCollection);

            //根据 定义创建视图
            this.view = definition._createView();

            this.renderEngine = renderEngine;

            this.viewportSize = size;
        }

        #endregion

        #region ## 函数 buildDVDefinition(a: IDvOption, a1: IDataSourceDictionary, a2: IImageInfoBuilder, a3: ReadonlyArray<IConfigPluginOption>, a4: PluginCollection): IDvDefinition
        /// <summary>
        /// Asks the built-in definition builders first. If none of them produces a definition
        /// (null), it falls back to a default definition whose view factory creates a _DvView with
        /// two null arguments.
        /// </summary>
        private IDvDefinition buildDVDefinition(IDvOption a, IDataSourceDictionary a1, IImageInfoBuilder a2, List<IConfigPluginOption> a3, PluginCollection a4)
        {
            IDvDefinition b = _BuildInDvDefinitionBuilderCollection._buildInDvDefinitionBuilders()._dvDefinition(a, a1, a2, a3, a4);
            
            if (b == null) 
            {

                return new _DefaultDvDefinition(a, a1, a4, a2, (aa) => new _DvView(aa, null, null));
            }
            return b;
        }

        #endregion

        #region ## 属性 Model: IDvModel
        /// <summary>
        /// Reading Model performs the one-time data load, so callers get a loaded model even before
        /// any Layout. It returns null after Dispose, or when the view does not implement IDvModel.
        /// </summary>
        public IDvModel Model
        {
            get
            {
                this.loadData();

                if (view == null) return null;
                return this.view as IDvModel;
            }
        }
        #endregion

        #region ## 属性 RenderEngine: IRenderEngine
        public IRenderEngine RenderEngine
        {
            get { return this.renderEngine; }
        }
        #endregion

        #region ## 函数 Paint() :void
        /// <summary>
        /// Layout must come first so that Render draws the positions computed for the current data
        /// and viewport.
        /// </summary>
        public void Paint()
        {
            this.Layout();

            this.Render();
        }
        #endregion

        #region ## 函数 Layout() :void
        /// <summary>
        /// Data is loaded even when there is no render engine, but layout only happens with an
        /// engine. The view gets a rectangle at the origin the size of the viewport; for example, a
        /// size of 800 by 600 gives the rectangle (0, 0, 800, 600).
        /// </summary>
        public void Layout()
        {
            this.loadData();

            if (this.renderEngine != null)
            {
                IRender render = this.getRender();

                // Each pass is bracketed by beginRender and endRender on the shared render object,
                // and the viewport size is set again every time.
                render.beginRender();

                render.setViewportSize(this.viewportSize.width, this.viewportSize.height);

                if (this.view != null)
                {
                    this.view._layout(render, new _Rectangle(0, 0, this.viewportSize.width, this.viewportSize.height), new _RenderContext());
                }

                render.endRender();
            }
        }
        #endregion

        #region ## 函数 Render() :void
        /// <summary>
        /// Draws the view with whatever layout it currently holds. Unlike Layout, it does not
        /// trigger the data load itself.
        /// </summary>
        public void Render()
        {
            if (this.renderEngine != null)
            {
                IRender render = this.getRender();

                render.beginRender();

                render.setViewportSize(this.viewportSize.width, this.viewportSize.height);

                if (this.view != null)
                {
                    this.view._render(render, new _RenderContext());
                }

                render.endRender();
            }
        }
        #endregion

        #region ## 函数 HitTest(point: IPoint, a1: IPrediction<HitTestResult>): HitTestResult
        /// <summary>
        /// Delegates to the view, passing 0 and the optional prediction through unchanged. It
        /// returns null once the view has been disposed.
        /// </summary>
        public HitTestResult HitTest(IPoint point, IPrediction<HitTestResult> prediction = null)
        {
            if (this.view != null)
            {
                return this.view._hitTest(point, 0, prediction);
            }

            return null;
        }
        #endregion
        
        #region ## 函数 Dispose(disposing: boolean): void
        /// <summary>
        /// The view is disposed and cleared only when disposing is true. Afterwards Model and
        /// HitTest return null, and Layout and Render skip drawing the view.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                if (this.view != null)
                {
                    this.view.dispose();
                }

                this.view = null;
            }
        }
        #endregion

        #region ## 函数 buildDataSourceDictionary(a: IDvOption, a1: PluginCollection): IDataSourceDictionary
        /// <summary>
        /// With a null option the result is an empty dictionary. Otherwise each data option becomes
        /// one items data source whose schema is built from the normalized rows, that option and
        /// the plugins. The whole dictionary, together with the option's transforms and a fresh
        /// empty plugin-option list, is then handed to the built-in transforms.
        /// </summary>
        private IDataSourceDictionary buildDataSourceDictionary(IDvOption a, PluginCollection a1)
        {
            _DataSourceDictionary c = new _DataSourceDictionary();

            _DataSchemaBuilder d = new _DataSchemaBuilder();

            if (a != null) 
            {

                foreach (IDataOption k in a.data) 
                {

                    List<object> d1 = this.normalizeData(k.values);
                    
                    IDataSchema e = d._buildDataSchema(d1, k, a1);

                    IDataSource f = new _ItemsDataSource(d1, null, e);

                    c._add(f);
                }
                List<ITransformOption> g = a.transform;

                List<IConfigPluginOption> h = new List<IConfigPluginOption>();
                
                _BuildInDataSourceTransformCollection._defaultBuildInDataSourceTransforms()._transformDataSources(c, g, h, null);
            }

            return c;
        }

        #endregion

        #region ## 函数 normalizeData(a: any[]): any[]
        /// <summary>
        /// Produces one dictionary per item, in the original order. Each dictionary maps every
        /// property name returned by _NativeExtension.properties for that item to its value; for
        /// example, an item whose listed properties are x and y becomes a dictionary with keys x
        /// and y.
        /// </summary>
        private List<object> normalizeData(List<object> a)
        {
            List<object> b = new List<object>();

            foreach (object c in a) 
            {

                Dictionary<string, object> d = new Dictionary<string, object>();

                foreach (string e in _NativeExtension.properties(c, true, true, true, false, false)) 
                {

                    d[e] = _NativeExtension.getPropertyValue(c, e);
                }
                b.push(d);
            }
            return b;
        }

        #endregion

        #region ## 函数 loadData(): void
        /// <summary>
        /// The flag is set only after both steps run, and only when a view exists. Later calls are
        /// therefore no-ops, and changes to the data sources after the first load are not picked
        /// up.
        /// </summary>
        private void loadData()
        {
            if (this.view != null)
            {
                if (!loadDataCompleted)
                {
                    view._loadDataSources(dataSourceDictionary);
                    view._layoutData();

                    loadDataCompleted = true;
                }
            }
        }

        /// <summary>
        /// Guards loadData so data sources are loaded and their data laid out at most once per
        /// instance.
        /// </summary>
        private bool loadDataCompleted = false;
        #endregion

        #region ## 函数 getRender(): IRender
        /// <summary>
        /// Created on first use and reused by every later Layout and Render. It is built from the
        /// render engine, the plugin options in the view's definition and the plugin collection.
        /// </summary>
        private IRender getRender()
        {
            if (this.render == null)
            {

                this.render = new _Render(this.renderEngine, null, view._getDefinition()._dvConfigOption.plugins, pluginCollection);
            }
            return this.render;
        }

        #endregion
    }
    #endregion
}
