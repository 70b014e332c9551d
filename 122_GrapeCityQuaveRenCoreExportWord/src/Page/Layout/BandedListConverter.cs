/*
 * Turns a banded list into a one-column LayoutTable with one row per visible band, each row laid
 * out at the list's width. GetBands walks the report header, then the groups (or the details if
 * there are no groups), then the footer. The group overload of GetGroupBands recurses through
 * subgroups and moves each group's page-break setting onto the first or last band it produces.
 * Convert then copies those breaks onto the rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.BandedList;
using Length = GrapeCity.QuaveRen.PageReportModel.Length;

namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
	internal static class BandedListConverter
	{
		public static LayoutTable Convert(IBandedList bandedList)
		{
			return Convert(bandedList, CancellationToken.None);
		}
		public static LayoutTable Convert(IBandedList bandedList, CancellationToken cancel)
		{
			// Only a null argument is rejected, and it gets an ArgumentException rather than
			// ArgumentNullException.
			if (bandedList == null) throw new ArgumentException("ReportItem is not an IBandedList");
			var result = new LayoutTable(bandedList, new[] { bandedList.Width }, Enumerable.Empty<Length>(), true)
			{
				Left = bandedList.Left,
				Top = bandedList.Top,
				Bookmark = bandedList.Bookmark
			};

			var nonRepeatingHeader = bandedList.Header;
			// The flag is true only for a header that exists, is visible and repeats on new pages;
			// it marks just the first row added and is then cleared.
			bool includeHeader = nonRepeatingHeader != null && !nonRepeatingHeader.Hidden && nonRepeatingHeader.RepeatOnNewPage;

			// Bands with null ReportItems or marked Hidden add no row.
			foreach (var band in GetBands(bandedList).Where(i => i.Band.ReportItems != null && !i.Band.Hidden))
			{
				var row = result.AddRow(Length.Zero);
				if (includeHeader)
				{
					row.IsHeader = true;
					includeHeader = false;
				}
				// A band with an empty ReportItems list still adds a row, but its cell has no
				// Item.
				if (band.Band.ReportItems.Any())
				{
					var cell = row.Cells[0];
					cell.Item = PageLayout.LayoutFixedSize(band.Band.ReportItems, bandedList.Width, band.Band.Height, cancel);
					cell.Action = band.Band.Action;

				}
				row.PageBreakBefore = band.PageBreakAtStart;
				row.PageBreakAfter = band.PageBreakAtEnd;
			}

			// A defined FixedHeight takes priority over Height.
			result.Height = bandedList.FixedHeight.IsUndefined ? bandedList.Height : bandedList.FixedHeight;
			result.PageBreakBefore = bandedList.PageBreakAtStart;
			result.PageBreakAfter = bandedList.PageBreakAtEnd;
			// If every band was filtered out, the result is null instead of an empty table.
			return result.Rows.Count == 0 ? null : result;
		}

		/// <summary>
		/// Each band's own page-break setting is split into two flags; Between means nothing at the
		/// band level.
		/// </summary>
		private class BandEntry
		{
			public readonly IBand Band;
			public bool PageBreakAtStart;
			public bool PageBreakAtEnd;

			public BandEntry(IBand band)
			{
				Band = band;
				PageBreakAtEnd =
					band.PageBreak() == PageBreakLocation.End || band.PageBreak() == PageBreakLocation.StartAndEnd;
				PageBreakAtStart =
					band.PageBreak() == PageBreakLocation.Start || band.PageBreak() == PageBreakLocation.StartAndEnd;
			}
		}

		private static IEnumerable<BandEntry> GetBands(IBandedList i)
		{
			if (i.Header != null) yield return new BandEntry(i.Header);
			if (i.Groups?.Count > 0)
			{
				foreach (var band in GetGroupBands(i.Groups)) yield return band;
			}
			else
			{
				if (i.Details != null)
				{
					foreach (var band in i.Details) yield return new BandEntry(band);
				}
			}
			if (i.Footer != null) yield return new BandEntry(i.Footer);
		}

		private static IEnumerable<BandEntry> GetGroupBands(
			IEnumerable<IBandedListGroup> i)
		{
			var first = i?.FirstOrDefault();
			var last = i?.LastOrDefault();
			// With Between on three groups, group 1 breaks after itself, group 2 before and after,
			// and group 3 only before.
			foreach (var g in i)
			{
				bool pageBreakAtStart =
					g.PageBreak() == PageBreakLocation.Start ||
					g.PageBreak() == PageBreakLocation.StartAndEnd ||
					g.PageBreak() == PageBreakLocation.Between && !Equals(g, first);
				// The enumerator reads one band ahead, so the loop can tell which band is the
				// group's last and put the end break there.
				var bands = GetGroupBands(g).GetEnumerator();
				// A group that yields no bands is skipped, and later groups are still
				// emitted.
				if (!bands.MoveNext()) continue;
				bool done = false;
				do
				{
					var band = bands.Current;
					if (pageBreakAtStart)
					{
						band.PageBreakAtStart = true;
						pageBreakAtStart = false;
					}
					if (!bands.MoveNext())
					{
						if (g.PageBreak() == PageBreakLocation.End ||
							g.PageBreak() == PageBreakLocation.StartAndEnd ||
							g.PageBreak() == PageBreakLocation.Between && !Equals(g, last))
						{
							band.PageBreakAtEnd = true;
						}
						done = true;
					}
					yield return band;
				} while (!done);
			}
		}

		private static IEnumerable<BandEntry> GetGroupBands(IBandedListGroup i)
		{
			// A group header or footer whose ReportItems is null is left out.
			if (i.GroupHeader?.ReportItems != null) yield return new BandEntry(i.GroupHeader);
			if (i.SubGroups?.Count > 0)
			{
				foreach (var band in GetGroupBands(i.SubGroups)) yield return band;
			}
			else
			{
				if (i.Details != null)
				{
					foreach (var d in i.Details) yield return new BandEntry(d);
				}
			}
			if (i.GroupFooter?.ReportItems != null) yield return new BandEntry(i.GroupFooter);
		}
	}
}
