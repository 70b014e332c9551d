/*
 * Shows the EAN-128 FNC1 resolution, module size and bar adjustment as three typed-value editors
 * in one row, matching the 3 by 1 grid passed to the base. Each editor puts its label above and is
 * indented one level.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.SmartPanel
{
	internal sealed class Ean128Fnc1OptionsEditor : TableLayoutContainer
	{
		private readonly string _dpiProperty;
		private readonly string _moduleSizeProperty;
		private readonly string _barAdjustProperty;
		private readonly string _parentPropertyName;
		public Ean128Fnc1OptionsEditor(IServiceProvider serviceProvider, object owner, bool isPageBarcode)
			 : base(serviceProvider, owner, false, 3, 1)
		{
			// A page barcode binds prefixed names directly on the owner, for example
			// "Ean128Fnc1Dpi". Otherwise the short name, such as "Dpi", is passed with "Code128"
			// as the parent property.
			_dpiProperty = isPageBarcode ? "Ean128Fnc1Dpi" : "Dpi";
			_moduleSizeProperty = isPageBarcode ? "Ean128Fnc1ModuleSize" : "ModuleSize";
			_barAdjustProperty = isPageBarcode ? "Ean128Fnc1BarAdjust" : "BarAdjust";
			_parentPropertyName = isPageBarcode ? string.Empty : "Code128";
			this.InitializeComponent();
		}
		protected override void CreateControls(object owner)
		{
			LabelText = BarcodeSmartPanel.Ean128Fnc1Options;

			Editors[0, 0] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.Resolution, owner, _dpiProperty, _parentPropertyName)
			{
				Indentions = 1
			};
			Editors[1, 0] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.Ean128Fnc1OptionsModuleSize, owner, _moduleSizeProperty, _parentPropertyName)
			{
				Indentions = 1
			};
			Editors[2, 0] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.Ean128Fnc1OptionsBarAdjust, owner, _barAdjustProperty, _parentPropertyName)
			{
				Indentions = 1
			};
		}
	}
}
