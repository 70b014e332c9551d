/*
 * Hosts a panel of three editors for a style's border (style, width and colour) under a heading
 * label, each bound by property name to a StyleDesigner. Every constructor funnels into the last
 * one, which stores the settings and calls InitializeComponent to build the editors and hook their
 * ValueChanged to one shared callback. That callback reports edits through the owner report item's
 * IComponentChangeService when enabled. RebindStyle tears the editors down and rebuilds them for a
 * new StyleDesigner. Layout puts style and width side by side and colour on a full-width row
 * beneath, caching the resulting size for GetDesiredSize.
 */
using System;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
	/// <summary>
	/// Provides Border Style controls for a Style Containing.
	/// </summary>
	internal sealed class StyleBorderEditor : DesignerActionContainer
	{
		#region Fields
		ControlGroupHeadingLabel _borderLabel;
		TypedValueEditor _borderStyle;
		TypedValueEditor _borderWidth;
		TypedValueEditor _borderColor;

		/// <summary>
		/// When false, editor changes never reach RaiseComponentChanged.
		/// </summary>
		private readonly bool _handleComponentChanged;
		private readonly ReportItem _owner;
		private readonly string _caption;
        private StyleDesigner _styleDesigner;
        /// <summary>
        /// Size computed by DoLayout; Size.Empty marks it stale so the next DoLayout recomputes it.
        /// </summary>
        private System.Drawing.Size _cachedLayoutSize = System.Drawing.Size.Empty;

		/// <summary>
		/// Held false while InitializeComponent runs, so the change callback and DoLayout do
		/// nothing on a half-built set of editors.
		/// </summary>
		bool _isInitialized;
		/// <summary>
		/// Colour editor supplied by the caller; when non-null it is used instead of a newly built
		/// BorderColor editor, and RebindStyle does not dispose it.
		/// </summary>
		private TypedValueEditor _alternateValueEditor;
		/// <summary>
		/// When true the width editor is still added but hidden; DoLayout still reserves its half
		/// of the first row.
		/// </summary>
		private readonly bool _hideWidth;
		#endregion

		#region Constructors

		public StyleBorderEditor(IServiceProvider serviceProvider, StyleDesigner styleDesigner, ReportItem owner)
			: this(serviceProvider, styleDesigner, owner, true)
		{ }

		public StyleBorderEditor(IServiceProvider serviceProvider, StyleDesigner styleDesigner, ReportItem owner, bool handleComponentChanged)
			: this(serviceProvider, styleDesigner, owner, handleComponentChanged, CommonSmartPanel.Border)
		{ }

		public StyleBorderEditor(IServiceProvider serviceProvider, StyleDesigner styleDesigner, ReportItem owner, bool handleComponentChanged, string caption)
            : this(serviceProvider, styleDesigner, owner, handleComponentChanged, caption, null)
        { }

        public StyleBorderEditor(IServiceProvider serviceProvider, StyleDesigner styleDesigner,
							     ReportItem owner, bool handleComponentChanged, string caption, TypedValueEditor alternateColorEditor)
			: this(serviceProvider, styleDesigner, owner, handleComponentChanged, caption, alternateColorEditor, false)
		{
		}

		/// <summary>
		/// The other constructors chain here, defaulting handleComponentChanged to true, the
		/// caption to CommonSmartPanel.Border, no alternate colour editor and a visible width
		/// editor.
		/// </summary>
		public StyleBorderEditor(IServiceProvider serviceProvider, StyleDesigner styleDesigner,
							     ReportItem owner, bool handleComponentChanged, string caption,
							     TypedValueEditor alternateColorEditor, bool hideWidth)
			: base(serviceProvider, false)
		{
			if (serviceProvider == null)
			{
				throw new ArgumentNullException("serviceProvider");
			}

			if (styleDesigner == null)
			{
				throw new ArgumentNullException("style");
			}

			if (owner == null)
			{
				throw new ArgumentNullException("owner");
			}

			HostServices = serviceProvider;

			_styleDesigner = styleDesigner;
			_owner = owner;
			_handleComponentChanged = handleComponentChanged;
			_caption = caption;
			_alternateValueEditor = alternateColorEditor;
			_hideWidth = hideWidth;
			InitializeComponent();
		}
		#endregion

		#region Methods

		/// <summary>
		/// Builds the editors against the current _styleDesigner and adds them in the order label,
		/// style, width, colour. RebindStyle calls this again, so Controls is cleared first; the
		/// label docks to the top and DoLayout places the rest below it.
		/// </summary>
		private void InitializeComponent()
		{
			_isInitialized = false;

			_borderLabel = new ControlGroupHeadingLabel(HostServices);

			_borderStyle = new TypedValueEditor(HostServices, LayoutStyle.LabelAbove, CommonSmartPanel.BorderStyleLabel, _styleDesigner, "BorderStyle");

			_borderWidth = new TypedValueEditor(HostServices, LayoutStyle.LabelAbove, CommonSmartPanel.BorderWidthLabel, _styleDesigner, "BorderWidth");

			_borderColor = _alternateValueEditor ?? new TypedValueEditor(HostServices, 
				LayoutStyle.LabelAbove, CommonSmartPanel.BorderColorLabel, _styleDesigner, "BorderColor");

		    using (new SuspendLayoutTransaction(this, true))
			{
				Controls.Clear();
				
				// Border label
				_borderLabel.Dock = DockStyle.Top;
				_borderLabel.Text = _caption;

				_borderStyle.ValueChanged += OnExpressionEditorChangedCallback;
				_borderStyle.Indentions = 1;

				_borderWidth.ValueChanged += OnExpressionEditorChangedCallback;
				_borderWidth.Indentions = 1;

				_borderColor.ValueChanged += OnExpressionEditorChangedCallback;
				_borderColor.Indentions = 1;

				// Add controls.
				Controls.Add(_borderLabel);
				Controls.Add(_borderStyle);
				Controls.Add(_borderWidth);
				Controls.Add(_borderColor);

				if (_hideWidth)
				{
					_borderWidth.Visible = false;
				}

				_isInitialized = true;
			}
		}

		private void OnExpressionEditorChangedCallback(object sender, EventArgs e)
		{
			// Changes during construction, or with reporting turned off, are dropped.
			if (!_isInitialized || !_handleComponentChanged)
			{
				return;
			}

			RaiseComponentChanged();
		}

		private void RaiseComponentChanged()
		{
			// Without a site, or with a site that offers no change service, the edit goes
			// unreported.
			if (_owner != null && _owner.Site != null)
			{
				var componentChange = _owner.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
				if (componentChange == null)
				{
					return;
				}

				// Null member and old/new values report a change to the owner without naming which
				// property changed.
				componentChange.OnComponentChanged(_owner, null, null, null);
			}
		}

        public void RebindStyle(StyleDesigner styleDesigner)
		{
			RebindStyle(styleDesigner, null);
		}

        public void RebindStyle(StyleDesigner styleDesigner, TypedValueEditor alternateColorEditor)
		{
			_borderLabel.Dispose();
			_borderStyle.Dispose();
			_borderWidth.Dispose();
			// The colour editor is unhooked explicitly because it may be the caller's alternate
			// editor, which survives and would otherwise get a second handler when
			// InitializeComponent hooks it again.
			_borderColor.ValueChanged -= OnExpressionEditorChangedCallback;
			if (_borderColor != alternateColorEditor)
			{
				_borderColor.Dispose();
			}
			_styleDesigner = styleDesigner;
			_alternateValueEditor = alternateColorEditor;
			// Rebuilds every editor so they bind to the new style; the old editors are disposed
			// above, except a colour editor passed in again, which is only unhooked.
			InitializeComponent();
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);

			_cachedLayoutSize = Size.Empty; // Invalidate cached size. Recalculate now.
			DoLayout();
		}

		/// <summary>
		/// Lays out only when initialized and the cache is stale. Example: ClientSize.Width 300,
		/// indent 10, gutter 6 gives width (300 - 10) / 2 - 3 = 142, so style spans 10 to 152 and
		/// width starts at 158. Heights stay with the controls (only X, Y and Width are set), and
		/// the cached height is the colour editor's bottom.
		/// </summary>
		private Size DoLayout()
		{
			if (_isInitialized && _cachedLayoutSize.IsEmpty)
			{
				using (new SuspendLayoutTransaction(this, true))
				{
					// Leave indentation on the left edge of the container.
					int leftIndention = LayoutUtils.GetIndention(ControlRendering, _borderStyle);
					int controlGutter = LayoutUtils.GetGutter(ControlRendering, _borderStyle, _borderWidth);
					int verticalGap = LayoutUtils.GetGap(ControlRendering, _borderLabel, _borderStyle);

					int width = (ClientSize.Width - leftIndention) / 2 - controlGutter / 2;
					int currentVerticalPosition = _borderLabel.Bottom + verticalGap;
					_borderStyle.SetBounds(leftIndention, currentVerticalPosition, width, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
					_borderWidth.SetBounds(_borderStyle.Right + controlGutter, currentVerticalPosition, width, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
					currentVerticalPosition = _borderStyle.Bottom + LayoutUtils.GetGap(ControlRendering, _borderStyle, _borderColor);

					leftIndention = LayoutUtils.GetIndention(ControlRendering, _borderColor);
					_borderColor.SetBounds(leftIndention, currentVerticalPosition, ClientSize.Width - leftIndention, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
					currentVerticalPosition = _borderColor.Bottom;

					_cachedLayoutSize = new Size(Width, currentVerticalPosition);
				}
			}
			return _cachedLayoutSize;
		}
		#endregion

		/// <summary>
		/// Returns the cached layout size, which is Size.Empty before initialization.
		/// </summary>
		public override Size GetDesiredSize(Size availableSize)
		{
			return DoLayout();
		}
	}
}
