/*
 * Turns a CustomReportItem whose inner XML holds a banded-list configuration into a BandedList
 * model. FromCustomReportItem parses that XML and copies layout and identity properties from the
 * source item. It then reads flags, sizes, bands and groups from the config element, using
 * MakeBand and MakeGroup. Bands do not define their own items: they look items up by name in a
 * Context that indexes the source item's report items. All XML reads go through At, which matches
 * element local names only, and ValueOf, which falls back to a default.
 */
using GrapeCity.Enterprise.Data.Expressions;

using GrapeCity.Enterprise.Data.DataEngine.Extensions;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace GrapeCity.QuaveRen.PageReportModel
{
	public static class BandedListLoader
	{
		public static BandedList FromCustomReportItem(CustomReportItem item)
		{
			if (item == null) throw new ArgumentNullException("item");
			var ctx = new Context(item);
			// XElement.Parse throws if InnerXml is not well-formed XML.
			var xml = XElement.Parse(item.InnerXml);
			var n = xml;
			// Accepts either a root element named BandedListConfig or a root that has one as a
			// direct child.
			var config = n.Name.LocalName == "BandedListConfig"
			 ? n
			 : n.At("BandedListConfig");
			var banded = new BandedList
			{
				Name = item.Name,
				Style = item.Style,
				Action = item.Action,
				Left = item.Left,
				Top = item.Top,
				Width = item.Width,
				Height = item.Height,
				ZIndex = item.ZIndex,
				Visibility = item.Visibility,
				ToolTip = item.ToolTip,
				Label = item.Label,
				LinkToChild = item.LinkToChild,
				Custom = item.Custom,
				DataElementName = item.DataElementName,
				DataElementOutput = item.DataElementOutput,
				LayerName = item.LayerName
			};
			// KeepTogether is true when either the source item or the config sets it, while the
			// other flags below come from the config alone.
			banded.KeepTogether = item.KeepTogether || config.ValueOf("KeepTogether", false);
			banded.CustomData = item.CustomData;
			banded.PageBreakAtStart = config.ValueOf("PageBreakAtStart", false);
			banded.PageBreakAtEnd = config.ValueOf("PageBreakAtEnd", false);
			banded.NewSection = config.ValueOf("NewSection", false);
			banded.PreventOrphanedHeader = config.ValueOf("PreventOrphanedHeader", false);
			banded.PreventOrphanedFooter = config.ValueOf("PreventOrphanedFooter", false);
			// With FixedWidth or FixedHeight absent or empty, the item's own size is used.
			banded.FixedWidth = config.ValueOf("FixedWidth", item.Width);
			banded.FixedHeight = config.ValueOf("FixedHeight", item.Height);
			banded.OverflowName = config.ValueOf("OverflowName", string.Empty);
			// A missing band element leaves the band null, because ?. skips MakeBand.
			banded.Header = config.At("HeaderBand")?.MakeBand(ctx);
			banded.Footer = config.At("FooterBand")?.MakeBand(ctx);
			banded.Details = config.At("Details")?.MakeBand(ctx);
			if (banded.Header != null)
			{
				banded.Header.Name = "header";
			}
			if (banded.Footer != null)
			{
				banded.Footer.Name = "footer";
			}
			banded.CustomProperties.AddRange(item.CustomProperties);
			// Each child element of Groups becomes one group, in document order; with no Groups
			// element, AsEnumerable yields nothing and no groups are added.
			banded.Groups.AddRange(config.At("Groups").AsEnumerable().SelectMany(groups => groups.Elements(), (groups, e) => MakeGroup(ctx, e)));
			return banded;
		}

		private static Band MakeBand(this XElement config, Context ctx)
		{
			// CanGrow and KeepTogether default to true and the other flags to false; width always
			// comes from the source item, and height comes from XML or is zero.
			var band = new Band
			{
				CanGrow = config.ValueOf("CanGrow", true),
				CanShrink = config.ValueOf("CanShrink", false),
				KeepTogether = config.ValueOf("KeepTogether", true),
				PageBreakAtStart = config.ValueOf("PageBreakAtStart", false),
				PageBreakAtEnd = config.ValueOf("PageBreakAtEnd", false),
				RepeatOnNewPage = config.ValueOf("RepeatOnNewPage", false),
				PrintAtBottom = config.ValueOf("PrintAtBottom", false),
				Width = ctx.Source.Width,
				Height = config.ValueOf("Height", Length.Zero),
			};
			band.Style = config.At("Style")?.MakeStyle() ?? new Style();
			band.Visibility = config.At("Visibility")?.MakeVisibility() ?? new Visibility();
			// Each child of ReportItems is resolved by its Name attribute through the context;
			// unknown or missing names are dropped without error.
			band.ReportItems.AddRange(
				from items in config.At("ReportItems").AsEnumerable()
				from rr in items.Elements()
				select new { items, rr } into a
				select new { a, item = ctx.FindItem(a.rr.Attr("Name")) } into a
				where a.item != null
				select a.item);
			return band;
		}

		private static BandedListGroup MakeGroup(Context ctx, XElement config)
		{
			var group = new BandedListGroup
			{
				Name = config.Attr("Name"),
				KeepTogether = config.ValueOf("KeepTogether", false),
				PageBreakAtStart = config.ValueOf("PageBreakAtStart", false),
				PageBreakAtEnd = config.ValueOf("PageBreakAtEnd", false),
				NewSection = config.ValueOf("NewSection", false),
				PreventOrphanedHeader = config.ValueOf("PreventOrphanedHeader", false),
				PreventOrphanedFooter = config.ValueOf("PreventOrphanedFooter", false)
			};
			group.Header = config.At("HeaderBand")?.MakeBand(ctx);
			group.Footer = config.At("FooterBand")?.MakeBand(ctx);
			group.Visibility = config.At("Visibility")?.MakeVisibility() ?? new Visibility();
			if (group.Header != null)
			{
				group.Header.Name = "header";
			}
			if (group.Footer != null)
			{
				group.Footer.Name = "footer";
			}
			return group;
		}

		private static Style MakeStyle(this XElement config)
		{
			return new Style
			{
				BackgroundColor = config.ValueOf("BackgroundColor", String.Empty)
			};
		}

		private static Visibility MakeVisibility(this XElement config)
		{
			return new Visibility
			{
				Hidden = config.ValueOf("Hidden", ExpressionInfo.Parse("false")),
				ToggleItem = config.ValueOf("ToggleItem", string.Empty)
			};
		}

		private static IEnumerable<T> AsEnumerable<T>(this T item) where T : class
		{
			// Wraps a possibly null reference as a sequence of zero or one element, so optional
			// XML elements can feed LINQ queries.
			return item == null ? Enumerable.Empty<T>() : new[] { item };
		}

		private static string Attr(this XElement elem, string name)
		{
			// Matches on local name only; a missing attribute yields an empty string, never null.
			var a = elem.Attributes().FirstOrDefault(t => t.Name.LocalName == name);
			var v = a == null ? null : a.Value;
			return v == null ? string.Empty : v;
		}

		/// <summary>
		/// A path such as "A/B" walks direct children, taking the first match at each step; it
		/// returns null as soon as a step finds nothing.
		/// </summary>
		private static XElement At(this XElement root, string path)
		{
			var parent = root;
			var n = path;
			var names = n.Split('/');
			foreach (var name in names)
			{
				var child = parent.Elements().FirstOrDefault(e => e.Name.LocalName == name);
				if (child == null) return null;
				parent = child;
			}
			return parent != root ? parent : null;
		}

		private static T ValueOf<T>(this XElement root, string path, T defval)
		{
			var config = root.At(path);
			var config1 = config;
			return config1 != null ? Coerce(config1.Value, defval) : defval;
		}

		private static T Coerce<T>(string s, T defval)
		{
			// Empty element text counts as absent, so an empty Height element gives the default.
			if (string.IsNullOrEmpty(s)) return defval;
			var t = typeof(T);
			var t1 = t;
			if (t1.IsEnum)
			{
				// Enum.Parse throws on text that names no member.
				return (T)Enum.Parse(t1, s);
			}
			else if (t1 == typeof(Length))
			{
				return (T)(object)(Length)s;
			}
			else if (t1 == typeof(ExpressionInfo))
			{
				return (T)(object)(ExpressionInfo)s;
			}
			// For bool this relies on Boolean.Parse, so only "true" or "false" text (in any case)
			// converts, and other text throws.
			return (T)Convert.ChangeType(s, typeof(T));
		}

		#region Helper Types

		private sealed class Context
		{
			public readonly CustomReportItem Source;
			public readonly IDictionary<string, ReportItem> ReportItems;

			public Context(CustomReportItem source)
			{
				this.Source = source;
				// Collects the report items inside row and column groupings, flattened through
				// nested DataGroupings; ToDictionary throws on duplicate names.
				var items = ((IEnumerable<DataGrouping>)source.CustomData.DataRowGroupings)
				.Concat((IEnumerable<DataGrouping>)source.CustomData.DataColumnGroupings)
				.Flatten(g => g.DataGroupings)
				.SelectMany(g => g.ReportItems)
				.ToDictionary(t => t.Name, t => t);
				// Top-level items of the source are added only when their name is not already
				// taken, so a grouping item wins a name clash.
				this.ReportItems = items.Values
				.Concat(((IEnumerable<ReportItem>)source.ReportItems).Where(t => !items.ContainsKey(t.Name)))
				.ToDictionary(t => t.Name, t => t);
			}

			public ReportItem FindItem(string name)
			{
				ReportItem item;
				// Returns null for a name that is not indexed.
				return this.ReportItems.TryGetValue(name, out item) ? item : null;
			}
		}

		#endregion
	}
}
