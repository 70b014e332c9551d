/*
 * Keeps a process-wide tree of sub-report proxies keyed by report GUID, so code holding only a
 * GUID string can reach the Parameters registered for that report. InitializeInstance adds a node,
 * RemoveInstance drops one and GetReport looks one up. All three take one static lock because the
 * tree is shared static state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes
{
	/// <summary>
	/// Proxy object thats providing access to sub-report configuration.
	/// </summary>
	[Serializable]
	public sealed class ReportProxy
	{
		private static ReportProxyNode root = new ReportProxyNode();
		private static readonly object lockObject = new object();
		private readonly Parameters _parameters;

		/// <summary>
		/// Parameters that passing to sub-report.
		/// </summary>
		public Parameters Parameters { get { return _parameters; } }

		/// <summary>
		/// Return <see cref="ReportProxy"/> based on report GUID.
		/// </summary>
		/// <param name="strReportGUID">Report IUD.</param>
		/// <returns><see cref="ReportProxy"/></returns>
		public static ReportProxy GetReport(string strReportGUID)
		{
			if (!string.IsNullOrEmpty(strReportGUID))
			{
				lock (lockObject)
				{
					// new Guid throws FormatException for a non-empty string that is not a GUID; a
					// valid but unknown GUID falls through to a proxy whose Parameters is null.
					var item = root.FindByReportGuid(new Guid(strReportGUID));
					if (item != null)
						return item.Value;
				}
			}
			return new ReportProxy(null);
		}

		internal ReportProxy(Parameters parameters)
		{
			_parameters = parameters;
		}

		internal static void InitializeInstance(Guid reportGuid, Guid? parentReportGuid, Parameters parameters)
		{
			lock (lockObject)
			{
				root.Add(reportGuid, parentReportGuid, new ReportProxy(parameters));
			}
		}

		internal static void RemoveInstance(Guid guid)
		{
			lock (lockObject)
			{
				root.Remove(guid);
			}
		}
	}

	internal class ReportProxyNode
	{
		public ReportProxyNode()
		{
			Children = new List<ReportProxyNode>();
		}

		public List<ReportProxyNode> Children { get; set; }

		public ReportProxy Value { get; set; }

		public Guid ReportGuid { get; set; }

		public void Add(Guid reportGuid, Guid? parentReportGuid, ReportProxy reportProxy)
		{
			if (!parentReportGuid.HasValue)
			{
				// A top-level GUID that is already present is ignored, so registering it again
				// keeps the first proxy.
				if (Children.Any(o => o.ReportGuid == reportGuid))
				{
					return;
				}

				Children.Add(new ReportProxyNode { ReportGuid = reportGuid, Value = reportProxy });
				return;
			}

			// A known parent gets the child with no duplicate check; an unknown parent makes the
			// report top-level instead.
			var parent = FindByReportGuid(parentReportGuid.Value);

			if (parent != null)
			{
				parent.Children.Add(new ReportProxyNode { ReportGuid = reportGuid, Value = reportProxy });
				return;
			}

			if (!Children.Any(o => o.ReportGuid == reportGuid))
			{
				Children.Add(new ReportProxyNode { ReportGuid = reportGuid, Value = reportProxy });
				return;
			}
		}

		public void Remove(Guid reportGuid)
		{
			var parent = FindByReportGuid(reportGuid);

			// List.Remove matches only direct children, so from the root this drops a top-level
			// report together with its subtree.
			if (parent != null)
				Children.Remove(parent);
		}

		public ReportProxyNode FindByReportGuid(Guid reportGuid)
		{
			ReportProxyNode result = null;

			if (this.ReportGuid == reportGuid)
				return this;

			// Depth-first search over every child; if several nodes share the GUID, the last one
			// found wins.
			Children.ForEach(c =>
			{
				var node = c.FindByReportGuid(reportGuid);
				if (node != null) result = node;
			});
			return result;
		}
	}
}
