/*
 * Stacks two controls vertically inside a designer action container: the top one at full width,
 * and the bottom one below it, indented. The constructor looks up each control's info, applies its
 * font and adds both as children. Layout runs only after that setup. It is recomputed on OnLayout,
 * on GetDesiredSize, and on width changes in SetBoundsCore, where the computed height replaces the
 * requested one.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.Controls
{
	internal sealed class AssociatedControlGroup : DesignerActionContainer
	{
		readonly IControlRendering _controlRendering;

		readonly ControlInfo _topControlInfo;
		readonly ControlInfo _bottomControlInfo;

		bool _isInitialized;

		readonly Control _topControl;
		readonly Control _bottomControl;

		public AssociatedControlGroup(Control topControl, Control bottomControl, IServiceProvider serviceProvider)
			: base(serviceProvider, false)
		{
			if (topControl == null) 
				throw new ArgumentNullException(nameof(topControl));
			
			if (bottomControl == null) 
				throw new ArgumentNullException(nameof(bottomControl));
			
			if (serviceProvider == null) 
				throw new ArgumentNullException(nameof(serviceProvider));

			_controlRendering = new ControlRendering(serviceProvider, null);

			// The top control's info supplies the indent. Both infos supply a font and a spacing.
			_topControlInfo = LayoutUtils.GetBottomMostControlInfo(_controlRendering, topControl);
			_topControl = topControl;

			_bottomControlInfo = LayoutUtils.GetBottomMostControlInfo(_controlRendering, bottomControl);
			_bottomControl = bottomControl;

			InitializeComponent();
		}

		void InitializeComponent()
		{
			using (new SuspendLayoutTransaction(this))
			{
				LabelEx topLabelEx = _topControl as LabelEx;
				//
                // labelEx
                //
				if (topLabelEx != null)
				{
					topLabelEx.TextAlign = ContentAlignment.BottomLeft;
				}
                //
                // topControl (labelEx)
                //
				_topControl.Font = _topControlInfo.Font;
                //
                // associatedControl
                //
                _bottomControl.Font = _bottomControlInfo.Font;
				Controls.Add(_topControl);
				Controls.Add(_bottomControl);

				_isInitialized = true;
			}
		}

		public ControlInfo TopControlInfo => _topControlInfo;
		public ControlInfo BottomControlInfo => _bottomControlInfo;

		protected override void OnLayout(LayoutEventArgs levent)
		{
			DoLayout(ClientSize.Width);
		}

		private Size DoLayout(int width)
		{
			// Until InitializeComponent has added both children, or after disposal, the current
			// size is returned and nothing is moved.
			if (!_isInitialized || IsDisposed)
			{
				return Size;
			}

			using (new SuspendLayoutTransaction(this, true))
			{
				_topControl.SetBounds(
					0, 
                    0, 
                    width, 
                    _topControl.Height, 
                    BoundsSpecified.Location | BoundsSpecified.Width);

				// The smaller spacing wins; spacings 6 and 4 give a 4-pixel gap.
				int controlSpacing = Math.Min(
                    _bottomControlInfo.AssociatedControlsInfo.ControlSpacing, 
                    _topControlInfo.AssociatedControlsInfo.ControlSpacing);

				int y = _topControl.Bottom + (controlSpacing);                    

				// With width 200 and indent 16, the bottom control sits at x 16 with width 184, so
				// both right edges line up.
				int associatedControlWidth = width - _topControlInfo.AssociatedControlsInfo.ControlIndent;

				_bottomControl.SetBounds(
					_topControlInfo.AssociatedControlsInfo.ControlIndent, 
                    y,
					associatedControlWidth,
					_bottomControl.Height,					
					BoundsSpecified.Location | BoundsSpecified.Width);

				y = _bottomControl.Bottom;

				// The height is the bottom control's lower edge, with no extra padding.
				return new Size(width, y);
			}
		}

		public override Size GetDesiredSize(Size availableSize)
		{
			// Width is set from the available width minus Left, so the layout that follows uses
			// the resulting client width.
			using (new SuspendLayoutTransaction(this))
			{
				// set a width accounting for the left border for width calcs
				Width = availableSize.Width - Left;
			}
			return DoLayout(ClientSize.Width);            
		}

		protected override void SetBoundsCore(
			int x, 
            int y, 
            int width, 
            int height, 
            BoundsSpecified specified)
		{
			// Only a width change triggers layout. The resulting height is then forced so the
			// group fits its children exactly.
			if (width != Width)
			{
				Size desiredSize = DoLayout(width);

				if (desiredSize.Height != height)
				{
					height = desiredSize.Height;
					specified |= BoundsSpecified.Height;
				}
			}

			base.SetBoundsCore(x, y, width, height, specified);
		}
	}
}
