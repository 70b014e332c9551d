/*
 * Builds readable messages for layout faults and throws them as LayoutException. Each helper names
 * the fault reason and the tags of the rects or constraints involved, with "-NoTag-" for a null
 * tag, and always throws instead of returning.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace GrapeCity.Documents.Layout
{
	internal class LayoutException:Exception
	{
		internal static void ThrowForObject(FaultReason faultReason, object tag)
		{
			throw new LayoutException(string.Format("{0} detected for {1}.", faultReason, tag?.ToString() ?? "-NoTag-"));
		}
		internal static void ThrowForConstraint(FaultReason faultReason, Constraint c)
		{
			// Passes the constraint's target and anchor to ThrowForRects, so a single constraint
			// gives the same message shape as a rect fault.
			ThrowForRects(faultReason, c.TargetRect, c.TargetParam, c.AnchorRect, c.AnchorParam);
		}
		internal static void ThrowForRects(FaultReason faultReason, LayoutRect targetRect, TargetParam targetParam = TargetParam.None, LayoutRect anchorRect = null, AnchorParam anchorParam = AnchorParam.None)
		{
			var sb = new StringBuilder();
			sb.Append(string.Format("{0} detected for a ", faultReason));
			// The parameter phrase appears only when a target parameter is given; with None the
			// text reads "... detected for a targetRect [X]".
			if (targetParam != TargetParam.None) sb.Append(string.Format("constraint on targetParam [{0}] of ", targetParam));
			// A null targetRect shows as "-missing-", which sets it apart from a rect whose tag is
			// null.
			sb.Append(string.Format("targetRect [{0}]", targetRect == null ? "-missing-" : targetRect.Tag?.ToString() ?? "-NoTag-"));
			if (anchorRect != null)
			{
				sb.Append(string.Format(" based on anchorParam [{0}] of anchorRect [{1}]", anchorParam, anchorRect.Tag?.ToString() ?? "-NoTag-"));
			}
			throw new LayoutException(sb.ToString());
		}
		internal static void ThrowForConstraints(FaultReason faultReason, List<Constraint> constraints)
		{
			var sb = new StringBuilder();
			sb.Append(string.Format("{0} detected for constraints:", faultReason));
			for (int i = 0; i < constraints.Count; i++)
			{
				var constraint = constraints[i];
				// Each constraint goes on its own line, indented two spaces and led by its runtime
				// type name.
				sb.AppendLine();
				sb.Append(string.Format("  {0} on targetParam [{1}] of targetRect [{2}]", constraint.GetType().Name, constraint.TargetParam, constraint.TargetRect.Tag?.ToString() ?? "-NoTag-"));
				if (constraint.AnchorRect != null)
				{
					sb.Append(string.Format(" based on anchorParam [{0}] of anchorRect [{1}]", constraint.AnchorParam, constraint.AnchorRect.Tag?.ToString() ?? "-NoTag-"));
				}
			}
			throw new LayoutException(sb.ToString());
		}
		internal LayoutException(string reason) : base(reason)
		{
		}
	}
}
