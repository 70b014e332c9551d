/*
 * Shows a single checksum editor under a fixed Checksum caption, editing whatever property name
 * and label text the caller supplies.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.Documents.Imaging.Barcode;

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
			LabelText = BarcodeSmartPanel.Checksum;
			// The one cell of the 1-by-1 grid holds this editor, indented one level and using the
			// NoLabel layout.
			Editors[0, 0] = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, _labelText, owner, _propertyName) {Indentions = 1};
		}
	}
}
