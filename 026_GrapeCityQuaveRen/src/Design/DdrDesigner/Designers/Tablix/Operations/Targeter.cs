/*
 * Decides whether an add operation applies to a node of an INode tree and which node it should
 * anchor on. The Node helpers define the tests used throughout. A node is colored when its Color
 * is set, sized when its Size is above zero, and a root when it has no parent.
 * IsOperationAvailable rejects the root, then checks the colored state of the target, its parent
 * or its nearest colored ancestor. Targetify walks upward from the target to the anchor node.
 * Targetify does not run the availability check itself, and several of its branches throw on
 * shapes that lack a colored ancestor or children.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Linq;
using static GrapeCity.Enterprise.Data.DataEngine.Extensions.FunctionalExtensions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix.Operations
{
	static class Node
	{
		public static bool HasSize (this INode node)
		{
			return node.Size > Length.Zero;
		}

		public static bool IsColored (this INode node)
		{
			return node.Color != null;
		}

		public static bool IsRootNode (this INode node) => node.Parent is null;

		/// <summary>
		/// The result is the index of the node's start in the root's sorted level bounds, or -1 if
		/// it is absent. Example with root size 0, child A size 10 and grandchild B size 5: the
		/// bounds are [0,10,15] and B starts at 10, so its level is 1.
		/// </summary>
		public static int Level (this INode node)
		{
			var startPos = node.StartPos ();
			return node.FindRoot ().LevelsBounds ().ToList ().IndexOf (startPos);
		}
	}

	static class Targeter
	{
		public static bool IsOperationAvailable (INode initialTarget, AddOperation operation)
		{
			// Ruling out the root also means initialTarget.Parent is non-null in every Parent
			// check below.
			if (initialTarget.IsRootNode ()) {
				return false;
			}

			switch (operation) {
				case AddOperation.ColoredParent:
				case AddOperation.ColoredAdjacentBefore:
				case AddOperation.ColoredAdjacentAfter:
					return true;
				case AddOperation.ColoredChild:
					// The nearest colored node at or above the target, or null when there is none,
					// is handed to IfNotNull; a colored root does not qualify as that node.
					return
						initialTarget.FindClosestAncestorOrSelf (n => n.IsColored ()).SingleOrDefault ()
						.IfNotNull (n => !n.IsRootNode ());
				case AddOperation.InsideCrosswiseBefore:
				case AddOperation.InsideCrosswiseAfter:
					// The target is colored, or its parent is colored but has no positive size.
					return initialTarget.IsColored () || (initialTarget.Parent.IsColored () && !initialTarget.Parent.HasSize ());
				case AddOperation.InsideAdjacentBefore:
				case AddOperation.InsideAdjacentAfter:
					// An uncolored target needs a colored ancestor below which it lies on the same
					// outer edge, first or last child, at every level.
					if (!initialTarget.IsColored ()) {
						return
							initialTarget.FindClosestAncestorOrSelf (n => n.IsColored ())
							.SingleOrDefault ()
							.IfNotNull (initialTarget.IsOutermostDescendant);
					} else {
						return true;
					}
				case AddOperation.OutsideCrosswiseBefore:
					return initialTarget.IsColored () || (initialTarget.Parent.IsColored () && !initialTarget.Parent.HasSize ());
				case AddOperation.OutsideAdjacentBefore:
					if (!initialTarget.IsColored ()) {
						return
							GrapeCity.Enterprise.Data.DataEngine.Extensions.FunctionalExtensions.IfNotNull (initialTarget.FindClosestAncestorOrSelf (n => n.IsColored ())
							.SingleOrDefault (),
							n => initialTarget.IsOutermostDescendant (n, left: true));
					} else {
						return true;
					}
				case AddOperation.OutsideAdjacentAfter:
					if (!initialTarget.IsColored ()) {
						return
							GrapeCity.Enterprise.Data.DataEngine.Extensions.FunctionalExtensions.IfNotNull (initialTarget.FindClosestAncestorOrSelf (n => n.IsColored ())
							.SingleOrDefault (),
							n => initialTarget.IsOutermostDescendant (n, left: false));
					} else {
						return true;
					}
				case AddOperation.CrosswiseBefore:
				case AddOperation.CrosswiseAfter:
					// This is the exact logical negation of the InsideCrosswise test, so for any
					// non-root target exactly one of the two crosswise families is available.
					return !initialTarget.IsColored () && (!initialTarget.Parent.IsColored () || initialTarget.Parent.HasSize ());
				case AddOperation.AdjacentBefore:
				case AddOperation.AdjacentAfter:
					if (initialTarget.IsColored ()) {
						return false;
					} else {
						var ancestor = initialTarget.FindClosestAncestorOrSelf (n => n.IsColored ()).SingleOrDefault ();
						// With a colored ancestor present this negates the InsideAdjacent test;
						// with none it is always available.
						return ancestor is null || !initialTarget.IsOutermostDescendant (ancestor);
					}
				default:
					return false;
			}
		}

		public static INode Targetify (INode initialTarget, AddOperation operation)
		{
			// An operation outside the switch leaves this null, and null is returned.
			INode targetNode = null;
			switch (operation) {
				case AddOperation.ColoredParent:
				case AddOperation.ColoredChild:
				case AddOperation.ColoredAdjacentBefore:
				case AddOperation.ColoredAdjacentAfter:
					// The nearest colored node at or above the target is used, falling back to the
					// target itself when nothing above it is colored.
					targetNode = !initialTarget.IsColored ()
						? initialTarget.FindClosestAncestorOrSelf (n => n.IsColored ()).SingleOrDefault () ?? initialTarget
						: initialTarget;
					break;
				case AddOperation.InsideCrosswiseBefore:
				case AddOperation.InsideCrosswiseAfter:
					targetNode = initialTarget;
					break;
				case AddOperation.InsideAdjacentBefore:
				case AddOperation.InsideAdjacentAfter:
					{
						var left = operation == AddOperation.InsideAdjacentBefore;
						if (initialTarget.IsColored ()) {
							if (!initialTarget.Children.Any ()) {
								throw new Exception ("Invalid Tablix structure for this operation");
							}

							// A colored target anchors on its first child for Before and its last
							// child for After.
							targetNode = left ? initialTarget.Children.First () : initialTarget.Children.Last ();
						} else {
							// The walk climbs while the node is the edge child of an uncolored
							// parent. Example for After: B is the last child of uncolored A, whose
							// parent C is colored; B fails the test and A passes it, so A is
							// returned.
							targetNode = initialTarget
							.FindClosestAncestorOrSelf (n => n.Parent.IsColored () || !(left ? n.Parent.Children.First () : n.Parent.Children.Last ()).Equals (n))
							.Single ();
						}
					}
					break;
				case AddOperation.OutsideCrosswiseBefore:
					// For an uncolored target, the availability test required its parent to be
					// colored with no size.
					targetNode = initialTarget.IsColored () ? initialTarget : initialTarget.Parent;
					break;
				case AddOperation.OutsideAdjacentBefore:
				case AddOperation.OutsideAdjacentAfter:
					{
						var left = operation == AddOperation.OutsideAdjacentBefore;
						// Single throws when nothing at or above the target is colored. From that
						// colored node, the walk climbs to the first node whose parent is the
						// root, is colored, or does not have that node on the chosen edge.
						targetNode = initialTarget
						.FindClosestAncestorOrSelf (n => n.IsColored ())
						.Single ()
						.FindClosestAncestorOrSelf (n => n.Parent.IsRootNode () || n.Parent.IsColored () || !(left ? n.Parent.Children.First () : n.Parent.Children.Last ()).Equals (n))
						.Single ();
					}
					break;
				case AddOperation.CrosswiseBefore:
				case AddOperation.CrosswiseAfter:
					targetNode = initialTarget;
					break;
				case AddOperation.AdjacentBefore:
				case AddOperation.AdjacentAfter:
					{
						var left = operation == AddOperation.AdjacentBefore;
						// This is the same edge climb without the colored stop; it ends at the
						// latest at a child of the root.
						targetNode = initialTarget.FindClosestAncestorOrSelf (n => n.Parent.IsRootNode () || !(left ? n.Parent.Children.First () : n.Parent.Children.Last ()).Equals (n)).Single ();
					}
					break;
			}

			return targetNode;
		}
	}
}
