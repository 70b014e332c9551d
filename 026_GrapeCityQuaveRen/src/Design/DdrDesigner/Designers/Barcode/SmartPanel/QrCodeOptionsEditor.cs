/*
 * Builds the QR Code options panel of seven editors bound to the owner. On a page barcode they
 * bind to QRCode-prefixed properties; otherwise they bind to unprefixed properties under a QRCode
 * parent. Its one dependency is that the Connection checkbox enables or disables the
 * ConnectionNumber editor, once at construction and again on every change of the checkbox.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.SmartPanel
{
	/// <summary>
	/// Designer panel to configure QR Code barcode options.
	/// </summary>
	internal sealed class QRCodeOptionsEditor : TableLayoutContainer
	{
		private readonly bool _isPageBarcode;
		/// <summary>
		/// Both editor fields are assigned in CreateControls and read by
		/// OnConnectionCheckboxValueChanged; they stay null until CreateControls assigns them.
		/// </summary>
		private TypedValueEditor _connectionCheckbox;
		private TypedValueEditor _connectionNumberEditor;
		private readonly string _parentPropertyName;

		/// <summary>Initializes a new instance of the 
		/// <see cref="GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.SmartPanel.QRCodeOptionsEditor"/> class.</summary>
		/// <param name="serviceProvider">Provides runtime services for this component.</param>
		/// <param name="owner">The property's owner.</param>
		/// <param name="isPageBarcode">Indicates whether the editor is used for PageBarcode element.</param>
		public QRCodeOptionsEditor(IServiceProvider serviceProvider, object owner, bool isPageBarcode)
			: base(serviceProvider, owner, false, 2, 4)
		{
			_isPageBarcode = isPageBarcode;
			_parentPropertyName = isPageBarcode ? string.Empty : "QRCode";
			InitializeComponent();
			// Runs the handler once by hand so the connection number editor's enabled state
			// matches the stored Connection value; it reads both editor fields, so it must come
			// after they are assigned.
			OnConnectionCheckboxValueChanged(null, null);
		}

		/// <summary>Called when SectionReportModel text domains are initialized (to override in child control as necessary)</summary>
		/// <param name="owner">The property's owner.</param>
		protected override void CreateControls(object owner)
		{
			LabelText = BarcodeSmartPanel.QRCodeOptions;
			string prefix = _isPageBarcode ? "QRCode" : string.Empty;

			_connectionCheckbox = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel
				.QRCodeOptionsConnection, owner, prefix + "Connection", _parentPropertyName) { Indentions = 1 };
			// The handler is attached here, so every later toggle of the checkbox updates the
			// number editor.
			_connectionCheckbox.ValueChanged += OnConnectionCheckboxValueChanged;
			Editors[0, 0] = _connectionCheckbox;

			_connectionNumberEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel
				.QRCodeOptionsConnectionNumber, owner, prefix + "ConnectionNumber", _parentPropertyName) { Indentions = 1 };
			Editors[1, 0] = _connectionNumberEditor;
			Editors[0, 1] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel
				.QRCodeOptionsErrorLevel, owner, prefix + "ErrorLevel", _parentPropertyName) { Indentions = 1 };
			Editors[1, 1] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel
				.QRCodeOptionsMask, owner, prefix + "Mask", _parentPropertyName) { Indentions = 1 };
			Editors[0, 2] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel
				.QRCodeOptionsModel, owner, prefix + "Model", _parentPropertyName) { Indentions = 1 };
			Editors[1, 2] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel
				.QRCodeOptionsVersion, owner, prefix + "Version", _parentPropertyName) { Indentions = 1 };
			Editors[0, 3] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel
				.QRCodeOptionsEncoding, owner, prefix + "EncodingCodePage", _parentPropertyName) { Indentions = 1 };
		}

		/// <summary>
		/// Casts Value to bool, so the Connection property must yield a bool: false disables the
		/// number editor and true enables it. The sender and e arguments are unused, which is what
		/// allows the constructor to call it with nulls.
		/// </summary>
		private void OnConnectionCheckboxValueChanged(object sender, EventArgs e) =>
			_connectionNumberEditor.Enabled = (bool)_connectionCheckbox.Value;
	}
}
