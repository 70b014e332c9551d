/*
 * Supplies the design-time behaviour of a rectangle container in the report designer. It publishes
 * chosen container settings as shadow properties with localized names and descriptions, and it
 * offers a wizard and a smart-tag action list. The rounding radius is edited through a design
 * value whose setter writes each corner back to the model and repaints. When a size-synchronizing
 * member changes, constant corner radii longer than half the shorter side are clipped. The clipped
 * value is recorded as an undo unit and then applied through the shadow property.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources.Ddr;
using GrapeCity.QuaveRen.Design.Win.Internal;
using CommonResources=GrapeCity.QuaveRen.Design.Resources.CommonResources;
using ResourceHolder=GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;
using Container=GrapeCity.QuaveRen.PageReportModel.Container;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.TypeConverters;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    /// <summary>
    /// The designer for the rectangle.
    /// </summary>
    [ToolboxItem(false)]
    public sealed class RectangleDesigner : ReportItemContainerDesigner, IReportItemDesigner, IWizardProvider
    {
        /// <summary>
        /// Shared by every instance and returned as is by StyleProperties, so only the background
        /// and border styles are offered for rectangles.
        /// </summary>
        private static readonly Styles[] StylesArray = new Styles[]
            {
                Styles.BackgroundColor,
                Styles.BackgroundImage,
                Styles.BorderColor,
                Styles.BorderStyle,
                Styles.BorderWidth,
            };

        /// <summary>
        /// Initializes a new instance of the <see cref="RectangleDesigner"/> class.
        /// </summary>
        public RectangleDesigner()
        {
        }

        /// <inheritdoc cref="IWizardProvider"/>
        public IWizardNavigator CreateWizard()
        {
            // The wizard is built around this designer instance, so it needs a designer that has
            // already been initialized.
            return RectangleWizard.CreateHomePageRectangleWizard(this);
        }

        /// <summary>
        /// Initializes the designer with the specified component.
        /// </summary>
        /// <param name="component">The <see cref="T:System.ComponentModel.IComponent"/> to associate with the designer.</param>
        public override void Initialize(IComponent component)
        {
            // The base call runs first because ReportItem, the site and the shadow property store
            // are all used after it. The action list constructor throws ArgumentException if the
            // base item is not a Container.
            base.Initialize(component);
            // Reads the site name directly, so the component must already be sited when Initialize
            // is called.
            AccessibleName = component.Site.Name;
            // The shadow proxies are registered before the action list is added.
            // GetSortedActionItems later enumerates these descriptors to build its property items.
            AddShadowProxies(component);

            ActionLists.Add(new RectangleActionList(this));
        }

        /// <summary>
        /// Hides the base property with an as-cast, so it is null when the underlying item is not a
        /// Container.
        /// </summary>
        internal new Container ReportItem => base.ReportItem as Container;

        /// <inheritdoc/>
        public override void CopyReportItemProperties(PageReportModel.ReportItem fromItem)
        {
            // Copies only these four settings, and only when the source is a Container and this
            // designer has one. In any other case it silently does nothing.
            if (fromItem is Container sourceContainer && ReportItem != null)
            {
                ReportItem.KeepTogether = sourceContainer.KeepTogether;
                ReportItem.PageBreakAtEnd = sourceContainer.PageBreakAtEnd;
                ReportItem.PageBreakAtStart = sourceContainer.PageBreakAtStart;
                ReportItem.RoundingRadius = sourceContainer.RoundingRadius;
            }
        }

        /// <inheritdoc/>
        public override Styles[] StyleProperties
        {
            get { return StylesArray; }
        }

        /// <summary>
        /// Gets or sets the rounding radius of the rectangle's corners.
        /// </summary>
        [ShadowProperty("PropertyRoundingRadius", "PropertyRoundingRadiusDescription")]
        [Category("Appearance")]
        [DisplayName("RoundingRadius")]
        public DesignRoundingRadius RoundingRadius
        {
            get
            {
                // Returns a newly built snapshot of the five expressions, so changing its fields
                // does not touch the model until the value is assigned back. OnComponentChanged
                // depends on this: it reads the property again after editing its copy, and that
                // second read gives the old value for the undo unit.
                return new DesignRoundingRadius(
                    ReportItem.RoundingRadius.Default,
                    ReportItem.RoundingRadius.TopLeft,
                    ReportItem.RoundingRadius.TopRight,
                    ReportItem.RoundingRadius.BottomLeft,
                    ReportItem.RoundingRadius.BottomRight);
            }

            set
            {
                // Each expression is written into the existing RoundingRadius object one by one,
                // rather than replacing that object.
                ReportItem.RoundingRadius.Default = value.Default;
                ReportItem.RoundingRadius.TopLeft = value.TopLeft;
                ReportItem.RoundingRadius.TopRight = value.TopRight;
                ReportItem.RoundingRadius.BottomLeft = value.BottomLeft;
                ReportItem.RoundingRadius.BottomRight = value.BottomRight;

                // Repaints the design surface so the new corner shape shows at once.
                BehaviorService.Invalidate();
            }
        }

        /// <summary>
        /// Gets the rounding radius definition for the rectangle.
        /// </summary>
        public RoundingRadius RoundingRadiusDefinition => ReportItem.RoundingRadius;

        // ReportItem tools adder
        private void AddShadowProxies(IComponent component)
        {
            // A throwaway instance that is passed as the source for each property registration
            // below. It is never attached to the report.
            PageReportModel.Container tmpContainer = new PageReportModel.Container();

            AddProperty<PageReportModel.Container, bool>(tmpContainer, x => x.KeepTogether,
                Categories.Layout,
                new DescriptionAttribute(CommonResources.PropertyKeepTogetherDescription),
                new DisplayNameAttribute(CommonResources.PropertyKeepTogether));
            // Dashboard reports get Overflow instead of the two page-break properties. Every other
            // registration here happens in both cases.
            if (!DesignerHelpers.IsDashboardReport(component))
            {
                AddProperty<PageReportModel.Container, bool>(tmpContainer, x => x.PageBreakAtStart,
                    Categories.Layout,
                    new DescriptionAttribute(CommonResources.PropertyPageBreakAtStartDescription),
                    new DisplayNameAttribute(CommonResources.PropertyPageBreakAtStart));
                AddProperty<PageReportModel.Container, bool>(tmpContainer, x => x.PageBreakAtEnd,
                    Categories.Layout,
                    new DescriptionAttribute(CommonResources.PropertyPageBreakAtEndDescription),
                    new DisplayNameAttribute(CommonResources.PropertyPageBreakAtEnd));
            }
            else
            {
                // The only registration that attaches a custom type converter.
                AddProperty<PageReportModel.Container, Overflow>(tmpContainer, x => x.Overflow,
                    Categories.Layout,
                    new DescriptionAttribute(CommonResources.PropertyContainerOverflowDescription),
                    new DisplayNameAttribute(CommonResources.PropertyContainerOverflow),
                    new TypeConverterAttribute(typeof(FilteredEnumConverter)));
            }
            // The DefaultValue of Disabled lets the property grid treat Disabled as the default
            // value.
            AddProperty<PageReportModel.Container, StartNewPage>(tmpContainer, x => x.NewPage,
                Categories.Layout,
                new DefaultValueAttribute(StartNewPage.Disabled),
                new DisplayNameAttribute(ResourceHolder.PropertyNewPage),
                new DescriptionAttribute(ResourceHolder.PropertyNewPageDescription));
            AddProperty<PageReportModel.Container, string>(tmpContainer, x => x.LinkToChild,
                Categories.Appearance,
                new DescriptionAttribute(CommonResources.PropertyLinkToChildDescription),
                new DisplayNameAttribute(CommonResources.PropertyLinkToChild));
            AddProperty<PageReportModel.Container, bool>(tmpContainer, x => x.ConsumeWhiteSpace,
                Categories.Appearance,
                new DescriptionAttribute(CommonResources.PropertyConsumeWhiteSpaceDescription),
                new DisplayNameAttribute(CommonResources.PropertyConsumeWhiteSpace),
                new CplOnlyAttribute());

            // Unlike the other registrations, no category is passed here.
            AddProperty<PageReportModel.Container, ExpressionInfo>(tmpContainer, x => x.PageName,
                new DescriptionAttribute(CommonResources.PropertyPageNameDescription),
                new DisplayNameAttribute(CommonResources.PropertyPageName));
        }

        internal override bool IsTransparent
        {
            // Delegates to the inherited check for this item.
            get { return IsTransparentItem(); }
        }

        internal override bool IsTransparentParent
        {
            // Delegates to the inherited check on the parent chain.
            get { return IsParentsTransparent(); }
        }

        /// <summary>
        /// Raises the <see cref="E:ComponentChanged"/> event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.Design.ComponentChangedEventArgs"/> instance containing the event data.</param>
        protected override void OnComponentChanged(object sender, ComponentChangedEventArgs e)
        {
            // A null argument, or a change on another component, skips the clipping and goes
            // straight to the base handler.
            if (e != null)
            {
                if (e.Component == null || e.Component == Component)
                {
                    // Only members for which GetSynchSize returns true trigger clipping, so other
                    // property edits leave the radii alone.
                    if (e.Member != null && DesignerHelpers.GetSynchSize(e.Member))
                    {
                        // Half the shorter side, in twips. Example: width 2in (2880 twips) and
                        // height 1in (1440 twips) give 720.
                        float minSide = Math.Min(ReportItem.Width.ToTwips(), ReportItem.Height.ToTwips()) / 2;
                        // Shared by all five clip calls. It becomes true if any one of them
                        // shortens a radius.
                        bool commit = false;
                        DesignRoundingRadius newValue = RoundingRadius;
                        ExpressionInfo newExpression = newValue.Default;

                        // Default and each of the four corners are checked on their own against
                        // the same limit.
                        if (ClipRoundingRadius(minSide, ref newExpression, ref commit))
                        {
                            newValue.Default = newExpression;
                        }

                        newExpression = newValue.TopLeft;
                        if (ClipRoundingRadius(minSide, ref newExpression, ref commit))
                        {
                            newValue.TopLeft = newExpression;
                        }

                        newExpression = newValue.TopRight;
                        if (ClipRoundingRadius(minSide, ref newExpression, ref commit))
                        {
                            newValue.TopRight = newExpression;
                        }

                        newExpression = newValue.BottomLeft;
                        if (ClipRoundingRadius(minSide, ref newExpression, ref commit))
                        {
                            newValue.BottomLeft = newExpression;
                        }

                        newExpression = newValue.BottomRight;
                        if (ClipRoundingRadius(minSide, ref newExpression, ref commit))
                        {
                            newValue.BottomRight = newExpression;
                        }

                        // When no radius was over the limit, nothing is written, so no undo unit
                        // or property change is produced.
                        if (commit)
                        {
                            // No unit is added while an undo or redo is being replayed, so
                            // replaying does not record a new step.
                            if (UndoService != null && !UndoService.UndoInProgress)
                            {
                                // The service's enabled state is saved, forced on so the unit is
                                // recorded even when undo was switched off, and then restored.
                                var enabled = UndoService.Enabled;

                                UndoService.Enabled = true;

                                // The unit holds the shadow descriptor, the current model value
                                // (read afresh, so it is still unclipped) and the clipped value.
                                UndoService.AddUndoUnit(new RoundingRadiusUndoUnit(
                                    Component,
                                    ShadowProperties["RoundingRadius"],
                                    RoundingRadius,
                                    newValue));

                                UndoService.Enabled = enabled;
                            }

                            // Applies the clipped value through the RoundingRadius shadow property
                            // after the undo unit has been recorded.
                            SetShadowProperty("RoundingRadius", newValue);
                        }
                    }
                }
            }

            // Always reached, whether or not anything was clipped.
            base.OnComponentChanged(sender, e);
        }

        /// <summary>
        /// Rewrites the expression and returns true only when it is a non-null constant whose
        /// length is over maxRadius. Expressions that are not constant are left unchanged. It only
        /// ever sets commit to true and never clears it, so the flag gathers results across the
        /// five calls.
        /// </summary>
        private bool ClipRoundingRadius(float maxRadius, ref ExpressionInfo expression, ref bool commit)
        {
            if (expression != null)
            {
                if (expression.IsConstant)
                {
                    Length length = Evaluator.EvaluateAsLength(expression);

                    if (length.ToTwips() > maxRadius)
                    {
                        // Keeps the unit the author used. A constant of 1in against a limit of 720
                        // twips becomes a length of 0.5 inch.
                        expression = Length.FromTwips(maxRadius, length.OriginalUnit).ToString();
                        commit = true;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Builds the smart-tag panel for the rectangle, and handles the properties and edit
        /// commands by opening the designer action UI.
        /// </summary>
        private sealed class RectangleActionList : DesignerActionListBase
        {
            /// <summary>
            /// Command group used by the UICommand attribute on OnReportProperties. The attribute
            /// registers only PropertiesCommandId, while the handler also accepts
            /// EditOnMenuCommandId.
            /// </summary>
            private const string StandardCommandsGuid = "5efc7975-14bc-11cf-9b2b-00aa00573819";
            private const int PropertiesCommandId = 397;
            private const int EditOnMenuCommandId = 28;

            private readonly Container _rectangle;
            private readonly RectangleDesigner _designer;

            public RectangleActionList(RectangleDesigner designer)
                : base(designer)
            {
                // A null designer reaches the base constructor and leaves both fields unset. A
                // designer whose item is not a Container throws.
                if (designer != null)
                {
                    _designer = designer;
                    _rectangle = designer.ReportItem;
                    if (_rectangle == null)
                    {
                        throw new ArgumentException(@"designer");
                    }
                }
            }

            public override DesignerActionItemCollection GetSortedActionItems()
            {
                // The Appearance and Data headers come before any property items, so the property
                // items are appended after both headers.
                var retVal = new DesignerActionItemCollection
                {
                    new DesignerActionHeaderItem("Appearance"),
                };

                retVal.Add(new DesignerActionHeaderItem("Data"));

                foreach (PropertyDescriptor designerProperty in _designer.ShadowProperties.PropertyDescriptors)
                {
                    // Only shadow properties that IsDesignerProperty accepts for Container are
                    // listed. Each one is bound to the designer when its descriptor belongs to
                    // RectangleDesigner (as RoundingRadius does), and to the model item otherwise.
                    if (IsDesignerProperty(designerProperty, typeof(Container)))
                    {
                        retVal.Add(new DesignerActionPropertyItem(designerProperty,
                            designerProperty.ComponentType == typeof(RectangleDesigner)
                                ? (IComponent)_designer
                                : _designer.ReportItem));
                    }
                }

                // General actions are appended after the property items.
                foreach (DesignerActionItem actionItem in _designer.GetGeneralActionList(this))
                {
                    retVal.Add(actionItem);
                }

                // Runs last, so the command items it adds follow everything else.
                InferCommandItems(this, retVal);

                return retVal;
            }

            [UICommand(StandardCommandsGuid,
                PropertiesCommandId,
                UICommandStatus = @"UpdateGridItemsPropertiesStatus")]
            private CommandStatus OnReportProperties(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                // Only a CommandID context is handled. Any other context returns
                // UnsupportedCommand.
                switch (PeekExecutionContext())
                {
                    case CommandID a:
                        {
                            // The UI is opened only for the two accepted IDs and a sited
                            // component. Any other CommandID does nothing but still reports
                            // NoError.
                            if ((a.ID == PropertiesCommandId ||
                                a.ID == EditOnMenuCommandId) &&
                                Component != null && Component.Site != null)
                            {
                                var service = Component.Site.GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
                                service?.ShowUI(Component);
                            }

                            break;
                        }

                    default:
                        return CommandStatus.UnsupportedCommand;
                }

                return CommandStatus.NoError;
            }
        }
    }
}
