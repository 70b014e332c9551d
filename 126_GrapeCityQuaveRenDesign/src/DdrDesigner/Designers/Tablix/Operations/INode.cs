/*
 * Describes a tree node that wraps an item, with a read-only parent link, a settable color and
 * value, a Length size, and a replaceable set of children.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix.Operations
{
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
