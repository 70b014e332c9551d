/*
 * Fills a grid of label-above value editors for a style's font and text settings, with the first
 * editor index running 0–1 and the second 0–2. When the base container calls CreateControls, all
 * six cells are filled. Four editors bind to members of the designer's Font object and name the
 * designer's Font property as their parent. Colour and decoration bind to the designer itself.
 */
#region Using directives

using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using System;
using System.Drawing;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;

#endregion

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal sealed class StyleFontEditor : TableLayoutContainer
	{
		/// <summary>
		/// Kept so that CreateControls can reach the font object and the property descriptors it
		/// binds to.
		/// </summary>
		readonly StyleDesigner _designer;

		public StyleFontEditor(IServiceProvider serviceProvider, StyleDesigner designer)
			: base(serviceProvider, designer, false, 2, 3)
		{
			_designer = designer;
			InitializeComponent();
		}

		/// <summary>
		/// This overload also passes a parent component and property, for values nested inside
		/// another property.
		/// </summary>
		TypedValueEditor CreateEditor(string labelText, object component, string propertyName, object parentComponent, string parentPropertyName)
		{
			return new TypedValueEditor(this.ServiceProvider, LayoutStyle.LabelAbove, labelText, component, propertyName, parentComponent, parentPropertyName);
		}

		TypedValueEditor CreateEditor(string labelText, object component, string propertyName)
		{
			return new TypedValueEditor(this.ServiceProvider, LayoutStyle.LabelAbove, labelText, component, propertyName);
		}

		protected override void CreateControls(object mapSubItemLocation)
		{
			// Each font editor edits _designer.Font but names _designer and its Font property as
			// the owning parent.
			this.Editors[0, 0] = CreateEditor(CommonSmartPanel.FontFamily, _designer.Font, _designer.Font.FontFamilyProperty.Name, _designer, _designer.FontProperty.Name);
			this.Editors[1, 0] = CreateEditor(CommonSmartPanel.FontSize, _designer.Font, _designer.Font.FontSizeProperty.Name, _designer, _designer.FontProperty.Name);
			this.Editors[0, 1] = CreateEditor(CommonSmartPanel.FontStyle, _designer.Font, _designer.Font.FontStyleProperty.Name, _designer, _designer.FontProperty.Name);
			this.Editors[1, 1] = CreateEditor(CommonSmartPanel.FontWeight, _designer.Font, _designer.Font.FontWeightProperty.Name, _designer, _designer.FontProperty.Name);
			// Colour and decoration are properties of the designer itself, so these use the
			// overload without a parent.
			this.Editors[0, 2] = CreateEditor(CommonSmartPanel.FontColor, _designer, _designer.ColorProperty.Name);
			this.Editors[1, 2] = CreateEditor(CommonSmartPanel.FontDecoration, _designer, _designer.TextDecorationProperty.Name);
		}
	}
}
