using System;
using System.Drawing;
using GrapeCity.QuaveRen.Viewer.Win;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI
{
	/// <summary>
	/// Provides common info on the certain control.
	/// </summary>
	public abstract class ControlInfo : UIInfoBase, IDisposable
	{
		/// <summary>
		/// 0.04167 inch is 4 px at 96 DPI.
		/// </summary>
		const float _defaultTextPaddingLeft = 0.04167f; // inches
		/// <summary>
		/// 0.20833 inch is 20 px at 96 DPI.
		/// </summary>
		const float _defaultHeight = 0.20833f; // inches

		// renders text in default font
		private readonly Font _defaultFont;

		// control spacing
		private readonly ControlSpacingInfo _controlSpacingInfo;

		// associated controls
		private readonly AssociatedControlsInfo _associatedControlsInfo;

		/// <summary>
		/// Initializes new instance of the ControlInfo class with specified <see cref="IControlRendering" />.
		/// </summary>
		/// <param name="serviceProvider"></param>
		/// <param name="controlRendering"></param>
		protected ControlInfo(IServiceProvider serviceProvider, IControlRendering controlRendering)
		: base(controlRendering)
		{
			// Dispose frees the font stored here.
			_defaultFont = DefaultFontFactory.DefaultWinFormsFont;
			_controlSpacingInfo = new DefaultControlSpacingInfo(serviceProvider, controlRendering);
			_associatedControlsInfo = new DefaultAssociatedControlsInfo(serviceProvider, controlRendering);
		}

		/// <summary>
		/// Gets the font to which is applied by default to the certain control.
		/// </summary>
		public virtual Font Font
		{
			get
			{
				return _defaultFont;
			}
		}

		/// <summary>
		/// Gets reserved width on the control's left side.
		/// </summary>
		public virtual int TextPadingLeft
		{
			get
			{
				return this.ControlRendering.InchesToPixelsX(_defaultTextPaddingLeft);
			}
		}

		/// <summary>
		/// Gets the default control's height.
		/// </summary>
		public virtual int Height
		{
			get
			{
				return this.ControlRendering.InchesToPixelsY(_defaultHeight);
			}
		}

		/// <summary>
		/// Gets the spacing between controls.
		/// </summary>
		/// <returns>Returns the <see cref="ControlSpacingInfo" /> type.</returns>
		public virtual ControlSpacingInfo ControlSpacingInfo
		{
			get
			{
				return _controlSpacingInfo;
			}
		}

		/// <summary>
		/// Gets the info for associated controls.
		/// </summary>
		/// <returns>Returns the <see cref="AssociatedControlsInfo" /> type.</returns>
		public virtual AssociatedControlsInfo AssociatedControlsInfo
		{
			get
			{
				return _associatedControlsInfo;
			}
		}

		/// <summary>
		/// Disposes of unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			// Dispose frees only the font. The spacing and associated-control infos hold no
			// resources of their own here.
			if (_defaultFont != null)
			{
				_defaultFont.Dispose();
			}
		}
	}

	internal abstract class ServicedControlInfo : ControlInfo
	{
		private readonly IServiceProvider _serviceProvider;

		protected ServicedControlInfo(IServiceProvider serviceProvider, IControlRendering controlRendering)
			: base(serviceProvider, controlRendering)
		{
			// The null check runs after the base constructor, which already received the provider.
			if (serviceProvider == null)
				throw new ArgumentNullException("serviceProvider");

			_serviceProvider = serviceProvider;
		}

		protected IServiceProvider ServiceProvider { get { return _serviceProvider; } }
	}

	internal sealed class DefaultControlInfo : ControlInfo
	{
		public DefaultControlInfo(IServiceProvider serviceProvider, IControlRendering controlRendering)
			: base(serviceProvider, controlRendering)
		{
		}

	}
}
