using System;

namespace C1.WPF.SpreadSheet
{
	//////////////////////////////////////////////////////////////////////

	#region Flags

	/// <summary>
	/// These flags are used to specify the operating mode of the <see cref="C1DragHelper"/> attached behavior.
	/// </summary>
	public enum C1DragHelperMode : byte
	{
		/// <summary> Horizontal translations. </summary>
		TranslateX = 0x01,

		/// <summary> Vertical translations. </summary>
		TranslateY = 0x02,

		/// <summary> Horizontal and vertical translations. </summary>
		TranslateXY = TranslateX | TranslateY,

		/// <summary> Inertia. </summary>
		Inertia = 0x04,

		/// <summary> Special translate-behavior that preserves the start touch point at the translation rail. </summary>
		TranslateRailX = 0x08,

		/// <summary> Special translate-behavior that preserves the start touch point at the translation rail. </summary>
		TranslateRailY  = 0x10,

		/// <summary> Every translation, the rails and inertia. </summary>
		All = TranslateXY | Inertia | TranslateRailX | TranslateRailY
	}
	#endregion
}
