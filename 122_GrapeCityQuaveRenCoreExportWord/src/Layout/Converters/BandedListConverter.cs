/*
 * Converts a banded list into a one-column Grid with one row per visible band that has report
 * items. GetBands walks the list's header, then its groups recursively (or its details when there
 * are no groups), then its footer. Each band is wrapped so its page-break flags can be adjusted at
 * group boundaries. Convert then copies those flags onto the rows and lays out each band's items
 * as a nested grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.BandedList;

namespace GrapeCity.QuaveRen.Core.Export.Word.Layout.Converters
{
	internal static class BandedListConverter
	{
		public static Grid Convert(IBandedList bandedList) => Convert(bandedList, CancellationToken.None);

		public static Grid Convert(IBandedList bandedList, CancellationToken cancel)
		{
			if (bandedList == null)
			{
				// A null list is rejected here, before any member is read.
				throw new ArgumentException("ReportItem is not an IBandedList");
			}

			var res = new Grid(bandedList, new[] { bandedList.Width }, new GrapeCity.QuaveRen.PageReportModel.Length[0])
			{
				Left = bandedList.Left,
				Top = bandedList.Top,
				Bookmark = bandedList.Bookmark
			};
			var header = bandedList.Header;
			// When the header repeats on new pages, only the first emitted row is flagged as a
			// header.
			bool headerRepeat = header != null && !header.Hidden && header.RepeatOnNewPage;
			foreach (var wrap in GetBands(bandedList).Where(b => b.Band.ReportItems != null && !b.Band.Hidden))
			{
				var row = res.AddRow(GrapeCity.QuaveRen.PageReportModel.Length.Zero);
				if (headerRepeat)
				{
					row.IsHeader = true;
					headerRepeat = false;
				}
				// A band whose item collection is empty still gets a row of zero height, but no
				// nested grid.
				if (wrap.Band.ReportItems.Any())
				{
					row.Cells[0].Item = LayoutManager.LayoutAsGrid(wrap.Band.ReportItems, bandedList.Width, wrap.Band.Height, cancel);
					row.Cells[0].Action = wrap.Band.Action;
				}
				row.PageBreakBefore = wrap.PageBreakAtStart;
				row.PageBreakAfter = wrap.PageBreakAtEnd;
			}
			// A defined FixedHeight takes precedence over the list's own Height.
			res.Height = bandedList.FixedHeight.IsUndefined ? bandedList.Height : bandedList.FixedHeight;
			res.PageBreakBefore = bandedList.PageBreakAtStart;
			res.PageBreakAfter = bandedList.PageBreakAtEnd;
			// Returns null when every band was hidden or had no items, so callers must handle a
			// null grid.
			return res.Rows.Count != 0 ? res : null;
		}

		private static IEnumerable<BandWrapper> GetBands(IBandedList bandedList)
		{
			if (bandedList.Header != null)
			{
				yield return new BandWrapper(bandedList.Header);
			}

			if (bandedList.Groups != null && bandedList.Groups.Count > 0)
			{
				foreach (var wrap in GetBands((IEnumerable<IBandedListGroup>)bandedList.Groups))
				{
					yield return wrap;
				}
			}
			else if (bandedList.Details != null)
			{
				foreach (var detail in bandedList.Details)
				{
					yield return new BandWrapper(detail);
				}
			}
			if (bandedList.Footer != null)
			{
				yield return new BandWrapper(bandedList.Footer);
			}
		}

		private static IEnumerable<BandWrapper> GetBands(IEnumerable<IBandedListGroup> groups)
		{
			// The first and last groups decide the AllButFirst case. With three such groups, group
			// 1 gets only an end break, group 2 gets start and end breaks, and group 3 gets only a
			// start break.
			var firstGroup = groups?.FirstOrDefault();
			var lastGroup = groups?.LastOrDefault();
			// A group whose band enumeration is empty is skipped, so later sibling
			// groups still produce bands.
			foreach (var group in groups)
			{
				var needFirstPageBreak = group.PageBreak == PageBreakLocation.Start ||
										 group.PageBreak == PageBreakLocation.StartAndEnd ||
										 (group.PageBreak == PageBreakLocation.AllButFirst && !group.Equals(firstGroup));
				// The enumerator reads one band ahead, so the group's last band is known and
				// flagged before it is yielded. A group that yields no bands is skipped and its
				// break flags are lost.
				var bandsEnumerator = GetBands(group).GetEnumerator();
				if (!bandsEnumerator.MoveNext())
				{
					continue;
				}
				var finished = false;
				do
				{
					var wrap = bandsEnumerator.Current;
					if (needFirstPageBreak)
					{
						// Group breaks only ever set flags to true, so they add to a band's own
						// break settings and never clear them.
						wrap.PageBreakAtStart = true;
						needFirstPageBreak = false;
					}
					if (!bandsEnumerator.MoveNext())
					{
						if (group.PageBreak == PageBreakLocation.End ||
							group.PageBreak == PageBreakLocation.StartAndEnd ||
							(group.PageBreak == PageBreakLocation.AllButFirst && !group.Equals(lastGroup)))
						{
							wrap.PageBreakAtEnd = true;
						}
						finished = true;
					}
					yield return wrap;
				} while (!finished);
			}
		}

		private static IEnumerable<BandWrapper> GetBands(IBandedListGroup group)
		{
			// Group headers and footers with null items are dropped here. The list-level header
			// and footer are instead filtered later, in Convert.
			if (group.GroupHeader != null && group.GroupHeader.ReportItems != null)
			{
				yield return new BandWrapper(group.GroupHeader);
			}

			if (group.SubGroups != null && group.SubGroups.Count > 0)
			{
				foreach (var wrap in GetBands((IEnumerable<IBandedListGroup>)group.SubGroups))
				{
					yield return wrap;
				}
			}
			else if (group.Details != null)
			{
				foreach (var detail in group.Details)
				{
					yield return new BandWrapper(detail);
				}
			}

			if (group.GroupFooter != null && group.GroupFooter.ReportItems != null)
			{
				yield return new BandWrapper(group.GroupFooter);
			}
		}

		private class BandWrapper
		{
			public readonly IBand Band;
			public bool PageBreakAtStart;
			public bool PageBreakAtEnd;

			public BandWrapper(IBand band)
			{
				Band = band;
				// Initial flags come only from the band's own PageBreak. AllButFirst on a single
				// band sets neither flag.
				PageBreakAtEnd = band.PageBreak == PageBreakLocation.End ||
								 band.PageBreak == PageBreakLocation.StartAndEnd;
				PageBreakAtStart = band.PageBreak == PageBreakLocation.Start ||
								   band.PageBreak == PageBreakLocation.StartAndEnd;
			}
		}
	}
}
