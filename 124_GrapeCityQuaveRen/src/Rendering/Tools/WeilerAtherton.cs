/*
 * Computes the union, intersection or difference of two simple polygons given as point arrays,
 * returning zero or more result outlines. Process drives the work: it handles degenerate and
 * identical inputs, turns both outlines to the same winding, and simplifies them. It then inserts
 * every edge crossing into both circular lists and checks whether the outlines only touch or truly
 * cross. Touching or nested outlines are settled by point-in-polygon tests. True crossings are
 * split into entering and exiting points and walked by Traverse and TraverseList. All point
 * comparisons use the 0.01 tolerance, except list lookups, which rely on crossing points having
 * been snapped to exact values first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace GrapeCity.QuaveRen.Rendering.Tools
{
	/// <summary>
	/// Set of Weiler–Atherton polygon clip algorithms: Union, Intersect and Exclude
	/// </summary>
	internal class WeilerAtherton
	{
		#region CircularLinkedList Class
		/// <summary>
		/// LinkedList whose navigation helpers wrap from the last node to the first and back, so a
		/// polygon can be walked as a closed ring.
		/// </summary>
		private class CircularLinkedList<T> : LinkedList<T>
		{
			public CircularLinkedList() : base()
			{
			}

			public CircularLinkedList(IEnumerable<T> arg) : base(arg)
			{
			}

			// If Next is null, returns First
			public LinkedListNode<T> NextOrFirst(LinkedListNode<T> current)
			{
				return current.Next ?? current.List.First;
			}

			/// <summary>
			/// Skips forward over nodes whose value matches the condition, but does not wrap while
			/// skipping; if it runs off the end it returns First unchecked. AddBetweenAdjusted only
			/// uses AddAfter, so an inserted crossing never becomes First, and falling back to it
			/// stays on an original vertex.
			/// </summary>
			public LinkedListNode<T> NextOrFirst(LinkedListNode<T> current, Func<T, bool> excludeCondition)
			{
				var result = current.Next ?? current.List.First;
				while (result != null && excludeCondition.Invoke(result.Value))
					result = result.Next;
				return result ?? current.List.First;
			}

			public LinkedListNode<T> PreviousOrLast(LinkedListNode<T> current)
			{
				return current.Previous ?? current.List.Last;
			}

			/// <summary>
			/// Mirror of the filtered NextOrFirst: it skips backward and falls back to Last without
			/// checking it.
			/// </summary>
			public LinkedListNode<T> PreviousOrLast(LinkedListNode<T> current, Func<T, bool> excludeCondition)
			{
				var result = current.Previous ?? current.List.Last;
				while (result != null && excludeCondition.Invoke(result.Value))
					result = result.Previous;
				return result ?? current.List.Last;
			}

			/// <summary>
			/// Builds a new list in the opposite order, which flips the winding; the original list
			/// is left as it was.
			/// </summary>
			public CircularLinkedList<T> Reverse()
			{
				var result = new CircularLinkedList<T>();
				foreach (var item in this)
					result.AddFirst(item);
				return result;
			}
		}
		#endregion

		#region AuxiliaryPublicTypes
		// ReSharper disable InconsistentNaming
		public enum Operation
		{
			Union,
			Intersect,
			Exclude
		}
		#endregion

		/// <summary>
		/// Distance below which two points count as the same, and the slack used by the on-segment
		/// and insertion tests.
		/// </summary>
		private const float Epsilon = 0.01F;

		private static float PointsDistance(PointF point1, PointF point2)
		{
			var x1 = point1.X;
			var y1 = point1.Y;
			var x2 = point2.X;
			var y2 = point2.Y;
			return (float)Math.Sqrt((x1 - x2) * (x1 - x2) + (y1 - y2) * (y1 - y2));
		}

		/// <summary>
		/// Inserts addPoint in order along the chain that starts at first, assuming the point lies
		/// on that chain. At each node it compares the distance to the next node (d1) with the
		/// distance to addPoint (d2) and inserts right after the first node whose next node is
		/// farther than addPoint. Only distances are compared, not direction.
		/// </summary>
		private static void AddBetweenAdjusted(CircularLinkedList<PointF> list, LinkedListNode<PointF> first, LinkedListNode<PointF> last, PointF addPoint)
		{
			var current = first;
			while (true)
			{
				var node = list.NextOrFirst(current);
				var d1 = PointsDistance(current.Value, node.Value);
				var d2 = PointsDistance(current.Value, addPoint);
				if (d2 < Epsilon) // we should not add coincident point
					return;
				// addPoint is about as far away as the next node, so it is taken to be that node
				// and nothing is inserted.
				if (Math.Abs(d2 - d1) < Epsilon)
					return;
				if (d2 < d1)
				{
					list.AddAfter(current, addPoint);
					break;
				}
				current = node;
				// The walk ends once it wraps back to first or reaches last, so the point is never
				// placed beyond the given gap.
				if (current == first || current == last)
					break;// stop in the points gap
			}
		}

		/// <summary>
		/// Tolerant search for a point; returns null when no node is within Epsilon. Because it
		/// reads First.Value, the list must not be empty.
		/// </summary>
		private static LinkedListNode<PointF> Find(CircularLinkedList<PointF> list, PointF point)
		{
			var node = list.First;
			do
			{
				if (AreEqual(node.Value, point))
					return node;
				node = list.NextOrFirst(node);
			} while (node != list.First);

			return null;
		}

		private static bool Contains(CircularLinkedList<PointF> list, PointF point)
		{
			return list.Any(p => AreEqual(p, point));
		}

		/// <summary>
		/// Sign of the shoelace sum, which is twice the signed area. For
		/// (0,0),(10,0),(10,10),(0,10) the terms are 0, 100, 100 and 0, giving 200 and so +1; the
		/// reverse order gives −1.
		/// </summary>
		private static int GetTraverseDirection(PointF[] polygon)
		{
			if (polygon.Count() < 3)
				return 0;//received degenerate polygon

			var sum = 0.0;
			for (var i = 0; i < polygon.Count() - 1; i++)
				sum += (double)polygon[i].X * polygon[i + 1].Y - (double)polygon[i + 1].X * polygon[i].Y;
			sum += (double)polygon[polygon.Count() - 1].X * polygon[0].Y - (double)polygon[0].X * polygon[polygon.Count() - 1].Y;

			// A magnitude below 1 (area under 0.5) is treated as a degenerate, zero-area outline.
			if (Math.Abs(sum) < 1)
				return 0;

			return Math.Sign(sum);
		}

		/// <summary>
		/// Builds one path per crossing point: it follows first from that crossing to the next
		/// crossing, then follows second from there to the following crossing. Used only for the
		/// Exclude case where the outlines merely touch.
		/// </summary>
		private static IEnumerable<CircularLinkedList<PointF>> ConnectPolygons(CircularLinkedList<PointF> first, CircularLinkedList<PointF> second, List<PointF> intersections)
		{
			var res = new List<CircularLinkedList<PointF>>();
			foreach (var point in intersections)
			{
				var path = new CircularLinkedList<PointF>();
				// This is LinkedList.Find with exact equality, which works because Process snaps
				// nearby nodes to the exact crossing values beforehand.
				var current = first.Find(point);
				while (true)
				{
					path.AddLast(current.Value);
					current = first.NextOrFirst(current);
					if (intersections.Any(x => AreEqual(x, current.Value)))
					{
						current = second.Find(current.Value);
						while (true)
						{
							path.AddLast(current.Value);
							current = second.NextOrFirst(current);
							if (intersections.Any(x => AreEqual(x, current.Value)))
								break;
						}
						break;
					}
				}
				res.Add(path);
			}
			return res;
		}

		private static bool AreEqual(PointF point1, PointF point2)
		{
			return Math.Abs(PointsDistance(point1, point2)) < Epsilon;
		}

		/// <summary>
		/// Removes redundant points, then makes every vertex that lies on a non-adjacent edge a
		/// node of that edge as well. Touch points then exist on both sides of the ring before a
		/// final clean-up.
		/// </summary>
		private static CircularLinkedList<PointF> SimplifyPolygon(CircularLinkedList<PointF> source)
		{
			var current = RemoveNotNeededPoints(source);
			if (!current.Any())
				return current;

			var cur = current.First;
			while (true)
			{
				// For vertex cur, the inner loop checks the edges from cur's successor up to the
				// edge ending at cur's predecessor. The two edges that meet at cur are skipped. In
				// a triangle only the opposite edge is checked.
				var currentNode = current.NextOrFirst(cur);
				while (true)
				{
					var next = current.NextOrFirst(currentNode);
					if (IsInnerLinePoint(currentNode.Value, next.Value, cur.Value))
						AddBetweenAdjusted(current, currentNode, next, cur.Value);

					currentNode = next;
					if (current.NextOrFirst(currentNode) == cur)
						break;
				}
				cur = current.NextOrFirst(cur);
				if (cur == current.First)
					break;
			}

			return RemoveNotNeededPoints(current);
		}

		/// <summary>
		/// Repeatedly drops coincident neighbours and spike tips until one full pass finds nothing
		/// to remove. It returns an empty list as soon as fewer than 3 points remain or the area
		/// rounds to zero.
		/// </summary>
		private static CircularLinkedList<PointF> RemoveNotNeededPoints(CircularLinkedList<PointF> list)
		{
			var current = list.First;
			do
			{
				bool removed;
				do
				{
					if (list.Count < 3)
						return new CircularLinkedList<PointF>();

					if (GetTraverseDirection(list.ToArray()) == 0)
						return new CircularLinkedList<PointF>();

					removed = false;
					// Current coincides with its predecessor, so the predecessor is dropped and
					// the same node is checked again.
					if (AreEqual(current.Value, list.PreviousOrLast(current).Value))
					{
						list.Remove(list.PreviousOrLast(current));
						removed = true;
					}
					if (removed)
						continue;
					// When the previous and next points coincide, as in A, B, A, the current point
					// is the tip of a zero-width spike. The walk steps back and deletes the tip,
					// and the two equal neighbours are merged on the next pass by the duplicate
					// check.
					if (AreEqual(list.NextOrFirst(current).Value, list.PreviousOrLast(current).Value))
					{

						current = list.PreviousOrLast(current);
						list.Remove(list.NextOrFirst(current));
						removed = true;
						continue;
					}
					current = list.NextOrFirst(current);
				} while (removed);
			} while (current != list.First);

			return list;
		}

		// Main methods
		public static IEnumerable<PointF[]> Process(PointF[] subject, PointF[] clip, Operation operation)
		{
			// Initialization
			if (subject.SequenceEqual(clip))
			{
				// Arrays equal point by point in the same order: Union and Intersect give the
				// shape itself, and Exclude gives nothing.
				switch (operation)
				{
					case Operation.Union:
					case Operation.Intersect:
						return new List<PointF[]> { subject };
					case Operation.Exclude:
						return new List<PointF[]>();
				}
			}
			// From here the inputs become working rings. Any exception in the processing block
			// yields an empty result. At the end every outline whose area rounds to zero, or that
			// has fewer than 3 points, is discarded.
			var sp = new CircularLinkedList<PointF>(subject);
			var cp = new CircularLinkedList<PointF>(clip);
			var intersections = new List<PointF>();

			// Both rings are brought to positive shoelace orientation so that the cross-product
			// signs in MakeEnterExitList mean the same for both.
			var subjectDirection = GetTraverseDirection(subject);
			if (subjectDirection == 0)
			{
				if (operation == Operation.Union)
					return new List<PointF[]> { clip };
				if (operation == Operation.Intersect || operation == Operation.Exclude)
					return new List<PointF[]>();
			}
			if (subjectDirection < 0)
				sp = sp.Reverse();

			var clipDirection = GetTraverseDirection(clip);
			// A zero-area clip cannot cut anything. Union returns both original arrays, Intersect
			// returns nothing, and Exclude returns the subject untouched.
			if (clipDirection == 0)
			{
				switch (operation)
				{
					case Operation.Union:
						return new List<PointF[]> { subject, clip };
					case Operation.Intersect:
						return new List<PointF[]>();
					case Operation.Exclude:
						return new List<PointF[]> { subject };
				}
			}
			if (clipDirection < 0)
				cp = cp.Reverse();

			// Simplification runs after the winding is normalised, because Reverse builds a new
			// list.
			cp = SimplifyPolygon(cp);
			sp = SimplifyPolygon(sp);

			// End of initialization

			// Processing
			Func<PointF, bool> dxp = point =>
			{
				// A ring node is skipped during edge walking when it is a crossing inserted here
				// rather than an original vertex, so segment tests keep using the original edges
				// while the lists grow. A crossing within Epsilon of an original vertex is not
				// skipped.
				if (intersections.Contains(point))
					return !subject.Any(x => AreEqual(x, point));
				return false;
			};

			Func<PointF, bool> dxq = point =>
			{
				if (intersections.Contains(point))
					return !clip.Any(x => AreEqual(x, point));
				return false;
			};

			var polygons = new List<CircularLinkedList<PointF>>();
			try
			{
				// Tests every original subject edge against every original clip edge. Each new
				// exact crossing is recorded once and inserted in order into both rings between
				// that edge's endpoints.
				var current = sp.First;
				do
				{
					var contour2 = cp.First;
					do
					{
						if (IntersectSegment(current.Value, sp.NextOrFirst(current, dxp).Value, contour2.Value, cp.NextOrFirst(contour2, dxq).Value, out PointF intersect))
							if (!intersections.Contains(intersect))
							{
								intersections.Add(intersect);
								AddBetweenAdjusted(sp, current, sp.NextOrFirst(current, dxp), intersect);
								AddBetweenAdjusted(cp, contour2, cp.NextOrFirst(contour2, dxq), intersect);
							}
						contour2 = cp.NextOrFirst(contour2, dxq);
					} while (contour2 != cp.First);
					current = sp.NextOrFirst(current, dxp);
				} while (current != sp.First);

				if (!intersections.Any())
				{
					// With no crossings, either one outline holds the other or they are disjoint;
					// only the first point of each outline is tested for containment in the other.
					var inner = IsInnerPoint(subject, clip.First());
					var subjectInner = !inner && IsInnerPoint(clip, subject.First());
					switch (operation)
					{
						case Operation.Union:
							// If inner is true, subjectInner is never computed; the clip is taken
							// to lie within the subject.
							return inner ? new List<PointF[]> { subject } : subjectInner ? new List<PointF[]> { clip } : new List<PointF[]> { subject, clip };
						case Operation.Intersect:
							return inner ? new List<PointF[]> { clip } : subjectInner ? new List<PointF[]> { subject } : new List<PointF[]>();
						case Operation.Exclude:
							// In every case except the subject lying inside the clip, including
							// the clip lying inside the subject, the subject is returned as given.
							return subjectInner ? new List<PointF[]>() : new List<PointF[]> { subject };
					}
				}
				// Nodes within Epsilon of a crossing are overwritten with its exact value. Later
				// lookups through List.Contains, LinkedList.Find, LinkedList.Contains and ==
				// compare exactly and would miss near-equal values otherwise.
				foreach (var dPoint in intersections)
				{
					current = sp.First;
					do
					{
						if (AreEqual(current.Value, dPoint))
							current.Value = dPoint;
						current = sp.NextOrFirst(current);
					} while (current != sp.First);
					current = cp.First;
					do
					{
						if (AreEqual(current.Value, dPoint))
							current.Value = dPoint;
						current = cp.NextOrFirst(current);
					} while (current != cp.First);
				}

				var sCrosslessP = true; // "Operation.Exclude" can produce polygons with slices that are lines(degenerated) - fix for that
				foreach (var item in intersections)
				{
					// For each crossing, these are its clip node and its subject node, and each
					// node's original next and previous neighbours; inserted crossings are skipped
					// by dxq and dxp.
					var fNode = Find(cp, item);
					var sNode = Find(sp, item);
					var fThreeArray = cp.NextOrFirst(fNode, dxq).Value;
					var ffArray = cp.PreviousOrLast(fNode, dxq).Value;
					var sThreeArray = sp.NextOrFirst(sNode, dxp).Value;
					var fsArray = sp.PreviousOrLast(sNode, dxp).Value;

					var tmpCode = -1;

					// Round 1
					var com1Inner = false;
					// Round 1 checks the chord that joins the clip's two neighbours. The crossing
					// counts as a true crossing when that chord is cut by the segment from the
					// point to a subject neighbour, away from the chord's ends (codes 1 and 2 mean
					// an end), and the other subject neighbour lies on neither clip edge line.
					if (!IsInnerLinePoint(fThreeArray, ffArray, fNode.Value))
						if (AreCrossing(fThreeArray, ffArray, sNode.Value, sThreeArray, out tmpCode))
							if (tmpCode != 1 && tmpCode != 2)
								if (PointFCross(fNode.Value.X - fThreeArray.X, fNode.Value.Y - fThreeArray.Y, fsArray.X - fThreeArray.X, fsArray.Y - fThreeArray.Y) != 0 &&
								PointFCross(fNode.Value.X - ffArray.X, fNode.Value.Y - ffArray.Y, fsArray.X - ffArray.X, fsArray.Y - ffArray.Y) != 0)
								{
									sCrosslessP = false;
									break;
								}

					// Same test with the subject's previous neighbour as the cutting segment and
					// the next neighbour as the one checked against the clip edge lines.
					if (!IsInnerLinePoint(fThreeArray, ffArray, fNode.Value))
						if (AreCrossing(fThreeArray, ffArray, sNode.Value, fsArray, out tmpCode))
							if (tmpCode != 1 && tmpCode != 2)
								if (PointFCross(fNode.Value.X - fThreeArray.X, fNode.Value.Y - fThreeArray.Y, sThreeArray.X - fThreeArray.X, sThreeArray.Y - fThreeArray.Y) != 0 &&
								PointFCross(fNode.Value.X - ffArray.X, fNode.Value.Y - ffArray.Y, sThreeArray.X - ffArray.X, sThreeArray.Y - ffArray.Y) != 0)
								{
									sCrosslessP = false;
									break;
								}

					if (IsInnerLinePoint(fThreeArray, ffArray, fNode.Value))
						com1Inner = true;

					// Round 2
					var com2Inner = false;
					// Round 2 swaps the roles: the subject's neighbour chord is tested against
					// segments from the clip node to each clip neighbour.
					if (!IsInnerLinePoint(sThreeArray, fsArray, sNode.Value))
						if (AreCrossing(sThreeArray, fsArray, fNode.Value, fThreeArray, out tmpCode))
							if (tmpCode != 1 && tmpCode != 2)
								if (PointFCross(sNode.Value.X - sThreeArray.X, sNode.Value.Y - sThreeArray.Y, ffArray.X - sThreeArray.X, ffArray.Y - sThreeArray.Y) != 0 &&
								PointFCross(sNode.Value.X - fsArray.X, sNode.Value.Y - fsArray.Y, ffArray.X - fsArray.X, ffArray.Y - fsArray.Y) != 0)
								{
									sCrosslessP = false;
									break;
								}

					if (!IsInnerLinePoint(sThreeArray, fsArray, sNode.Value))
						if (AreCrossing(sThreeArray, fsArray, fNode.Value, ffArray, out tmpCode))
							if (tmpCode != 1 && tmpCode != 2)
								if (PointFCross(sNode.Value.X - sThreeArray.X, sNode.Value.Y - sThreeArray.Y, fThreeArray.X - sThreeArray.X, fThreeArray.Y - sThreeArray.Y) != 0 &&
								PointFCross(sNode.Value.X - fsArray.X, sNode.Value.Y - fsArray.Y, fThreeArray.X - fsArray.X, fThreeArray.Y - fsArray.Y) != 0)
								{
									sCrosslessP = false;
									break;
								}

					if (IsInnerLinePoint(sThreeArray, fsArray, sNode.Value))
						com2Inner = true;

					// Combinations
					if (com1Inner && com2Inner) // if somehow all linked point in the sequence
					{
						// Both outlines pass straight through the point, so no side can be read
						// from the neighbours and a crossing is assumed.
						sCrosslessP = false;
						break;
					}
				}

				if (sCrosslessP)
				{
					// Reached only when every crossing is a touch. Despite its name, subjectInCP
					// is true when every original clip point lies inside or on the simplified
					// subject. clipInSP is true when every subject point lies inside or on the
					// simplified clip.
					var subjectInCP = !clip.Any(x => !IsInnerPoint(sp.ToArray(), x));
					var clipInSP = !subject.Any(x => !IsInnerPoint(cp.ToArray(), x));

					switch (operation)
					{
						case Operation.Union:
							if (subjectInCP)
								return new List<PointF[]> { subject };
							else if (clipInSP)
								return new List<PointF[]> { clip };
							return new List<PointF[]> { subject, clip };
						case Operation.Intersect:
							if (subjectInCP)
								return new List<PointF[]> { clip };
							else if (clipInSP)
								return new List<PointF[]> { subject };
							return new List<PointF[]>();
						case Operation.Exclude:
							// Clip inside the subject with touch points: the result is made of
							// paths that run along the subject and return along the reversed clip
							// between touch points.
							if (subjectInCP)
								polygons.AddRange(ConnectPolygons(sp, cp.Reverse(), intersections));
							else if (clipInSP)
								return new List<PointF[]>();
							else
								return new List<PointF[]> { subject };
							break;
					}
				}
				else
				{
					// True crossings: each crossing is labelled entering or exiting, then the
					// rings are walked between those labels.
					var entering = new CircularLinkedList<PointF>();
					var exiting = new CircularLinkedList<PointF>();

					MakeEnterExitList(sp, cp, intersections, entering, exiting, operation);
					Traverse(sp, cp, entering, exiting, polygons, operation);
					// If the walk produced nothing, Union falls back to both simplified rings and
					// Exclude to the subject ring; Intersect stays empty.
					if (polygons.Count == 0)
						switch (operation)
						{
							case Operation.Union:
								polygons.Add(sp);
								polygons.Add(cp);
								break;
							case Operation.Exclude:
								polygons.Add(sp);
								break;
						}
				}
				// End of processing         
			}
			catch
			{
				// Any failure, such as a null node from a lookup that found nothing, makes the
				// whole operation return no outlines.
				return new List<PointF[]>();
			}

			// Finalize
			return polygons.Where(polygon => GetTraverseDirection(polygon.ToArray()) != 0).Select(polygon => polygon.ToArray()).ToList();
			// End of finalize
		}

		/// <summary>
		/// Exchanges two references; Traverse uses it to swap the roles of the entering and exiting
		/// lists.
		/// </summary>
		private static void Swap<T>(ref T left, ref T right) where T : class
		{
			T temp;
			temp = left;
			left = right;
			right = temp;
		}

		/// <summary>
		/// Collects result outlines, one per pass, by starting at the first remaining entering
		/// point. Union swaps the entering and exiting roles, so the walk follows the outer sides.
		/// Exclude also swaps them and reverses the clip, so the clip is walked backwards.
		/// </summary>
		private static void Traverse(CircularLinkedList<PointF> subject, CircularLinkedList<PointF> clip, CircularLinkedList<PointF> entering, CircularLinkedList<PointF> exiting, List<CircularLinkedList<PointF>> polygons, Operation operation)
		{
			switch (operation)
			{
				case Operation.Union:
					Swap(ref entering, ref exiting);
					break;
				case Operation.Intersect:
					break;
				case Operation.Exclude:
					Swap(ref entering, ref exiting);
					clip = clip.Reverse();
					break;
			}

			var cnt = entering.Count;
			// Each pass consumes entering points through TraverseList until the list is empty.
			while (entering.Count > 0)
			{
				// Start with the first member of the entering list.
				var polygon = new CircularLinkedList<PointF>();

				var startingPoint = entering.First.Value;
				var counter = 0;
				var fromEntering = entering.First;
				// A pass ends when the walk returns to its starting point, when TraverseList
				// returns null, or after more steps than the two rings have nodes together.
				while (fromEntering != null && (counter == 0 || (counter > 0 && startingPoint != fromEntering.Value)))
				{
					fromEntering = TraverseList(subject, entering, exiting, polygon, fromEntering, startingPoint, clip);

					counter++;
					if (counter > subject.Count + clip.Count)
						break;
				}

				polygons.Add(polygon);

				// When a pass removed no entering point, another pass would repeat it forever, so
				// the loop stops.
				if (entering.Count != cnt)
					cnt = entering.Count;
				else
					break;
			}
		}

		/// <summary>
		/// Follows contour from currentNode until an exiting point, then switches to contour2 and
		/// follows it until an entering point, appending points to polygon. It returns the contour2
		/// node at that entering point so the caller can continue, or null when the outline closes
		/// or cannot be finished.
		/// </summary>
		private static LinkedListNode<PointF> TraverseList(CircularLinkedList<PointF> contour, CircularLinkedList<PointF> entering, CircularLinkedList<PointF> exiting, CircularLinkedList<PointF> polygon, LinkedListNode<PointF> currentNode, PointF startNode, CircularLinkedList<PointF> contour2)
		{
			var current = Find(contour, currentNode.Value);
			if (current == null)
				return null;

			var counter = 0;
			do
			{
				// Every entering point equal to the current node is removed so it cannot start or
				// rejoin another outline.
				var point = entering.First;

				if (point != null)
				{
					do
					{
						if (AreEqual(point.Value, current.Value))
						{
							point = entering.NextOrFirst(point);
							entering.Remove(entering.PreviousOrLast(point));
						}
						else
							point = entering.NextOrFirst(point);
					} while (entering.Count != 0 && point != entering.First);
				}

				// A point is not appended twice in a row where the two rings share a node at a
				// switch.
				if (!polygon.Any() || polygon.Last.Value != current.Value)
					polygon.AddLast(current.Value);

				current = contour.NextOrFirst(current);
				// Coming back to the start point closes the outline.
				if (current.Value == startNode)
					return null;

				// More steps than both rings have nodes together means the walk is looping; the
				// partial outline is cleared.
				if (counter > contour.Count + contour2.Count)
				{
					polygon.Clear();
					return null; // non-finishable polygon
				}

				counter++;
			} while (!exiting.Contains(current.Value));

			// At an exiting point the walk moves onto the other ring, located by its exact value.
			current = Find(contour2, current.Value);
			while (!entering.Contains(current.Value))
			{
				if (!polygon.Any() || polygon.Last.Value != current.Value)
					polygon.AddLast(current.Value);

				// Advances past a run of equal values and lands on the last node of the run, so a
				// duplicated node cannot be mistaken for a new position.
				do
					current = contour2.NextOrFirst(current);
				while (current.Value == contour2.NextOrFirst(current).Value);

				if (current.Value == startNode)
					return null;

				if (counter > contour.Count + contour2.Count)
				{
					polygon.Clear();
					return null; // non-finishable polygon
				}

				counter++;
			}

			// Returned node belongs to contour2; the next TraverseList call finds it again in
			// contour by value.
			return current; // entering point
		}

		/// <summary>
		/// Walks subject from First to Last without wrapping and classifies each crossing by the
		/// cross product of the subject's outgoing direction with the clip's outgoing direction. A
		/// negative sign means entering and a positive sign means exiting.
		/// </summary>
		private static void MakeEnterExitList(CircularLinkedList<PointF> subject, CircularLinkedList<PointF> clip, List<PointF> intersections, CircularLinkedList<PointF> entering, CircularLinkedList<PointF> exiting, Operation operation)
		{
			var current = subject.First;
			while (current != null)
			{
				if (intersections.Contains(current.Value))
				{
					var clipNode = Find(clip, current.Value);
					// A crossing missing from the clip ends the classification, leaving later
					// crossings unlabelled.
					if (clipNode == null)
						return; // we didn't find another polygon, may be it all

					var nextNode = subject.NextOrFirst(current).Value;
					// Example: at (0,0) with subject next (10,0) and clip next (0,10), the product
					// is 10·10 − 0·0 = 100, so z is 1 and the point is exiting.
					var z = PointFCross(nextNode.X - current.Value.X, nextNode.Y - current.Value.Y, clip.NextOrFirst(clipNode).Value.X - current.Value.X, clip.NextOrFirst(clipNode).Value.Y - current.Value.Y);

					// Parallel outgoing edges: if they overlap in the same direction the point is
					// entering; otherwise it is exiting.
					if (z == 0)
						if (IsInnerLinePoint(current.Value, clip.NextOrFirst(clipNode).Value, subject.NextOrFirst(current).Value) || IsInnerLinePoint(current.Value, subject.NextOrFirst(current).Value, clip.NextOrFirst(clipNode).Value))
							entering.AddLast(current.Value);
						else
							exiting.AddLast(current.Value);
					else if (z < 0)
						entering.AddLast(current.Value);
					else
						exiting.AddLast(current.Value);
				}
				current = current.Next;
			}
		}

		/// <summary>
		/// Sign of the 2D cross product x1·y2 − x2·y1. Magnitudes below 1 count as zero, so the
		/// cut-off is absolute: (0.5,0) with (0,0.5) gives 0.25 and therefore 0.
		/// </summary>
		private static int PointFCross(double x1, double y1, double x2, double y2)
		{
			double vectorMul = x1 * y2 - x2 * y1;
			if (Math.Abs(vectorMul) < 1)
				return 0;
			return Math.Sign(vectorMul);
		}

		/// <summary>
		/// Same test as the five-argument overload, with the contact code dropped.
		/// </summary>
		private static bool AreCrossing(PointF p1, PointF p2, PointF p3, PointF p4)
		{
			int code;
			return AreCrossing(p1, p2, p3, p4, out code);
		}

		/// <summary>
		/// Reports whether segments p1p2 and p3p4 meet, and where by code. 1 or 2 means p1 or p2
		/// coincides with an end of the other segment or lies on its line. 3 or 4 means p3 or p4
		/// lies on the line of p1p2. −1 means a proper crossing.
		/// </summary>
		private static bool AreCrossing(PointF p1, PointF p2, PointF p3, PointF p4, out int zero)
		{
			// When both ends touch, the later checks win, so code 2 takes precedence over 1.
			zero = -1;
			if (PointsDistance(p1, p3) < Epsilon)
				zero = 1;
			if (PointsDistance(p1, p4) < Epsilon)
				zero = 1;
			if (PointsDistance(p2, p3) < Epsilon)
				zero = 2;
			if (PointsDistance(p2, p4) < Epsilon)
				zero = 2;
			if (zero > 0)
				return true;

			var d1 = PointFCross(p4.X - p3.X, p4.Y - p3.Y, p1.X - p3.X, p1.Y - p3.Y);
			var d2 = PointFCross(p4.X - p3.X, p4.Y - p3.Y, p2.X - p3.X, p2.Y - p3.Y);
			if (d1 * d2 > 0) return false;

			var d3 = PointFCross(p2.X - p1.X, p2.Y - p1.Y, p3.X - p1.X, p3.Y - p1.Y);
			var d4 = PointFCross(p2.X - p1.X, p2.Y - p1.Y, p4.X - p1.X, p4.Y - p1.Y);
			// Collinear segments, and cases where an end of each segment lies on the other's line,
			// are reported as not crossing.
			if (d1 * d2 == 0 && d3 * d4 == 0)
				return false;

			if (d3 * d4 > 0) return false;
			zero = d1 == 0 ? 1 : d2 == 0 ? 2 : d3 == 0 ? 3 : d4 == 0 ? 4 : -1;
			return true;
		}

		/// <summary>
		/// Solves a1·x + b1·y + c1 = 0 and a2·x + b2·y + c2 = 0 by Cramer's rule, with z as the
		/// determinant.
		/// </summary>
		private static PointF CrossingPoint(float a1, float b1, float c1, float a2, float b2, float c2)
		{
			var z = a1 * b2 - b1 * a2;
			var x = (-c1 * b2 + b1 * c2) / z;
			var y = (-a1 * c2 + c1 * a2) / z;
			return new PointF(x, y);
		}

		/// <summary>
		/// Returns the contact point for segments that meet: the touching endpoint for codes 1 to
		/// 4, or the line crossing otherwise. Example: (0,0)–(10,10) against (0,10)–(10,0) gives
		/// code −1 and the point (5,5).
		/// </summary>
		private static bool IntersectSegment(PointF p1, PointF p2, PointF p3, PointF p4, out PointF intersection)
		{
			int code = -1;
			var result =
					AreCrossing(p1, p2, p3, p4, out code);
			if (result)
			{
				switch (code)
				{
					case 1:
						intersection = p1;
						break;
					case 2:
						intersection = p2;
						break;
					case 3:
						intersection = p3;
						break;
					case 4:
						intersection = p4;
						break;
					default:
						// Coefficients of the line through each pair of points in a·x + b·y + c =
						// 0 form, chosen so that both points satisfy the equation.
						var a1 = p2.Y - p1.Y;
						var b1 = p1.X - p2.X;
						var c1 = -p1.X * (p2.Y - p1.Y) + p1.Y * (p2.X - p1.X);
						var a2 = p4.Y - p3.Y;
						var b2 = p3.X - p4.X;
						var c2 = -p3.X * (p4.Y - p3.Y) + p3.Y * (p4.X - p3.X);
						var resultPoint = CrossingPoint(a1, b1, c1, a2, b2, c2);
						intersection = resultPoint;
						break;
				}
				return true;
			}

			intersection = PointF.Empty;
			return false;
		}

		/// <summary>
		/// Tests whether the point lies on the segment by checking that the two partial distances
		/// add up to its length. The slack is wider off the line than along it: for (0,0)–(10,0),
		/// the point (5,0.1) gives 10 − 2·5.001 = −0.002 and still counts.
		/// </summary>
		private static bool IsInnerLinePoint(PointF first, PointF last, PointF point)
		{
			return Math.Abs(PointsDistance(first, last) - PointsDistance(point, first) - PointsDistance(point, last)) < Epsilon;
		}

		/// <summary>
		/// Point-in-polygon test that casts a horizontal ray to the right. Points on an edge count
		/// as inside, and an odd number of counted crossings means inside.
		/// </summary>
		private static bool IsInnerPoint(PointF[] polygon, PointF point)
		{
			if (polygon.Count() < 3)
				return false;//received degenerate polygon

			var rect = GetBounds(polygon);
			var r1 = 0.04F;
			var r2 = 0.04F;
			// After Inflate and Offset the bounds extend 0.06 to the left and top and 0.02 to the
			// right and bottom.
			rect.Inflate(r1, r2);
			rect.Offset(-0.02F, -0.02F);
			if (!rect.Contains(point))
				return false;

			// The ray ends 10 units past the right edge of the bounds, so every edge it can hit
			// lies along it.
			var parallelPoint = new PointF(rect.Right + 10, point.Y);
			var intersections = new List<PointF>();
			var eList = new CircularLinkedList<PointF>(polygon);
			var node = eList.First;
			do
			{
				var arg1 = node.Value;
				var nextNode = eList.NextOrFirst(node);
				var arg2 = nextNode.Value;
				if (IsInnerLinePoint(arg1, arg2, point))
					return true;
				if (IntersectSegment(parallelPoint, point, arg1, arg2, out PointF intersection))
					if (!intersections.Any(x => PointsDistance(x, intersection) < Epsilon))
					{
						// Each hit is inserted into a copy of the ring so its neighbours can be
						// read later to tell a pass-through from a graze.
						AddBetweenAdjusted(eList, node, nextNode, intersection);
						intersections.Add(intersection);
					}
				node = nextNode;
			} while (node != eList.First);
			if (intersections.Count == 0)
				return false;

			intersections.OrderBy(pnt => pnt.X);

			// Holds the side of the first end of a run along the ray until the matching end of
			// that run is found.
			var re = 0;
			for (int i = 0; i < intersections.Count;)
			{
				var iNode = Find(eList, intersections[i]);
				var nextNode = eList.NextOrFirst(iNode).Value;
				var prevNode = eList.PreviousOrLast(iNode).Value;
				// With a horizontal ray, the product reduces to the ray length times the
				// neighbour's Y offset, so m1 and m2 are the sides (+1, −1 or 0) of the next and
				// previous neighbours.
				var m1 = PointFCross(parallelPoint.X - intersections[i].X, 0, nextNode.X - intersections[i].X, nextNode.Y - intersections[i].Y);
				var m2 = PointFCross(parallelPoint.X - intersections[i].X, 0, prevNode.X - intersections[i].X, prevNode.Y - intersections[i].Y);
				// Neighbours on opposite sides mean the edge passes through the ray, which counts
				// as a crossing.
				if (m1 * m2 < 0)
				{
					i++;
					continue;
				}

				// Both neighbours on the same side means the ray only grazes a vertex, so the hit
				// is dropped.
				if (m1 * m2 > 0)
				{
					intersections.RemoveAt(i);
					continue;
				}

				if (m1 == m2)
				{
					intersections.RemoveAt(i);
					continue;
				}

				// One neighbour lies on the ray: the first end of such a run is dropped after its
				// side is stored. The second end counts once only if it leaves on the opposite
				// side.
				if (re == 0)
				{
					re = m1 == 0 ? m2 : m1;
					intersections.RemoveAt(i);
					continue;
				}

				if (re + (m1 == 0 ? m2 : m1) != 0)
					intersections.RemoveAt(i);
				else
					i++;
				re = 0;
			}
			// An odd count of remaining crossings means the point is inside.
			return intersections.Count % 2 == 1;
		}

		/// <summary>
		/// Axis-aligned bounds of the points, taken pair by pair over consecutive points. Example:
		/// (0,0),(10,0),(10,5) gives left 0, top 0, right 10, bottom 5.
		/// </summary>
		private static RectangleF GetBounds(PointF[] polygon)
		{
			if (polygon.Count() < 2)
				return RectangleF.Empty;

			float? fxMin = null;
			float? fxMax = null;
			float? fyMin = null;
			float? fyMax = null;
			PointF? lastPoint = null;
			foreach (var item in polygon)
			{
				if (lastPoint == null)
					lastPoint = item;
				else
				{
					var localXmin = Math.Min(lastPoint.Value.X, item.X);
					var localYmin = Math.Min(lastPoint.Value.Y, item.Y);
					var localXmax = Math.Max(lastPoint.Value.X, item.X);
					var localYmax = Math.Max(lastPoint.Value.Y, item.Y);

					fxMin = fxMin == null ? localXmin : Math.Min(fxMin.Value, localXmin);
					fxMax = fxMax == null ? localXmax : Math.Max(fxMax.Value, localXmax);
					fyMin = fyMin == null ? localYmin : Math.Min(fyMin.Value, localYmin);
					fyMax = fyMax == null ? localYmax : Math.Max(fyMax.Value, localYmax);

					lastPoint = item;
				}
			}

			if (!fxMin.HasValue || !fxMax.HasValue || !fyMin.HasValue || !fyMax.HasValue)
				return RectangleF.Empty;

			// Outlines with width or height under Epsilon get empty bounds, which makes
			// IsInnerPoint reject most points.
			if (Math.Abs(fxMin.Value - fxMax.Value) < Epsilon) // all X at the same line
				return RectangleF.Empty;
			if (Math.Abs(fyMin.Value - fyMax.Value) < Epsilon) // all Y at the same line
				return RectangleF.Empty;
			return RectangleF.FromLTRB(fxMin.Value, fyMin.Value, fxMax.Value, fyMax.Value);
		}
	}
}
