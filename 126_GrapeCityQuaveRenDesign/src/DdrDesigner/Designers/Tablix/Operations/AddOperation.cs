/*
 * Enumerates add positions relative to a selected item: colored parent or child, and adjacent or
 * crosswise placements that are inside or outside, before or after.
 */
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
}
