/*
 * Gives design-time support to a subreport report item. A nested body glyph paints the item's
 * surface: a control-colored fill, a raised border while the item is unbound, and the referenced
 * report name centered as a caption. The designer adds shadow properties and a smart-tag action
 * list. Action-list commands set a private target page, ask the action UI service to show the
 * panel, then reset the target to HomePage. CreateWizard opens the parameters panel only if it
 * runs while that target still reads Parameters.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
	using GrapeCity.QuaveRen.Design.Resources;
	using static GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;
	using GrapeCity.QuaveRen.PageReportModel;
	using GrapeCity.Enterprise.Data.DataEngine.Expressions;
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Drawing;
	using System.Linq.Expressions;
	using System.Windows.Forms;
	using CommandID = System.ComponentModel.Design.CommandID;

	[ToolboxItem(false)]
	public sealed class SubreportDesigner : ReportItemDesigner, IWizardProvider
	{
		/// <summary>
		/// Glyph that covers the designer's body and draws the subreport's appearance itself,
		/// because the glyph background is transparent.
		/// </summary>
		private sealed class SubreportBodyGlyph : ControlBodyGlyph
		{
			private readonly SubreportDesigner _designer;

			public SubreportBodyGlyph(BehaviorService behaviorService, SubreportDesigner designer)
				: base(behaviorService, designer, null)
			{
				_designer = designer;
			}

			private SubreportDesigner Designer => _designer;

			/// <summary>
			/// Paints the background, the border of an unbound item and the caption.
			/// </summary>
			/// <param name="pe">The paint event arguments to paint with.</param>
			public override void Paint(PaintEventArgs pe)
			{
				// The fill comes first so the border and caption draw on top of it; base.Paint
				// runs last, after the brush is disposed.
				using (var bkgBrush = GetBackgroundBrush())
				{
					pe.Graphics.FillRectangle(bkgBrush, pe.ClipRectangle);
					ReportItemDesigner designer;
					// The raised 3D border is drawn only when Utils.IsBound reports false for this
					// glyph.
					if (!Utils.IsBound(this, out designer))
					{
						ControlPaint.DrawBorder3D(
							pe.Graphics,
							pe.ClipRectangle,
							Border3DStyle.RaisedOuter);
					}
					DrawCaption(pe);
				}

				base.Paint(pe);
			}

			internal void DrawCaption(PaintEventArgs pe)
			{
				// The caption is the name of the referenced report, read fresh on every paint.
				var caption = Designer.ReportItem.ReportName;
				using (var fgBrush = GetForegroundBrush())
				{
					using (var font = GetCaptionFont())
					{
						// Passing the clip width makes long names wrap within the item instead of
						// spilling past it.
						var textSize = pe.Graphics.MeasureString(caption, font, pe.ClipRectangle.Width);

						// Clip height and width are ints, so halving them truncates before the
						// float text size is subtracted: a 200x101 clip with 80x14 text gives
						// topPadding 50-7=43 and leftPadding 100-40=60.
						var topPadding = pe.ClipRectangle.Height / 2 - textSize.Height / 2;
						var leftPadding = pe.ClipRectangle.Width / 2 - textSize.Width / 2;

						var textRect =
							new RectangleF(
								pe.ClipRectangle.Left + leftPadding,
								pe.ClipRectangle.Top + topPadding,
								textSize.Width,
								textSize.Height);

						pe.Graphics.DrawString(caption, font, fgBrush, textRect);
					}
				}
			}

			/// <summary>
			/// Each brush and font helper returns a new object that the caller owns and disposes
			/// through its using block.
			/// </summary>
			private Brush GetBackgroundBrush()
			{
				// The glyph sets the background to Transparent. Since we are painting inside
				// the body of the designer we have to paint the back color manually. We don't
				// just paint the the background in the designer background because other things
				// we do expect the glyph to take on the color of the back material.
				return new SolidBrush(Color.FromKnownColor(KnownColor.Control));
			}

			private Brush GetForegroundBrush()
			{
				return new SolidBrush(Color.FromKnownColor(KnownColor.ControlText));
			}

			private Font GetCaptionFont()
			{
				// Fixed 8-point generic sans-serif font, so the caption ignores the item's own
				// Font style.
				return new Font(FontFamily.GenericSansSerif.Name, 8.0f);
			}
		}

		/// <summary>
		/// Created lazily by ControlGlyph and reused for every later access.
		/// </summary>
		private SubreportBodyGlyph _controlGlyph;
		/// <summary>
		/// Read by CreateWizard; its default is HomePage, the enum's first member.
		/// </summary>
		private SmartPanelPage _smartPanelTarget;

		/// <summary>
		/// Hides the base property with a typed view; null when the component is not a Subreport.
		/// </summary>
		internal Subreport ReportItem => base.ReportItem as Subreport;

		/// <summary>
		/// Provide a mechanism for the designer to provide
		/// special behavior for the different control styles
		/// during paint and hittest operations. The default
		/// glyph is rectangular to support the behavior of controls
		/// such as labels. Subclasses such as 'TextBox" override
		/// this to support behavior such as border sizing.
		/// </summary>
		public override Glyph ControlGlyph
		{
			get
			{
				if (_controlGlyph == null)
				{
					// Built on first access, so BehaviorService must be available by the time the
					// glyph is first requested.
					_controlGlyph = new SubreportBodyGlyph(BehaviorService, this);
				}

				return _controlGlyph;
			}
		}

		public SubreportDesigner()
		{
			// Property proxies are registered in the constructor, before Initialize attaches a
			// component.
			AddShadowProxies();
		}

		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			// Reads component.Site directly, so the component must already be sited.
			AccessibleName = component.Site.Name;
			// The action list constructor throws ArgumentException unless ReportItem is a
			// Subreport, so this must follow base.Initialize.
			ActionLists.Add(new SubreportActionList(this));
		}

		private SmartPanelPage SmartPanelTarget
		{
			set { _smartPanelTarget = value; }
		}

		public IWizardNavigator CreateWizard()
		{
			if (_smartPanelTarget == SmartPanelPage.Parameters)
			{
				// Parameters is set only for the length of the ShowUI call in OnInvokeSmartPanels;
				// every other time the home-page wizard is built.
				return SubreportWizard.BuildParametersSmartPanel(this);
			}
			return SubreportWizard.CreateHomePageWizard(this);
		}

		public override void CopyReportItemProperties(ReportItem fromItem)
		{
			var item = fromItem as Subreport;
			// Silently does nothing unless both this item and the source are subreports.
			if (ReportItem == null || item == null) return;
			ReportItem.KeepTogether = item.KeepTogether;
			ReportItem.MergeTransactions = item.MergeTransactions;
			ReportItem.SubstituteThemeOnSubreport = item.SubstituteThemeOnSubreport;
			ReportItem.InheritStyleSheet = item.InheritStyleSheet;
			ReportItem.ReportName = item.ReportName;
			// Appends the source parameters after any this item already has instead of replacing
			// them.
			ReportItem.Parameters.AddRange(item.Parameters);
			ReportItem.NoRows = item.NoRows;
			ReportItem.PageName = item.PageName;
		}

		protected override bool IsApplicable(string propertyName)
		{
			// RepeatWith is hidden for subreports whatever the base class decides.
			return propertyName != "RepeatWith" && base.IsApplicable(propertyName);
		}

		/// <summary>
		/// Style subset exposed through StyleProperties; one static array is shared by every
		/// designer instance.
		/// </summary>
		private static readonly Styles[] StylesArray =
		{
			Styles.BorderColor,
			Styles.BorderStyle,
			Styles.BorderWidth,
			Styles.Color,
			Styles.Font,
			Styles.Format,
			Styles.Padding,
			Styles.TextAlign,
			Styles.TextDecoration,
			Styles.VerticalAlign,
			Styles.Calendar,
			Styles.Direction,
			Styles.Language,
			Styles.NumeralLanguage,
			Styles.NumeralVariant,
			Styles.UnicodeBiDi,
			Styles.WritingMode
		};

		public override Styles[] StyleProperties => StylesArray;

		private sealed class SubreportActionList : FormatActionList
		{
			/// <summary>
			/// Command set GUIDs and IDs compared against the executing CommandID in
			/// OnInvokeSmartPanels.
			/// </summary>
			private const string StandardCommandSetGuid = "5efc7975-14bc-11cf-9b2b-00aa00573819";
			private const string EditParametersCommandSetGuid = "5A7F6AA2-6474-4897-AB24-DEAA14C3926F";
			private const int PropSheetOrPropertiesCommandId = 397;
			private const int PropertiesWindowCommandId = 28;
			private const int EditParametersCommandId = 61466;

			/// <summary>
			/// Captured once at construction from the designer's typed ReportItem.
			/// </summary>
			private Subreport subreport;
			private readonly SubreportDesigner designer;

			public SubreportActionList(SubreportDesigner designer)
				: base(designer.Component)
			{
				this.designer = designer;
				this.subreport = designer.ReportItem;
				if (subreport == null)
				{
					throw new ArgumentException($"{nameof(designer)}");
				}
			}

			public override DesignerActionItemCollection GetSortedActionItems()
			{
				var col = new DesignerActionItemCollection();

				// The two headers are added before any property item.
				col.Add(new DesignerActionHeaderItem("Appearance"));
				col.Add(new DesignerActionHeaderItem("Data"));

				// Walks every shadow property descriptor the designer holds and keeps those
				// IsDesignerProperty accepts for Subreport.
				foreach (PropertyDescriptor propertyDescriptor in designer.ShadowProperties.PropertyDescriptors)
				{
					if (IsDesignerProperty(propertyDescriptor, typeof(Subreport)))
					{
						col.Add(new DesignerActionPropertyItem(propertyDescriptor,
							propertyDescriptor.ComponentType == typeof(SubreportDesigner) ? (IComponent)designer : designer.ReportItem));
					}
				}

				// Command items are appended after the property items.
				InferCommandItems(this, col);

				return col;
			}

			[UICommand(EditParametersCommandSetGuid, EditParametersCommandId)]
			[UICommand(StandardCommandSetGuid, PropSheetOrPropertiesCommandId)]
			private CommandStatus OnInvokeSmartPanels(ICollection paramsIn, out ICollection paramsOut)
			{
				// The command that triggered this handler is read from the execution context to
				// tell the two attributed commands apart.
				var cmd = PeekExecutionContext() as CommandID;
				paramsOut = null;

				// Do not open smartpanel in case of deleted component
				if (designer == null || designer.ReportItem == null)
					return CommandStatus.NoError;

				// Any other command ID leaves the target page as it was.
				if (cmd.ID == PropSheetOrPropertiesCommandId || cmd.ID == PropertiesWindowCommandId)
				{
					designer.SmartPanelTarget = SmartPanelPage.HomePage;
				}
				else if (cmd.ID == EditParametersCommandId)
				{
					designer.SmartPanelTarget = SmartPanelPage.Parameters;
				}
				// The panel is shown only for a sited component, since the UI service is looked up
				// through the site.
				if (Component != null && Component.Site != null)
				{
					(Component.Site.GetService(typeof(DesignerActionUIService)) as DesignerActionUIService).ShowUI(Component);
				}

				// Restoring HomePage means later wizard requests from other paths open the home
				// page.
				designer.SmartPanelTarget = SmartPanelPage.HomePage;

				return CommandStatus.NoError;
			}
		}

		#region Shadow Properties
		/// <summary>
		/// Each shadow property forwards straight to ReportItem, so using it on a non-Subreport
		/// component throws NullReferenceException.
		/// </summary>
		[Category("Data")]
		[ShadowProperty(ResourceKey.PropertyMergeTransactions, ResourceKey.PropertyMergeTransactionsDescription)]
		internal bool MergeTransactions
		{
			get => ReportItem.MergeTransactions;
			set => ReportItem.MergeTransactions = value;
		}

		[Category("Data")]
		[ShadowProperty(ResourceKey.PropertyParameters, ResourceKey.PropertyParametersDescription)]
		internal ParameterCollection Parameters => ReportItem.Parameters;

		[ShadowProperty(ResourceKey.PropertyReportName, ResourceKey.PropertyReportNameDescription, true)]
		internal string ReportName
		{
			get => ReportItem.ReportName;
			set => ReportItem.ReportName = value;
		}

		[ShadowProperty(ResourceKey.PropertyOverflowName, ResourceKey.PropertyOverflowNameDescription)]
		[Category("Data")]
		[FplOnly]
		internal string OverflowName
		{
			get => ReportItem.OverflowName;
			set => ReportItem.OverflowName = value;
		}
		#endregion

		//Category attribute reversion for other properties
		private void AddShadowProxies()
		{
			// A throwaway Subreport passed alongside each property selector; it is not the
			// designed item.
			var subreport = new Subreport();
			// Each proxy pairs a Subreport property with a category plus description and display
			// name from CommonResources.
			AddProperty(subreport, x => x.KeepTogether,
				 Categories.Layout,
				 new DescriptionAttribute(CommonResources.PropertyKeepTogetherDescription),
				 new DisplayNameAttribute(CommonResources.PropertyKeepTogether));
			AddProperty(subreport, x => x.NoRows,
				Categories.Data,
				new DescriptionAttribute(CommonResources.PropertyNoRowsDescription),
				new DisplayNameAttribute(CommonResources.PropertyNoRows));
			AddProperty(subreport, x => x.SubstituteThemeOnSubreport,
				CategoryAttribute.Default,
				new DescriptionAttribute(CommonResources.PropertySubstituteThemeOnSubreportDescription),
				new DisplayNameAttribute(CommonResources.PropertySubstituteThemeOnSubreport));
			AddProperty(subreport, x => x.InheritStyleSheet,
				CategoryAttribute.Default,
				new DescriptionAttribute(CommonResources.PropertyInheritStyleSheetDescription),
				new DisplayNameAttribute(CommonResources.PropertyInheritStyleSheet));
			// PageName is the only proxy registered without a category argument.
			AddProperty(subreport, x => x.PageName, 
				new DescriptionAttribute(CommonResources.PropertyPageNameDescription),
				new DisplayNameAttribute(CommonResources.PropertyPageName));
		}

		/// <summary>
		/// Selects which smart panel page CreateWizard builds.
		/// </summary>
		private enum SmartPanelPage
		{
			HomePage,
			Parameters
		}
	}
}
