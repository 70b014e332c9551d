/*
 * Smart-panel page with a heading label and one typed-value editor that switches the report's
 * design-time background rendering on or off. The editor is bound by name to DesignTimeBackground,
 * which stores the flag in the report custom property "report:DesignTimeBackgroundRendering" and
 * then passes the changed CustomProperties through the designer's shadow property. Layout places
 * the label above the editor and caches the resulting size until the next layout pass.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using GrapeCity.Enterprise.Data.DataEngine.Expressions;

using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal sealed class DesignBackgroundEditor : ReportPageBase, ILayoutElement
	{
		private ControlGroupHeadingLabel _editorLabel;
		private TypedValueEditor _displaySettingsEditor;

		private Size _cachedLayoutSize = Size.Empty;
		/// <summary>
		/// Stays false while InitializeComponent runs, so a layout pass raised before both controls
		/// exist does nothing in DoLayout.
		/// </summary>
		private bool _isInitialized;

		public DesignBackgroundEditor(ReportDesigner reportDesigner) : base(reportDesigner)
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			_isInitialized = false;

			_editorLabel = new ControlGroupHeadingLabel(ServiceProvider);
			_displaySettingsEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, CommonSmartPanel.DesignTimeBackgroundRendering, this, nameof(DesignTimeBackground));

			using (SuspendLayoutTransaction.Create(this))
			{
				_editorLabel.Text = CommonSmartPanel.BackgroundDesignSection;

				_displaySettingsEditor.Indentions = 1;

				Controls.Add(_editorLabel);
				Controls.Add(_displaySettingsEditor);
			}

			_isInitialized = true;
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			// Clearing the cache forces DoLayout to recompute. Calls to GetDesiredSize alone reuse
			// the cached size.
			_cachedLayoutSize = Size.Empty;
			DoLayout();
		}

		private Size DoLayout()
		{
			if (_isInitialized && _cachedLayoutSize.IsEmpty)
			{
				using (new SuspendLayoutTransaction(this, true))
				{
					const int bottomMargin = 0;

					// Editor label.
					var indention = LayoutUtils.GetIndention(ControlRendering, _editorLabel);
					var controlWidth = ClientSize.Width - indention;
					int y = 0;
					_editorLabel.SetBounds(indention, y, controlWidth, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);

					// Text editor.
					var gap = LayoutUtils.GetGap(ControlRendering, _editorLabel, _displaySettingsEditor);
					y = _editorLabel.Bottom + gap;
					indention = LayoutUtils.GetIndention(ControlRendering, _displaySettingsEditor);
					// Height is not in BoundsSpecified, so the editor keeps its own height. The
					// label likewise keeps its height even though 0 is passed for it.
					_displaySettingsEditor.SetBounds(indention, y, Width - indention, _displaySettingsEditor.Height, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);

					// Cache.
					_cachedLayoutSize = new Size(Width, _displaySettingsEditor.Bottom + bottomMargin);
				}
			}

			return _cachedLayoutSize;
		}

		[Browsable(false)]
		public bool DesignTimeBackground
		{
			get
			{
				// A component that is not a Report, a missing entry, or a value that bool.TryParse
				// rejects all read as false.
				if (!(ReportDesigner.Component is Report r))
					return false;

				var p = r.CustomProperties["report:DesignTimeBackgroundRendering"];
				if (p == null)
					return false;

				if (!bool.TryParse(p.Value.ToString(), out var result))
					return false;

				return result;
			}

			set
			{
				if (!(ReportDesigner.Component is Report r))
					return;

				var p = r.CustomProperties["report:DesignTimeBackgroundRendering"];

				// Storing false deletes the entry, so an absent entry and false mean the same
				// thing to the getter.
				if (!value)
				{
					if (p != null)
						r.CustomProperties.Remove(p);
				}
				else if (p == null)
				{
					p = new CustomPropertyDefinition("report:DesignTimeBackgroundRendering", ExpressionInfo.FromString(value.ToString()));
					r.CustomProperties.Add(p);
				}
				else
					p.Value = ExpressionInfo.FromString(value.ToString());

				// Update CustomProperties.
				var designProperty = ReportDesigner.ShadowProperties[nameof(r.CustomProperties)];

				// When the designer has a shadow descriptor for CustomProperties, the list is set
				// again through that descriptor, not only changed in place.
				designProperty?.SetValue(r, r.CustomProperties);
			}
		}

		/// <summary>
		/// Returns the cached or freshly computed size and ignores availableSize. The width is
		/// always the current Width.
		/// </summary>
		Size ILayoutElement.GetDesiredSize(Size availableSize) => DoLayout();
	}
}
