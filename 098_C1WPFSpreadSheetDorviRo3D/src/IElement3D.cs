/*
 * Contract for 3D items that turn themselves into projections for a view.
 */
using System.Collections.Generic;

namespace C1.WPF.SpreadSheet.DorviRo3D
{
	internal interface IElement3D
	{
		IList<Element3DProjection> Render(IView3D view);
	}
}
