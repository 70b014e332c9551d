/*
 * Defines snap point providers, which give moving points for a hit test and fixed points, together
 * with the snap line types and directions.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Design.ArDesigner.Behaviors;
using GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SnapLines
{
    internal interface ISnapPointProvider
	{
		IEnumerable<SnapPoint> GetMovingPoints(HitTestPoints hitTestPoints);

		IEnumerable<SnapPoint> GetFixedPoints();
	}

	internal enum SnapLineType
	{
		BoundLeft		= 0x0,
		BoundRight		= 0x1,
		BoundTop		= 0x2,
		BoundBottom		= 0x3,
		Control			= 0x4,
		SizeBorder		= 0x5, 
        Baseline        = 0x6,

		/// <summary>
		/// __Section is the 0x80 bit. The section line types add 0 to 3 to it, so SectionTop is
		/// 0x82, and testing that bit separates them from the bound, control, size-border and
		/// baseline types below 0x80.
		/// </summary>
		__Section		= 0x80,

		SectionLeft		= __Section,
		SectionRight	= __Section + 0x1,
		SectionTop		= __Section + 0x2,
		SectionBottom	= __Section + 0x3
	}

	[Flags]
	internal enum SnapDirection
	{
		/// <summary>
		/// Both is Horizontal | Vertical, value 0x03.
		/// </summary>
		Horizontal = 0x01,
		Vertical = 0x02,
		Both = Horizontal | Vertical
	}
}
