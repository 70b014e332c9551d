/*
 * Lays out two WinForms controls as a stacked pair inside a designer action container: the first
 * spans the full width at the top, and the second sits below it, indented and sized to the
 * remaining width. The constructor gets a ControlInfo for each control from LayoutUtils.
 * InitializeComponent copies the fonts from those infos onto the controls and adds the controls as
 * children. DoLayout places both children for a given width and returns the height they need.
 * OnLayout, GetDesiredSize and SetBoundsCore all go through DoLayout, and SetBoundsCore feeds that
 * height back so the container follows its content.
 */
using System;

using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;

namespace GrapeCity.QuaveRen.Design.Controls
{
	internal sealed class AssociatedControlGroup : DesignerActionContainer
	{
		private readonly IControlRendering _controlRendering;
		private readonly ControlInfo _topControlInfo;
		private readonly ControlInfo _bottomControlInfo;

		private readonly System.Windows.Forms.Control _topControl;
		private readonly System.Windows.Forms.Control _bottomControl;

		/// <summary>
		/// Stays false until both children are added, so DoLayout skips any layout request that
		/// arrives earlier and returns the current Size instead.
		/// </summary>
		private bool _isInitialized;

		// Initializes a new instance of the class
		public AssociatedControlGroup(System.Windows.Forms.Control topControl, System.Windows.Forms.Control bottomControl, IServiceProvider serviceProvider)
			: base(serviceProvider, false)
		{
			if (topControl == null)
				throw new ArgumentNullException("topControl");
			if (bottomControl == null)
				throw new ArgumentNullException("bottomControl");
			if (serviceProvider == null)
				throw new ArgumentNullException("serviceProvider");

			this._controlRendering = new ControlRendering(serviceProvider, null);

			this._topControlInfo = LayoutUtils.GetBottomMostControlInfo(this._controlRendering, topControl);
			this._topControl = topControl;

			this._bottomControlInfo = LayoutUtils.GetBottomMostControlInfo(this._controlRendering, bottomControl);
			this._bottomControl = bottomControl;

			this.InitializeComponent();
		}

		private void InitializeComponent()
		{
			using (new SuspendLayoutTransaction(this))
			{
				var topLabel = this._topControl as LabelEx;
				if (topLabel != null)
					topLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;

				this._topControl.Font = this._topControlInfo.Font;
				this._bottomControl.Font = this._bottomControlInfo.Font;

				this.Controls.Add(this._topControl);
				this.Controls.Add(this._bottomControl);

				this._isInitialized = true;
			}
		}

		public ControlInfo TopControlInfo
		{
			get { return this._topControlInfo; }
		}

		public ControlInfo BottomControlInfo
		{
			get { return this._bottomControlInfo; }
		}

		protected override void OnLayout(System.Windows.Forms.LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			this.DoLayout(this.ClientSize.Width);
		}

		private System.Drawing.Size DoLayout(int width)
		{
			if (this._isInitialized && !this.IsDisposed)
			{
				using (new SuspendLayoutTransaction(this, true))
				{
					this._topControl.SetBounds(0, 0, width, this._topControl.Height,
						System.Windows.Forms.BoundsSpecified.X | System.Windows.Forms.BoundsSpecified.Y | System.Windows.Forms.BoundsSpecified.Width);

					// Uses the smaller of the two spacings. With spacings 6 and 4, width 300,
					// indent 16 and both heights 20, the bottom control lands at (16, 24) with
					// width 284, and the result is (300, 44).
					int verticalSpacing = Math.Min(this._bottomControlInfo.AssociatedControlsInfo.ControlSpacing,
						this._topControlInfo.AssociatedControlsInfo.ControlSpacing);
					var x = this._topControl.Bottom + verticalSpacing;
					var indentedWidth = width - this._topControlInfo.AssociatedControlsInfo.ControlIndent;
					this._bottomControl.SetBounds(this._topControlInfo.AssociatedControlsInfo.ControlIndent,
						x, indentedWidth, this._bottomControl.Height,
						System.Windows.Forms.BoundsSpecified.X | System.Windows.Forms.BoundsSpecified.Y | System.Windows.Forms.BoundsSpecified.Width);

					x = this._bottomControl.Bottom;

					return new System.Drawing.Size(width, x);
				}
			}

			return this.Size;
		}

		public override System.Drawing.Size GetDesiredSize(System.Drawing.Size availableSize)
		{
			using (new SuspendLayoutTransaction(this))
				this.Width = availableSize.Width - this.Left;

			return this.DoLayout(this.ClientSize.Width);
		}

		protected override void SetBoundsCore(int x, int y, int width, int height,
			System.Windows.Forms.BoundsSpecified specified)
		{
			if (width != this.Width)
			{
				var desiredSize = this.DoLayout(width);
				// The height is corrected only when the width changes; a call that keeps the width
				// passes its height through unchanged.
				if (desiredSize.Height != height)
				{
					height = desiredSize.Height;
					specified |= System.Windows.Forms.BoundsSpecified.Height;
				}
			}
			
			base.SetBoundsCore(x, y, width, height, specified);
		}
	}
}
