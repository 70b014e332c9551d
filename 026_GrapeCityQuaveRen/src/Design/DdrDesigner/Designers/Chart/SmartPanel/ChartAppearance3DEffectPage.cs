/*
 * Builds the smart-panel page that edits a chart's 3D settings. Track bars and the shading and
 * clustered editors are bound straight to their ThreeDProperties members. The three checkboxes
 * instead go through OnCheckedChanged, which writes the matching property and then notifies the
 * designer's component change service. The _isInitialized flag stays false while controls are
 * built, so the initial Checked assignments do not write back to the model. The display-in-3D
 * checkbox governs whether every other editor and the Defaults button are enabled, and it is
 * re-read from the model each time the page becomes visible.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	using TrackBarInfo = GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.TrackBarInfo;
	internal class ChartAppearance3DEffectPage : ChartPageBase
	{
		private ChildPanelHeadingLabel _headingLabel;
		private CheckBoxEx _checkBoxUse3D;
		private TrackBarEditor _trackBarHRotation;
		private TrackBarEditor _trackBarVRotation;
		private TrackBarEditor _trackBarWallThickness;
		private TrackBarEditor _trackBarPerspective;
		private CheckBoxEx _checkBoxOrthographic;
		private TypedValueEditor _typedValueShading;
		private TypedValueEditor _typedValueClustered;
		private CheckBoxEx _checkBoxBarsAsCylinders;
		private ButtonEx _buttonDefaults;
		private ComponentProperty _componentPropertyOrthographic;
		private ComponentProperty _componentPropertyBarsAsCylinders;
		private ComponentProperty _componentPropertyUse3D;
		/// <summary>
		/// False during InitializeComponent; the handlers, layout and visibility overrides return
		/// early until it is set, so startup assignments make no model writes or change
		/// notifications.
		/// </summary>
		private bool _isInitialized;

		public ChartAppearance3DEffectPage(ChartDesigner chartDesigner) :
			base(chartDesigner, "3DEffect_Panel")
		{
			// Only these three accessors are written from this class; the other 3D properties are
			// written inside their own editors.
			_componentPropertyOrthographic = ComponentProperty.Create(Chart.ThreeDProperties, "ProjectionMode");
			_componentPropertyBarsAsCylinders = ComponentProperty.Create(Chart.ThreeDProperties, "DrawingStyle");
			_componentPropertyUse3D = ComponentProperty.Create(Chart.ThreeDProperties, "Enabled");
			InitializeComponent();
			// UpdateUI has to follow InitializeComponent because it reads the checkbox state that
			// initialization sets from the model.
			UpdateUI();
		}

		/// <summary>
		/// Creates every editor first, then sets texts, initial checkbox states and handlers with
		/// layout suspended. The shading and clustered accessors are also registered to send update
		/// notifications against the chart's ThreeDProperties descriptor.
		/// </summary>
		private void InitializeComponent()
		{
			_isInitialized = false;
			// Initialize our controls
			_headingLabel = new ChildPanelHeadingLabel(ServiceProvider);
			_checkBoxUse3D = new CheckBoxEx(ServiceProvider);
			_trackBarHRotation = new TrackBarEditor(
				ServiceProvider,
				Chart,
				ChartAppearanceSmartPanel.ChartAppearance3DEffectHorizontalRotationLabel,
				ComponentProperty.Create(Chart.ThreeDProperties, "Inclination"),
				new TrackBarInfo(-90, 90, 20, 5, "{0}"));
			_trackBarVRotation = new TrackBarEditor(
				ServiceProvider,
				Chart,
				ChartAppearanceSmartPanel.ChartAppearance3DEffectVerticalRotationLabel,
				ComponentProperty.Create(Chart.ThreeDProperties, "Rotation"),
				new TrackBarInfo(-90, 90, 20, 5, "{0}"));
			_trackBarWallThickness = new TrackBarEditor(
				ServiceProvider,
				Chart,
				ChartAppearanceSmartPanel.ChartAppearance3DEffectWallThicknessLabel,
				ComponentProperty.Create(Chart.ThreeDProperties, "WallThickness"),
				new TrackBarInfo(0, 100, 0, 10, "{0}" + System.Globalization.CultureInfo.CurrentUICulture.NumberFormat.PercentSymbol));
			_trackBarPerspective = new TrackBarEditor(
				ServiceProvider,
				Chart,
				ChartAppearanceSmartPanel.ChartAppearance3DEffectPerspectiveLabel,
				ComponentProperty.Create(Chart.ThreeDProperties, "Perspective"),
				new TrackBarInfo(0, 100, 0, 10, "{0}" + System.Globalization.CultureInfo.CurrentUICulture.NumberFormat.PercentSymbol));
			_checkBoxOrthographic = new CheckBoxEx(ServiceProvider);
			var componentShadingProperty = ComponentProperty.Create(Chart.ThreeDProperties, "Shading");
			componentShadingProperty.AddComponentUpdateNotification(Chart, this.Properties.GetPropertyDescriptor("ThreeDProperties"));
			_typedValueShading = new TypedValueEditor(
				ServiceProvider,
				LayoutStyle.LabelAbove,
				ChartAppearanceSmartPanel.ChartAppearance3DEffectShadingLabel,
				componentShadingProperty);
			var componentClusteredProperty = ComponentProperty.Create(Chart.ThreeDProperties, "Clustered");
			componentClusteredProperty.AddComponentUpdateNotification(Chart, this.Properties.GetPropertyDescriptor("ThreeDProperties"));
			_typedValueClustered = new TypedValueEditor(
				ServiceProvider,
				LayoutStyle.NoLabel,
				ChartAppearanceSmartPanel.ChartAppearance3DEffectClusteredLabel,
				componentClusteredProperty);
			_checkBoxBarsAsCylinders = new CheckBoxEx(ServiceProvider);
			_buttonDefaults = new ButtonEx(ServiceProvider, null);
			using (new SuspendLayoutTransaction(this))
			{
				// Set our base container properties
				Controls.Clear();
				// Set the caption for the heading panel
				_headingLabel.Text = ChartAppearanceSmartPanel.Appearance3DEffectTitle;
				// Configure the checkbox for using 3D
				_checkBoxUse3D.Text = ChartAppearanceSmartPanel.ChartAppearance3DEffectDisplayIn3DLabel;
				_checkBoxUse3D.Checked = Chart.ThreeDProperties.Enabled;
				_checkBoxUse3D.CheckedChanged += OnCheckedChanged;
				// Configure the perspective checkbox
				_checkBoxOrthographic.Text = ChartAppearanceSmartPanel.ChartAppearance3DEffectOrthogrpahicLabel;
				_checkBoxOrthographic.CheckedChanged += OnCheckedChanged;
				_checkBoxOrthographic.Checked = Chart.ThreeDProperties.ProjectionMode == ThreeDPropertiesProjectionMode.Orthographic;
				// Configure the bars-as-cylinders checkbox
				_checkBoxBarsAsCylinders.Text = ChartAppearanceSmartPanel.ChartAppearance3DEffectBarsAsCylindersLabel;
				_checkBoxBarsAsCylinders.CheckedChanged += OnCheckedChanged;
				_checkBoxBarsAsCylinders.Checked = Chart.ThreeDProperties.DrawingStyle == ThreeDPropertiesDrawingStyle.Cylinder;
				// Configure the defaults button
				_buttonDefaults.Text = ChartAppearanceSmartPanel.ChartAppearance3DEfffectDefaultsLabel;
				_buttonDefaults.Click += OnDefaultsButtonClick;
				_buttonDefaults.TextAlign = ContentAlignment.MiddleCenter;
				// Add our controls to the UI
				Controls.Add(_headingLabel);
				Controls.Add(_checkBoxUse3D);
				Controls.Add(_trackBarHRotation);
				Controls.Add(_trackBarVRotation);
				Controls.Add(_trackBarWallThickness);
				Controls.Add(_trackBarPerspective);
				Controls.Add(_typedValueShading);
				Controls.Add(_checkBoxOrthographic);
				Controls.Add(_typedValueClustered);
				Controls.Add(_checkBoxBarsAsCylinders);
				Controls.Add(_buttonDefaults);
			}
			_isInitialized = true;
		}

		private void SetInitialUsed3D()
		{
			// Reads Enabled through the page's property collection; if the entry is missing or the
			// value is not a bool, the checkbox keeps its current state.
			var properties = this.Properties["ThreeDProperties"] as DesignThreeDProperties;
			if (properties != null)
			{
				var oEnabled = properties.GetValue("Enabled");
				if (oEnabled is bool)
				{
					_checkBoxUse3D.Checked = (bool)oEnabled;
				}
			}
		}


		/// <summary>
		/// Track bars go back to their own defaults, and the rest get fixed values: orthographic
		/// projection, real shading, not clustered, cube bars, 3D on. The checkbox assignments
		/// reach the model through OnCheckedChanged.
		/// </summary>
		private void OnDefaultsButtonClick(object sender, EventArgs e)
		{
			if (!_isInitialized)
				return;
			_trackBarHRotation.SetToDefaultValue();
			_trackBarVRotation.SetToDefaultValue();
			_trackBarWallThickness.SetToDefaultValue();
			_trackBarPerspective.SetToDefaultValue();
			_checkBoxOrthographic.Checked = true;
			_typedValueShading.Value = ThreeDPropertiesShading.Real;
			_typedValueClustered.Value = false;
			_checkBoxBarsAsCylinders.Checked = false;
			_checkBoxUse3D.Checked = true;
		}

		private void UpdateUI()
		{
			// Every editor on the page follows this checkbox, including the Defaults button; only
			// the heading and the checkbox itself stay enabled.
			var enabled = _checkBoxUse3D.Checked;
			_trackBarHRotation.Enabled = enabled;
			_trackBarVRotation.Enabled = enabled;
			_trackBarWallThickness.Enabled = enabled;
			_trackBarPerspective.Enabled = enabled;
			_checkBoxOrthographic.Enabled = enabled;
			_typedValueShading.Enabled = enabled;
			_typedValueClustered.Enabled = enabled;
			_checkBoxBarsAsCylinders.Enabled = enabled;
			_buttonDefaults.Enabled = enabled;
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			if (!_isInitialized)
				return;
			// Sizes the Defaults button to its measured text plus padding, wrapped at the client
			// width, and pins it to the bottom-right corner. With text measuring 60x14, padding 10
			// and a 200x300 client area, the button becomes 70x24 at location (130, 276).
			using (var graphics = this.CreateGraphics())
			{
				SizeF sizeF = graphics.MeasureString(_buttonDefaults.Text, _buttonDefaults.Font, this.ClientSize.Width);
				var buttonTextPadding = ((ButtonInfo)_buttonDefaults.ControlInfo).ButtonTextPadding;
				_buttonDefaults.Size = new Size(Convert.ToInt32(sizeF.Width) + buttonTextPadding, Convert.ToInt32(sizeF.Height) + buttonTextPadding);
				int right = this.ClientSize.Width - _buttonDefaults.Width;
				int rightBottom = this.ClientSize.Height - _buttonDefaults.Height;
				_buttonDefaults.SetBounds(right, rightBottom, 0, 0, BoundsSpecified.Location);
			}
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			if (!_isInitialized)
				return;
			if (Visible)
				SetInitialUsed3D();
		}

		private void OnCheckedChanged(object sender, EventArgs e)
		{
			if (!_isInitialized)
				return;
			if (sender == _checkBoxUse3D)
			{
				try
				{
					// The finally block refreshes the enabled states and raises the change
					// notification even if SetValue throws.
					_componentPropertyUse3D.SetValue(_checkBoxUse3D.Checked);
				}
				finally
				{
					UpdateUI();
					RaiseComponentChanged();
				}
			}
			else if (sender == _checkBoxOrthographic)
			{
				try
				{
					if (_checkBoxOrthographic.Checked)
						_componentPropertyOrthographic.SetValue(ThreeDPropertiesProjectionMode.Orthographic);
					else
						_componentPropertyOrthographic.SetValue(ThreeDPropertiesProjectionMode.Perspective);
				}
				finally
				{
					RaiseComponentChanged();
				}
			}
			else if (sender == _checkBoxBarsAsCylinders)
			{
				try
				{
					if (_checkBoxBarsAsCylinders.Checked)
						_componentPropertyBarsAsCylinders.SetValue(ThreeDPropertiesDrawingStyle.Cylinder);
					else
						_componentPropertyBarsAsCylinders.SetValue(ThreeDPropertiesDrawingStyle.Cube);
				}
				finally
				{
					RaiseComponentChanged();
				}
			}
		}

		/// <summary>
		/// Reports the whole chart as changed, with no member or values; nothing happens when the
		/// chart is not sited or the site offers no change service.
		/// </summary>
		private void RaiseComponentChanged()
		{
			if (Chart != null && Chart.Site != null)
			{
				if (Chart.Site.GetService(typeof(IComponentChangeService)) is IComponentChangeService changeService)
				{
					changeService.OnComponentChanged(Chart, null, null, null);
				}
			}
		}

		public override Guid UserContext
		{
			// Help context identifier for this page.
			get { return SmartPanelHelpConstants.ChartAppearanceSP3DEffectContext; }
		}
	}
}
