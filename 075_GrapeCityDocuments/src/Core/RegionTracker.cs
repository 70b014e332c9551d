/*
 * Keeps a list of marker spans. ExtractAll detaches the markers of each span from its body's
 * marker list and hides the bookmarks inside its range; RestoreAll splices the markers back after
 * their recorded predecessor and puts the bookmarks back, while DeleteAll deletes each range.
 * ExtractAll must run before RestoreAll, since restoring reads the predecessor node, source list
 * and extracted markers that extraction records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Word;
namespace GrapeCity.Documents.Core
{
	internal class RegionTracker
	{
		/// <summary>Map of a body to a dict of bookmarks, which are being removed</summary>
		Dictionary<Body, Dictionary<string, Bookmark>> _removedBookmarks = new Dictionary<Body, Dictionary<string, Bookmark>>();

		public List<MarkerSpan> Regions {
			get {
				return _removingRanges;
			}
		}

		public void ExtractAll()
		{
			foreach (var removingRange in Regions)
			{
				RemoveBookmarks(removingRange.Range);
				RemoveMarkers(removingRange);
			}
		}
		public void RestoreAll()
		{
			foreach (var removingRange in Regions)
			{
				RestoreMarkers(removingRange);
				RestoreBookmarks(removingRange.Range.OwnerBody);
			}
		}

		public void DeleteAll()
		{
			foreach (var removingRange in Regions)
			{
				removingRange.Range.Delete();
			}
		}
		public void Clear()
		{
			_removingRanges.Clear();
		}
		void RemoveBookmarks(GrapeCity.Documents.Word.Range r)
		{
			var b = r.OwnerBody;
			if (!b.BookmarksByName.Any())
				return;

			var br = r.Bookmarks;
			if (!br.Any())
				return;

			Dictionary<string, Bookmark> existing;
			existing = _removedBookmarks.ContainsKey(b) ? _removedBookmarks[b] : null;
			if (existing == null)
			{
				existing = new Dictionary<string, Bookmark>();
				_removedBookmarks[b] = existing;
			}

			foreach (var mark in br)
			{
				// If a name is already stashed for this body, the first stashed bookmark is kept,
				// but the name is still removed from the body.
				if (!existing.ContainsKey(mark.Name))
				{
					existing[mark.Name] = mark;
				}
				b.BookmarksByName.Remove(mark.Name);
			}
		}

		void RestoreBookmarks(Body b)
		{
			if (!_removedBookmarks.ContainsKey(b))
				return;

			foreach (var mark in _removedBookmarks[b])
			{
				b.BookmarksByName[mark.Key] = mark.Value;
			}
			// Dropping the body entry makes a second restore for the same body do nothing.
			_removedBookmarks.Remove(b);
		}

		void RemoveMarkers(MarkerSpan r)
		{
			LinkedListNode<Marker> start = r.Range.Start.ListNode;
			LinkedListNode<Marker> end = r.Range.End.ListNode;
			r.PreviousNode = start.Previous;
			r.SourceMarkers = start.List;

			// start.Next is read again after each removal, so inner nodes move in order until end
			// becomes adjacent; start and end then go to the two ends of the extracted list. E.g.
			// A,S,x,y,E,B leaves A,B and extracts S,x,y,E.
			LinkedListNode<Marker> node = start.Next;
			while (node != end)
			{
				r.SourceMarkers.Remove(node);
				r.ExtractedMarkers.AddLast(node);
				node = start.Next;
			}
			r.SourceMarkers.Remove(start);
			r.SourceMarkers.Remove(end);

			r.ExtractedMarkers.AddFirst(start);
			r.ExtractedMarkers.AddLast(end);
		}
		void RestoreMarkers(MarkerSpan r)
		{
			LinkedList<Marker> markers = r.ExtractedMarkers;
			LinkedList<Marker> xlist = r.SourceMarkers;
			LinkedListNode<Marker> prev = r.PreviousNode;

			// Each node goes right after the one placed before it, so the extracted order is kept
			// and the extracted list ends up empty.
			for (LinkedListNode<Marker> m = markers.First; m != null;)
			{
				var next = m.Next;

				markers.Remove(m);

				xlist.AddAfter(prev, m);

				prev = m;

				m = next;
			}

			// Delete all replicated markers
			Marker start = r.StartMarker;
			Marker end = r.PreviousNode.Value;
			using (var range = prev.Value.Content.ParentBody.GetPersistentRange(start, end))
			{
				range.Delete();
			}
		}

		List<MarkerSpan> _removingRanges = new List<MarkerSpan>();
	}
}
