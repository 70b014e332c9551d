/*
 * Builds the designer for a map color scale. It covers the scale's own appearance, border and font
 * settings, plus two nested designers: one for labels and one for the title with its own style.
 * CreateWizard assembles smart-panel pages in a fixed order and attaches each page to the designer
 * that owns its settings. Each nested designer can also produce a one-page wizard of its own.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using static GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel.CommonPages;
using static GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel.MapColorScalePages;
using static GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel.SubitemPages;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using Border = GrapeCity.QuaveRen.PageReportModel.Border;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
	internal sealed class ColorScaleDesigner : DockableSubItemDesigner, IWizardProvider
	{
		/// <summary>
		/// Edits the label settings stored directly on MapColorScale and keeps a public descriptor
		/// for each so pages can bind to them. The format property uses FormatUITypeEditor.
		/// </summary>
		internal sealed class LabelsDesigner : ItemDesignerBase, IWizardProvider
		{
			public readonly PropertyDescriptor DisplayProperty;
			public readonly PropertyDescriptor HideEndLabelsProperty;
			public readonly PropertyDescriptor FormatProperty;
			public readonly PropertyDescriptor PlacementProperty;
			public readonly PropertyDescriptor TickMarkLengthProperty;
			public readonly PropertyDescriptor IntervalProperty;

			public LabelsDesigner(MapColorScale scale)
			{
				DisplayProperty = AddProperty(scale, m => m.LabelBehavior);
				HideEndLabelsProperty = AddProperty(scale, m => m.HideEndLabels);
				FormatProperty = AddProperty(scale, m => m.LabelFormat, new EditorAttribute(typeof(FormatUITypeEditor), typeof(UITypeEditor)));
				PlacementProperty = AddProperty(scale, m => m.LabelPlacement);
				TickMarkLengthProperty = AddProperty(scale, m => m.TickMarkLength);
				IntervalProperty = AddProperty(scale, m => m.LabelInterval);
			}

			/// <summary>
			/// Builds a wizard with a single labels step bound to this designer.
			/// </summary>
			public IWizardNavigator CreateWizard()
			{
				var wizard = new WizardGroup(null, null, Site);

				var labelsPage = new LabelsPage(Site).Attach(this);
				wizard.AddStep(labelsPage, GrapeCity.QuaveRen.Design.Resources.MapSmartPanel.MapColorScalePagesTitle, GrapeCity.QuaveRen.Design.Resources.MapSmartPanel.StepLabels, GrapeCity.QuaveRen.Design.Resources.MapSmartPanel.Labels_16);

				return wizard;
			}
		}

		/// <summary>
		/// Edits the color-scale title: its caption and a style limited to font, color, text
		/// decoration and text alignment.
		/// </summary>
		internal sealed class TitleDesigner : ItemDesignerBase, IWizardProvider
		{
			public readonly PropertyDescriptor CaptionProperty;
			public readonly StyleDesigner Style;

			public TitleDesigner(MapColorScaleTitle title)
			{
				CaptionProperty = AddProperty(title, m => m.Caption);

				// A missing style is created and stored on the title before it is wrapped, so the
				// StyleDesigner and the title share one Style object.
				Style = new StyleDesigner(title.Style ?? (title.Style = new Style()));
				Style.SetTextAlignTypeConverter<TextAlignEnumExpressionInfoConverter>();
				Style.SetRdl2008();

				RegisterStyles(this, Style, Styles.Font, Styles.Color, Styles.TextDecoration, Styles.TextAlign);
			}

			/// <summary>
			/// Builds a wizard with only the title step, attached to this designer.
			/// </summary>
			public IWizardNavigator CreateWizard()
			{
				var wizard = new WizardGroup(null, null, Site);
				
				var titlePage = new TitlePage(Site).Attach(this);
				wizard.AddStep(titlePage, GrapeCity.QuaveRen.Design.Resources.MapSmartPanel.MapColorScalePagesTitle, GrapeCity.QuaveRen.Design.Resources.MapSmartPanel.StepTitle, GrapeCity.QuaveRen.Design.Resources.MapSmartPanel.Labels_16);

				return wizard;
			}
		}

		public readonly PropertyDescriptor ColorBarBorderColorProperty;
		public readonly PropertyDescriptor RangeGapColorProperty;

		public LabelsDesigner Labels { get; private set; }
		public TitleDesigner Title { get; private set; }

		/// <summary>
		/// Title and Labels are assigned first so the Elements-category properties added below read
		/// values that are already set.
		/// </summary>
		public ColorScaleDesigner(MapColorScale colorScale)
			: base(colorScale)
		{
			Title = new TitleDesigner(colorScale.MapColorScaleTitle);
			Labels = new LabelsDesigner(colorScale);

			// Auto size uses the MapColorScale defaults for width, height and size unit, with the
			// unit passed in its string form.
			Size.SetAutoSize(MapColorScale.Defaults.Width, MapColorScale.Defaults.HeightDefaultValue, MapColorScale.Defaults.SizeUnitDefaultValue.ToString());
			AddProperty(colorScale, m => m.NoDataText, Categories.Appearance);
			ColorBarBorderColorProperty = AddProperty(colorScale, m => m.ColorBarBorderColor, Categories.Appearance);
			RangeGapColorProperty = AddProperty(colorScale, m => m.RangeGapColor, Categories.Appearance);


			AddProperty(this, m => m.Title, Categories.Elements);
			AddProperty(this, m => m.Labels, Categories.Elements);

			// Border style properties get non-expandable converters, and only the style groups
			// listed below are registered on this designer.
			Style.SetBordersNotExpandableTypeConverters();
			Style.SetRdl2008();

			RegisterStyles(this, Style, 
						   Styles.BorderStyle, 
						   Styles.BorderWidth,
						   Styles.BorderColor, 
						   Styles.BackgroundColor,
						   Styles.BackgroundGradientType, 
						   Styles.BackgroundGradientEndColor,
						   Styles.ShadowOffset,
						   Styles.Font,
						   Styles.Color,
						   Styles.TextDecoration);

			// The action's smart-panel title reuses the color-scale pages title.
			Action.SmartPanelTitle = MapSmartPanel.MapColorScalePagesTitle;
		}

		/// <summary>
		/// Pages appear in this order: general, labels, title, appearance, font, visibility,
		/// navigation. The labels and title pages bind to the nested designers, the font page to
		/// Style and the navigation page to Action. All steps share the color-scale category.
		/// </summary>
		public IWizardNavigator CreateWizard()
		{
			var category = MapSmartPanel.MapColorScalePagesTitle;

			var wizard = new WizardGroup(null, null, Site);

			var generalPage = new GeneralPage(Site).Attach(this);
			wizard.AddStep(generalPage, category, GrapeCity.QuaveRen.Design.Resources.MapSmartPanel.StepGeneral, GrapeCity.QuaveRen.Design.Resources.MapSmartPanel.General_16);

			var labelsPage = new LabelsPage(Site).Attach(Labels);
			wizard.AddStep(labelsPage, category, GrapeCity.QuaveRen.Design.Resources.MapSmartPanel.StepLabels, GrapeCity.QuaveRen.Design.Resources.MapSmartPanel.Labels_16);

			var titlePage = new TitlePage(Site).Attach(Title);
			wizard.AddStep(titlePage, category, GrapeCity.QuaveRen.Design.Resources.MapSmartPanel.StepTitle, GrapeCity.QuaveRen.Design.Resources.MapSmartPanel.Title_16);

			var appearancePage = new AppearancePage(Site).Attach(this);
			wizard.AddStep(appearancePage, category, MapSmartPanel.StepAppearance, MapSmartPanel.Appearance_16);

			var fontPage = new FontPage(Site).Attach(Style);
			wizard.AddStep(fontPage, category, MapSmartPanel.StepFont, MapSmartPanel.Font_16);

			var visibilityPage = new VisibilityPage(Site).Attach(this);
			wizard.AddStep(visibilityPage, category, MapSmartPanel.StepVisibility, MapSmartPanel.Visibility_16);

			var navigationPage = new NavigationPage(Site).Attach(Action);
			wizard.AddStep(navigationPage, category, MapSmartPanel.StepNavigation, MapSmartPanel.Navigation_16);

			return wizard;
		}
	}
}
