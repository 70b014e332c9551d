/*
 * Supplies the design-time editing surface for a map legend and for the set of legends on a map.
 * LegendDesigner's constructor publishes the legend's own properties under General, Appearance and
 * Layout. It wraps the legend title in a nested TitleDesigner and registers three style groups.
 * CreateWizard then builds a step-by-step panel whose pages bind to this designer, its Title, its
 * Style or its Action. LegendCollection wraps Map.MapLegends, creates a LegendDesigner for each
 * legend and gives each newly added legend a name not yet used on the map.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Linq;
using static GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel.CommonPages;
using static GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel.LegendPages;
using static GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel.SubitemPages;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
	[Editor(typeof(SmartPanelComponentEditor), typeof(ComponentEditor))]
	internal sealed class LegendDesigner : DockableSubItemDesigner, IItemDesigner<MapLegend>, IWizardProvider
	{
		public LegendDesigner(MapLegend legend) : base(legend)
		{
			if (legend == null)
				throw new ArgumentNullException(nameof(legend));

			Component = legend;
			// Each AddProperty call returns a descriptor; the ones needed later are kept in the
			// public fields below, while the descriptor for Name is discarded.
			AddProperty(legend, l => l.Name, Categories.General);
			AutoFitTextDisabledProperty = AddProperty(legend, l => l.AutoFitTextDisabled, Categories.Appearance);
			// MinFontSize is edited through FontSizeExpressionInfoConverter, which is passed in as
			// an extra attribute.
			MinFontSizeProperty = AddProperty(legend, l => l.MinFontSize, Categories.Appearance, new TypeConverterAttribute(typeof(FontSizeExpressionInfoConverter)));
			InterlacedRowsProperty = AddProperty(legend, l => l.InterlacedRows, Categories.Appearance);
			InterlacedRowsColorProperty = AddProperty(legend, l => l.InterlacedRowsColor, Categories.Appearance);
			EquallySpacedItemsProperty = AddProperty(legend, l => l.EquallySpacedItems, Categories.Appearance);
			TextWrapThresholdProperty = AddProperty(legend, l => l.TextWrapThreshold, Categories.Appearance);

			LayoutProperty = AddProperty(legend, l => l.Layout, Categories.Layout);

			// This must run before the next line, which publishes Title through this designer;
			// constructing TitleDesigner also gives the legend a title object if it had none.
			Title = new TitleDesigner(legend);
			AddProperty(this, d => d.Title, Categories.General);

			Style.SetRdl2008();
			RegisterStyles(this, Style,
						   Styles.Font, Styles.Color, Styles.TextDecoration);
		}

		[Browsable(false)]
		public MapLegend Component { get; private set; }

		public readonly PropertyDescriptor LayoutProperty;
		public readonly PropertyDescriptor InterlacedRowsProperty;
		public readonly PropertyDescriptor InterlacedRowsColorProperty;
		public readonly PropertyDescriptor AutoFitTextDisabledProperty;
		public readonly PropertyDescriptor MinFontSizeProperty;

		public readonly PropertyDescriptor EquallySpacedItemsProperty;
		public readonly PropertyDescriptor TextWrapThresholdProperty;

		public TitleDesigner Title { get; private set; }

		internal sealed class TitleDesigner : ItemDesignerBase, IWizardProvider
		{
			public TitleDesigner(MapLegend legend)
			{
				// Constructing the designer changes the model: a legend with no MapLegendTitle is
				// given a new empty one, so the properties below always have a target.
				var title = legend.MapLegendTitle ?? new MapLegendTitle();
				legend.MapLegendTitle = title;
				CaptionProperty = AddProperty(title, t => t.Caption);
				TitleSeparatorProperty = AddProperty(title, t => t.TitleSeparator);
				TitleSeparatorColorProperty = AddProperty(title, t => t.TitleSeparatorColor);
				// The same rule applies to the title's style: a missing Style is created and
				// stored on the title before it is wrapped.
				Style = new StyleDesigner(title.Style ?? (title.Style = new Style()));
				Style.SetTextAlignTypeConverter<TextAlignEnumExpressionInfoConverter>();
				Style.SetRdl2008();
				RegisterStyles(this, Style, Styles.Font, Styles.Color, Styles.TextDecoration,
							   Styles.BackgroundColor, Styles.TextAlign);
			}

			public readonly PropertyDescriptor CaptionProperty;
			public readonly PropertyDescriptor TitleSeparatorProperty;
			public readonly PropertyDescriptor TitleSeparatorColorProperty;

			public StyleDesigner Style { get; private set; }

			/// <summary>
			/// Builds a single-step wizard for editing the title on its own, using the same caption
			/// and icon as the title step of the legend wizard.
			/// </summary>
			public IWizardNavigator CreateWizard()
			{
				string wizardTitle = MapSmartPanel.LegendPagesTitle;

				WizardGroup wizard = new WizardGroup(null, null, Site);

				DesignerActionPage titlePage = new TitlePage(Site).Attach(this);
				wizard.AddStep(titlePage, wizardTitle, MapSmartPanel.StepTitle, MapSmartPanel.Title_16);

				return wizard;
			}

		}

		/// <summary>
		/// Steps appear in the order they are added: General, Title, Appearance, Font, Visibility,
		/// Navigation. Each page is attached to the object it edits, so the title page goes to the
		/// nested TitleDesigner, Font to Style and Navigation to Action rather than to this
		/// designer.
		/// </summary>
		public IWizardNavigator CreateWizard()
		{
			string wizardTitle = MapSmartPanel.LegendPagesTitle;

			WizardGroup wizard = new WizardGroup(null, null, Site);

			DesignerActionPage generalPage = new GeneralPage(Site).Attach(this);
			wizard.AddStep(generalPage, wizardTitle, MapSmartPanel.StepGeneral, MapSmartPanel.General_16);

			DesignerActionPage titlePage = new TitlePage(Site).Attach(Title);
			wizard.AddStep(titlePage, wizardTitle, MapSmartPanel.StepTitle, MapSmartPanel.Title_16);

			DesignerActionPage appearancePage = new AppearancePage(Site).Attach(this);
			wizard.AddStep(appearancePage, wizardTitle, MapSmartPanel.StepAppearance, MapSmartPanel.Appearance_16);

			DesignerActionPage fontPage = new FontPage(Site).Attach(Style);
			wizard.AddStep(fontPage, wizardTitle, MapSmartPanel.StepFont, MapSmartPanel.Font_16);

			DesignerActionPage visibilityPage = new VisibilityPage(Site).Attach(this);
			wizard.AddStep(visibilityPage, wizardTitle, MapSmartPanel.StepVisibility, MapSmartPanel.Visibility_16);

			DesignerActionPage navigationPage = new NavigationPage(Site).Attach(Action);
			wizard.AddStep(navigationPage, wizardTitle, MapSmartPanel.StepNavigation, MapSmartPanel.Navigation_16);

			return wizard;
		}
	}

	internal sealed class LegendCollection : DesignCollection<MapLegend, LegendDesigner>
	{
		LegendCollection(PageReportModel.Map map)
		{
			Map = map;
		}

		/// <summary>
		/// Instances are only made here, because the map must be stored before Initialize runs;
		/// CreateItem reads Map to pick a free name.
		/// </summary>
		public static LegendCollection New(PageReportModel.Map map)
		{
			var col = new LegendCollection(map);
			col.Initialize(map.MapLegends);
			return col;
		}

		PageReportModel.Map Map { get; set; }

		/// <summary>
		/// The type argument is ignored. Names are probed from Legend1 upward with a case-sensitive
		/// comparison until one is unused. With Legend1 and Legend2 present, the loop stops at idx
		/// 3 and returns Legend3; with only Legend2 present, it returns Legend1.
		/// </summary>
		protected override MapLegend CreateItem(Type type)
		{
			int idx = 1;
			while (Map.MapLegends.Any(x => x.Name == "Legend" + idx))
				idx++;

			return new MapLegend
			{
				Name = "Legend" + idx,
			};
		}

		public override LegendDesigner CreateDesigner(MapLegend item)
		{
			return new LegendDesigner(item);
		}
	}
}
