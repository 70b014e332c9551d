/*
 * Shows the GS1 composite type and value as two typed-value editors in one row, matching the 2 by
 * 1 grid passed to the base. Each editor puts its label above.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.SmartPanel
{
	internal sealed class GS1CompositeOptionsEditor : TableLayoutContainer
	{
		private readonly string _typeProperty;
		private readonly string _valueProperty;
		private readonly string _parentPropertyName;

		public GS1CompositeOptionsEditor(IServiceProvider serviceProvider, object owner, bool isPageBarcode)
			 : base(serviceProvider, owner, false, 2, 1)
		{
			// A page barcode binds "GS1CompositeType" directly on the owner. Otherwise "Type" is
			// passed with "GS1Composite" as the parent property, and the value property follows
			// the same rule.
			_typeProperty = isPageBarcode ? "GS1CompositeType" : "Type";
			_valueProperty = isPageBarcode ? "GS1CompositeValue" : "Value";
			_parentPropertyName = isPageBarcode ? string.Empty : "GS1Composite";
			this.InitializeComponent();
		}

		protected override void CreateControls(object owner)
		{
			LabelText = BarcodeSmartPanel.GS1CompositeOptions;

			Editors[0, 0] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.GS1CompositeOptionsType, owner, _typeProperty, _parentPropertyName)
			{
				Indentions = 1
			};
			Editors[1, 0] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, BarcodeSmartPanel.GS1CompositeOptionsValue, owner, _valueProperty, _parentPropertyName)
			{
				Indentions = 1
			};
		}
	}
}
