using System;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls
{
	/// <summary>
	/// Provides control information for Button.
	/// </summary>
	public sealed class ButtonInfo : ControlInfo
	{
		/// <summary>
		/// Fixed value; ButtonTextPadding always returns it and no property sets it.
		/// </summary>
		private const int _defaultButtonTextPadding = 9;

		/// <summary>
		/// Initializes an instance of ButtonInfo class.
		/// </summary>
		/// <param name="serviceProvider"></param>
		/// <param name="controlRendering"></param>
		public ButtonInfo(IServiceProvider serviceProvider, IControlRendering controlRendering) : base(serviceProvider, controlRendering)
		{
		}

		/// <summary>
		/// Gets button text padding.
		/// </summary>
		public int ButtonTextPadding
		{
			get
			{
				return _defaultButtonTextPadding;
			}
		}
	}
}
