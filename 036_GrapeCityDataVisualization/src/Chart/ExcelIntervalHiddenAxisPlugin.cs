/*
 * Builds axes whose major ticks, minor ticks and labels can be hidden by position at fixed
 * intervals. ExcelIntervalHiddenAxisPlugin builds an _IntervalHiddenAxisDefinition that copies the
 * three intervals from the plugin arguments and carries an _IntervalHiddenAxisViewBuilder. That
 * builder creates a horizontal or vertical axis view for cartesian coordinate systems. Those views
 * create tick and label views that carry an _intervalHidden flag. In _afterLayout they call
 * _IntervalHiddenUtility to set the flag on every off-interval view before running the base step,
 * and each view's _isVisible then reports false once flagged.
 */
namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Line axis definition that also exposes the three hiding intervals, which the interval-hidden
    /// axis views read back through IIntervalHiddenAxisDefinition during layout.
    /// </summary>
    public class _IntervalHiddenAxisDefinition : _LineAxisDefinition, IIntervalHiddenAxisDefinition, GrapeCity.DataVisualization.Chart.IAxisDefinition, GrapeCity.DataVisualization.Chart.IQueryInterface
    {
        // properties
        public double _majorTickInterval { get; }
        public double _minorTickInterval { get; }
        public double _labelInterval { get; }
        // constructors
        public _IntervalHiddenAxisDefinition(GrapeCity.DataVisualization.Chart.ICoordinateSystemDefinition coordinateSystemDefinition, GrapeCity.DataVisualization.Options.IAxisOption option, GrapeCity.DataVisualization.Chart.Orientation orientation, GrapeCity.DataVisualization.Options.IExcelIntervalHiddenAxisPluginOption pluginOption)
            : base(coordinateSystemDefinition, option, orientation, new _IntervalHiddenAxisViewBuilder())
        {
            // The intervals are read once here, so later changes to the option object do not reach
            // this definition.
            _majorTickInterval = pluginOption.majorTickInterval;
            _minorTickInterval = pluginOption.minorTickInterval;
            _labelInterval = pluginOption.labelInterval;
        }
    }

    /// <summary>
    /// Axis definition builder registered as a plugin; its static defaultPlugin field holds one
    /// shared instance.
    /// </summary>
    public class ExcelIntervalHiddenAxisPlugin : GrapeCity.DataVisualization.Chart.IAxisDefinitionBuilder, GrapeCity.DataVisualization.Chart.IQueryInterface, GrapeCity.DataVisualization.Chart.IPlugin
    {
        // constructors
        public ExcelIntervalHiddenAxisPlugin()
        {
            // Name and type are fixed per instance and are exposed through the get-only properties
            // below.
            name = cz.j("", 59225);
            type = cz.j("", 60756);
            priority = cy.d(16);
        }
        // methods
        public GrapeCity.DataVisualization.Chart.IAxisDefinition _buildAxisDefinition(GrapeCity.DataVisualization.Chart.ICoordinateSystemDefinition coordinateSystemDefinition, GrapeCity.DataVisualization.Chart.IPlotDefinition plotDefinition, GrapeCity.DataVisualization.Options.IAxisOption axisOption, GrapeCity.DataVisualization.Options.IConfigPluginOption pluginOption)
        {
            // Only two coordinate system types get an interval-hidden axis; for any other type
            // null is returned, so no axis definition is produced by this builder.
            string coordinateSystemType = plotDefinition._getCoordinateSystemType();
            if (coordinateSystemType != cz.j("", 61314) && coordinateSystemType != cz.j("", 62899))
            {
                return null;
            }

            GrapeCity.DataVisualization.Chart.Orientation orientation;
            // With swapAxes set the mapping is reversed: an X axis becomes vertical and every
            // other axis type horizontal, while normally X is horizontal and the rest vertical.
            if (plotDefinition._plotConfigOption.swapAxes)
            {
                orientation = axisOption.type == GrapeCity.DataVisualization.Options.AxisType.X
                    ? GrapeCity.DataVisualization.Chart.Orientation.Vertical
                    : GrapeCity.DataVisualization.Chart.Orientation.Horizontal;
            }
            else
            {
                orientation = axisOption.type == GrapeCity.DataVisualization.Options.AxisType.X
                    ? GrapeCity.DataVisualization.Chart.Orientation.Horizontal
                    : GrapeCity.DataVisualization.Chart.Orientation.Vertical;
            }

            // A null pluginOption gives null arguments, which leads to an option built from a null
            // JSON element and a null strict mode.
            GrapeCity.DataVisualization.Options.IOption arguments = pluginOption != null ? pluginOption.arguments : null;
            // Strict mode is only known when the arguments implement IOptionStrictMode; otherwise
            // it stays null.
            bool? strictMode = arguments is IOptionStrictMode strictOption ? strictOption._strictMode : (bool?)null;
            // Arguments that already implement the interval option are used as they are; anything
            // else is wrapped by building an option from its JSON form.
            GrapeCity.DataVisualization.Options.IExcelIntervalHiddenAxisPluginOption intervalOption =
                arguments as GrapeCity.DataVisualization.Options.IExcelIntervalHiddenAxisPluginOption
                ?? new GrapeCity.DataVisualization.Options._ExcelIntervalHiddenAxisPluginOption(arguments != null ? arguments.option() : (System.Text.Json.JsonElement?)null, strictMode);

            // The orientation chosen above later decides which view class
            // _IntervalHiddenAxisViewBuilder creates.
            return new _IntervalHiddenAxisDefinition(coordinateSystemDefinition, axisOption, orientation, intervalOption);
        }

        /// <summary>
        /// Answers the two recognised interface names with this instance and every other name with
        /// null.
        /// </summary>
        public GrapeCity.DataVisualization.Chart.IQueryInterface queryInterface(string name)
        {
            if (name == cz.j("", 57505) || name == cz.j("", 62774))
            {
                return this;
            }

            return null;
        }
        // properties
        public string name { get; }
        public string type { get; }
        public double priority { get; }
        // other
        public static readonly GrapeCity.DataVisualization.Chart.ExcelIntervalHiddenAxisPlugin defaultPlugin = new ExcelIntervalHiddenAxisPlugin();
    }

    /// <summary>
    /// Sets the _intervalHidden flag on tick and label views by their index; flags are only ever
    /// set to true here, never cleared.
    /// </summary>
    public class _IntervalHiddenUtility
    {
        // methods
        public static void _hideAxisTicks(System.Collections.Generic.List<GrapeCity.DataVisualization.Chart.IAxisTickView> ticks, double interval)
        {
            // Hides by list position, not by tick value. For example, with interval 3 and ticks at
            // indexes 0 to 6, indexes 1, 2, 4 and 5 are flagged and 0, 3 and 6 stay visible.
            for (int i = 0; i < ticks.Count; i++)
            {
                // The interval is a double. With interval 1 nothing is hidden, and with 2.5 index
                // 5 still counts as a multiple. With 0 the remainder is NaN, which compares
                // unequal to 0, so every index including 0 is flagged.
                if (i % interval != 0)
                {
                    IAxisTickView tick = GrapeCity.DataVisualization.TypeScript.ArrayExtension.@get<IAxisTickView>(ticks, i);
                    // Tick views that do not implement IIntervalHiddenView are skipped and keep
                    // their own visibility.
                    if (tick is IIntervalHiddenView hiddenView)
                    {
                        hiddenView._intervalHidden = true;
                    }
                }
            }
        }

        /// <summary>
        /// Flags the off-interval tick labels first, then passes the hierarchical ones among them
        /// up the label tree so group labels follow their children.
        /// </summary>
        public static void _hideAxisLabels(System.Collections.Generic.List<GrapeCity.DataVisualization.Chart.IAxisTickLabelView> tickLabels, double interval)
        {
            _hideTickLabels(tickLabels, interval);
            // Keeps only labels that have a hierarchy, in their original order, because
            // _hideGroupLabels relies on neighbouring children sharing a parent.
            System.Collections.Generic.List<IAxisHierarchicalLabelView> hierarchicalLabels = new System.Collections.Generic.List<IAxisHierarchicalLabelView>();
            foreach (IAxisTickLabelView tickLabel in tickLabels)
            {
                if (tickLabel is IAxisHierarchicalLabelView hierarchicalLabel)
                {
                    GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<IAxisHierarchicalLabelView>(hierarchicalLabels, new IAxisHierarchicalLabelView[] { hierarchicalLabel });
                }
            }

            // This call must come after _hideTickLabels, because parents copy the flags that step
            // has just set.
            _hideGroupLabels(hierarchicalLabels);
        }

        /// <summary>
        /// Same index rule as _hideAxisTicks, applied to label views.
        /// </summary>
        private static void _hideTickLabels(System.Collections.Generic.List<IAxisTickLabelView> tickLabels, double interval)
        {
            for (int i = 0; i < tickLabels.Count; i++)
            {
                if (i % interval != 0)
                {
                    IAxisTickLabelView tickLabel = GrapeCity.DataVisualization.TypeScript.ArrayExtension.@get<IAxisTickLabelView>(tickLabels, i);
                    if (tickLabel is IIntervalHiddenView hiddenView)
                    {
                        hiddenView._intervalHidden = true;
                    }
                }
            }
        }

        /// <summary>
        /// Works one hierarchy level per call, recursing from the leaf labels upward until a level
        /// has no parents, which gives an empty list and ends the recursion.
        /// </summary>
        private static void _hideGroupLabels(System.Collections.Generic.List<IAxisHierarchicalLabelView> labels)
        {
            if (labels.Count == 0)
            {
                return;
            }

            System.Collections.Generic.List<IAxisHierarchicalLabelView> parents = new System.Collections.Generic.List<IAxisHierarchicalLabelView>();
            IAxisHierarchicalLabelView lastParent = null;
            foreach (IAxisHierarchicalLabelView label in labels)
            {
                // Labels at the top of the hierarchy return no parent and add nothing to the next
                // level.
                IAxisHierarchicalLabelView parent = label._getParent();
                // Only a change of parent between consecutive labels counts, so a run of siblings
                // yields its parent once. A parent that reappears after another parent is added
                // again.
                if (parent != null && parent != lastParent)
                {
                    // The parent is flagged from the first child of its run only. With children A1
                    // and A2 under P, P is hidden when A1 is hidden, whatever the state of A2.
                    if (parent is IIntervalHiddenView parentView && label is IIntervalHiddenView labelView && labelView._intervalHidden)
                    {
                        parentView._intervalHidden = true;
                    }

                    // Parents are collected even when not hidden, so higher levels are still
                    // visited.
                    GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<IAxisHierarchicalLabelView>(parents, new IAxisHierarchicalLabelView[] { parent });
                    lastParent = parent;
                }
            }

            // For example, leaf labels under groups P and Q give the list [P, Q] here, and their
            // own parents are handled on the next call.
            _hideGroupLabels(parents);
        }
    }

    /// <summary>
    /// Chooses the axis view class from the definition's orientation.
    /// </summary>
    public class _IntervalHiddenAxisViewBuilder : GrapeCity.DataVisualization.Chart.IAxisViewBuilder, GrapeCity.DataVisualization.Chart.IQueryInterface
    {
        // methods
        public GrapeCity.DataVisualization.Chart.IAxisView buildAxisView(GrapeCity.DataVisualization.Chart.ICoordinateSystemView coordinateSystemView, GrapeCity.DataVisualization.Chart.IAxisDefinition axisDefinition)
        {
            // Only cartesian coordinate systems are handled; other systems, or an orientation
            // other than vertical or horizontal, give null.
            if (coordinateSystemView is ICartesianCoordinateSystemView cartesianView)
            {
                if (axisDefinition._orientation == GrapeCity.DataVisualization.Chart.Orientation.Vertical)
                {
                    return new _IntervalHiddenVerticalLineAxisView<ICoordinateSystemView>(cartesianView, axisDefinition);
                }

                if (axisDefinition._orientation == GrapeCity.DataVisualization.Chart.Orientation.Horizontal)
                {
                    return new _IntervalHiddenHorizontalLineAxisView<ICoordinateSystemView>(cartesianView, axisDefinition);
                }
            }

            return null;
        }

        public GrapeCity.DataVisualization.Chart.IQueryInterface queryInterface(string name)
        {
            if (name == cz.j("", 60666))
            {
                return this;
            }

            return null;
        }
    }

    /// <summary>
    /// Horizontal line axis whose tick, label and group label views support interval hiding.
    /// </summary>
    public class _IntervalHiddenHorizontalLineAxisView<TCoordinateSystemView> : _HorizontalLineAxisView<TCoordinateSystemView>
        where TCoordinateSystemView : GrapeCity.DataVisualization.Chart.ICoordinateSystemView
    {
        // constructors
        public _IntervalHiddenHorizontalLineAxisView(TCoordinateSystemView coordinateSystemView, GrapeCity.DataVisualization.Chart.IAxisDefinition axisDefinition)
            : base(coordinateSystemView, axisDefinition)
        {
        }
        // methods
        protected override GrapeCity.DataVisualization.Chart.IAxisTickView _createTickView(double tick, GrapeCity.DataVisualization.Chart._RotatedLine rotateLine)
        {
            // Every tick this axis creates, major or minor, is an _IntervalHiddenAxisTickView, so
            // the utility can flag it.
            return new _IntervalHiddenAxisTickView(this, tick, rotateLine);
        }

        protected override GrapeCity.DataVisualization.Chart.IAxisTickLabelView _createAxisTickLabelView(string label, double tick, GrapeCity.DataVisualization.Options.DataValueType value, System.Collections.Generic.List<GrapeCity.DataVisualization.Options.DataValueType> keys)
        {
            // Tick labels get the layout policy's word-wrap separators, while group labels are
            // created with null separators.
            return new _IntervalHiddenLineAxisLabelView(this, label, tick, value, keys, _axisLabelLayoutPolicy._wordWrapSeparators());
        }

        protected override GrapeCity.DataVisualization.Chart.IAxisHierarchicalLabelView _createGroupLabelView(string label, double value, System.Collections.Generic.List<GrapeCity.DataVisualization.Options.DataValueType> keys)
        {
            // The numeric group value is converted to DataValueType for the group label view.
            return new _IntervalHiddenLineAxisGroupLabelView(this, label, (GrapeCity.DataVisualization.Options.DataValueType)value, keys, null);
        }

        /// <summary>
        /// Applies interval hiding after the tick and label views exist and before the base
        /// _afterLayout step runs.
        /// </summary>
        protected override void _afterLayout(GrapeCity.DataVisualization.Chart.IRender render, GrapeCity.DataVisualization.Chart.IRectangle rectangle, GrapeCity.DataVisualization.Chart.IRenderContext context)
        {
            // The definition must implement IIntervalHiddenAxisDefinition, as
            // _IntervalHiddenAxisDefinition does; otherwise the as-cast gives null and reading the
            // intervals throws.
            IIntervalHiddenAxisDefinition definition = _getDefinition() as IIntervalHiddenAxisDefinition;
            // Major and minor ticks are indexed separately, each within its own list and with its
            // own interval.
            _IntervalHiddenUtility._hideAxisTicks(_majorTickViews(), definition._majorTickInterval);
            _IntervalHiddenUtility._hideAxisTicks(_minorTickViews(), definition._minorTickInterval);
            _IntervalHiddenUtility._hideAxisLabels(_majorTickLabelViews(), definition._labelInterval);
            // Base work runs last, after the _intervalHidden flags for this layout are set.
            base._afterLayout(render, rectangle, context);
        }
    }

    /// <summary>
    /// Vertical counterpart of _IntervalHiddenHorizontalLineAxisView with the same view creation
    /// and hiding steps.
    /// </summary>
    public class _IntervalHiddenVerticalLineAxisView<TCoordinateSystemView> : _VerticalLineAxisView<TCoordinateSystemView>
        where TCoordinateSystemView : GrapeCity.DataVisualization.Chart.ICoordinateSystemView
    {
        // constructors
        public _IntervalHiddenVerticalLineAxisView(TCoordinateSystemView coordinateSystemView, GrapeCity.DataVisualization.Chart.IAxisDefinition axisDefinition)
            : base(coordinateSystemView, axisDefinition)
        {
        }
        // methods
        protected override GrapeCity.DataVisualization.Chart.IAxisTickView _createTickView(double tick, GrapeCity.DataVisualization.Chart._RotatedLine rotateLine)
        {
            return new _IntervalHiddenAxisTickView(this, tick, rotateLine);
        }

        protected override GrapeCity.DataVisualization.Chart.IAxisTickLabelView _createAxisTickLabelView(string label, double tick, GrapeCity.DataVisualization.Options.DataValueType value, System.Collections.Generic.List<GrapeCity.DataVisualization.Options.DataValueType> keys)
        {
            return new _IntervalHiddenLineAxisLabelView(this, label, tick, value, keys, _axisLabelLayoutPolicy._wordWrapSeparators());
        }

        protected override GrapeCity.DataVisualization.Chart.IAxisHierarchicalLabelView _createGroupLabelView(string label, double value, System.Collections.Generic.List<GrapeCity.DataVisualization.Options.DataValueType> keys)
        {
            return new _IntervalHiddenLineAxisGroupLabelView(this, label, (GrapeCity.DataVisualization.Options.DataValueType)value, keys, null);
        }

        /// <summary>
        /// Same order as the horizontal view: set the hiding flags, then run the base step.
        /// </summary>
        protected override void _afterLayout(GrapeCity.DataVisualization.Chart.IRender render, GrapeCity.DataVisualization.Chart.IRectangle rectangle, GrapeCity.DataVisualization.Chart.IRenderContext context)
        {
            IIntervalHiddenAxisDefinition definition = _getDefinition() as IIntervalHiddenAxisDefinition;
            _IntervalHiddenUtility._hideAxisTicks(_majorTickViews(), definition._majorTickInterval);
            _IntervalHiddenUtility._hideAxisTicks(_minorTickViews(), definition._minorTickInterval);
            _IntervalHiddenUtility._hideAxisLabels(_majorTickLabelViews(), definition._labelInterval);
            base._afterLayout(render, rectangle, context);
        }
    }

    /// <summary>
    /// Group label view that _hideGroupLabels can flag through IIntervalHiddenView.
    /// </summary>
    public class _IntervalHiddenLineAxisGroupLabelView : _LineAxisGroupLabelView, GrapeCity.DataVisualization.Chart.IIntervalHiddenView, GrapeCity.DataVisualization.Chart.IView, GrapeCity.DataVisualization.Chart.IQueryInterface
    {
        // constructors
        public _IntervalHiddenLineAxisGroupLabelView(GrapeCity.DataVisualization.Chart.IAxisView axisView, string label, GrapeCity.DataVisualization.Options.DataValueType value, System.Collections.Generic.List<GrapeCity.DataVisualization.Options.DataValueType> keys, System.Collections.Generic.List<string> wordSeparators = default)
            : base(axisView, label, value, keys, wordSeparators)
        {
        }
        // properties
        public bool _intervalHidden { get; set; }
        // methods
        public override bool _isVisible()
        {
            // An unflagged view keeps the base visibility rule; a flagged one is invisible
            // whatever the base would say.
            if (!_intervalHidden)
            {
                return base._isVisible();
            }

            return false;
        }
    }

    /// <summary>
    /// Tick label view that _hideTickLabels can flag through IIntervalHiddenView.
    /// </summary>
    public class _IntervalHiddenLineAxisLabelView : _LineAxisLabelView, GrapeCity.DataVisualization.Chart.IIntervalHiddenView, GrapeCity.DataVisualization.Chart.IView, GrapeCity.DataVisualization.Chart.IQueryInterface
    {
        // constructors
        public _IntervalHiddenLineAxisLabelView(GrapeCity.DataVisualization.Chart.IAxisView axisView, string label, double tick, GrapeCity.DataVisualization.Options.DataValueType value, System.Collections.Generic.List<GrapeCity.DataVisualization.Options.DataValueType> keys, System.Collections.Generic.List<string> wordSeparators = default)
            : base(axisView, label, tick, value, keys, wordSeparators)
        {
        }
        // properties
        public bool _intervalHidden { get; set; }
        // methods
        public override bool _isVisible()
        {
            // The flag can only turn a label off; it never makes visible a label the base would
            // hide.
            if (!_intervalHidden)
            {
                return base._isVisible();
            }

            return false;
        }
    }

    /// <summary>
    /// Tick view used for both major and minor ticks, flagged by _hideAxisTicks.
    /// </summary>
    public class _IntervalHiddenAxisTickView : _BaseAxisTickView, GrapeCity.DataVisualization.Chart.IIntervalHiddenView, GrapeCity.DataVisualization.Chart.IView, GrapeCity.DataVisualization.Chart.IQueryInterface
    {
        // properties
        public bool _intervalHidden { get; set; }
        // constructors
        public _IntervalHiddenAxisTickView(GrapeCity.DataVisualization.Chart.IAxisView axisView, double tick, GrapeCity.DataVisualization.Chart._RotatedLine rotateLine)
            : base(axisView, tick, rotateLine)
        {
        }
        // methods
        public override bool _isVisible()
        {
            // Visibility is the base result only while the tick is not flagged; otherwise it is
            // false.
            if (!_intervalHidden)
            {
                return base._isVisible();
            }

            return false;
        }
    }
}
