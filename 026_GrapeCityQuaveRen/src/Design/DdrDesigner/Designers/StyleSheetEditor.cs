/*
 * A report settings page section with a heading label followed by two indented editors, for style
 * sheet source and style sheet value. The value editor's component is also registered for update
 * notifications from the StyleSheet's Source property. Layout is computed by hand in DoLayout and
 * cached. The cache is cleared on every OnLayout and reused by GetDesiredSize.
 */
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal sealed class StyleSheetEditor : ReportPageBase, ILayoutElement
	{
		private ControlGroupHeadingLabel _editorLabel;
		private TypedValueEditor _typedValueStyleSheetSource;
		private TypedValueEditor _typedValueStyleSheetValue;
		/// <summary>
		/// Empty means the layout must be recomputed. Otherwise it holds the width and the bottom
		/// of the last editor from the previous pass.
		/// </summary>
		private Size _cachedLayoutSize = Size.Empty;
		/// <summary>
		/// Stays false while controls are created and added, so any layout triggered during
		/// InitializeComponent skips DoLayout.
		/// </summary>
		private bool _isInitialized;

		public StyleSheetEditor(ReportDesigner reportDesigner)
			: base(reportDesigner)
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			_isInitialized = false;
			_editorLabel = new ControlGroupHeadingLabel(ServiceProvider);
			_typedValueStyleSheetSource = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, GrapeCity.QuaveRen.Design.Resources.ReportSmartPanel.StyleSheetSource, this.ReportDesigner.StyleSheet, "Source");
			var typedStyleSheetValueComponent = ComponentProperty.Create(this.ReportDesigner.StyleSheet, "Value");
			typedStyleSheetValueComponent.AddComponentUpdateNotification(this.ReportDesigner.StyleSheet, this.ReportDesigner.StyleSheet.GetProperties()["Source"]);
			_typedValueStyleSheetValue = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, GrapeCity.QuaveRen.Design.Resources.ReportSmartPanel.StyleSheetValue, typedStyleSheetValueComponent);

			using (SuspendLayoutTransaction.Create(this))
			{
				_editorLabel.Text = GrapeCity.QuaveRen.Design.Resources.CommonSmartPanel.StyleSheetSection;
				_typedValueStyleSheetSource.Indentions = 1;
				_typedValueStyleSheetValue.Indentions = 1;
				Controls.Add(_editorLabel);
				Controls.Add(_typedValueStyleSheetSource);
				Controls.Add(_typedValueStyleSheetValue);
			}
			_isInitialized = true;
		}

		/// <summary>
		/// Clearing the cache before DoLayout forces every layout event to reposition the children.
		/// </summary>
		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			this._cachedLayoutSize = Size.Empty;
			this.DoLayout();
		}

		/// <summary>
		/// Stacks the three controls top to bottom, each at its own indention, separated by the
		/// gaps LayoutUtils reports. Heights are left to the controls (only X, Y and Width are
		/// specified). The label's width comes from ClientSize, while the editors' widths come from
		/// Width.
		/// </summary>
		private Size DoLayout()
		{
			if (this._isInitialized && this._cachedLayoutSize.IsEmpty)
			{
				using (new SuspendLayoutTransaction(this, true))
				{
					var indention = LayoutUtils.GetIndention(ControlRendering,_editorLabel);
					int width = ClientSize.Width - indention;
					int top = 0;
					this._editorLabel.SetBounds(indention, top, width, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);

					int gap = LayoutUtils.GetGap(ControlRendering, _editorLabel, _typedValueStyleSheetSource);
					top = _editorLabel.Bottom + gap;

					indention = LayoutUtils.GetIndention(ControlRendering, _typedValueStyleSheetSource);
					this._typedValueStyleSheetSource.SetBounds(indention, top, this.Width - indention, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);

					gap = LayoutUtils.GetGap(ControlRendering, _typedValueStyleSheetSource, _typedValueStyleSheetValue);
					top = _typedValueStyleSheetSource.Bottom + gap;

					indention = LayoutUtils.GetIndention(ControlRendering, _typedValueStyleSheetValue);
					this._typedValueStyleSheetValue.SetBounds(indention, top, this.Width - indention, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
					this._cachedLayoutSize = new Size(this.Width, _typedValueStyleSheetValue.Bottom);
				}
			}
			return this._cachedLayoutSize;
		}

		/// <summary>
		/// Ignores availableSize and returns the cached layout size, recomputing it only when the
		/// cache is empty.
		/// </summary>
		Size ILayoutElement.GetDesiredSize(Size availableSize)
		{
			return this.DoLayout();
		}
	}
}
