/*
 * Provides design-time support for rectangle (container) report items. It exposes layout and
 * paging flags as shadow properties, presents the corner rounding radii as one editable value, and
 * adds a smart-panel action list. When a size-related member changes, every constant radius larger
 * than half the shorter side is clipped to that limit. The clipped radii are recorded as a single
 * undo unit and written back through the RoundingRadius shadow property. Copying from another
 * container transfers the paging flags and all five radius values.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using Math = System.Math;
using DesignerActionItemCollection = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionItemCollection;
using DesignerActionHeaderItem = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionHeaderItem;
using DesignerActionPropertyItem = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionPropertyItem;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	[ToolboxItem(false)]
	public sealed class RectangleDesigner : ReportItemContainerDesigner, IRoundedShapeDesigner, IWizardProvider
	{
		/// <summary>
		/// Shadow properties are registered here, before Initialize adds the action list that reads
		/// ShadowProperties.
		/// </summary>
		public RectangleDesigner()
		{
			AddShadowProxies();
		}

		public IWizardNavigator CreateWizard()
		{
			return RectangleWizard.CreateHomePageRectangleWizard(this);
		}

		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			// Requires a sited component, because Site.Name becomes the accessible name.
			AccessibleName = component.Site.Name;

			ActionLists.Add(new RectangleActionList(this));
		}

		/// <summary>
		/// Typed view of the base item, which is null when the item isn't a Container.
		/// CopyReportItemProperties checks for null, but RoundingRadius and OnComponentChanged
		/// dereference the item directly, so they need a Container.
		/// </summary>
		internal PageReportModel.Container ReportItem
		{
			get
			{
				return base.ReportItem as PageReportModel.Container;
			}
		}

		/// <summary>
		/// Does nothing unless both this item and the source are Containers. Radii are assigned
		/// corner by corner, so this item keeps its own RoundingRadius object.
		/// </summary>
		public override void CopyReportItemProperties(PageReportModel.ReportItem fromItem)
		{
			var from = fromItem as PageReportModel.Container;
			if (ReportItem == null || from == null)
			{
				return;
			}

			ReportItem.KeepTogether = from.KeepTogether;
			ReportItem.PageBreakAtEnd = from.PageBreakAtEnd;
			ReportItem.PageBreakAtStart = from.PageBreakAtStart;
			ReportItem.RoundingRadius.Default = from.RoundingRadius.Default;
			ReportItem.RoundingRadius.TopLeft = from.RoundingRadius.TopLeft;
			ReportItem.RoundingRadius.TopRight = from.RoundingRadius.TopRight;
			ReportItem.RoundingRadius.BottomLeft = from.RoundingRadius.BottomLeft;
			ReportItem.RoundingRadius.BottomRight = from.RoundingRadius.BottomRight;
		}

		/// <summary>
		/// One shared array serves every instance through StyleProperties, offering only background
		/// and border styles.
		/// </summary>
		private static readonly Styles[] StylesArray = new[]
		{
			Styles.BackgroundColor,
			Styles.BackgroundImage,
			Styles.BorderColor,
			Styles.BorderStyle,
			Styles.BorderWidth
		};

		public override Styles[] StyleProperties => StylesArray;

		[ShadowProperty(GrapeCity.QuaveRen.Design.Resources.Ddr.Resources.ResourceKey.PropertyRoundingRadius, GrapeCity.QuaveRen.Design.Resources.Ddr.Resources.ResourceKey.PropertyRoundingRadiusDescription)]
		[DisplayName("RoundingRadius")]
		[Category("Appearance")]
		public DesignRoundingRadius RoundingRadius
		{
			// Returns a new snapshot on each call. Editing the returned value leaves the item
			// unchanged until the value is assigned back through the setter.
			get
			{
				return new DesignRoundingRadius(
					ReportItem.RoundingRadius.Default,
					ReportItem.RoundingRadius.TopLeft,
					ReportItem.RoundingRadius.TopRight,
					ReportItem.RoundingRadius.BottomLeft,
					ReportItem.RoundingRadius.BottomRight);
			}
			set
			{
				ReportItem.RoundingRadius.Default = value.Default;
				ReportItem.RoundingRadius.TopLeft = value.TopLeft;
				ReportItem.RoundingRadius.TopRight = value.TopRight;
				ReportItem.RoundingRadius.BottomLeft = value.BottomLeft;
				ReportItem.RoundingRadius.BottomRight = value.BottomRight;
				// Requests a repaint so the new corner shape is drawn.
				BehaviorService.Invalidate();
			}
		}

		public RoundingRadius RoundingRadiusDefinition
		{
			get { return ReportItem.RoundingRadius; }
		}

		private void AddShadowProxies()
		{
			// A throwaway Container is passed with each selector to register that property.
			// ConsumeWhiteSpace also carries CplOnlyAttribute, and PageName is registered without
			// a category.
			var proxy = new PageReportModel.Container();
			this.AddProperty<PageReportModel.Container, bool>(proxy, x => x.KeepTogether,
				Categories.Layout, new DescriptionAttribute(CommonResources.PropertyKeepTogetherDescription), new DisplayNameAttribute(CommonResources.PropertyKeepTogether));
			this.AddProperty<PageReportModel.Container, bool>(proxy, x => x.PageBreakAtStart,
				Categories.Layout, new DescriptionAttribute(CommonResources.PropertyPageBreakAtStartDescription), new DisplayNameAttribute(CommonResources.PropertyPageBreakAtStart));
			this.AddProperty<PageReportModel.Container, bool>(proxy, x => x.PageBreakAtEnd,
				Categories.Layout, new DescriptionAttribute(CommonResources.PropertyPageBreakAtEndDescription), new DisplayNameAttribute(CommonResources.PropertyPageBreakAtEnd));
			this.AddProperty<PageReportModel.Container, string>(proxy, x => x.LinkToChild,
				Categories.Appearance, new DescriptionAttribute(CommonResources.PropertyLinkToChildDescription), new DisplayNameAttribute(CommonResources.PropertyLinkToChild));
			this.AddProperty<PageReportModel.Container, bool>(proxy, x => x.ConsumeWhiteSpace,
				Categories.Appearance, new DescriptionAttribute(CommonResources.PropertyConsumeWhiteSpaceDescription), new DisplayNameAttribute(CommonResources.PropertyConsumeWhiteSpace), new CplOnlyAttribute());
			this.AddProperty<PageReportModel.Container, ExpressionInfo>(proxy, x => x.PageName, new DescriptionAttribute(CommonResources.PropertyPageNameDescription), new DisplayNameAttribute(CommonResources.PropertyPageName));
		}

		internal override bool IsTransparent
		{
			get { return IsTransparentItem(); }
		}

		internal override bool IsTransparentParent
		{
			get { return IsParentsTransparent(); }
		}

		protected override void OnComponentChanged(object sender, ComponentChangedEventArgs e)
		{
			// Reacts only when this designer's own component changes a member that
			// Utils.GetSynchSize accepts. Every other change goes straight to the base handler.
			if (e != null && e.Component == Component && e.Member != null && Utils.GetSynchSize(e.Member))
			{
				// Half the shorter side, in twips, is the largest radius allowed. For example, a 2
				// in × 1 in item is 2880 × 1440 twips, so maxRadius is 720.
				float maxRadius = Math.Min(ReportItem.Width.ToTwips(), ReportItem.Height.ToTwips()) / 2f;
				var commit = false;
				// The getter returns a copy, so reading RoundingRadius again below still yields
				// the old values. The undo unit then records both the before and after states.
				var radius = RoundingRadius;
				var val = radius.Default;
				// All five values share one commit flag, so clipping any single corner causes the
				// whole set to be written.
				if (ClipRoundingRadius(maxRadius, ref val, ref commit))
				{
					radius.Default = val;
				}
				val = radius.TopLeft;
				if (ClipRoundingRadius(maxRadius, ref val, ref commit))
				{
					radius.TopLeft = val;
				}
				val = radius.TopRight;
				if (ClipRoundingRadius(maxRadius, ref val, ref commit))
				{
					radius.TopRight = val;
				}
				val = radius.BottomLeft;
				if (ClipRoundingRadius(maxRadius, ref val, ref commit))
				{
					radius.BottomLeft = val;
				}
				val = radius.BottomRight;
				if (ClipRoundingRadius(maxRadius, ref val, ref commit))
				{
					radius.BottomRight = val;
				}
				if (commit)
				{
					// Nothing is recorded while an undo is being applied. Otherwise the service is
					// enabled just long enough to add the unit, and its previous Enabled state is
					// then restored.
					if (UndoService != null && !UndoService.UndoInProgress)
					{
						var isEnabled = UndoService.Enabled;
						UndoService.Enabled = true;
						UndoService.AddUndoUnit(
							new PropertyChangeUndoUnit(Component, ShadowProperties["RoundingRadius"], RoundingRadius,
								radius));
						UndoService.Enabled = isEnabled;
					}
					// Written even when no undo service exists, so clipping still happens without
					// undo support.
					SetShadowProperty("RoundingRadius", radius);
				}
			}
			base.OnComponentChanged(sender, e);
		}

		/// <summary>
		/// Only constant expressions are evaluated; data-dependent expressions are left as they
		/// are. An oversized value is replaced by maxRadius expressed in the value's original unit.
		/// For example, 1in against a limit of 720 twips becomes 720 twips written in inches.
		/// Returns true and sets commit only when clipping happens.
		/// </summary>
		private bool ClipRoundingRadius(float maxRadius, ref ExpressionInfo expression, ref bool commit)
		{
			if (expression != null && expression.IsConstant)
			{
				var radius = Evaluator.EvaluateAsLength(expression);
				if (radius.ToTwips() > maxRadius)
				{
					expression = (ExpressionInfo)Length.FromTwips(maxRadius, radius.OriginalUnit).ToString();
					commit = true;
					return true;
				}
			}
			return false;
		}

		#region ActionList

		/// <summary>
		/// Smart-panel actions for the rectangle: it lists the shadow properties the Container
		/// accepts and handles the properties command by opening the designer action UI.
		/// </summary>
		private sealed class RectangleActionList : ContainerActionList
		{
			private const int PropSheetOrPropertiesCommandId = 397;
			private const int PropertiesCommandId = 28;

			private readonly GrapeCity.QuaveRen.PageReportModel.Container _rectangle;
			private readonly RectangleDesigner _designer;

			public RectangleActionList(RectangleDesigner designer)
				: base(designer)
			{
				// With a null designer, the base is still constructed, but _designer and
				// _rectangle stay null.
				if (designer == null)
				{
					return;
				}

				_designer = designer;

				_rectangle = designer.ReportItem;
				if (_rectangle == null)
				{
					// Rejects any designer whose item isn't a Container.
					throw new ArgumentException("designer");
				}
			}

			public override DesignerActionItemCollection GetSortedActionItems()
			{
				var items = new DesignerActionItemCollection();

				items.Add(new DesignerActionHeaderItem("Appearance"));

				items.Add(new DesignerActionHeaderItem("Data"));
				foreach (PropertyDescriptor desc in _designer.ShadowProperties.PropertyDescriptors)
				{
					if (ReportComponentDesigner.IsDesignerProperty(desc, typeof(PageReportModel.Container)))
					{
						// Properties whose component type is RectangleDesigner are edited on the
						// designer itself, and all others target the report item.
						items.Add(new DesignerActionPropertyItem(desc, desc.ComponentType == typeof(RectangleDesigner) ? (IComponent)_designer : _designer.ReportItem));
					}
				}

				InferCommandItems(this, items);
				return items;
			}

			[UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", PropSheetOrPropertiesCommandId, "UpdateGridItemsPropertiesStatus")]
			private CommandStatus OnReportProperties(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;
				// Without a CommandID in the execution context, the command is reported as
				// unsupported. Any other command id falls through to NoError without doing
				// anything.
				var currentCommand = PeekExecutionContext() as CommandID;
				if (currentCommand == null)
				{
					return CommandStatus.UnsupportedCommand;
				}
				if (currentCommand.ID == PropSheetOrPropertiesCommandId || currentCommand.ID == PropertiesCommandId)
				{
					if (Component != null && Component.Site != null)
					{
						// The UI is shown only when the component is sited and offers the designer
						// action UI service; otherwise the command still returns NoError.
						var daService = Component.Site.GetService(typeof(Services.UI.DesignerActionUIService)) as Services.UI.DesignerActionUIService;
						if (daService != null)
						{
							daService.ShowUI(Component);
						}
					}
				}
				return CommandStatus.NoError;
			}
		}
		#endregion
	}
}
