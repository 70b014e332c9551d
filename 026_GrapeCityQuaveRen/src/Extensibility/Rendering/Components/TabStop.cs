using System;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Used by rdl:TextBox report item when tabs used for layout across the page.
	/// </summary>
	public struct TabStop
	{
		#region Contracts
		/// <summary>
		/// Position is in twips, measured from the container's left edge.
		/// </summary>
		private readonly int _positionTwips;
		private readonly string _leadingChar;
		private readonly TabType _type;

		/// <summary>
		/// A tabstop is defined by a position from the left edge of the container.
		/// </summary>
		public TabStop(int position, string leadingChar, TabType type)
		{
			_positionTwips = position;
			_leadingChar = leadingChar;
			_type = type;
		}
		#endregion //Contracts

		#region Public API
		/// <summary>
		/// The position of the tab in twips.
		/// </summary>
		public int Position => _positionTwips;


		/// <summary>
		/// Fill character to use from the current text position to this tabstop.
		/// </summary>
		public string LeadingChar => _leadingChar;

		public TabType Type => _type;

		#endregion //Public API
	}
}
