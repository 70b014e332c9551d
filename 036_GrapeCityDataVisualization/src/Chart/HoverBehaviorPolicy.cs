/*
 * Chooses the hover behavior policy for a plot. A lazily created shared collection of hover policy
 * builders asks each builder yielded for the given plugin options to build a policy, and the first
 * non-null policy wins. If none does, it falls back to a shared default policy. The default asks
 * for visual view order to change and ranks views by hover state first, then by the floated flag
 * of point views.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    //is thread safe class
    public class _BuildInHoverBehaviorPolicyBuilderCollection : _BuildInObjectCollection<IHoverBehaviorPolicyBuilder>
    {
        static _BuildInHoverBehaviorPolicyBuilderCollection _defaultHoverBehaviorPolicy;

        public const string _pluginType = "HoverBehaviorPolicy";
        /// <summary>
        /// Synchronized makes concurrent calls run one at a time, so the null check and the
        /// assignment cannot race and only one shared collection is created.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public static _BuildInHoverBehaviorPolicyBuilderCollection _defaultBuildInHoverBehaviorPolicyPlugins()
        {
            if (_defaultHoverBehaviorPolicy == null)
            {
                _defaultHoverBehaviorPolicy = new _BuildInHoverBehaviorPolicyBuilderCollection(new List<IHoverBehaviorPolicyBuilder>(), _pluginType);
            }
            return _defaultHoverBehaviorPolicy;
        }

        public _BuildInHoverBehaviorPolicyBuilderCollection(List<IHoverBehaviorPolicyBuilder> objects, string type) : base(objects, type)
        {
        }

        /// <summary>
        /// Plugins that are not hover policy builders convert to null.
        /// </summary>
        protected override IHoverBehaviorPolicyBuilder _convert(IPlugin plugin)
        {
            if (plugin is IHoverBehaviorPolicyBuilder)
            {
                return plugin as IHoverBehaviorPolicyBuilder;
            }
            return null;
        }

        public IHoverBehaviorPolicy _hoverBehaviorPolicy(IPlotDefinition plotDefinition, List<IConfigPluginOption> pluginOptions, PluginCollection pluginCollection = null)
        {
            // Order matters: the first builder that returns a non-null policy wins, and later
            // builders are not asked.
            foreach (var item in _objects(pluginOptions, pluginCollection))
            {
                var policy = item.item._buildHoverBehaviorPolicy(plotDefinition);
                if (policy != null)
                {
                    return policy;
                }
            }
            // Reached when no entries are yielded or every builder returns null.
            return _DefaultHoverBehaviorPolicy._defaultPolicy;
        }
    }
    //is thread safe class
    public class _DefaultHoverBehaviorPolicy : IHoverBehaviorPolicy
    {
        /// <summary>
        /// Shared fallback instance. Its properties have private setters and are assigned only in
        /// the constructor.
        /// </summary>
        public static readonly _DefaultHoverBehaviorPolicy _defaultPolicy = new _DefaultHoverBehaviorPolicy();

        public IComparer<IView> _visualViewOrderComparer { get; private set; }

        public bool _changeVisualViewOrder { get; private set; }


        public _DefaultHoverBehaviorPolicy()
        {
            _visualViewOrderComparer = new _DefaultHoverComparer();
            _changeVisualViewOrder = true;
        }

        class _DefaultHoverComparer : IComparer<IView>
        {
            /// <summary>
            /// Hover state decides first, and the floated check runs only when both views agree on
            /// hover. Example: a hovered and b not gives 1. If neither is hovered, a floated and b
            /// not gives 1. Identical states give 0.
            /// </summary>
            public double _compare(IView a, IView b)
            {
                int re = 0;
                re = _isHoverCompare(a, b);
                if(re != 0)
                {
                    return re;
                }
                re = _isFloatedCompare(a, b);
                return re;

            }


            /// <summary>
            /// Gives 1 when only a is hovered, -1 when only b is, and 0 when both or neither are.
            /// </summary>
            int _isHoverCompare(IView a, IView b)
            {
                if (_isHover(a))
                {
                    return _isHover(b) ? 0 : 1;
                }
                else if (!_isHover(b))
                {
                    return 0;
                }
                return -1;
            }
            int _isFloatedCompare(IView a, IView b)
            {
                if (_isFloated(a))
                {
                    return _isFloated(b) ? 0 : 1;
                }
                else if (!_isFloated(b))
                {
                    return 0;
                }
                return -1;
            }

            /// <summary>
            /// Views that are not IHoverView count as not hovered, just as non-point views count as
            /// not floated below.
            /// </summary>
            bool _isHover(IView view)
            {
                if(view is IHoverView)
                {
                    return (view as IHoverView)._isHover();
                }
                return false;
            }
            bool _isFloated(IView view)
            {
                if (view is IPointView)
                {
                    return (view as IPointView)._floated;
                }
                return false;
            }
        }

    }
}
