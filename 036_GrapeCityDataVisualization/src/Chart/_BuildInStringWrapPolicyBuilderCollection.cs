/*
 * Provides one shared collection of string-wrap policy builders and picks a wrap policy from them.
 * A lazily created singleton is returned by a synchronized accessor. When a policy is requested,
 * it takes the first non-null policy built by the objects that the base class yields for the given
 * options and plugin collection. If no builder produces one, it falls back to the default
 * word-wrap policy.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{

    public class _BuildInStringWrapPolicyBuilderCollection : _BuildInObjectCollection<IStringWrapPolicyBuilder>
	{
		private static _BuildInStringWrapPolicyBuilderCollection _;
		public const string _pluginType = "StringWrap";

		/// <summary>
		/// Synchronized stops two threads from each seeing null and creating separate instances.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public static _BuildInStringWrapPolicyBuilderCollection _buildInStringWrapPolicyBuilders()
		{
			if (_ == null)
			{
				_ = new _BuildInStringWrapPolicyBuilderCollection(new List<IStringWrapPolicyBuilder>(),"");
			}

			return _;
		}

		public _BuildInStringWrapPolicyBuilderCollection(List<IStringWrapPolicyBuilder> objects, string type) : base(objects, type)
		{
		}

		protected override IStringWrapPolicyBuilder _convert(IPlugin plugin)
		{
			// Plugins of any other type become null rather than causing an exception.
			if (plugin is IStringWrapPolicyBuilder)
			{
				return plugin as IStringWrapPolicyBuilder;
			}
			else
				return null;
		}

		public IStringWrapPolicy _stringWrapPolicy( List<IConfigPluginOption> options = null, PluginCollection pluginCollection = null)
		{
			// Builder order matters: the first builder returning a policy wins and the rest are
			// not asked.
			foreach (var objInfo in this._objects(options, pluginCollection))
			{
				var wrapPolicy = objInfo.item.buildStringWrapPolicy();
				if (wrapPolicy != null)
				{
					return wrapPolicy;
				}
			}

			return _DefaultWordWrapPolicy._defaultWordWrapPolicy;
		}
	}
}
