using System;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI
{
	/// <summary>
	/// Summary description for AssociatedControlsInfo.
	/// </summary>
	public abstract class AssociatedControlsInfo :
		UIInfoBase
	{
		#region Fields

		/// <summary>
		/// 0.010417 in is 1/96 in, one pixel at 96 DPI. It is converted on the Y axis, so it
		/// follows the vertical resolution.
		/// </summary>
		private const float _defaultControlSpacing	= 0.010417f;
		/// <summary>
		/// Zero inches. Subclasses change the indent by overriding ControlIndent.
		/// </summary>
		private const float _defaultControlIndent	= 0f;

		#endregion
		#region Construction

		/// <summary>
		/// Initializes a new instance of the <see cref="AssociatedControlsInfo"/> class.
		/// </summary>
		protected AssociatedControlsInfo( IServiceProvider serviceProvider, IControlRendering controlRendering ) : base(controlRendering)
		{}

		#endregion
		#region Public Properties

		/// <summary>
		/// Gets the control spacing.
		/// </summary>
		public virtual int ControlSpacing
		{
			get { return ControlRendering.InchesToPixelsY(_defaultControlSpacing); }
		}
		/// <summary>
		/// Gets control indent.
		/// </summary>
		public virtual int ControlIndent
		{
			get { return ControlRendering.InchesToPixelsX(_defaultControlIndent); }
		}

		#endregion
	}

	/// <summary>
	/// Summary description for DefaultAssociatedControlsInfo.
	/// </summary>
	internal sealed class DefaultAssociatedControlsInfo :
		AssociatedControlsInfo
	{
		#region Construction

		/// <summary>
		/// Initializes a new instance of the <see cref="DefaultAssociatedControlsInfo"/> class.
		/// </summary>
		public DefaultAssociatedControlsInfo( IServiceProvider serviceProvider, IControlRendering controlRendering ) : base(serviceProvider, controlRendering)
		{}
		
		#endregion
	}
}
