/*
 * Edits a report's paper size, orientation, page width and height, and four margins from one panel
 * page. InitializeComponent builds editors bound to Report and its Margins component, wires their
 * events, then sets _isInitialized so layout can run. The paper-size combo, the orientation radio
 * buttons and the value editors all write through SetShadowProperty, and they update each other's
 * controls. The _skipPaperSizeUpdate and _skipOrientationUpdate flags stop those updates from
 * re-entering the handlers. DoLayout stacks the controls in rows and caches the resulting size,
 * which OnLayout clears and GetDesiredSize returns.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal sealed class PageLayoutEditor : ReportPageBase, ILayoutElement
	{
		private ControlGroupHeadingLabel _editorLabel;
		private TypedValueEditor _typedValuePageWidth;
		private TypedValueEditor _typedValuePageHeight;
		private TypedValueEditor _typedValueLeftMargin;
		private TypedValueEditor _typedValueRightMargin;
		private TypedValueEditor _typedValueTopMargin;
		private TypedValueEditor _typedValueBottomMargin;
		private RadioButtonEx _portraitOrientation;
		private RadioButtonEx _landscapeOrientation;
		/// <summary>
		/// Set while PaperSizeChanged pushes width and height into the editors. OnValueChanged then
		/// does not reselect the combo item in the middle of that push, and PaperSizeChanged
		/// ignores nested calls.
		/// </summary>
		private bool _skipPaperSizeUpdate;
		/// <summary>
		/// Guards OrientationChanged against re-entry while it resets the radio buttons after a
		/// rejected change.
		/// </summary>
		private bool _skipOrientationUpdate;
		private LabelEx _orientationLabel;
		private ComboBoxEx _paperSizeSelector;
		private LabelEx _paperSizeLabel;
		/// <summary>
		/// False until every control is created and added; DoLayout does nothing before that.
		/// </summary>
		private bool _isInitialized;
		/// <summary>
		/// Size.Empty marks the cache as stale, and DoLayout recomputes only in that state.
		/// </summary>
		private Size _cachedLayoutSize = Size.Empty;
		/// <summary>
		/// Only PaperSizeChanged reads this flag; OrientationChanged shows its error regardless.
		/// </summary>
		private bool _showErrorMessage = true;

		public PageLayoutEditor(ReportDesigner reportDesigner)
			: base(reportDesigner)
		{
			InitializeComponent();
		}

		/// <summary>
		/// The width and height editors must exist before InitializePaperSizesHelper runs, because
		/// it reads their values to choose the selected paper size.
		/// </summary>
		private void InitializeComponent()
		{
			_isInitialized = false;

			_editorLabel = new ControlGroupHeadingLabel(ServiceProvider);
			_typedValuePageWidth = new TypedValueEditor(ServiceProvider,
														LayoutStyle.LabelAbove,
														ReportSmartPanel.PageWidth,
														Report,
														"PageWidth");
			_typedValuePageHeight = new TypedValueEditor(ServiceProvider,
														 LayoutStyle.LabelAbove,
														 ReportSmartPanel.PageHeight,
														 Report,
														 "PageHeight");
			var marginsComponent = Properties["Margins"];

			_typedValueLeftMargin = new TypedValueEditor(ServiceProvider,
														 LayoutStyle.LabelAbove,
														 ReportSmartPanel.LeftMargin,
														 marginsComponent,
														 "Left");
			_typedValueRightMargin = new TypedValueEditor(ServiceProvider,
														  LayoutStyle.LabelAbove,
														  ReportSmartPanel.RightMargin,
														  marginsComponent,
														  "Right");
			_typedValueTopMargin = new TypedValueEditor(ServiceProvider,
														LayoutStyle.LabelAbove,
														ReportSmartPanel.TopMargin,
														marginsComponent,
														"Top");
			_typedValueBottomMargin = new TypedValueEditor(ServiceProvider,
														   LayoutStyle.LabelAbove,
														   ReportSmartPanel.BottomMargin,
														   marginsComponent,
														   "Bottom");
			_orientationLabel = new LabelEx(ServiceProvider, null);
			_portraitOrientation = new RadioButtonEx(ServiceProvider);
			_landscapeOrientation = new RadioButtonEx(ServiceProvider);
			_paperSizeSelector = new ComboBoxEx(ServiceProvider, null);
			_paperSizeLabel = new LabelEx(ServiceProvider, null);

			using (SuspendLayoutTransaction.Create(this)) {
				_paperSizeLabel.Text = CommonSmartPanel.PaperSize;

				_paperSizeSelector.Items.AddRange(PaperSizesProvider.PaperSizes.ToArray());
				InitializePaperSizesHelper(false);
				_paperSizeSelector.DropDown += OnDropDownOpened;
				_paperSizeSelector.SelectedIndexChanged += OnSelectedIndexChanged;
				_paperSizeSelector.DropDownClosed += OnDropDownClosed;

				_orientationLabel.Text = CommonSmartPanel.Orientation;

				_portraitOrientation.Text = CommonSmartPanel.Portrait;
				_portraitOrientation.Indentions = 1;
				_portraitOrientation.Checked = Report.PaperOrientation == PaperOrientation.Portrait;
				_portraitOrientation.CheckedChanged += OrientationChanged;

				_landscapeOrientation.Text = CommonSmartPanel.Landscape;
				_landscapeOrientation.Checked = Report.PaperOrientation == PaperOrientation.Landscape;
				_landscapeOrientation.Indentions = 1;

				_editorLabel.Text = ReportSmartPanel.PageLayout;

				_typedValuePageWidth.ValueChanged += OnValueChanged;
				_typedValuePageWidth.Indentions = 1;

				_typedValuePageHeight.ValueChanged += OnValueChanged;

				_typedValueLeftMargin.ValueChanged += OnValueChanged;
				_typedValueLeftMargin.Indentions = 1;

				_typedValueRightMargin.ValueChanged += OnValueChanged;
				_typedValueTopMargin.ValueChanged += OnValueChanged;
				_typedValueTopMargin.Indentions = 1;
				_typedValueBottomMargin.ValueChanged += OnValueChanged;

				Controls.Add(_paperSizeLabel);
				Controls.Add(_paperSizeSelector);
				Controls.Add(_orientationLabel);
				Controls.Add(_portraitOrientation);
				Controls.Add(_landscapeOrientation);
				Controls.Add(_editorLabel);
				Controls.Add(_typedValuePageWidth);
				Controls.Add(_typedValuePageHeight);
				Controls.Add(_typedValueLeftMargin);
				Controls.Add(_typedValueRightMargin);
				Controls.Add(_typedValueTopMargin);
				Controls.Add(_typedValueBottomMargin);
			}

			_isInitialized = true;
		}

		/// <summary>
		/// Selects the combo item matching the editors' width and height, adding it when it is not
		/// yet listed so a custom size stays selectable. With swapSizes true the two values are
		/// exchanged before the lookup, so editors holding 8.5 x 11 are looked up as 11 x 8.5.
		/// </summary>
		private void InitializePaperSizesHelper(bool swapSizes)
		{
			var w = (Length)_typedValuePageWidth.Value;
			var h = (Length)_typedValuePageHeight.Value;

			if (swapSizes) {
				var temp = w;
				w = h;
				h = temp;
			}

			var isLandscape = Report.PaperOrientation == PaperOrientation.Landscape;
			var paperSizeValue = PaperSizesProvider.GetDesignPaperSize(ReportDesigner.DesignPaperSizeName, w, h, isLandscape);

			_paperSizeSelector.DropDownStyle = ComboBoxStyle.DropDownList;
			if (!_paperSizeSelector.Items.Contains(paperSizeValue)) {
				_paperSizeSelector.Items.Add(paperSizeValue); //Add custom paper size
			}

			_paperSizeSelector.SelectedItem = paperSizeValue;
		}

		/// <summary>
		/// True between DropDown and DropDownClosed, so selection changes while the list is open
		/// are applied once, on close.
		/// </summary>
		private bool DropDownVisible
		{
			get;
			set;
		}

		private void OnDropDownOpened(object sender, EventArgs e)
		{
			DropDownVisible = true;
		}

		private void OnDropDownClosed(object sender, EventArgs e)
		{
			DropDownVisible = false;
			PaperSizeChanged();
		}

		private void OnSelectedIndexChanged(object sender, EventArgs e)
		{
			// Changes made without the list open, such as from the keyboard, apply at once.
			if (!DropDownVisible) {
				PaperSizeChanged();
			}
		}

		private void PaperSizeChanged()
		{
			DropDownVisible = false;
			if (_skipPaperSizeUpdate)
				return;

			var paperSize = _paperSizeSelector.SelectedItem as DesignPaperSize;
			if (paperSize == null)
				return;

			// In landscape the listed size is rotated, so an 8.5 x 11 item is applied as width 11
			// and height 8.5.
			if (Report.PaperOrientation == PaperOrientation.Landscape) {
				paperSize = new DesignPaperSize(paperSize.Name, paperSize.Height, paperSize.Width);
			}

			using (var update = new ComponentUpdate(Report)) {
				try {
					// Each editor assignment raises OnValueChanged, which writes PageSize but
					// skips reselecting the combo while this flag is set.
					_skipPaperSizeUpdate = true;
					_typedValuePageWidth.Value = paperSize.Width;
					_typedValuePageHeight.Value = paperSize.Height;
					SetShadowProperty("PageSize", paperSize);
				} catch (ArgumentException exception) {
					if (ShowErrorMessage) {
						var ownerForm = GetOwnerForm();
						if (ownerForm != null)
							MessageBox.Show(this, exception.Message, ownerForm.Text);
						else
							MessageBox.Show(this, exception.Message);
					}
					// The flag is still set, so restoring the editors does not reselect the combo;
					// the explicit call afterwards does it from the report's current size.
					update.Rollback();
					_typedValuePageWidth.Value = Report.PageWidth;
					_typedValuePageHeight.Value = Report.PageHeight;
					InitializePaperSizesHelper(false);
				} finally {
					_skipPaperSizeUpdate = false;
				}
			}
		}

		/// <summary>
		/// Attached only to the portrait button's CheckedChanged; both buttons are read so that
		/// either checked state is applied.
		/// </summary>
		private void OrientationChanged(object sender, EventArgs e)
		{
			if (_skipOrientationUpdate)
				return;

			try {
				_skipOrientationUpdate = true;
				if (_portraitOrientation.Checked) {
					SetShadowProperty("PaperOrientation", PaperOrientation.Portrait);
				}
				if (_landscapeOrientation.Checked) {
					SetShadowProperty("PaperOrientation", PaperOrientation.Landscape);
				}
			} catch (ArgumentException exception) {
				var ownerForm = GetOwnerForm();
				if (ownerForm != null) {
					MessageBox.Show(this, exception.Message, ownerForm.Text);
				} else {
					MessageBox.Show(this, exception.Message);
				}

				// Resetting Checked raises CheckedChanged again, which returns early because the
				// skip flag is still set.
				_portraitOrientation.Checked = Report.PaperOrientation == PaperOrientation.Portrait;
				_landscapeOrientation.Checked = Report.PaperOrientation == PaperOrientation.Landscape;
				return;
			} finally {
				_skipOrientationUpdate = false;
			}

			// Reselects using swapped dimensions for the new orientation, then applies that size,
			// which PaperSizeChanged rotates again when landscape.
			InitializePaperSizesHelper(true);
			PaperSizeChanged();
		}

		/// <summary>
		/// Walks up the parents to the nearest Form and returns null when none is found; the form's
		/// text serves as the message box caption.
		/// </summary>
		private Form GetOwnerForm()
		{
			Control current = this;
			do {
				current = current.Parent;
			} while (!(current is Form) && current != null);

			return current as Form;
		}

		private void OnValueChanged(object sender, EventArgs e)
		{
			if (sender == _typedValuePageWidth || sender == _typedValuePageHeight) {
				// PageSize is written only when both values are present, and it keeps the name of
				// the selected item, or an empty name if none is selected.
				if ((_typedValuePageWidth.Value != null) && (_typedValuePageHeight.Value != null)) {
					var currentVM = _paperSizeSelector.SelectedItem as DesignPaperSize;
					var paperSizeName = currentVM != null ? currentVM.Name : string.Empty;
					SetShadowProperty("PageSize", new DesignPaperSize(
						paperSizeName,
						(Length)_typedValuePageWidth.Value,
						(Length)_typedValuePageHeight.Value));
				}
				// Skipped during PaperSizeChanged so that the item the user picked is not replaced
				// halfway through.
				if (!_skipPaperSizeUpdate)
					InitializePaperSizesHelper(false);
			}

			if (sender == _typedValueRightMargin || sender == _typedValueLeftMargin ||
			    sender == _typedValueTopMargin || sender == _typedValueBottomMargin) {
				// Margins are written only when all four values are present, so a partly cleared
				// set is never stored.
				if ((_typedValueLeftMargin.Value != null) && (_typedValueRightMargin.Value != null)
				    && (_typedValueTopMargin.Value != null) && (_typedValueBottomMargin.Value != null)) {
					SetShadowProperty("Margins", new DesignMargins(
						(Length)_typedValueLeftMargin.Value,
						(Length)_typedValueRightMargin.Value,
						(Length)_typedValueTopMargin.Value,
						(Length)_typedValueBottomMargin.Value));

				}
			}
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);

			// Clearing the cache forces DoLayout to recompute for the new client size.
			_cachedLayoutSize = Size.Empty;
			DoLayout();
		}

		/// <summary>
		/// Places six rows in order: heading, labels, combo with portrait, width and height with
		/// landscape, left and right margins, top and bottom margins. Only X, Y and Width are set,
		/// so each control keeps its own height, and each row's top follows the previous row's
		/// bottom plus a gap.
		/// </summary>
		private Size DoLayout()
		{
			if (_isInitialized && _cachedLayoutSize.IsEmpty) {
				using (var transaction = new SuspendLayoutTransaction(this, true)) {
					int indention = LayoutUtils.GetIndention(ControlRendering, _editorLabel);
					int width = ClientSize.Width - indention;
					int top = 0;
					_editorLabel.SetBounds(indention, top, width, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);

					int gap = LayoutUtils.GetGap(ControlRendering, _editorLabel, _paperSizeLabel);
					top = _editorLabel.Bottom + gap;

					indention = LayoutUtils.GetIndention(ControlRendering, _typedValueLeftMargin);
					int gutter = LayoutUtils.GetGutter(ControlRendering, _paperSizeLabel, _orientationLabel);
					int halfWidth = (ClientSize.Width - indention) / 2 - gutter / 2;
					_paperSizeLabel.SetBounds(indention, top, halfWidth, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
					_orientationLabel.SetBounds(_paperSizeLabel.Right + gutter, top,
						halfWidth, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);

					gap = 2;
					top = _paperSizeLabel.Bottom + gap;
					gutter = LayoutUtils.GetGutter(ControlRendering, _paperSizeSelector, _portraitOrientation);
					halfWidth = (ClientSize.Width - indention) / 2 - gutter / 2;
					_paperSizeSelector.SetBounds(indention, top, halfWidth, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
					_portraitOrientation.SetBounds(_paperSizeSelector.Right + gutter, top,
						halfWidth, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);

					gap = LayoutUtils.GetGap(ControlRendering, _paperSizeSelector, _typedValuePageWidth);
					top = _paperSizeSelector.Bottom + gap;
					gutter = LayoutUtils.GetGutter(ControlRendering, _typedValuePageWidth, _typedValuePageHeight);
					// Fits the width and height editors into the left half. For example, with 400
					// available and gutter 8, width4 = (200 - 4 - 8) / 2 = 94, and halfWidth =
					// 196. Landscape then starts at 94 + 8 + 94 + 8 = 204, matching portrait's
					// start at 196 + 8 when both gutters are equal.
					int width4 = ((ClientSize.Width - indention) / 2 - gutter / 2 - gutter) / 2;
					_typedValuePageWidth.SetBounds(indention, top, width4, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
					_typedValuePageHeight.SetBounds(_typedValuePageWidth.Right + gutter, top,
						width4, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);

					// Reuses halfWidth from the combo row so that landscape is as wide as
					// portrait.
					_landscapeOrientation.SetBounds(_typedValuePageHeight.Right + gutter, top,
						halfWidth, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);

					gap = LayoutUtils.GetGap(ControlRendering, _landscapeOrientation, _typedValueLeftMargin);
					top = _typedValuePageHeight.Bottom + gap;

					indention = LayoutUtils.GetIndention(ControlRendering, _typedValueLeftMargin);
					gutter = LayoutUtils.GetGutter(ControlRendering, _typedValueLeftMargin, _typedValueRightMargin);
					halfWidth = (ClientSize.Width - indention) / 2 - gutter / 2;
					_typedValueLeftMargin.SetBounds(indention, top, halfWidth, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
					_typedValueRightMargin.SetBounds(_typedValueLeftMargin.Right + gutter, top,
						halfWidth, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);

					gap = LayoutUtils.GetGap(ControlRendering, _typedValueLeftMargin, _typedValueTopMargin);
					top = Math.Max(_typedValueLeftMargin.Bottom, _typedValueRightMargin.Bottom) + gap;

					indention = LayoutUtils.GetIndention(ControlRendering, _typedValueTopMargin);
					gutter = LayoutUtils.GetGutter(ControlRendering, _typedValueTopMargin, _typedValueBottomMargin);
					halfWidth = (ClientSize.Width - indention) / 2 - gutter / 2;
					_typedValueTopMargin.SetBounds(indention, top, halfWidth, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
					_typedValueBottomMargin.SetBounds(_typedValueTopMargin.Right + gutter, top,
						halfWidth, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);

					top = Math.Max(_typedValueTopMargin.Bottom, _typedValueBottomMargin.Bottom);
					// The cached height is the bottom of the last row; the width is the control's
					// current width.
					_cachedLayoutSize = new Size(Width, top);
				}
			}
			return _cachedLayoutSize;
		}

		#region ILayoutElement

		/// <summary>
		/// Ignores availableSize and returns the size cached by the last layout pass.
		/// </summary>
		Size ILayoutElement.GetDesiredSize(Size availableSize)
		{
			return DoLayout();
		}

		#endregion ILayoutElement

		internal ComboBoxEx PaperSizeSelector
		{
			get { return _paperSizeSelector; }
		}

		internal RadioButtonEx LandscapeOrientation
		{
			get { return _landscapeOrientation; }
		}

		/// <summary>
		/// When false, a rejected paper size is rolled back without a message box.
		/// </summary>
		internal bool ShowErrorMessage
		{
			get { return _showErrorMessage; }
			set { _showErrorMessage = value; }
		}
	}
}
