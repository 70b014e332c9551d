/*
 * Marker objects form a chain of positions inside a Body, and each one wraps its own
 * LinkedListNode so that Next and Previous walk that chain. Each marker keeps a lazily created
 * list of weak references to the Range objects anchored on it. The Move methods rehome those
 * references to another marker and rewrite the range's Start or End to match. A numeric position
 * is stored only on some markers, and CalcPosition derives one for the rest from the nearest
 * positioned neighbour. List edits and string dumps synchronize on one static lock that every
 * marker shares.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a position in a document.
    /// This class is an internal implementation detail of <see cref="Range"/>.
    /// </summary>
    public class Marker
    {
        /// <summary>
        /// Body-level marker with no Content: a Start marker gets IsStartMarker and an End marker
        /// gets IsEndMarker, and any other type gets neither flag.
        /// </summary>
        internal Marker(Body body, MarkerType type) : this(null, type, type == MarkerType.End, type == MarkerType.Start)
        {
            // Set after the chained constructor, which left ParentBody null because content was
            // null.
            ParentBody = body;
        }
        internal Marker(ContentObject content, MarkerType type, bool afterFlow, bool beforeFlow)
        {
            Type = type;
            Content = content;
            ParentBody = content?.ParentBody;
            // afterFlow maps to IsEndMarker and beforeFlow maps to IsStartMarker.
            IsEndMarker = afterFlow;
            IsStartMarker = beforeFlow;
            // The node starts detached, so Next and Previous are null until the node is linked
            // into a list or swapped in by ReplaceListNode.
            ListNode = new LinkedListNode<Marker>(this);
        }

        /// <summary>
        /// Gets the type of this marker.
        /// </summary>
        public MarkerType Type { get; private set; }
        /// <summary>
        /// Gets the content object this marker is bound to.
        /// </summary>
        /// <remarks>
        /// This is for debugging purposes and may be null.
        /// </remarks>
        public ContentObject Content { get; private set; }

        /// <summary>
        /// Gets the next marker in the document, if any.
        /// </summary>
        public Marker Next => ListNode.Next?.Value;
        /// <summary>
        /// Gets the previous marker in the document, if any.
        /// </summary>
        public Marker Previous => ListNode.Previous?.Value;


        /// <summary>
        /// The section at this marker's position (if start).
        /// </summary>
        public Section StartSection { get; internal set; }
        /// <summary>
        /// The section at this marker's position (if end).
        /// </summary>
        public Section EndSection { get; internal set; }

        internal bool IsEndMarker { get; set; }
        internal bool IsStartMarker { get; set; }

        internal Body ParentBody { get; private set; }
        internal LinkedListNode<Marker> ListNode { get; private set; }

        /// <summary>
        /// Null whenever no ranges are attached; it is created on first add and reset to null once
        /// emptied. A range whose Start and End are both this marker can be listed twice.
        /// </summary>
        List<WeakReference<Range>> _weakRanges;
        /// <summary>
        /// Spacing used to place unpositioned markers between positioned neighbours, one step per
        /// link walked.
        /// </summary>
        const double Eps = 0.01;

        /// <summary>
        /// Returns a snapshot copy, or null when no ranges are attached.
        /// </summary>
        internal WeakReference<Range>[] WeakRanges => _weakRanges?.ToArray();

        internal void AddWeakRange(Range r)
        {
            lock (_lockObj)
            {
                if (_weakRanges == null)
                {
                    _weakRanges = new List<WeakReference<Range>>();
                }
                // Duplicates are not checked here, so adding the same range twice yields two
                // entries.
                _weakRanges.Add(new WeakReference<Range>(r, true));
            }
        }
        internal void RemoveWeakRange(Range r)
        {
            lock (_lockObj)
            {
                if(_weakRanges == null)
                {
                    return;
                }
                // Removes only the first entry whose live target is r, so a range listed twice
                // needs two calls.
                int i = _weakRanges.FindIndex(_ =>
                {
                    _.TryGetTarget(out var t);
                    return t == r;
                });
                if (i != -1)
                {
                    _weakRanges.RemoveAt(i);
                }
                // Keeps the rule that an empty list is stored as null.
                if (_weakRanges.Count == 0)
                {
                    _weakRanges = null;
                }
            }
        }
        /// <summary>
        /// With a null flag, the range's Start is moved if it is this marker and its End otherwise.
        /// False always moves Start, and true always takes the End branch.
        /// </summary>
        internal void MoveWeakRange(WeakReference<Range> range, Marker mnew, bool? startMarker = null)
        {
            lock (_lockObj)
            {
                if (mnew == null)
                {
                    throw new InvalidOperationException("MoveRange:marker");
                }
                // mnew's list is created even when the range below turns out to be dead.
                if (mnew._weakRanges == null)
                {
                    mnew._weakRanges = new List<WeakReference<Range>>();
                }
                // A null or collected range returns early and is left in this marker's list.
                if (range == null || !range.TryGetTarget(out var t))
                {
                    return;
                }
                mnew._weakRanges.Add(range);
                if (startMarker == false || !startMarker.HasValue && t.Start == this)
                {
                    t.Start = mnew;
                }
                else
                {
                    t.End = mnew;
                }
                // List.Remove matches the WeakReference object itself, so only that exact entry is
                // dropped.
                _weakRanges?.Remove(range);
                if (_weakRanges != null && _weakRanges.Count == 0)
                {
                    _weakRanges = null;
                }
            }
        }

        /// <summary>
        /// Moves every live range, deciding Start or End per range through MoveWeakRange's
        /// null-flag rule.
        /// </summary>
        internal void MoveAllRangesTo(Marker mnew)
        {
            lock (_lockObj)
            {
                if (_weakRanges == null)
                {
                    return;
                }
                // Iterates a copy because MoveWeakRange removes entries from _weakRanges and may
                // null it. The static lock is re-entrant, so the nested lock succeeds.
                foreach(var r in _weakRanges.ToArray())
                {
                    MoveWeakRange(r, mnew);
                }
            }
        }
        /// <summary>
        /// Moves only range ends. A non-empty range ending here moves its End, and a range starting
        /// here with its End elsewhere stays put. For a collapsed range listed twice, the first
        /// entry stays as its start and the second moves its End.
        /// </summary>
        internal void MoveEndRangesTo(Marker mnew)
        {
            lock (_lockObj)
            {
                if (_weakRanges == null)
                {
                    return;
                }
                // Reference identity is used so that two distinct ranges that compare equal are
                // still tracked separately.
                var ranges = new HashSet<Range>(ReferenceComparer.Instance);
                foreach (var r in _weakRanges.ToArray())
                {
                    if (r != null && r.TryGetTarget(out var t))
                    {
                        if (!ranges.Contains(t))
                        {
                            // Start != End rules out Start == this here, so MoveWeakRange's
                            // null-flag path moves End.
                            if (t.Start != t.End && t.End == this)
                            {
                                MoveWeakRange(r, mnew);
                            }
                            ranges.Add(t);
                        }
                        else
                        {
                            MoveWeakRange(r, mnew, true);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns false when no list exists. Unlike the other list methods, this read takes no
        /// lock.
        /// </summary>
        internal bool ContainsWeakRange(Range r)
        {
            return _weakRanges?.FirstOrDefault(_ =>
            {
                return _.TryGetTarget(out var t) && t == r;
            }) != null;
        }


        /// <summary>
        /// True only once a value other than NaN has been assigned through the Position setter.
        /// </summary>
        internal bool HasPosition => !double.IsNaN(_position);

        private double _position = double.NaN;
        internal double Position
        {
            // Reading derives a value from neighbours when none is stored, so a read can differ
            // from the last value written.
            get => CalcPosition();
            set => _position = value;
        }

        /// <summary>
        /// Swaps this marker onto another node and returns the old node. Next and Previous then
        /// follow the new node's links.
        /// </summary>
        internal LinkedListNode<Marker> ReplaceListNode(LinkedListNode<Marker> value)
        {
            var old = ListNode;
            ListNode = value;
            ListNode.Value = this;
            return old;
        }

        private double CalcPosition()
        {
            // Once the body's counter reaches 100, the body's AdjustMarkerPositions is called
            // before walking. The counter is not incremented here.
            if (ParentBody.MarkerOrder.MarkerCalcCount >= 100)
            {
                ParentBody.MarkerOrder.AdjustMarkerPositions();
            }

            var pr = this;
            var pn = this;
            int x = 0;

            // Walks outward one step at a time in both directions, so x is the distance to the
            // nearest positioned marker. When both sides are equally close, the previous side
            // wins. For example, the previous marker at 5.0 with no nearer position gives 5.01, or
            // 5.02 two links away.
            while (true)
            {
                if (pr.HasPosition)
                {
                    return pr._position + Eps * x;
                }
                if (pn.HasPosition)
                {
                    return pn._position - Eps * x;
                }

                pr = pr.Previous;
                if (pr == null)
                {
                    // Hitting the list head first returns Eps * x even if a later marker has a
                    // position. An unpositioned first marker gets 0.
                    return Eps * x;
                }
                pn = pn.Next;
                if (pn == null)
                {
                    // At the tail, the position counts down from the 1e11 ceiling, so a marker two
                    // links before the tail end gets 1e11 - 0.02.
                    return 1e11 - Eps * x;
                }
                x++;
            };
        }

        /// <summary>
        /// Gets a string representation of this marker.
        /// </summary>
        /// <returns>The string representation.</returns>
        public override string ToString()
        {
            return ToString(string.Empty);
        }
        /// <summary>
        /// Gets a string representation of this marker.
        /// </summary>
        /// <param name="indent">An indentation for the string representation.</param>
        /// <returns>The string representation.</returns>
        public string ToString(string indent)
        {
            return ToString(indent, true, true);
        }
        /// <summary>
        /// Gets a string representation of this marker.
        /// </summary>
        /// <param name="indent">An indentation for the string representation.</param>
        /// <param name="printPosition">A flag indicating whether to print the position of the marker.</param>
        /// <param name="printWeakRanges">A flag indicating whether to print weak <see cref="Word.Range">Ranges</see>.</param>
        /// <returns>The string representation.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string ToString(string indent, bool printPosition, bool printWeakRanges)
        {
            lock (_lockObj)
            {
                var builder = new StringBuilder();
                // The dashed separators frame the output only when ranges exist and printing them
                // was requested.
                if (_weakRanges != null & printWeakRanges)
                {
                    builder.AppendLine(indent + "-------");
                }

                if (Content != null)
                {
                    if (EndSection != null)
                    {
                        builder.Append(string.Format("End: {0}", EndSection));
                        builder.Append(string.Format("\r\n{0}: {1}", Type, Content));
                    }
                    else
                    {
                        builder.Append(string.Format("{0}{1}: {2}", indent, Type, Content));
                    }
                    if (StartSection != null)
                    {
                        builder.Append(string.Format("\r\nStart: {0}", StartSection));
                    }
                }
                else
                {
                    if (EndSection != null)
                    {
                        builder.Append(string.Format("End: {0}", EndSection));
                        builder.Append(string.Format("\r\n{0}: {1}", Type, ParentBody));
                    }
                    else
                    {
                        builder.Append(string.Format("{0}: {1}", Type, ParentBody));
                    }
                    if (StartSection != null)
                    {
                        builder.Append(string.Format("\r\nStart: {0}", StartSection));
                    }
                }

                if (printPosition)
                {
                    // Reading Position may compute it and can trigger the body-wide adjustment.
                    builder.Append(" Position: " + Position.ToString("F2", CultureInfo.InvariantCulture));
                }

                if (_weakRanges != null & printWeakRanges)
                {
                    var unique = new HashSet<Range>(ReferenceComparer.Instance);
                    foreach (var r in _weakRanges.ToArray())
                    {
                        if (r != null && r.TryGetTarget(out var t))
                        {
                            // A range listed twice is labelled Start on its first entry and End on
                            // its second, which matches how the Move methods treat duplicate
                            // entries.
                            string s = t.Start == this && !unique.Contains(t) ? "Start" : "End";
                            builder.Append(string.Format("\r\n{0}{1}: {2}", indent, s, t));
                            unique.Add(t);
                        }
                    }
                    builder.Append("\r\n" + indent + "-------");
                }

                return builder.ToString();
            }
        }

        /// <summary>
        /// One lock object shared by all markers, so list edits on different markers also serialize
        /// against each other.
        /// </summary>
        private static readonly object _lockObj = new object();
    }
}
