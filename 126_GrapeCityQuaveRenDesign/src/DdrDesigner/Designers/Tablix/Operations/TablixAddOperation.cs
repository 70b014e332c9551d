/*
 * Lists the positions at which a group or item can be added to a tablix: parent or child group,
 * and adjacent or crosswise placements that are inside or outside, before or after.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix.Operations
{
	internal enum TablixAddOperation
	{
		ParentGroup,
		ChildGroup,
		AdjacentGroupBefore,
		AdjacentGroupAfter,
		InsideAdjacentBefore,
		InsideAdjacentAfter,
		OutsideAdjacentBefore,
		OutsideAdjacentAfter,
		InsideCrosswiseBefore,
		InsideCrosswiseAfter,
		OutsideCrosswiseBefore,
		Before,
		After,
		AdjacentBefore,
		AdjacentAfter,
		CrosswiseBefore,
		CrosswiseAfter
	}
}
