/*
 * Edits a barcode's checksum setting through a one-row, one-column table container. It shows a
 * checksum heading over a single unlabelled, indented editor for the property the caller names on
 * the owner.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using BarCodeSR = GrapeCity.QuaveRen.Design.Resources.BarcodeSmartPanel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.SmartPanel
{
	internal sealed class BarcodeChecksumEditor : TableLayoutContainer
	{
		private readonly string _labelText;
		private readonly string _propertyName;

		public BarcodeChecksumEditor(IServiceProvider serviceProvider, object owner, string labelText, string propertyName)
			: base(serviceProvider, owner, false, 1, 1)
		{
			_labelText = labelText;
			_propertyName = propertyName;
			InitializeComponent();
		}

		protected override void CreateControls(object owner)
		{
			// The heading text comes from resources, while the caller's labelText goes to the
			// editor itself.
			LabelText = BarCodeSR.Checksum;
			Editors[0, 0] = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, _labelText, owner, _propertyName)
				{Indentions = 1};
		}
	}
}
