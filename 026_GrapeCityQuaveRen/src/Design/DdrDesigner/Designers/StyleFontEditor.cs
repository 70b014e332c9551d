/*
 * Lays out six font and text-style editors for a style designer in a grid. Each editor is a
 * TypedValueEditor with its label above it. The font family, size, style and weight editors edit
 * the designer's Font object, and each also passes the designer's Font property as its parent. The
 * colour and decoration editors edit properties of the designer itself, so they use the shorter
 * overload. The base container builds the grid and calls CreateControls to fill it.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal sealed class StyleFontEditor : TableLayoutContainer
	{
		private readonly StyleDesigner _designer;

		/// <summary>
		/// The 2 and 3 passed to the base match the Editors indices used in CreateControls: the
		/// first index runs 0 to 1 and the second runs 0 to 2.
		/// </summary>
		public StyleFontEditor(System.IServiceProvider serviceProvider, StyleDesigner designer)
			: base(serviceProvider, designer, false, 2, 3)
		{
			_designer = designer;
			InitializeComponent();
		}

		/// <summary>
		/// The overload takes a parent component and property name. It is used for values that live
		/// on a sub-object (Font) reached through a property of another component.
		/// </summary>
		private TypedValueEditor CreateEditor(string labelText, object component, string propertyName, object parentComponent, string parentPropertyName)
		{
			return new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, labelText, component, propertyName, parentComponent, parentPropertyName);
		}

		private TypedValueEditor CreateEditor(string labelText, object component, string propertyName)
		{
			return new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, labelText, component, propertyName);
		}

		/// <summary>
		/// Fills the grid row by row: family and size, then style and weight, then colour and
		/// decoration. The first index is the position within a row.
		/// </summary>
		protected override void CreateControls(object mapSubItemLocation)
		{
			Editors[0, 0] = CreateEditor(GrapeCity.QuaveRen.Design.Resources.CommonSmartPanel.FontFamily, _designer.Font, _designer.Font.FontFamilyProperty.Name, _designer, _designer.FontProperty.Name);
			Editors[1, 0] = CreateEditor(GrapeCity.QuaveRen.Design.Resources.CommonSmartPanel.FontSize, _designer.Font, _designer.Font.FontSizeProperty.Name, _designer, _designer.FontProperty.Name);

			Editors[0, 1] = CreateEditor(GrapeCity.QuaveRen.Design.Resources.CommonSmartPanel.FontStyle, _designer.Font, _designer.Font.FontStyleProperty.Name, _designer, _designer.FontProperty.Name);
			Editors[1, 1] = CreateEditor(GrapeCity.QuaveRen.Design.Resources.CommonSmartPanel.FontWeight, _designer.Font, _designer.Font.FontWeightProperty.Name, _designer, _designer.FontProperty.Name);

			Editors[0, 2] = CreateEditor(GrapeCity.QuaveRen.Design.Resources.CommonSmartPanel.FontColor, _designer, _designer.ColorProperty.Name);
			Editors[1, 2] = CreateEditor(GrapeCity.QuaveRen.Design.Resources.CommonSmartPanel.FontDecoration, _designer, _designer.TextDecorationProperty.Name);
		}
	}
}
