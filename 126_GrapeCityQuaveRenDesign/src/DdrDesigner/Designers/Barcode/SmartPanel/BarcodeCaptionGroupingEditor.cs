/*
 * Shows one editor for the caption-grouping setting of a barcode and tells callers which barcode
 * styles support that setting.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.SmartPanel
{
	internal sealed class BarcodeCaptionGroupingEditor : TableLayoutContainer
	{
		private readonly string _labelText;
		private readonly string _propertyName;
		/// <summary>
		/// Only these five Code 128 and Code 39 styles report caption grouping as available.
		/// </summary>
		private static readonly BarCodeStyle[] StylesWithCaptionGrouping = { BarCodeStyle.Code128, BarCodeStyle.Code39, BarCodeStyle.Code39Extended, BarCodeStyle.Code39Mod43, BarCodeStyle.Code39Mod43Extended };

		public BarcodeCaptionGroupingEditor(IServiceProvider serviceProvider, object owner, string labelText, string propertyName) : base(serviceProvider, owner, false, 1, 1)
		{
			_labelText = labelText;
			_propertyName = propertyName;
			InitializeComponent();
		}

		protected override void CreateControls(object owner)
		{
			LabelText = BarcodeSmartPanel.CaptionGrouping;
			// The caller's label text and property name go to the single editor, while the group
			// caption stays fixed.
			Editors[0, 0] = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, _labelText, owner, _propertyName) { Indentions = 1 };
		}

		public static bool HasCaptionGrouping(BarCodeStyle style)
		{
			// IndexOf returns -1 for any style not in the array, so Code39Mod43 gives true and any
			// unlisted style gives false.
			return Array.IndexOf(StylesWithCaptionGrouping, style) >= 0;
		}
	}
}
