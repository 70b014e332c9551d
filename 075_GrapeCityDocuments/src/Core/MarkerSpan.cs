/*
 * Holds what is needed to cut a run of markers out of a linked marker list and splice it back
 * later: the range it covers, the list it came from, the node just before it, and the nodes taken
 * out.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Word;
namespace GrapeCity.Documents.Core
{
	internal class MarkerSpan
	{
		Marker _startMarker;
		GrapeCity.Documents.Word.Range _fullRange;
		LinkedListNode<Marker> _originalPrevMarkerNode;
		LinkedList<Marker> _originalMarkerList;
		LinkedList<Marker> _removedRange;
		public MarkerSpan()
		{
			ExtractedMarkers = new LinkedList<Marker>();
		}

		public GrapeCity.Documents.Word.Range Range {
			get {
				return _fullRange;
			}
			set {
				_fullRange = value;
			}
		}

		public Marker StartMarker {
			get {
				return _startMarker;
			}
			set {
				// Only the first assignment sticks; later sets are ignored while a start marker is
				// already held.
				if (_startMarker == null)
					_startMarker = value;
			}
		}
		public LinkedListNode<Marker> PreviousNode {
			get {
				return _originalPrevMarkerNode;
			}
			set {
				_originalPrevMarkerNode = value;
			}
		}
		public LinkedList<Marker> SourceMarkers {
			get {
				return _originalMarkerList;
			}
			set {
				_originalMarkerList = value;
			}
		}

		public LinkedList<Marker> ExtractedMarkers {
			get {
				return _removedRange;
			}
			private set {
				_removedRange = value;
			}
		}
	}
}
