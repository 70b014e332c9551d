/*
 * Keeps one lazily created, shared collection of overlay trendline expression plugins and asks
 * them in turn to build a label for a trendline. The shared instance starts with an empty plugin
 * list and the type "OverlayTrendlineExpression". _convert casts a generic plugin to the trendline
 * expression interface and yields null for any other kind. _overlayTrendlineExpression walks the
 * plugins that _objects selects from the options and the collection, and returns the first label
 * one of them builds.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace GrapeCity.DataVisualization.Chart
{
	public class
		_BuildInOverlayTrendlineExpressionPluginCollection : _BuildInObjectCollection<IOverlayTrendlineExpressionPlugin>
	{
		public const string _pluginType = "OverlayTrendlineExpression";

		private static _BuildInOverlayTrendlineExpressionPluginCollection
			s_buildInOverlayTrendlineExpressionPluginCollection;

		/// <summary>
		/// Synchronized locks the method, so concurrent first calls still create only one instance.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public static _BuildInOverlayTrendlineExpressionPluginCollection
			_defaultBuildInOverlayTrendlineExpressionPlugins()
		{
			if (s_buildInOverlayTrendlineExpressionPluginCollection == null)
			{
				s_buildInOverlayTrendlineExpressionPluginCollection =
					new _BuildInOverlayTrendlineExpressionPluginCollection(
						new List<IOverlayTrendlineExpressionPlugin>(), _pluginType);
			}

			return s_buildInOverlayTrendlineExpressionPluginCollection;
		}

		public _BuildInOverlayTrendlineExpressionPluginCollection(
			List<IOverlayTrendlineExpressionPlugin> objects, string type) : base(objects,
			type)
		{
		}

		protected override IOverlayTrendlineExpressionPlugin _convert(IPlugin plugin)
		{
			return plugin is IOverlayTrendlineExpressionPlugin
				? plugin as IOverlayTrendlineExpressionPlugin
				: null;
		}

		public IExpressionsLabelView _overlayTrendlineExpression(ITrendlineCartesianOverlayItemView ownerView,
			List<Expression> expressions, GrapeCity.DataVisualization.Options.ITrendlineTextOption overlayTrendlineTextOption,
			List<GrapeCity.DataVisualization.Options.IConfigPluginOption> pluginOptions, PluginCollection pluginCollection = null)
		{
			// The first plugin that returns a label wins and later plugins are not asked; null
			// means no plugin produced a label.
			foreach (var pluginInfo in _objects(pluginOptions, pluginCollection: pluginCollection))
			{
				var label = pluginInfo.item.buildTrendlineExpression(ownerView, expressions, overlayTrendlineTextOption);

				if (label != null)
				{
					return label;
				}
			}

			return null;
		}
	}
}
