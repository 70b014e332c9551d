/*
 * Describes check-box sizing for the viewer: it owns one spacing-info and one
 * associated-controls-info object built from the same service provider and rendering, and exposes
 * them with padding, box size and height. Padding and box size are recomputed from inch constants
 * on every read, while height is measured once from a real CheckBoxEx and cached.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls
{
	internal sealed class CheckBoxInfo : ServicedControlInfo
	{
		#region Constants
		private const float _textPaddingLeft = 0.052083f;
		private const float _boxSizeWidthHeight = 0.135417f;
		#endregion

		#region Fields
		private readonly CheckBoxControlSpacingInfo _checkBoxControlSpacingInfo;
		private readonly CheckBoxAssociatedControlsInfo _checkBoxAssociatedControlInfo;
		/// <summary>
		/// -1 marks the height as not yet measured.
		/// </summary>
		private int _checkBoxHeight = -1;
		#endregion

		#region Constructors
		public CheckBoxInfo(IServiceProvider serviceProvider, IControlRendering controlRendering) : base(serviceProvider, controlRendering)
		{
			_checkBoxControlSpacingInfo = new CheckBoxControlSpacingInfo(serviceProvider, controlRendering);
			_checkBoxAssociatedControlInfo = new CheckBoxAssociatedControlsInfo(serviceProvider, controlRendering);
		}
		#endregion

		#region ServicedControlInfoBase Properties
		public override int TextPadingLeft { get { return ControlRendering.InchesToPixelsX(_textPaddingLeft); } }
		public override ControlSpacingInfo ControlSpacingInfo { get { return _checkBoxControlSpacingInfo; } }
		public override AssociatedControlsInfo AssociatedControlsInfo { get { return _checkBoxAssociatedControlInfo; } }

		public override int Height
		{
			get
			{
				if (_checkBoxHeight == -1)
				{
					// A control is created only to read its default height.
					var checkBox = new CheckBoxEx(ServiceProvider);
					_checkBoxHeight = checkBox.Height;
				}
				return _checkBoxHeight;
			}
		}
		#endregion

		#region Properties
		public Size BoxSize
		{
			get
			{
				// The width reuses this Y-converted value, so the box stays square even when
				// horizontal and vertical resolutions differ.
				var height = ControlRendering.InchesToPixelsY(_boxSizeWidthHeight);
				return new Size(height, height);
			}
		}
		#endregion
	}
}
