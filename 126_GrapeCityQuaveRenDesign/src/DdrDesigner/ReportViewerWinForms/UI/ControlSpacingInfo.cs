using System;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI
{
	/// <summary>
	/// Information about spacing used between controls.
	/// </summary>
	public abstract class ControlSpacingInfo : UIInfoBase
	{
		/// <summary>
		/// Sizes are in inches, turned into pixels per axis on each read so they follow the
		/// rendering DPI; at 96 DPI, 0.10417 in is about 10 px, 0.125 in is 12 px, and 0.16667 in
		/// is 16 px.
		/// </summary>
		private const float _defaultBetweenHeaderLabel = 0.10417f;
		private const float _defaultBetweenStandardControls = 0.10417f;
		/// <summary>
		/// Zero inches, so associated control groups sit with no gap between them by default.
		/// </summary>
		private const float _defaultBetweenAssociatedControlGroups = 0.0f;
		private const float _defaultGutter = 0.125f;
		private const float _defaultIndention = 0.16667f;

		/// <summary>
		/// Initializes a new instance of the <see cref="ControlSpacingInfo" /> class.
		/// </summary>
		/// <param name="serviceProvider">The service provider.</param>
		/// <param name="controlRendering">The control rendering.</param>
		protected ControlSpacingInfo(IServiceProvider serviceProvider, IControlRendering controlRendering)
			: base(controlRendering)
		{
		}

		/// <summary>
		/// Gets the number of vertical pixels between a header label and its associated control, such as a ListBox.
		/// </summary>
		/// <value>
		/// The position between header label.
		/// </value>
		public virtual int BetweenHeaderLabel =>
			this.ControlRendering.InchesToPixelsY(_defaultBetweenHeaderLabel);

		/// <summary>
		/// Gets the number of vertical pixels between a standard control, such as a TextBox.
		/// </summary>
		/// <value>
		/// The position between standard controls.
		/// </value>
		public virtual int BetweenStandardControls =>
			this.ControlRendering.InchesToPixelsY(_defaultBetweenStandardControls);

		/// <summary>
		/// Gets the number of vertical pixels between a control with an associated label and an associated optional control, such as a ListBox with an associated Move Up Button.
		/// </summary>
		/// <value>
		/// The position between associated control groups.
		/// </value>
		public virtual int BetweenAssociatedControlGroups =>
			this.ControlRendering.InchesToPixelsY(_defaultBetweenAssociatedControlGroups);

		/// <summary>
		/// Gets the number of horizontal pixels between controls that are positioned horizontally side by side.
		/// </summary>
		/// <value>
		/// The gutter.
		/// </value>
		public virtual int Gutter => this.ControlRendering.InchesToPixelsX(_defaultGutter);

		/// <summary>
		/// Gets the number of horizontal pixels from the left edge to the left edge of controls in the indented group.
		/// </summary>
		/// <value>
		/// The indention.
		/// </value>
		public virtual int Indention => this.ControlRendering.InchesToPixelsX(_defaultIndention);
	}
}
