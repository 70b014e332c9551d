/*
 * Builds the property pages that the designer's smart panel shows for a table-of-contents level.
 * Each nested page passes its panel key to ItemBasePage. Its InitializeControls override then adds
 * the editors for one group of level settings: name, background color, font, or padding and other
 * format options. The editors are bound to the level designer or to its Style.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using IServiceProvider = System.IServiceProvider;
using Styles = GrapeCity.QuaveRen.Design.Styles;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.ToC
{
	internal static class LevelPages
	{
		internal class GeneralPage : ItemBasePage<TocDesigner.LevelDesigner>
		{
			public GeneralPage(IServiceProvider serviceProvider)
				: base(serviceProvider, "General_Panel")
			{
			}

			protected override void InitializeControls(Control.ControlCollection controls,
				TocDesigner.LevelDesigner designer)
			{
				// The one editor on this page is for the level's name, and its property name comes
				// from the designer's NameProperty rather than from a literal string.
				AddEditor(ToCSmartPanel.LevelGeneralNameText, designer, designer.NameProperty.Name);
			}
		}

		internal class AppearancePage : ItemBasePage<TocDesigner.LevelDesigner>
		{
			public AppearancePage(IServiceProvider serviceProvider)
				: base(serviceProvider, "Appearance_Panel")
			{
			}

			protected override void InitializeControls(Control.ControlCollection controls,
				TocDesigner.LevelDesigner designer)
			{
				// The heading is added to controls before AddEditor runs, so it comes ahead of the
				// background color editor that follows it.
				controls.Add(new ControlGroupHeadingLabel(ServiceProvider)
				{
					Text = CommonSmartPanel.BackgroundLabel
				});
				AddEditor(CommonSmartPanel.BackgroundColorLabel, designer,
					Styles.BackgroundColor).Indent();
			}
		}

		internal class FontPage : ItemBasePage<TocDesigner.LevelDesigner>
		{
			public FontPage(IServiceProvider serviceProvider)
				: base(serviceProvider, "Font_Panel")
			{
			}

			protected override void InitializeControls(Control.ControlCollection controls, TocDesigner.LevelDesigner designer)
			{
				AddHeader(CommonSmartPanel.Font);
				// The font editor gets the level's Style object itself, not a target object paired
				// with a property name as the other editors do.
				controls.Add(new StyleFontEditor(ServiceProvider, designer.Style).Indent());
			}
		}

		internal class FormatPage : ItemBasePage<TocDesigner.LevelDesigner>
		{
			public FormatPage(IServiceProvider serviceProvider)
					: base(serviceProvider, "Format_Panel")
			{
			}

			protected override void InitializeControls(Control.ControlCollection controls,
				TocDesigner.LevelDesigner designer)
			{
				var style = designer.Style;

				controls.Add(new ControlGroupHeadingLabel(ServiceProvider)
				{
					Text = ToCSmartPanel.PaddingLabel
				});

				// Each inner brace pair is one table row of two editors: left and top padding,
				// then right and bottom padding, then fill character with text indent, then the
				// two display switches.
				AddTable(new TypedValueEditor[,]
				{
					#region Padding

					{
						CreateEditor(ToCSmartPanel.FormatLeftLabel, style.Padding, style.Padding.LeftProperty.Name, style, style.PaddingProperty.Name),
						CreateEditor(ToCSmartPanel.FormatTopLabel, style.Padding, style.Padding.TopProperty.Name, style, style.PaddingProperty.Name)
					},
					{
						CreateEditor(ToCSmartPanel.FormatRightLabel, style.Padding, style.Padding.RightProperty.Name, style, style.PaddingProperty.Name),
						CreateEditor(ToCSmartPanel.FormatBottomLabel, style.Padding, style.Padding.BottomProperty.Name, style, style.PaddingProperty.Name)
					},

					#endregion

					#region Other

					{
						CreateEditor(ToCSmartPanel.FormatLeadingCharacterLabel, designer, style.FillCharacterProperty.Name),
						CreateEditor(ToCSmartPanel.FormatTextIndent, designer, style.TextIndentProperty.Name)
					},
					{
						CreateEditor(ToCSmartPanel.FormatDisplayFillCharacters, designer, style.DisplayFillCharactersProperty.Name),
						CreateEditor(ToCSmartPanel.FormatDisplayPageNumber, designer, style.DisplayPageNumberProperty.Name)
					}

					#endregion
				});
			}
		}
	}
}
