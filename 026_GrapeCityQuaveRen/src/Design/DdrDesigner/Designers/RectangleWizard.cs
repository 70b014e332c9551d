/*
 * Builds the smart-panel wizards for rectangle and shape report items. Each factory assembles five
 * steps in order: general, appearance, visibility, navigation and data output. The shape variant
 * swaps in a general page that carries a shape-style picker and the rounding editor, and an
 * appearance page without roundings. Each page fills itself with DesignerActionContainer groups
 * inside a SuspendLayoutTransaction. ShapeStyleEditor writes the chosen style to the report item
 * and notifies IComponentChangeService. It then raises ShapeStyleChanged, which makes
 * GeneralShapePage show the rounding editor only for shape styles other than Ellipse and
 * Rectangle.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using ShapeStyle = GrapeCity.QuaveRen.Extensibility.Rendering.Components.ShapeStyle;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	static internal class RectangleWizard
	{
		/// <summary>
		/// The order of Steps.Add is the order of the pages. The item's Site serves as the service
		/// provider for the wizard and every page.
		/// </summary>
		public static IWizardNavigator CreateHomePageRectangleWizard(ReportItemDesigner designer)
		{
			var serviceProvider = designer.ReportItem.Site;

			var wizard = new WizardGroup(null, null, serviceProvider);
			wizard.Steps.Add(new WizardStep(wizard, new GeneralPage(designer), RectangleSmartPanel.RectangleSmartPanelGeneralPageTitle, RectangleSmartPanel.RectangleSmartPanelGeneralTitle, RectangleSmartPanel.General_16));
			wizard.Steps.Add(new WizardStep(wizard, new AppearancePage(designer), RectangleSmartPanel.RectangleSmartPanelAppearancePageTitle, RectangleSmartPanel.RectangleSmartPanelAppearanceTitle, RectangleSmartPanel.General_16));
			wizard.Steps.Add(new WizardStep(wizard, new VisibilityPage(designer), RectangleSmartPanel.RectangleSmartPanelVisibilityPageTitle, RectangleSmartPanel.RectangleSmartPanelVisibilityTitle, RectangleSmartPanel.Visibility_16));
			wizard.Steps.Add(new WizardStep(wizard, new NavigationPage(designer), RectangleSmartPanel.RectangleSmartPanelNavigationPageTitle, RectangleSmartPanel.RectangleSmartPanelNavigationTitle, RectangleSmartPanel.Navigation_16));
			wizard.Steps.Add(new WizardStep(wizard, new DataOutputPage(designer), RectangleSmartPanel.RectangleSmartPanelDataOutputPageTitle, RectangleSmartPanel.RectangleSmartPanelDataOutputTitle, RectangleSmartPanel.DataOutput_16));

			return wizard;
		}

		/// <summary>
		/// Shares the visibility, navigation and data output pages with the rectangle wizard but
		/// uses shape titles. Rounding controls live on the general page here instead of the
		/// appearance page.
		/// </summary>
		public static IWizardNavigator CreateHomePageShapeWizard(ReportItemDesigner designer)
		{
			var serviceProvider = designer.ReportItem.Site;

			var wizard = new WizardGroup(null, null, serviceProvider);
			wizard.Steps.Add(new WizardStep(wizard, new GeneralShapePage(designer), RectangleSmartPanel.ShapeSmartPanelGeneralPageTitle, RectangleSmartPanel.RectangleSmartPanelGeneralTitle, RectangleSmartPanel.General_16));
			wizard.Steps.Add(new WizardStep(wizard, new AppearanceShapePage(designer), RectangleSmartPanel.ShapeSmartPanelAppearancePageTitle, RectangleSmartPanel.RectangleSmartPanelAppearanceTitle, RectangleSmartPanel.General_16));
			wizard.Steps.Add(new WizardStep(wizard, new VisibilityPage(designer), RectangleSmartPanel.ShapeSmartPanelVisibilityPageTitle, RectangleSmartPanel.RectangleSmartPanelVisibilityTitle, RectangleSmartPanel.Visibility_16));
			wizard.Steps.Add(new WizardStep(wizard, new NavigationPage(designer), RectangleSmartPanel.ShapeSmartPanelNavigationPageTitle, RectangleSmartPanel.RectangleSmartPanelNavigationTitle, RectangleSmartPanel.Navigation_16));
			wizard.Steps.Add(new WizardStep(wizard, new DataOutputPage(designer), RectangleSmartPanel.ShapeSmartPanelDataOutputPageTitle, RectangleSmartPanel.RectangleSmartPanelDataOutputTitle, RectangleSmartPanel.DataOutput_16));

			return wizard;
		}

		/// <summary>
		/// Fixes useStackLayoutManager to true, so every derived page stacks its groups.
		/// </summary>
		private class RectanglePageBase : ReportItemPageBase
		{
			protected RectanglePageBase(ReportItemDesigner designer, string panelName) : this(designer, true, panelName)
			{
			}

			private RectanglePageBase(ReportItemDesigner designer, bool useStackLayoutManager, string panelName) : base(designer, useStackLayoutManager, panelName)
			{
			}
		}

		#region Pages

		private sealed class GeneralPage : RectanglePageBase
		{
			/// <summary>
			/// The two-argument RectangleGeneralGroup constructor shows page-break editors unless
			/// the report is FPL.
			/// </summary>
			public GeneralPage(ReportItemDesigner designer) : base(designer, "General_Panel")
			{
				using (new SuspendLayoutTransaction(this, true))
					Controls.Add(new RectangleGeneralGroup(ServiceProvider, ReportItem));
			}

			public override Guid UserContext
			{
				get { return SmartPanelHelpConstants.RectangleSPGeneralContext; }
			}
		}

		private sealed class GeneralShapePage : RectanglePageBase
		{
			private readonly RectangleRoundingGroup _rectangleRoundingGroup;

			public GeneralShapePage(ReportItemDesigner designer) : base(designer, "GeneralShape_Panel")
			{
				// ShapeStyleChangedHandler is attached after the editor is built, so the editor's
				// own handler, which writes the value to the report item, runs before the
				// visibility check reads ShapeStyle.
				var shapeStyleEditor = new ShapeStyleEditor(ServiceProvider, designer);
				shapeStyleEditor.ShapeStyleChanged += ShapeStyleChangedHandler;
				_rectangleRoundingGroup = new RectangleRoundingGroup(ServiceProvider, designer);

				using (new SuspendLayoutTransaction(this, true))
				{
					// false omits the page-break and consume-whitespace editors, leaving only the
					// name editor for shapes.
					Controls.Add(new RectangleGeneralGroup(ServiceProvider, ReportItem, false));
					// Initial visibility comes from the current style; later changes update it
					// through ShapeStyleChangedHandler.
					_rectangleRoundingGroup.Visible = ShowRoundingEditor;
					Controls.Add(shapeStyleEditor);
					Controls.Add(_rectangleRoundingGroup);
				}
			}

			public override Guid UserContext
			{
				get { return SmartPanelHelpConstants.RectangleSPGeneralContext; }
			}

			private bool ShowRoundingEditor
			{
				get
				{
					// The page must be given a ShapeDesigner; the explicit cast throws
					// InvalidCastException otherwise.
					var designer = (ShapeDesigner) Designer;
					// Rounding applies only to styles other than Ellipse and plain Rectangle, for
					// example a rounded-rectangle style.
					return designer.ShapeStyle != ExpressionInfo.FromString(ShapeStyle.Ellipse.ToString()) &&
					       designer.ShapeStyle != ExpressionInfo.FromString(ShapeStyle.Rectangle.ToString());
				}
			}

			private void ShapeStyleChangedHandler(object sender, EventArgs e)
			{
				_rectangleRoundingGroup.Visible = ShowRoundingEditor;
			}
		}

		private sealed class VisibilityPage : RectanglePageBase
		{
			public VisibilityPage(ReportItemDesigner designer) : base(designer, "Visibility_Panel")
			{
				// The editor edits the item's Visibility through a wrapper that also holds the
				// item itself.
				var visibilityEditor = new VisibilityEditor(ServiceProvider, new VisibilityWrapper(ReportItem.Visibility, ReportItem));

				using (new SuspendLayoutTransaction(this, true))
					Controls.Add(visibilityEditor);
			}

			public override Guid UserContext
			{
				// Reuses the general help context rather than a visibility-specific one.
				get { return SmartPanelHelpConstants.RectangleSPGeneralContext; }
			}
		}

		private sealed class NavigationPage : ReportItemPageBase
		{
			/// <summary>
			/// Passes true for useStackLayoutManager directly, matching what RectanglePageBase
			/// would pass.
			/// </summary>
			public NavigationPage(ReportItemDesigner designer) : base(designer, true, "Navigation_Panel")
			{
				var documentMapLabelAndBookmarkId = new DocumentMapLabelAndBookmarkId(ServiceProvider, ReportItem);

				using (new SuspendLayoutTransaction(this, true))
					Controls.Add(documentMapLabelAndBookmarkId);
			}

			public override Guid UserContext
			{
				get { return SmartPanelHelpConstants.RectangleSPNavigationContext; }
			}
		}

		private sealed class DataOutputPage : ReportItemPageBase
		{
			public DataOutputPage(ReportItemDesigner designer) : base(designer, true, "DataOutput_Panel")
			{
				using (new SuspendLayoutTransaction(this, true))
				{
					Controls.Add(new ElementNameAndOutputEditor(ServiceProvider, ReportItem, true, true));
				}
			}

			public override Guid UserContext
			{
				get { return SmartPanelHelpConstants.RectangleSPDataOutputContext; }
			}
		}

		private sealed class AppearancePage : RectanglePageBase
		{
			public AppearancePage(ReportItemDesigner designer) : base(designer, "Appearance_Panel")
			{
				using (new SuspendLayoutTransaction(this, true))
				{
					Controls.Add(new RectangleAppearanceGroup(ServiceProvider, designer));
					// Only the rectangle wizard puts the rounding editor on the appearance page;
					// the shape wizard shows it on the general page instead.
					Controls.Add(new RectangleRoundingGroup(ServiceProvider, designer));
				}
			}

			public override Guid UserContext
			{
				// Returns Guid.Empty instead of a help-context constant.
				get { return Guid.Empty; }
			}
		}

		private sealed class AppearanceShapePage : RectanglePageBase
		{
			public AppearanceShapePage(ReportItemDesigner designer) : base(designer, "AppearanceShape_Panel")
			{
				using (new SuspendLayoutTransaction(this, true))
					Controls.Add(new RectangleAppearanceGroup(ServiceProvider, designer));
			}

			public override Guid UserContext
			{
				get { return Guid.Empty; }
			}
		}

		#endregion

		#region DesignerActionContainer

		private sealed class RectangleGeneralGroup : DesignerActionContainer
		{
			/// <summary>
			/// Page breaks are shown unless Utils.IsFplReport reports the item as belonging to an
			/// FPL report.
			/// </summary>
			public RectangleGeneralGroup(IServiceProvider serviceProvider, ReportItem component)
				: this(serviceProvider, component, !Utils.IsFplReport(component))
			{
			}

			public RectangleGeneralGroup(IServiceProvider serviceProvider, ReportItem component, bool showPageBreaks)
				: base(serviceProvider)
			{
				var labelEditor = new ReportItemNameEditor(ServiceProvider, component);
				Controls.Add(labelEditor);

				// With page breaks disabled the group holds only the name editor.
				if (!showPageBreaks)
					return;

				var label = new LabelEx(ServiceProvider, null) { Text = RectangleSmartPanel.RectangleSmartPanelPageBreaksLabel };
				var pageBreakAtStartEditor = new TypedValueEditor(ServiceProvider,
					LayoutStyle.NoLabel,
					RectangleSmartPanel.InsertPageBreakBeforeRectangle,
					component,
					"PageBreakAtStart") { Indentions = 1 };
				var pageBreakAtEndEditor = new TypedValueEditor(ServiceProvider,
					LayoutStyle.NoLabel,
					RectangleSmartPanel.InsertPageBreakAfterRectangle,
					component,
					"PageBreakAtEnd") { Indentions = 1 };
				// The ConsumeWhiteSpace editor is added when the PageReport service, its report or
				// its body is missing, or when the body holds no FixedPage item. A missing link
				// counts the same as having no fixed page.
				var designer = ServiceProvider.GetService(typeof(PageReport)) as PageReport;
				if (designer == null || designer.Report == null || designer.Report.Body == null || !designer.Report.Body.ReportItems.Any(x => x is PageReportModel.FixedPage))
				{
					var consumeWhiteSpaceEditor = new TypedValueEditor(ServiceProvider,
						LayoutStyle.NoLabel,
						RectangleSmartPanel.ConsumeWhiteSpace,
						component,
						"ConsumeWhiteSpace");
					Controls.Add(consumeWhiteSpaceEditor);
				}
				// The controls are added in this order: the optional whitespace editor, then the
				// page-break heading, then the before and after checkboxes.
				Controls.Add(label);
				Controls.Add(pageBreakAtStartEditor);
				Controls.Add(pageBreakAtEndEditor);
			}
		}

		/// <summary>
		/// Wraps a single RectangleRoundingsEditor for the designer's item.
		/// </summary>
		private sealed class RectangleRoundingGroup : DesignerActionContainer
		{
			private readonly ReportItemDesigner _rectangleDesigner;
			private Size _cachedLayoutSize;

			public RectangleRoundingGroup(IServiceProvider serviceProvider, ReportItemDesigner rectangleDesigner)
				: base(serviceProvider, true)
			{
				_rectangleDesigner = rectangleDesigner;
				InitializeComponent();
			}

			private void InitializeComponent()
			{
				var roundingsEditor = new RectangleRoundingsEditor(ServiceProvider, _rectangleDesigner);

				using (new SuspendLayoutTransaction(this, true))
				{
					Controls.Add(roundingsEditor);
					ComponentsToDispose.Add(new StackLayoutManager(this, ServiceProvider));
				}
			}
		}

		/// <summary>
		/// Adds a background editor followed by a border editor, both bound to the designer's
		/// StyleDesigner and report item.
		/// </summary>
		private sealed class RectangleAppearanceGroup : DesignerActionContainer
		{
			private readonly ReportItemDesigner _rectangleDesigner;

			public RectangleAppearanceGroup(IServiceProvider serviceProvider, ReportItemDesigner rectangleDesigner)
				: base(serviceProvider, true)
			{
				_rectangleDesigner = rectangleDesigner;
				InitializeComponent();
			}

			private void InitializeComponent()
			{
				var backgroundStyleEditor = new StyleBackgroundEditor(ServiceProvider, _rectangleDesigner.StyleDesigner, _rectangleDesigner.ReportItem);
				Controls.Add(backgroundStyleEditor);
				var borderStyleEditor = new StyleBorderEditor(ServiceProvider, _rectangleDesigner.StyleDesigner, _rectangleDesigner.ReportItem);
				Controls.Add(borderStyleEditor);
			}
		}

		/// <summary>
		/// When the user edits the value, OnShapeEditorChangedHandler runs. After initialization it
		/// first notifies the component change service, then raises ShapeStyleChanged. That event's
		/// first subscriber, OnShapeStyleChanged, copies the editor's value into the item's
		/// ShapeStyle property, and only then do outside subscribers run.
		/// </summary>
		internal sealed class ShapeStyleEditor : DesignerActionContainer
		{
			/// <summary>
			/// Guards RaiseComponentChanged so that value changes raised while the controls are
			/// being built send no change notifications. It becomes true only after both controls
			/// are added.
			/// </summary>
			private bool _isInitialized;
			private ComponentProperty _shapeStyle;
			private ControlGroupHeadingLabel _label;
			private readonly ReportItemDesigner _reportItemDesigner;
			private TypedValueEditor _shapeStyleEditor;

			public event EventHandler ShapeStyleChanged;

			#region Constructor

			public ShapeStyleEditor(IServiceProvider serviceProvider, ReportItemDesigner reportItemDesigner)
				: this(serviceProvider, reportItemDesigner, true)
			{
			}

			public ShapeStyleEditor(IServiceProvider serviceProvider, ReportItemDesigner reportItemDesigner, bool useStackLayoutManager) :
				base(serviceProvider, useStackLayoutManager)
			{
				_reportItemDesigner = reportItemDesigner;
				InitializeComponent();
			}

			#endregion

			#region Initialization

			/// <summary>
			/// The TypedValueEditor reads and writes "ShapeStyle" on the designer, while
			/// _shapeStyle targets "ShapeStyle" on the report item. OnShapeStyleChanged copies the
			/// value from the first to the second.
			/// </summary>
			private void InitializeComponent()
			{
				_isInitialized = false;
				_label = new ControlGroupHeadingLabel(HostServices);
				_shapeStyleEditor = new TypedValueEditor(HostServices,
					LayoutStyle.NoLabel,
					string.Empty,
					_reportItemDesigner,
					"ShapeStyle");
				_shapeStyle = ComponentProperty.Create(_reportItemDesigner.ReportItem, "ShapeStyle");

				using (new SuspendLayoutTransaction(this, true))
				{
					Controls.Clear();

					_label.Dock = DockStyle.Top;
					_label.Text = ShapeSmartPanel.ShapeStyle;
					_shapeStyleEditor.ValueChanged += OnShapeEditorChangedHandler;
					_shapeStyleEditor.Indentions = 1;

					Controls.Add(_label);
					Controls.Add(_shapeStyleEditor);
					_isInitialized = true;
				}
				ShapeStyleChanged += OnShapeStyleChanged;
			}

			#endregion

			private void OnShapeEditorChangedHandler(object sender, EventArgs e)
			{
				if (_isInitialized)
					RaiseComponentChanged();
				// The event is raised even before initialization completes; only the change
				// notification is held back.
				ShapeStyleChanged?.Invoke(this, EventArgs.Empty);
			}

			private void OnShapeStyleChanged(object sender, EventArgs e)
			{
				_shapeStyle.SetValue(_shapeStyleEditor.Value);
			}

			private void RaiseComponentChanged()
			{
				// Each link from designer to Site must be present; otherwise no notification is
				// sent.
				if (_reportItemDesigner != null && _reportItemDesigner.ReportItem != null &&
					_reportItemDesigner.ReportItem.Site != null)
				{
					var changeSvc = _reportItemDesigner.ReportItem.Site.GetService(typeof(System.ComponentModel.Design.IComponentChangeService)) as System.ComponentModel.Design.IComponentChangeService;
					if (changeSvc != null)
						changeSvc.OnComponentChanged(_reportItemDesigner.ReportItem, null, null, null);
				}
			}
		}

		#endregion
	}
}
