/*
 * Shows a heading label docked at the top, with label-above editors for the owner's "Width" and
 * "Height" side by side below it. The constructor chain supplies defaults for the optional
 * arguments and ends in one constructor that rejects a null service provider or owner and then
 * builds the controls. Once initialization has finished, value changes from either editor send a
 * component-changed notification for the owner. Layout is cached: OnLayout clears the size,
 * DoLayout recomputes it, and GetDesiredSize returns it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
	/// <summary>
	/// Summary description for SizeEditor.  This provides a heading label and width and height editors
	/// for the size of a report item.
	/// </summary>
	internal sealed class SizeEditor : DesignerActionContainer
	{
		private readonly IServiceProvider _serviceProvider;
		private ReportItem _owner;
		private bool _handleComponentChanged;
		private string _caption;
		private bool _isInitialized;
		private ControlGroupHeadingLabel _sizeLabel;
		private TypedValueEditor _widthEditor;
		private TypedValueEditor _heightEditor;

		// This variable should be set to an empty size value whenever something
		// happens to invalidate the cached layout size.
		private Size _cachedLayoutSize;

		// PESW1
		/// <summary>
		/// Constructs a new SizeEditor, which is a SmartPanel container for the width and
		/// height editors.
		/// </summary>
		/// <param name="serviceProvider"></param>
		/// <param name="owner"></param>
		public SizeEditor(IServiceProvider serviceProvider, ReportItem owner)
			: this(serviceProvider, owner, true)
		{
		}

		public SizeEditor(IServiceProvider serviceProvider, ReportItem owner, bool handleComponentChanged)
			: this(serviceProvider, owner, handleComponentChanged, ChartDataSmartPanel.Size)
		{
		}

		public SizeEditor(IServiceProvider serviceProvider, ReportItem owner, bool handleComponentChanged, string caption)
			: this(serviceProvider, owner, handleComponentChanged, caption, null)
		{
		}

		public SizeEditor(IServiceProvider serviceProvider, ReportItem owner, bool handleComponentChanged, string caption, TypedValueEditor alternateColorEditor)
            : this(serviceProvider, owner, handleComponentChanged, caption, alternateColorEditor, false)
        {
        }

        public SizeEditor(IServiceProvider serviceProvider, ReportItem owner, bool handleComponentChanged, string caption, TypedValueEditor alternateColorEditor, bool hideWidth)
            : base(serviceProvider, false)
        {
            if (serviceProvider == null)
            {
                throw new ArgumentNullException("serviceProvider");
            }

            if(owner == null)
            {
                throw new ArgumentNullException("owner");
            }

            this._serviceProvider = serviceProvider;
            this._owner = owner;
            this._handleComponentChanged = handleComponentChanged;
            this._caption = caption;
            InitializeComponent();
		}

		// PESW1Init
		private void InitializeComponent()
		{
			_isInitialized = false;

			// Fill in label and related indentions.
			_sizeLabel = new ControlGroupHeadingLabel(_serviceProvider);
			_widthEditor = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.Width, _owner, "Width");
			_heightEditor = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.Height, _owner, "Height");

            using (new SuspendLayoutTransaction(this, true))
            {
                Controls.Clear();
                
                _sizeLabel.Dock = DockStyle.Top;
                _sizeLabel.Text = _caption;
                _sizeLabel.TabStop = false;

                _widthEditor.ValueChanged += new EventHandler(OnExpressionEditorChangedCallback);
                _widthEditor.Indentions = 1;
                _heightEditor.ValueChanged += new EventHandler(OnExpressionEditorChangedCallback);
                _heightEditor.Indentions = 1;


                Controls.Add(_sizeLabel);
                Controls.Add(_widthEditor);
                Controls.Add(_heightEditor);
            }

			_isInitialized = true;
		}

		private void OnExpressionEditorChangedCallback(object sender, EventArgs e)
		{
			// ValueChanged events raised while the editors are being wired up are ignored, because
			// _isInitialized is set only after all controls are added.
			if (_isInitialized == false)
				return;
			RaiseComponentChanged();
		}

		private void RaiseComponentChanged()
		{
			if ((_owner == null) || (_owner.Site == null))
				return;

			System.ComponentModel.Design.IComponentChangeService changeService = _owner.Site.GetService(typeof(System.ComponentModel.Design.IComponentChangeService))
				as System.ComponentModel.Design.IComponentChangeService;

			if (changeService == null)
				return;

			// Null member and values report a general change of the owner after a width or height
			// edit.
			changeService.OnComponentChanged(_owner, null, null, null);
		}

		// PESW1BeforeLayout
		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);

			// Clear out the cached size.
			_cachedLayoutSize = Size.Empty;
			// Clearing the cache before DoLayout forces a fresh calculation against the current
			// client width.
			DoLayout();
		}

		// PESW1DoLayout
		private Size DoLayout()
		{
			// Returns Size.Empty before initialization, and otherwise the cached size until a
			// layout pass clears it.
			if (_isInitialized && _cachedLayoutSize.IsEmpty)
			{
                using (new SuspendLayoutTransaction(this, true))
                {
                    int indention = LayoutUtils.GetIndention(ControlRendering, _widthEditor);
                    int gutter = LayoutUtils.GetGutter(
                        this.ControlRendering, _widthEditor, _heightEditor);

                    // Vertical space between the heading and the editors. The editors start at the
                    // label's bottom plus this gap.
                    int labelGap = LayoutUtils.GetGap(ControlRendering, _sizeLabel, _widthEditor);

                    // The top-level editor has no margin.  Calculate the width of each child.
                    int columnWidth = ((ClientSize.Width - indention) / 2) - (gutter / 2);

                    // Use a temporary variable to keep track of laying out the controls, so
                    // that performing calculations doesn't change the actual size value.
                    int nextY = _sizeLabel.Bottom + labelGap;

                    // Only X, Y and Width are applied, so each editor keeps its own height.
                    // Example: with ClientSize.Width 250, indention 10 and gutter 8, each column
                    // is 120 - 4 = 116 pixels wide, and the height editor starts at 10 + 116 + 8 =
                    // 134.
                    _widthEditor.SetBounds(
                        indention,
                        nextY,
                        columnWidth, 0,
                        BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);

                    _heightEditor.SetBounds(
                        _widthEditor.Right + gutter,
                        nextY,
                        columnWidth, 0,
                        BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);

                    // Now set my size.
                    nextY = _widthEditor.Bottom;
                    // The desired height is the width editor's bottom, and the width is the
                    // control's full Width rather than its client width.
                    _cachedLayoutSize = new Size(
                        Width,
                        nextY);
                }
			}

			return _cachedLayoutSize;
		}

		// PESW1GetDesiredSize
		public override Size GetDesiredSize(Size availableSize)
		{
			return DoLayout();
		}
	}
}
