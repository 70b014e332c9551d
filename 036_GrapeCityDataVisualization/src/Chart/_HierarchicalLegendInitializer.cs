/*
 * Builds and colors a hierarchical legend. Setup finds which hierarchy levels the color fields sit
 * on and builds a scale tree from the leaf paths of the plot's point views. It then attaches
 * labels and points to the tree nodes and walks the tree to create one legend item per distinct
 * path at the shallowest color level. Applying colors walks the same tree from the root: nodes
 * above that level get distinct colors, deeper nodes get tints of their parent's color, and each
 * node's points take the node's color. levels, minLevel and maxLevel are set in _setUp and read by
 * _apply, so setup must run first.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Chart
{
    public class _HierarchicalLegendInitializer : _ItemizedLegendInitializer<_HierarchicalDataPointItemizedLegendDataModel, _HierarchicalLegendEncodingDefinition>
    {
        /// <summary>
        /// Root of the scale tree filled in _setUp; its color is the first one taken from the color
        /// iterator and is the base for the tints below it.
        /// </summary>
        HierachicalLegendScaleTreeNode rootScaleTreeNode;
        public _HierarchicalLegendInitializer(IPlotAreaView plotAreaView, _HierarchicalDataPointItemizedLegendDataModel legend, _HierarchicalLegendEncodingDefinition definition) : base(plotAreaView, legend, definition)
        {
            this.rootScaleTreeNode = new HierachicalLegendScaleTreeNode(null);
        }

        private List<string> pathOf(IHierarchicalPointView a)
        {
            return a._path();
        }

        /// <summary>
        /// Detail-field indices of the color fields, as returned by getLevelIndex; minLevel and
        /// maxLevel are its first and last entries.
        /// </summary>
        List<double> levels;
        double minLevel;
        double maxLevel;
        protected override void _setUp()
        {
            List<IConfigPluginOption> plugins = default;
            PluginCollection pluginCollection = default;
            var plotDefinition = _definition._plotDefinition;
            if (plotDefinition is IHierarchicalPlotDefinition)
            {
                var definition = plotDefinition as IHierarchicalPlotDefinition;
                if (definition._valueDefinition() != null)
                {
                    if (definition._detailDefinition() != null)
                    {
                        // Levels are computed before the point loop because fitPointView is passed
                        // maxLevel.
                        var levels = this.getLevelIndex(definition);
                        this.levels = levels;
                        this.maxLevel = levels.get(levels.Count - 1);
                        this.minLevel = levels.get(0);
                        plugins = _plotAreaView._getDefinition()._plotAreaOption.plugins;
                        pluginCollection = _plotAreaView._getDefinition()._pluginCollection;
                        // For each hierarchical point view, fitting adds its leaf paths to the
                        // tree and completion then looks nodes up by path, so a view's nodes exist
                        // only once it has been fitted.
                        using (var iterator = _BuildInLegendDataPointsPolicyBuilderCollection._defaultBuildInLegendDataPointsPolicyBuilders()._dataPointsPolicy(_legend, plugins, pluginCollection)._getPointViews(_plotAreaView, _legend).GetEnumerator())
                        {
                            while (iterator.MoveNext())
                            {
                                var pointView = iterator.Current;
                                if (pointView is IHierarchicalPointView)
                                {
                                    var hierarchicalPointView = pointView as IHierarchicalPointView;
                                    this.fitPointView(hierarchicalPointView, this.maxLevel);
                                    this.completePointView(hierarchicalPointView);
                                }
                            }
                        }
                        // Items are built only after every point view is in the tree; dfs grows
                        // and shrinks this empty path as it descends.
                        var path = new List<string>();
                        this.dfs(this.rootScaleTreeNode, path);
                    }
                }
                // A color encoding without data fields of its own marks the legend unavailable.
                var colorDefinition = definition._encodingsDefinition._getColorEncodingDefinition();
                if (colorDefinition is _HierarchicalLegendEncodingDefinition)
                {
                    if ((colorDefinition as _HierarchicalLegendEncodingDefinition)._dataFieldDefinitions == null)
                    {
                        _legend._setAvailable(false);
                    }
                }
            }
        }

        void fitPointView(IHierarchicalPointView pointView, double maxLevel)
        {
            var paths = new List<List<string>>();
            this.getFullPaths(pointView, paths);
            foreach (var path in paths)
            {
                HierachicalLegendScaleTreeNode.fit(rootScaleTreeNode, path, maxLevel);
            }
        }

        void getFullPaths(IHierarchicalPointView a, List<List<string>> b)
        {
            // Children deeper than depth 1 that have a null key are skipped; a view with no kept
            // children is a leaf, so its own path is collected.
            var children = a._children.filter(child => child._depth() <= 1 || child._key() != null);
            if (children.Count == 0)
            {
                b.push(a._path());
            }
            foreach (var child in children)
            {
                this.getFullPaths(child, b);
            }
        }

        void completePointView(IHierarchicalPointView a)
        {
            // Only views whose path matches a tree node are attached. The first view to reach a
            // node supplies its label and later ones only add points. Every child is visited,
            // including those getFullPaths skipped.
            var node = this.rootScaleTreeNode.findChildByPath(a._path());
            if (node != null)
            {
                if (node.label == null)
                {
                    node.label = a._getName();
                }
                node.points.push(a);
            }
            foreach (var child in a._children)
            {
                this.completePointView(child);
            }
        }

        /// <summary>
        /// Depth-first walk with b holding the keys from the root to the current node; descent
        /// stops at nodes on minLevel.
        /// </summary>
        void dfs(HierachicalLegendScaleTreeNode a, List<string> b)
        {
            var children = a.children;
            var itemFormatting = _BuildInStringFormatBuilderCollection._defaultBuildInstringFormatBuilders()._stringFormating(null, _definition._plotDefinition._pluginCollection);
            foreach (var scaleNode in children)
            {
                b.push(scaleNode.key);
                // Items are keyed by the full path, so a path met twice reuses the entry in
                // _dataPointKeysMap instead of adding a second item.
                var key = _ItemizedHierarchicalPointLegendItemDataModel._generateKey(b);
                var points = _legend._dataPointKeysMap._get(key);
                if (scaleNode.level == minLevel)
                {
                    if (points == null)
                    {
                        points = new List<IPointView>();
                        var item = new _ItemizedHierarchicalPointLegendItemDataModel(_legend, scaleNode.key, scaleNode.label, b, itemFormatting);
                        _legend._dataPointKeysMap._set(key, points);
                        item._setSymbol(_getLegendSymbol());
                        _legend.__items.push(item);
                    }
                    points.push(scaleNode.points.toArray());
                }
                else
                {
                    this.dfs(scaleNode, b);
                }
                // Popping restores b to the parent's path before the next sibling.
                b.pop();
            }
        }

        protected override void _apply()
        {
            if (_LegendUtility._isType(_legend, LegendType.Color))
            {
                this._applyColor();
            }
        }

        protected void _applyColor()
        {
            // The root is colored first so that its children have a base color to tint.
            rootScaleTreeNode.color = getNextColor(_plotAreaView);
            applyColorHelp(rootScaleTreeNode, minLevel, maxLevel);
        }

        /// <summary>
        /// Returns the first hierarchical item whose _path equals the first minLevel + 1 keys of p,
        /// for example keys 0 and 1 when minLevel is 1. It returns null for a null view, an empty
        /// path, no items or no match.
        /// </summary>
        _ItemizedLegendItemDataModel findItemFromPointView(_HierarchicalDataPointItemizedLegendDataModel a, IHierarchicalPointView b)
        {
            if (b == null)
            {
                return null;
            }
            var path = this.pathOf(b);
            var items = a._items();
            if (path.Count > 0 && items.Count != 0)
            {
                var p = new List<string>();
                foreach (var key in path)
                {
                    if (Functions.TypeOf(key) == "number")
                    {
                        var pkey = key as string;
                        p.push(pkey);
                    }
                }
                foreach (var item in items)
                {
                    if (item is _ItemizedHierarchicalPointLegendItemDataModel)
                    {
                        var startIndex = 0;
                        var endIndex = (int)minLevel + 1;
                        if (_StringEqualityComparer._stringArrayEqualityComparer._equalsWith(p.slice(startIndex, endIndex), (item as _ItemizedHierarchicalPointLegendItemDataModel)._path))
                        {
                            return item as _ItemizedHierarchicalPointLegendItemDataModel;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Colors every child of a, then recurses into it. Children of a node above minLevel take
        /// the color provider's color for their key, or the next iterator color if there is none.
        /// Deeper children take a tint of a's color when the next level is a color level, and a's
        /// color unchanged otherwise.
        /// </summary>
        void applyColorHelp(HierachicalLegendScaleTreeNode a, double minLevel, double maxLevel)
        {
            var nodes = a.children;
            var i = 0;
            var nextLevel = a.level + 1;
            while (i < nodes.Count)
            {
                var node = nodes.get(i);
                IColor color = null;
                if (a.level < minLevel)
                {
                    if (node.key != null)
                    {
                        color = _getColorProvider()._colorWithValue(node.key);
                    }
                    if (color == null)
                    {
                        color = this.getNextColor(_plotAreaView, true);
                    }
                    // Only the node's first point is used to find its item, and an item that
                    // already has a color keeps it, so the first color assigned wins.
                    var item = findItemFromPointView(_legend, node.points.get(0));
                    if (item != null && item._color() == null)
                    {
                        item._updateColor(color);
                    }
                }
                else
                {
                    if (levels.indexOf(nextLevel) >= 0)
                    {
                        // With three children the tint fractions are 1/4, 2/4 and 3/4, so siblings
                        // differ and none reaches the full fraction.
                        color = this.getTintColor(a.color, i + 1, nodes.Count + 1);
                    }
                    else
                    {
                        color = a.color;
                    }
                }
                node.color = color;
                foreach (var point in node.points)
                {
                    point._setLegendColor(color);
                }
                this.applyColorHelp(node, minLevel, maxLevel);
                i += 1;
            }
        }

        /// <summary>
        /// Maps the color fields to their positions among the detail fields. With detail fields
        /// [Region, Country, City] and color fields [Country, City] the result is [1, 2]. A single
        /// color field City gives [2], and a single field that is not found gives [0]. With no
        /// color fields the first detail field is used, giving [0]. For several fields, the scan
        /// moves to the next color field only once the current one matches. So color fields [City,
        /// Country] give [2], and Country is dropped.
        /// </summary>
        List<double> getLevelIndex(IHierarchicalPlotDefinition a)
        {
            var byNames = a._detailDefinition()._dataFieldDefinitions.map(definition => definition._dataField._name);
            List<string> fields;
            if (_definition._dataFieldDefinitions != null)
            {
                fields = _definition._dataFieldDefinitions.map(definition => definition._dataField._name);
            }
            else
            {
                fields = new List<string>() { byNames.get(0) };
            }
            if (fields.Count <= 0)
            {
                return new List<double>();
            }
            else if (fields.Count == 1)
            {
                var level = byNames.indexOf(fields.get(0));
                if (level < 0)
                {
                    level = 0;
                }
                return new List<double>() { level };
            }
            else
            {
                var j = 0;
                var result = new List<double>();
                for (int i = 0; i < byNames.Count; i += 1)
                {
                    if (byNames.get(i) == fields.get(j))
                    {
                        result.push(i);
                        j += 1;
                        if (j == fields.Count)
                        {
                            break;
                        }
                    }
                }
                return result;
            }
        }

        IColor getNextColor(IPlotAreaView a, bool b = false)
        {
            return _getColorIterator(a)._next(b);
        }

        /// <summary>
        /// Tints CSS, linear gradient and radial gradient colors by the fraction b / c; any other
        /// color is returned as it is.
        /// </summary>
        IColor getTintColor(IColor a, double b, double c)
        {
            if (a is ICssColor)
            {
                return _ColorUtility._buildColorByTint(a, b / c);
            }
            else if (a is ILinearGradientColor)
            {
                return _ColorUtility._buildColorByTint(a, b / c);
            }
            else if (a is IRadialGradientColor)
            {
                return _ColorUtility._buildColorByTint(a, b / c);
            }
            return a;
        }
    }
}
