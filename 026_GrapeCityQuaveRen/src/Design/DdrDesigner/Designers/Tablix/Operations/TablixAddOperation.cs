/*
 * Lists where a tablix add operation can place a group: parent or child, adjacent or crosswise,
 * inside or outside, before or after.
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
