/*
 * Builds the smart-panel pages that edit a map title through its MapTitleDesigner: a general page,
 * an appearance page and a font page. Each page overrides InitializeControls, which receives the
 * designer and the panel's control collection and fills it with editors bound to designer
 * properties or style names. Editors given in a two-dimensional array are laid out by
 * TableLayoutContainer.Create as a grid of rows and columns, and a null cell leaves that slot
 * empty. The appearance page lets the shared map appearance page add its editors first and then
 * appends one extra row.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using Actions = GrapeCity.QuaveRen.Design.Resources.MapSmartPanel;
using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel
{
	using Common = GrapeCity.QuaveRen.Design.Resources.CommonSmartPanel;

	static class MapTitlePages
	{
		#region PageTitle

		#region General Page

		public class GeneralPage : ItemBasePage<MapTitleDesigner>
		{
			#region Ctor

			public GeneralPage(IServiceProvider serviceProvider)
				: base(serviceProvider, "General_Panel")
			{
			}

			#endregion

			protected override void InitializeControls(Control.ControlCollection controls, MapTitleDesigner designer)
			{
				// The location editor is given the designer's Location and the resource text for
				// the dock-outside-root option; it and the title text editor are added before the
				// alignment grid.
				MapSubItemLocationEditor locationEditor = new MapSubItemLocationEditor(ServiceProvider, designer.Location, Actions.MapTitleDockOutsideRoot);
				TypedValueEditor titleTextEditor = CreateEditor(Common.TextLabel, designer, designer.TextProperty.Name);
				controls.Add(locationEditor);
				controls.Add(titleTextEditor);

				// Two rows of two columns: horizontal and vertical alignment, then the angle
				// editor with a null right cell, so the second row has one editor.
				controls.Add(TableLayoutContainer.Create(ServiceProvider,
														 new TypedValueEditor[,]
							{
								{
									// Horizontal Alignment Editor, Vertical Alignment Editor
									CreateEditor(Common.HorizontalAlignmentLabel, designer, Styles.TextAlign),
									CreateEditor(Common.VerticalAlignmentLabel, designer, Styles.VerticalAlign),
								},
								{
									// Map Angle Editor, N/A
									CreateEditor(Actions.AngleLabel, designer, designer.AngleProperty.Name), null,
								}
							}));
			}
		}
		#endregion

		#region Appearance Page
		public class AppearancePage : MapPages.AppearancePage<MapTitleDesigner>
		{
			public AppearancePage(IServiceProvider serviceProvider)
				: base(serviceProvider)
			{
			}

			protected override void InitializeControls(Control.ControlCollection controls, MapTitleDesigner designer)
			{
				// The base call runs first so that the shadow row is appended after the shared
				// appearance editors.
				base.InitializeControls(controls, designer);

				// add shadow editors: offset & text offset 
				AddTable(new TypedValueEditor[,]
					{
						{
							CreateEditor(Actions.ShadowOffsetLabel, designer, Styles.ShadowOffset),
							CreateEditor(Actions.TextShadowOffsetLabel, designer, designer.TextShadowOffsetProperty.Name)
						}
					});

			}
		}
		#endregion

		#region Map Title Font Panel
		/// <summary>
		/// Map Title Font Panel
		/// </summary>
		public class FontPage : ItemBasePage<MapTitleDesigner>
		{

			#region Ctor

			public FontPage(IServiceProvider serviceProvider)
				: base(serviceProvider, "Font_Panel")
			{
			}

			#endregion

			protected override void InitializeControls(Control.ControlCollection controls, MapTitleDesigner designer)
			{
				// Font editors use the overload that takes both the font sub-property and the
				// owning style's Font property name, so each edit is tied to the style's Font
				// member as well as to the font field.
				var textStyle = designer.Style;

				controls.Add(new ControlGroupHeadingLabel(ServiceProvider) { Text = Common.Font });

				var font = textStyle.Font;

				// The grid has three rows: family and size, style and weight, colour and
				// decoration. The last row binds to the text style itself rather than to the font,
				// and Indent is applied to the whole grid under the Font heading added above.
				controls.Add(TableLayoutContainer.Create(ServiceProvider,
														 new TypedValueEditor[,]
						{
							{
								// Font Family Editor, Font Size Editor,
								CreateEditor(Common.FontFamily, font, font.FontFamilyProperty.Name, textStyle, textStyle.FontProperty.Name),
								CreateEditor(Common.FontSize, font, font.FontSizeProperty.Name, textStyle, textStyle.FontProperty.Name),
							},
							{
								// Font Style Editor, Font Weight Editor
								CreateEditor(Common.FontStyle, font, font.FontStyleProperty.Name, textStyle, textStyle.FontProperty.Name),
								CreateEditor(Common.FontWeight, font, font.FontWeightProperty.Name, textStyle, textStyle.FontProperty.Name),
							},
							{
								// Font Color Editor, Text Decoration Editor
								CreateEditor(Common.FontColor, textStyle, textStyle.ColorProperty.Name),
								CreateEditor(Common.FontDecoration, textStyle, textStyle.TextDecorationProperty.Name)
							}
						}).Indent());
			}
		}
		#endregion //MapTitleFontPage
		#endregion //PageTitle
	}
}
