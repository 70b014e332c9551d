/*
 * Supplies the default view layout builders for bar data points. The single default collection is
 * created lazily under a type lock and lists the rectangle layout before the donut layout. All
 * other behaviour comes from _BuildInViewLayoutBuilderCollection.
 */
namespace GrapeCity.DataVisualization.Chart {
    public class _BuildInPointViewLayoutBuilderCollection : _BuildInViewLayoutBuilderCollection
    {
        private static _BuildInPointViewLayoutBuilderCollection _defaultInstance;
        public _BuildInPointViewLayoutBuilderCollection(System.Collections.Generic.List<IViewLayoutBuilder> objects, string type) : base(objects, type)
        {
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public static _BuildInPointViewLayoutBuilderCollection _defaultBuildInPointViewLayoutBuilders()
        {
            if (_defaultInstance == null) {
                _defaultInstance = new _BuildInPointViewLayoutBuilderCollection(new System.Collections.Generic.List<IViewLayoutBuilder>(){new _DefaultBarRectangleDataPointViewLayout(), new _DefaultBarDonutDataPointViewLayout()}, cz.j("", 60770));
            }
            return _defaultInstance;
        }
    }
}
