/*
 * Builds the MicroQR Code options panel with four property editors bound to the owner. On a page
 * barcode they bind to prefixed properties such as MicroQRCodeVersion; otherwise they bind to
 * unprefixed properties under a MicroQRCode parent. The version editor drives the error-level
 * editor: changing the version can disable that editor and reset its value, so the two settings
 * stay consistent.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.SmartPanel
{
	/// <summary>
	/// Designer panel to configure MicroQRCode barcode options.
	/// </summary>
	internal sealed class MicroQRCodeOptionsEditor : TableLayoutContainer
	{
		/// <summary>
		/// Stored for CreateControls, which reads it to pick the property name prefix.
		/// </summary>
		private readonly bool _isPageBarcode;

		private readonly string _parentPropertyName;

		/// <summary>Initializes a new instance of the 
		/// <see cref="GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.SmartPanel.MicroQRCodeOptionsEditor"/> class.</summary>
		/// <param name="serviceProvider">Provides runtime services for this component.</param>
		/// <param name="owner">The property's owner.</param>
		/// <param name="isPageBarcode">Indicates whether the editor is used for PageBarcode element.</param>
		public MicroQRCodeOptionsEditor(IServiceProvider serviceProvider, object owner, bool isPageBarcode)
			: base(serviceProvider, owner, false, 2, 4)
		{
			_isPageBarcode = isPageBarcode;
			// An empty parent name binds the editors directly to the owner's properties; otherwise
			// they bind beneath the MicroQRCode property.
			_parentPropertyName = isPageBarcode ? string.Empty : "MicroQRCode";
			InitializeComponent();
		}

		/// <summary>Called when SectionReportModel text domains are initialized (to override in child control as necessary)</summary>
		/// <param name="owner">The property's owner.</param>
		protected override void CreateControls(object owner)
		{
			LabelText = BarcodeSmartPanel.MicroQRCodeOptions;
			string prefix = _isPageBarcode ? "MicroQRCode" : string.Empty;

			// Both editors are kept in locals so the resetValue closure and the ValueChanged
			// handler below can reach them; each one's grid slot comes from its index, not from
			// the order in which it is built.
			var versionEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel
				.QRCodeOptionsVersion, owner, prefix + "Version", _parentPropertyName) { Indentions = 1 };
			var errorLevelEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel
				.QRCodeOptionsErrorLevel, owner, prefix + "ErrorLevel", _parentPropertyName) { Indentions = 1 };
			Editors[0, 0] = errorLevelEditor;
			Editors[1, 0] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.QRCodeOptionsMask,
				owner, prefix + "Mask", _parentPropertyName) { Indentions = 1 };
			Editors[1, 1] = versionEditor;
			Editors[0, 1] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel
				.QRCodeOptionsEncoding, owner, prefix + "EncodingCodePage", _parentPropertyName) { Indentions = 1 };

			// Refreshes the error-level choices, then writes the fallback both to the combo text
			// and through SetValueFromUI, so the stored property changes as well as the display.
			// For example, version M1 gives None and any other version gives L.
			Action resetValue = () => {
				((TypedValueEditControlFactory.ComboBoxControl)errorLevelEditor.EditControl).PopulateCombo();
				errorLevelEditor.EditControl.Control.Text = versionEditor.ControlText == "M1" ? "None" : "L";
				object noneValue = versionEditor.ControlText == "M1" ? "None" : "L";
				bool retVal;
				((IPresenter)errorLevelEditor).SetValueFromUI(errorLevelEditor.EditControl, ref noneValue, out retVal);
			};

			// Sets the starting state: a stored M1 version starts with error level disabled, since
			// the handler below only runs on later changes.
			if (versionEditor.ControlText == "M1")
			{
				errorLevelEditor.SetEnabled(false);
			}
			versionEditor.ValueChanged += (sender, args) => {
				// Versions outside the listed cases leave the error level untouched.
				switch (versionEditor.ControlText)
				{
					case "M1":
						// The reset runs while the editor is still enabled, so M1 always ends with
						// error level None.
						resetValue();
						errorLevelEditor.SetEnabled(false);
						break;
					case "M2":
					case "M3":
						errorLevelEditor.SetEnabled(true);
						// Q and None are replaced for M2 and M3; for example, switching from M4
						// with Q to M3 sets L.
						if (errorLevelEditor.ControlText == "Q" || errorLevelEditor.ControlText == "None")
						{
							resetValue();
						}
						break;
					case "M4":
					case "Auto":
						errorLevelEditor.SetEnabled(true);
						// Only None is replaced here, so M4 or Auto keeps any other chosen level,
						// such as Q.
						if (errorLevelEditor.ControlText is "None")
						{
							resetValue();
						}
						break;
				}
			};
		}
	}
}
