/*
 * Edits one property through a group of radio buttons, one per value added with AddOption;
 * checking a button writes that button's value to the owner through the ShadowProperty.
 */
using System;

using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel
{
	internal class RadioButtonsGroupEditor : DesignerActionContainer
	{
		private readonly object _propertyOwner;
		private readonly ShadowProperty _property;

		public RadioButtonsGroupEditor(IServiceProvider serviceProvider, object propertyOwner, ShadowProperty property) : base(serviceProvider)
		{
			_propertyOwner = propertyOwner;
			_property = property;
		}

		public void AddOption(string text, object value)
		{
			var radioButton = new RadioButtonEx(ServiceProvider) { Text = text, Tag = value };

			Controls.Add(radioButton);

			// Unchecked events are ignored, so switching options writes only the newly checked
			// button's value.
			radioButton.CheckedChanged += (sender, args) =>
			{
				var caller = (RadioButtonEx)sender;

				if (!caller.Checked)
				{
					return;
				}

				_property.SetValue(_propertyOwner, caller.Tag);
			};

			// The check compares with object.Equals, so boxed values with equal content match; a
			// current value that matches none of the options checks no button.
			radioButton.Checked = Equals(radioButton.Tag, _property.GetValue(_propertyOwner));
		}
	}
}
