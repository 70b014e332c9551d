using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Shared.UI;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
	/// <summary>
	/// Heading over Width and Height editors laid out as two equal columns, each editing that
	/// property on the owner.
	/// </summary>
	internal sealed class SizeEditor : DesignerActionContainer
	{
		private readonly IServiceProvider _serviceProvider;
		private ReportItem _owner;
		private bool _handleComponentChanged;
		private string _caption;
		/// <summary>
		/// Stays false while the child editors are built and wired, so ValueChanged during setup
		/// raises no change notification and no layout runs.
		/// </summary>
		private bool _isInitialized = false;

		private ControlGroupHeadingLabel _sizeLabel;
		private TypedValueEditor _widthEditor;
		private TypedValueEditor _heightEditor;

		/// <summary>
		/// An empty size means the layout must be worked out again. OnLayout clears it, and
		/// GetDesiredSize reuses it until then.
		/// </summary>
		private Size _cachedLayoutSize;


		/// <summary>
		/// Create an instance of the size editor
		/// </summary>
		/// <param name="serviceProvider">Service provider.</param>
		/// <param name="owner">Reporting item to be identified.  Its expression can not contain a reference to itself.</param>
		public SizeEditor(IServiceProvider serviceProvider, ReportItem owner)
			: this(serviceProvider, owner, true)
		{
		}


		/// <summary>
		/// Create an instance of the size editor.
		/// </summary>
		/// <param name="serviceProvider">Service provider.</param>
		/// <param name="owner">Reporting item to be identified.  Its expression can not contain a reference to itself.</param>
		/// <param name="handleComponentChanged">flag indicating that the editor should call OnComponentChanged in it's host's
		/// component change service when the value changes.</param>
		public SizeEditor(IServiceProvider serviceProvider, ReportItem owner, bool handleComponentChanged)
			: this(serviceProvider, owner, handleComponentChanged,
				ChartDataSmartPanel.Size)
		{
		}


		/// <summary>
		/// Create an instance of the size editor.
		/// </summary>
		/// <param name="serviceProvider">Service provider.</param>
		/// <param name="owner">Reporting item to be identified.  Its expression can not contain a reference to itself.</param>
		/// <param name="handleComponentChanged">flag indicating that the editor should call OnComponentChanged in it's host's
		/// component change service when the value changes.</param>
		/// <param name="caption">Size editor caption</param>
		public SizeEditor(IServiceProvider serviceProvider, ReportItem owner, bool handleComponentChanged,
			string caption)
			: this(serviceProvider, owner, handleComponentChanged, caption, null)
		{
		}

		/// <summary>
		/// Create an instance of the size editor.
		/// </summary>
		/// <param name="serviceProvider">Service provider.</param>
		/// <param name="owner">Reporting item to be identified.  Its expression can not contain a reference to itself.</param>
		/// <param name="handleComponentChanged">flag indicating that the editor should call OnComponentChanged in it's host's
		/// component change service when the value changes.</param>
		/// <param name="caption">Size editor caption</param>
		/// <param name="alternateColorEditor"> TypedValueEditor with alternate color label</param>
		public SizeEditor(IServiceProvider serviceProvider, ReportItem owner, bool handleComponentChanged,
			string caption, TypedValueEditor alternateColorEditor)
			: this(serviceProvider, owner, handleComponentChanged, caption, alternateColorEditor, false)
		{
		}

		/// <summary>
		/// Create an instance of the size editor.
		/// </summary>
		/// <param name="serviceProvider">Service provider.</param>
		/// <param name="owner">Reporting item to be identified.  Its expression can not contain a reference to itself.</param>
		/// <param name="handleComponentChanged">flag indicating that the editor should call OnComponentChanged in it's host's
		/// component change service when the value changes.</param>
		/// <param name="caption">Size editor caption</param>
		/// <param name="alternateColorEditor"> TypedValueEditor with alternate color label</param>
		/// <param name="hideWidth">whether to hide Width property</param>
		public SizeEditor(IServiceProvider serviceProvider, ReportItem owner, bool handleComponentChanged,
			string caption, TypedValueEditor alternateColorEditor, bool hideWidth)
			: base(serviceProvider, false)
		{
			// Both arguments are checked before InitializeComponent, which passes them to every
			// child editor.
			if (serviceProvider == null)
			{
				throw new ArgumentNullException("serviceProvider");
			}

			if (owner == null)
			{
				throw new ArgumentNullException("owner");
			}
			_serviceProvider = serviceProvider;
			_owner = owner;
			_handleComponentChanged = handleComponentChanged;
			_caption = caption;

			InitializeComponent();
		}


		private void InitializeComponent()
		{
			_isInitialized = false;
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


		/// <summary>
		/// Both editors share this handler. An edit to either reports the whole owner as changed.
		/// </summary>
		private void OnExpressionEditorChangedCallback(object sender, EventArgs e)
		{
			if (!_isInitialized) return;
			RaiseComponentChanged();
		}

		/// <summary>
		/// Any missing site or change service skips the notification quietly. Null member and
		/// values mean the owner changed as a whole, not one named property.
		/// </summary>
		private void RaiseComponentChanged()
		{
			if (_owner == null) return;
			if (_owner.Site == null) return;
			var site = _owner.Site as System.ComponentModel.ISite;
			if (site == null) return;
			var changeService = site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
			if (changeService != null)
				changeService.OnComponentChanged(_owner, null, null, null);
		}

		/// <summary>
		/// The cache is cleared first so DoLayout always recomputes here. A later GetDesiredSize
		/// then returns these bounds.
		/// </summary>
		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			_cachedLayoutSize = Size.Empty;
			DoLayout();
		}

		/// <summary>
		/// Returns the size needed: the full current width, and a height down to the bottom of the
		/// editors.
		/// </summary>
		private Size DoLayout()
		{
			if (!_isInitialized || !_cachedLayoutSize.IsEmpty)
			{
				return _cachedLayoutSize;
			}

			using (new SuspendLayoutTransaction(this, true))
			{
				var indention = LayoutUtils.GetIndention(ControlRendering, _widthEditor);
				var gutter = LayoutUtils.GetGutter(ControlRendering, _widthEditor, _heightEditor);
				var gap = LayoutUtils.GetGap(ControlRendering, _sizeLabel, _widthEditor);

				var top = _sizeLabel.Bottom + gap;
				// Integer arithmetic. With a client width of 200, an indent of 10 and a gutter of
				// 6, each column is 190 / 2 - 3 = 92. Height then starts at 10 + 92 + 6 = 108 and
				// ends at 200.
				var columnWidth = (ClientSize.Width - indention) / 2 - gutter / 2;

				// Height is left out of the bounds, so each editor keeps its own height.
				_widthEditor.SetBounds(indention, top, columnWidth, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
				_heightEditor.SetBounds(_widthEditor.Right + gutter, top, columnWidth, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);

				// The bottom of the width editor stands for both editors, since they share the
				// same top.
				_cachedLayoutSize = new Size(Width, _widthEditor.Bottom);
			}

			return _cachedLayoutSize;
		}

		public override Size GetDesiredSize(Size availableSize)
		{
			return DoLayout();
		}
	}
}
