/*
 * Edits caption grouping for a barcode through a one-row, one-column table container. The
 * container holds a single unlabelled, indented editor for the property the caller names on the
 * owner, under a caption grouping heading. A static lookup reports whether a symbology is one of
 * the styles listed here, so callers can decide whether the editor applies.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;
using BarcodeResources = GrapeCity.QuaveRen.Design.Resources.BarcodeSmartPanel;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.SmartPanel
{
	internal sealed class BarcodeCaptionGroupingEditor : TableLayoutContainer
	{
		private readonly string _labelText;
		private readonly string _propertyName;
		
		/// <summary>
		/// Twelve symbologies count as having caption grouping; any style missing from this array
		/// makes HasCaptionGrouping return false.
		/// </summary>
		private static readonly BarCodeStyle[] StylesWithCaptionGrouping =
			{
				BarCodeStyle.UPC_A, BarCodeStyle.UPC_E0, BarCodeStyle.UPC_E1, BarCodeStyle.EAN_8,
				BarCodeStyle.EAN_13, BarCodeStyle.RSS14, BarCodeStyle.RSS14Stacked,
				BarCodeStyle.RSS14StackedOmnidirectional, BarCodeStyle.RSS14Truncated, BarCodeStyle.RSSExpanded,
				BarCodeStyle.RSSExpandedStacked, BarCodeStyle.RSSLimited
			};


		public BarcodeCaptionGroupingEditor(IServiceProvider serviceProvider, object owner, string labelText, string propertyName)
			: base(serviceProvider, owner, false, 1, 1)
		{
			// Both values are stored before InitializeComponent so CreateControls, which reads
			// them, gets the caller's label and property name.
			_labelText = labelText;
			_propertyName = propertyName;
			InitializeComponent();
		}

		protected override void CreateControls(object owner)
		{
			LabelText = BarcodeResources.CaptionGrouping;
			Editors[0, 0] = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, _labelText, owner, _propertyName)
				{Indentions = 1};
		}

		public static bool HasCaptionGrouping(BarCodeStyle style)
		{
			// Array.IndexOf returns -1 when the style is absent. EAN_13 sits at index 4 and gives
			// true, while a style not listed gives -1 and false.
			return Array.IndexOf(StylesWithCaptionGrouping, style) >= 0;
		}
	}
}
