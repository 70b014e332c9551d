/*
 * Decides which tablix add operations a selected node supports, and maps that node to the node
 * each operation should act on. IsOperationAvailable checks whether the node, its parent or its
 * nearest colored ancestor is colored or sized. It also checks whether the node sits on the outer
 * edge of that colored node. Targetify then finds the real target with the same colored-ancestor
 * search and the same first/last-child climbs. It expects the operation to have passed the
 * availability check, since several branches call Single, which throws when nothing matches.
 */
using GrapeCity.QuaveRen.Document.Section;
using System;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix.Operations
{
    static class Targeter
    {
        public static bool IsOperationAvailable(INode initialTarget, AddOperation operation)
        {
            // A root target supports no operation; control falls through to the final false.
            if (!Node.IsRootNode(initialTarget))
            {
                {
                    switch (operation)
                    {
                        case AddOperation.ColoredParent:
                        case AddOperation.ColoredAdjacentBefore:
                        case AddOperation.ColoredAdjacentAfter:
                            return true;
                        case AddOperation.ColoredChild:
                            {
                                // ColoredChild needs a colored node at or above the target that is
                                // not the root itself; when none is found, break leads to false.
                                var match = initialTarget.FindClosestAncestorOrSelf(n => Node.IsColored(n)).SingleOrDefault();
                                if (match != null)
                                    return !Node.IsRootNode(match);
                                break;
                            }
                        case AddOperation.InsideCrosswiseBefore:
                        case AddOperation.InsideCrosswiseAfter:
                            // Inside crosswise works on a colored node directly, or on a child of
                            // a colored parent with no size; a sized colored parent rules it out.
                            if (Node.IsColored(initialTarget))
                                return true;
                            return Node.IsColored(initialTarget.Parent) && !Node.HasSize(initialTarget.Parent);
                        case AddOperation.InsideAdjacentBefore:
                        case AddOperation.InsideAdjacentAfter:
                            if (Node.IsColored(initialTarget))
                                return true;
                            {
                                var match = initialTarget.FindClosestAncestorOrSelf(n => Node.IsColored(n)).SingleOrDefault();
                                // A non-colored target qualifies only when it is the outermost
                                // descendant of its nearest colored ancestor; with no colored
                                // ancestor the result is false.
                                return (match != null) && initialTarget.IsOutermostDescendant(match);
                            }
                        case AddOperation.OutsideCrosswiseBefore:
                            if (Node.IsColored(initialTarget))
                                return true;
                            return Node.IsColored(initialTarget.Parent) && !Node.HasSize(initialTarget.Parent);
                        case AddOperation.OutsideAdjacentBefore:
                            if (Node.IsColored(initialTarget))
                                return true;
                            {
                                var match = initialTarget.FindClosestAncestorOrSelf(n => Node.IsColored(n)).SingleOrDefault();
                                // This is the same edge test as the inside case, but it passes
                                // true here and false for the after case below, so each side
                                // checks only its own edge.
                                return (match != null) && initialTarget.IsOutermostDescendant(match, true);
                            }
                        case AddOperation.OutsideAdjacentAfter:
                            if (Node.IsColored(initialTarget))
                                return true;
                            {
                                var match = initialTarget.FindClosestAncestorOrSelf(n => Node.IsColored(n)).SingleOrDefault();
                                return (match != null) && initialTarget.IsOutermostDescendant(match, false);
                            }
                        case AddOperation.CrosswiseBefore:
                        case AddOperation.CrosswiseAfter:
                            // Plain crosswise is the inverse of the inside crosswise test: the
                            // target must be uncolored, and its parent must be uncolored or sized.
                            return !Node.IsColored(initialTarget) && (!Node.IsColored(initialTarget.Parent) || Node.HasSize(initialTarget.Parent));
                        case AddOperation.AdjacentBefore:
                        case AddOperation.AdjacentAfter:
                            // Plain adjacent is offered when the target has no colored ancestor or
                            // is not on its outer edge; a colored target breaks to false.
                            if (Node.IsColored(initialTarget))
                                break;
                            {
                                var match = initialTarget.FindClosestAncestorOrSelf(n => Node.IsColored(n)).SingleOrDefault();
                                return (match == null) || !initialTarget.IsOutermostDescendant(match);
                            }
                    }
                }
            }
            return false;
        }

        public static INode Targetify(INode initialTarget, AddOperation operation)
        {
            // An operation with no case below returns null.
            INode target = null;
            switch (operation)
            {
                case AddOperation.ColoredParent:
                case AddOperation.ColoredChild:
                case AddOperation.ColoredAdjacentBefore:
                case AddOperation.ColoredAdjacentAfter:
                    // If no colored node is found, this falls back to the initial target, so these
                    // four operations never yield null here.
                    target = Node.IsColored(initialTarget)
                        ? initialTarget
                        : initialTarget.FindClosestAncestorOrSelf(n => Node.IsColored(n)).SingleOrDefault() ?? initialTarget;
                    break;
                case AddOperation.InsideCrosswiseBefore:
                case AddOperation.InsideCrosswiseAfter:
                    target = initialTarget;
                    break;
                case AddOperation.InsideAdjacentBefore:
                case AddOperation.InsideAdjacentAfter:
                    {
                        bool left = operation == AddOperation.InsideAdjacentBefore;
                        if (Node.IsColored(initialTarget))
                        {
                            // A colored node needs at least one child to take the first (before)
                            // or last (after) one; otherwise the exception stops the operation.
                            if (!initialTarget.Children.Any())
                                throw new Exception("Invalid Tablix structure for this operation");
                            target = left ? initialTarget.Children.First() : initialTarget.Children.Last();
                        }
                        else
                        {
                            // Climbs from the target while each node is the first (before) or last
                            // (after) child of its parent, and stops at a node off that edge or
                            // whose parent is colored. For example, with Before, a target that is
                            // the first child of A, where A is the second child of B, resolves to
                            // A.
                            target = initialTarget.FindClosestAncestorOrSelf(n =>
                                Node.IsColored(n.Parent) ? true
                                : (left ? !n.Parent.Children.First().Equals(n)
                                    : !n.Parent.Children.Last().Equals(n)))
                                .Single();
                        }
                        break;
                    }
                case AddOperation.OutsideAdjacentBefore:
                case AddOperation.OutsideAdjacentAfter:
                    bool left1 = operation == AddOperation.OutsideAdjacentBefore;
                    // First finds the colored ancestor-or-self (Single throws if there is none),
                    // then climbs from it with the same edge test, also stopping once the parent
                    // is the root.
                    target = initialTarget
                        .FindClosestAncestorOrSelf(n => Node.IsColored(n))
                        .Single()
                        .FindClosestAncestorOrSelf(n => Node.IsRootNode(n.Parent) ||
                            Node.IsColored(n.Parent) ? true
                            : (left1 ? !n.Parent.Children.First().Equals(n)
                                : !n.Parent.Children.Last().Equals(n)))
                        .Single();
                    break;
                case AddOperation.OutsideCrosswiseBefore:
                    // A non-colored target is replaced by its parent, which the availability check
                    // requires to be colored and unsized.
                    target = Node.IsColored(initialTarget) ? initialTarget : initialTarget.Parent;
                    break;
                case AddOperation.CrosswiseBefore:
                case AddOperation.CrosswiseAfter:
                    target = initialTarget;
                    break;
                case AddOperation.AdjacentBefore:
                case AddOperation.AdjacentAfter:
                    bool left2 = operation == AddOperation.AdjacentBefore;
                    // The same edge climb as the inside case, but bounded by the root instead of a
                    // colored parent.
                    target = initialTarget
                        .FindClosestAncestorOrSelf(n => Node.IsRootNode(n.Parent) ? true
                            : (left2 ? !n.Parent.Children.First().Equals(n)
                                : !n.Parent.Children.Last().Equals(n)))
                        .Single();
                    break;
            }
            return target;
        }
    }
}
