/*
 * Edits the barcode symbology through a table container declared with three rows and one column,
 * where CreateControls fills only cell [0,0]. That cell holds a labelled, indented editor for the
 * caller's property, exposed through SymbologyEditor.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.SmartPanel
{
	internal sealed class BarcodeSymbologyEditor : TableLayoutContainer
	{
		private readonly string _labelText;
		private readonly string _propertyName;

		public BarcodeSymbologyEditor(IServiceProvider serviceProvider, object owner, string labelText, string propertyName)
			: base(serviceProvider, owner, false, 3, 1)
		{
			_labelText = labelText;
			_propertyName = propertyName;
			InitializeComponent();
		}

		protected override void CreateControls(object owner)
		{
			Editors[0, 0] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, _labelText, owner, _propertyName)
				{Indentions = 1};
		}

		/// <summary>
		/// Returns the editor CreateControls stored in cell [0,0], so callers reach the same
		/// instance the container lays out.
		/// </summary>
		public TypedValueEditor SymbologyEditor => Editors[0, 0];
	}
}
