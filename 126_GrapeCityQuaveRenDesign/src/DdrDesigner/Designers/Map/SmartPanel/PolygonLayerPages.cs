/*
 * Builds the general smart-panel page for a polygon layer's template designer and defines a
 * radio-button group that edits one property. The page stacks the label editors one per row, and
 * pairs the offset values and the centre-point offset values side by side in two-column grids.
 * RadioButtonsGroupEditor is given an owner object and a ShadowProperty, and each AddOption call
 * adds a button whose Tag holds the value it writes back.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel
{
	using Common = GrapeCity.QuaveRen.Design.Resources.MapSmartPanel;

	static class PolygonLayerPages
	{
		#region GeneralPage

		public class GeneralPage : ItemBasePage<PolygonTemplateDesigner>
		{
			public GeneralPage(IServiceProvider serviceProvider)
				: base(serviceProvider, "General_Panel")
			{
			}

			protected override void InitializeControls(Control.ControlCollection controls, PolygonTemplateDesigner designer)
			{
#pragma warning disable SecurityIntelliSenseCS // MS Security rules violation
				// Editors appear in the order added: show-label, label text and placement, then
				// the two offset grids, then the scale factor.
				controls.Add(CreateEditor(Common.ShowLabel, designer, designer.ShowLabelProperty.Name));
				controls.Add(CreateEditor(Common.LabelTextLabel, designer, designer.LabelProperty.Name));
				controls.Add(CreateEditor(Common.LabelPlacementLabel, designer, designer.LabelPlacementProperty.Name));

				controls.Add(TableLayoutContainer.Create(ServiceProvider,
													 new[,]
													 {
															{
																CreateEditor(Common.OffsetX, designer, designer.OffsetXProperty.Name),
																CreateEditor(Common.OffsetY, designer, designer.OffsetYProperty.Name)
															}
														}));
				controls.Add(TableLayoutContainer.Create(ServiceProvider,
													 new[,]
													 {
															{
																CreateEditor(Common.CenterPointOffsetX, designer, designer.CenterPointOffsetXProperty.Name),
																CreateEditor(Common.CenterPointOffsetY, designer, designer.CenterPointOffsetYProperty.Name)
															}
														}));
				controls.Add(CreateEditor(Common.ScaleFactor, designer, designer.ScaleFactorProperty.Name));
#pragma warning restore SecurityIntelliSenseCS
			}
		}

		#endregion
	}

	#region RadioButtons Group Editor

	internal class RadioButtonsGroupEditor : DesignerActionContainer
	{
		private readonly object _propertyOwner;
		private readonly ShadowProperty _property;

		/// <summary>
		/// Owner and property are stored once and shared by every option added later.
		/// </summary>
		public RadioButtonsGroupEditor(IServiceProvider serviceProvider, object propertyOwner, ShadowProperty property) 
			: base(serviceProvider)
		{
			_propertyOwner = propertyOwner;
			_property = property;
		}

		public void AddOption(string text, object value)
		{
			RadioButtonEx radioButton = new RadioButtonEx(ServiceProvider) {Text = text, Tag = value};
			Controls.Add(radioButton);
			// The write happens only when a button becomes checked, so the uncheck event on the
			// previously selected button writes nothing.
			radioButton.CheckedChanged += (sender, args) =>
			{
				RadioButtonEx ctrl = (RadioButtonEx)sender;

				if (!ctrl.Checked)
				{
					return;
				}
				_property.SetValue(_propertyOwner, ctrl.Tag);
			};
			// Object.Equals compares boxed values such as enum members by value; only the option
			// whose Tag equals the current property value starts checked.
			radioButton.Checked = Object.Equals(radioButton.Tag, _property.GetValue(_propertyOwner));
		}
	}

	#endregion
}
