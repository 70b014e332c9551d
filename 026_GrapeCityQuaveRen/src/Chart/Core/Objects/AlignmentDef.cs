#region Using directives
using System;

#endregion

namespace GrapeCity.QuaveRen.Chart.Core.Objects
{
	/// <summary>Simple alignment definition structure definition</summary>
	internal struct AlignmentDef
	{
		/// <summary>Flag of floating, floating not supported</summary>
		public bool IsFloating;

		/// <summary>Aligns elements relative to each other </summary>
		public LayoutMgr.Alignment Alignment;		

		/// <summary>Floating alignment, not used for Aligned = true</summary>
		public Alignment FloatingAlignment;

		/// <summary>Floating x-margin, not used for Aligned = true</summary>
		public int MarginX;

		/// <summary>Floating y-margin, not used for Aligned = true</summary>
		public int MarginY;

		/// <summary>Constructor for aligned elements</summary>
		/// <param name="alignment">Alignment type</param>
		public AlignmentDef(LayoutMgr.Alignment alignment)
		{
			IsFloating = false;
			Alignment=alignment;
			FloatingAlignment = GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.Auto;
			MarginX = 0;
			MarginY = 0;
		}

		/// <summary>Constructor for free elements (not aligned)</summary>
		/// <param name="alignment">Alignment type</param>
		/// <param name="marginX">Horrizontal margin</param>
		/// <param name="marginY">Vertical margin</param>
		public AlignmentDef(Alignment alignment, int marginX, int marginY)
		{
			IsFloating = true;
			FloatingAlignment = alignment;
			// Negative margins are clamped to zero.
			MarginX = Math.Max(0, marginX);
			MarginY = Math.Max(0, marginY);
			// A floating element still sets Alignment, so the struct is fully assigned.
			Alignment=LayoutMgr.Alignment.Near;
		}

	}

}
