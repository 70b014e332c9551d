using System;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI
{
	/// <summary>
	/// Provides UI elements' info for the specified control, which is composed of several controls.
	/// </summary>
	public abstract class AssociatedControlsInfo : UIInfoBase
	{
		/// <summary>
		/// This is one pixel at 96 DPI: 0.010417 × 96 ≈ 1. It grows with resolution, for example to
		/// 2 at 192 DPI.
		/// </summary>
		const float _defaultControlSpacing = 0.010417f; // inches
		/// <summary>
		/// Zero inches always converts to zero pixels, so the default indent is none unless a
		/// subclass overrides it.
		/// </summary>
		const float _defaultControlIndent = 0.0f; // inches

		/// <summary>
		/// Initializes new instance of the AssociatedControlsInfo class with specified <see cref="IControlRendering" />.
		/// </summary>
		/// <param name="serviceProvider"></param>
		/// <param name="controlRendering"></param>
		protected AssociatedControlsInfo(IServiceProvider serviceProvider, IControlRendering controlRendering)
		: base(controlRendering)
		{
		}

		/// <summary>
		/// Gets spacing between controls.
		/// </summary>
		public virtual int ControlSpacing
		{
			get
			{
				return this.ControlRendering.InchesToPixelsY(_defaultControlSpacing);
			}
		}

		/// <summary>
		/// Gets control indent size.
		/// </summary>
		public virtual int ControlIndent
		{
			get
			{
				return this.ControlRendering.InchesToPixelsX(_defaultControlIndent);
			}
		}
	}

	/// <summary>
	/// This is the concrete fallback that ControlInfo uses when no specialised layout is supplied.
	/// </summary>
	internal sealed class DefaultAssociatedControlsInfo : AssociatedControlsInfo
	{
		public DefaultAssociatedControlsInfo(IServiceProvider serviceProvider, IControlRendering controlRendering)
			: base(serviceProvider, controlRendering)
		{
		}
	}
}
