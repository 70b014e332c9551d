/*
 * AddOperation lists where a group can be added relative to existing ones. INode describes a tree
 * node with a parent, a wrapped item, a colour, a value, a Length size and a settable child
 * sequence.
 */
using System.Collections;
using System.Collections.Generic;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix.Operations
{
	internal enum AddOperation
	{
		ColoredParent,
		ColoredChild,
		ColoredAdjacentBefore,
		ColoredAdjacentAfter,
		InsideAdjacentBefore,
		InsideAdjacentAfter,
		OutsideAdjacentBefore,
		OutsideAdjacentAfter,
		InsideCrosswiseBefore,
		InsideCrosswiseAfter,
		OutsideCrosswiseBefore,
		AdjacentBefore,
		AdjacentAfter,
		CrosswiseBefore,
		CrosswiseAfter
	}

	internal interface INode
	{
		INode Parent { get; }
		object Item { get; }
		object Color { get; set; }
		object Value { get; set; }
		Length Size { get; set; }
		IEnumerable<INode> Children { get; set; }
	}
}
