/*
 * Provides the designer for report text boxes: it supplies the style list, the default size, the
 * property-grid entries and the cached layout values used for drawing. The static constructor
 * builds one shared style array and, when the culture service is available, registers a preferred
 * size. The instance constructor registers shadow properties before Initialize attaches the
 * designer to a component. UpdateRenderingObjects turns the computed style expressions into cached
 * alignment, justification and spacing values, and the internal properties return those values
 * after calling EnsureRenderingObjects. InitialToggleState converts between a Boolean expression
 * stored in the model and the Expanded/Collapsed names shown to the user, while the nested action
 * list builds smart-tag items and handles two UI commands.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Globalization;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using TextBox = GrapeCity.QuaveRen.PageReportModel.TextBox;
using Image = GrapeCity.QuaveRen.PageReportModel.Image;
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.Extensions;
using TextJustify = GrapeCity.QuaveRen.Drawing.TextJustify;
using DesignerActionList = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionList;
using DesignerActionItemCollection = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionItemCollection;
using DesignerActionPropertyItem = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionPropertyItem;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    /// <summary>
    /// Designer for TextBox controls.
    /// </summary>
    [ToolboxItem(false)]
    public sealed class TextBoxDesigner : TextItemDesigner
	{
		/// <summary>
		/// One array is shared by every instance, and StyleProperties returns this same array, so
		/// changing it would change the style list for all text box designers.
		/// </summary>
		private static readonly Styles[] StylesArray;

        /// <summary>
        /// This field and the four below are written only by UpdateRenderingObjects and read by the
        /// matching internal properties.
        /// </summary>
        private Drawing.TextJustify _cashedTextJustify;
        private ComponentAlignment _cachedAlignment;
        private ComponentVerticalAlignment _cachedVertAlignment;
        private Length? _cachedLineSpacing;
        private Length? _cachedCharacterSpacing;
	    
        /// <summary>
		/// Initializes a new instance of the <see cref="TextBoxDesigner"/> class.
		/// </summary>
		public TextBoxDesigner()
		{
            // Shadow properties are registered here, before Initialize runs, so they already exist
            // when the action list later enumerates them.
            AddShadowProxies();
        }
        
        static TextBoxDesigner()
        {
            StylesArray = new[]
            {
                Styles.BackgroundColor,
                Styles.BackgroundImage,
                Styles.BorderColor,
                Styles.BorderStyle,
                Styles.BorderWidth,
                Styles.Font,
                Styles.Padding,
                Styles.Format,
                Styles.TextDecoration,
                Styles.TextAlign,
                Styles.VerticalAlign,
                Styles.Color,
                Styles.Direction,
                Styles.WritingMode,
                Styles.Language,
                Styles.UnicodeBiDi,
                Styles.Calendar,
                Styles.NumeralLanguage,
                Styles.NumeralVariant,
                Styles.LineSpacing,
                Styles.CharacterSpacing,
                Styles.TextJustify,
                Styles.WrapMode,
                Styles.StyleName,
                Styles.ShrinkToFit,
                Styles.MinCondenseRate,
                Styles.Angle,
                Styles.HeadingLevel
            };

            // Runs once for the type. If no DesignerCultureService is registered, no preferred
            // size is added.
            DesignerCultureService designerCultureService = GlobalServices.Instance.GetService(typeof(DesignerCultureService)) as DesignerCultureService;
            if (designerCultureService != null)
            {
                designerCultureService.AddPreferableComponentSize(typeof(TextBoxDesigner), new DesignSize(designerCultureService.TextboxDefaultWidth, designerCultureService.TextboxDefaultHeight));
            }
        }
		#region Properties

        private TextBox TextBox
        {
            get { return ReportItem as TextBox; }
        }

	    /// <summary>
		/// Sets the appropriate property values for the underlying <see cref="IComponent"/> instance.
		/// </summary>
		public override void InitializeComponentDefaults()
		{
			base.InitializeComponentDefaults();
			// ReportItem is not set at the moment for the initial component setup (toolbox component creation)
			if (TextBox == null)
                return;
		    // CanGrow defaults to true unless Utils.IsFplReport reports the item as Fpl.
		    // IsApplicable hides the same property for those reports.
		    TextBox.CanGrow = !Utils.IsFplReport(ReportItem);
		}

		/// <summary>
		/// Copies the standard properties not managed by the editor from the original <see cref="ReportItem"/> instance to the current instance.
		/// </summary>
		/// <param name="fromItem">The original <see cref="ReportItem"/> instance.</param>
		public override void CopyReportItemProperties(ReportItem fromItem)
		{
		    // Nothing is copied unless both the source and this designer's item are TextBoxes.
		    var reportItem = fromItem as TextBox;
		    if (TextBox == null || reportItem == null)
				return;

		    TextBox.KeepTogether = reportItem.KeepTogether;
		    TextBox.ToggleImage = reportItem.ToggleImage;
        }

		/// <summary>
		/// Initializes the designer with the specified component.
		/// </summary>
		/// <param name="component">The item being designed.</param>
		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			// This dereferences component.Site, so the component must already be sited when
			// Initialize is called.
			AccessibleName = component.Site.Name;
            ActionLists.Add(new TextBoxActionList(this));
        }

		/// <summary>
		/// Creates a collection of style attributes provided by the <see cref="TextBoxDesigner"/> class.
		/// </summary>
        public override Styles[] StyleProperties
        {
			get
			{
				return StylesArray;
			}
        }

		#endregion

        #region Methods

        private void AddShadowProxies()
        {
            // Properties registered through o come from a TextBox. Properties registered through
            // this (InitialToggleState, UserSort) come from the designer itself, and the action
            // list later routes each one to the matching object.
            var o = new TextBox();
            AddProperty(o, x => x.KeepTogether,
                Categories.Layout,
                new DescriptionAttribute(Resources.CommonResources.PropertyKeepTogetherDescription),
                new DisplayNameAttribute(Resources.CommonResources.PropertyKeepTogether)
            );
            AddProperty(o, x => x.CanGrow, Categories.Layout,
                new DescriptionAttribute(Resources.CommonResources.PropertyCanGrowDescription),
                new DisplayNameAttribute(Resources.CommonResources.PropertyCanGrow));
            AddProperty(o, x => x.CanShrink, Categories.Layout,
                new DescriptionAttribute(Resources.CommonResources.PropertyCanShrinkDescription),
                new DisplayNameAttribute(Resources.CommonResources.PropertyCanShrink));
            AddProperty(o, x => x.Action,
                new DescriptionAttribute(Resources.CommonResources.PropertyActionDescription),
                new DisplayNameAttribute(Resources.CommonResources.PropertyAction));
            // These two are exposed on the designer rather than the model, so their accessors
            // below can translate values before reading or writing TextBox.
            AddProperty(this, x => x.InitialToggleState,
                new DescriptionAttribute(Resources.CommonResources.PropertyToggleImageDescription),
                new DisplayNameAttribute(Resources.CommonResources.PropertyToggleImage),
                Categories.Misc);
            AddProperty(this, x => x.UserSort,
                new DescriptionAttribute(Resources.CommonResources.PropertyUserSortDescription),
                new DisplayNameAttribute(Resources.CommonResources.PropertyUserSort),
                Categories.Data);
        }
		#endregion

        protected override void UpdateRenderingObjects()
        {
            base.UpdateRenderingObjects();

            //Horizontal alignment
            var rotation = Evaluator.EvaluateAsString(StyleDesigner.ComputedStyle.TextAlign).ToLower(CultureInfo.InvariantCulture);
            // The evaluated TextAlign text is lower-cased with the invariant culture before
            // matching. For example, "Center" becomes "center" and maps to Center, while an
            // unrecognised or empty string falls to General.
            switch (rotation)
            {
                case "left":
                    _cachedAlignment = ComponentAlignment.Left;
                    break;
                case "center":
                    _cachedAlignment = ComponentAlignment.Center;
                    break;
                case "right":
                    _cachedAlignment = ComponentAlignment.Right;
                    break;
                case "justify":
                    _cachedAlignment = ComponentAlignment.Justify;
                    break;
                default:
                    _cachedAlignment = ComponentAlignment.General;
                    break;
            }

            //Text justification
            rotation = Evaluator.EvaluateAsString(StyleDesigner.ComputedStyle.TextJustify).ToLower(CultureInfo.InvariantCulture);
            // Only "distribute" and "distributealllines" are recognised. For example,
            // "DistributeAllLines" lower-cases to a match, and any other value gives Auto.
            switch (rotation)
            {
                case "distribute":
                    _cashedTextJustify = TextJustify.Distribute;
                    break;
                case "distributealllines":
                    _cashedTextJustify = TextJustify.DistributeAllLines;
                    break;
                default:
                    _cashedTextJustify = TextJustify.Auto;
                    break;
            }

            //Vert alignment
            rotation = Evaluator.EvaluateAsString(StyleDesigner.ComputedStyle.VerticalAlign).ToLower(CultureInfo.InvariantCulture);
            // Only middle and bottom are matched explicitly. "top" and every unrecognised value
            // map to Top.
            switch (rotation)
            {
                case "middle":
                    _cachedVertAlignment = ComponentVerticalAlignment.Middle;
                    break;
                case "bottom":
                    _cachedVertAlignment = ComponentVerticalAlignment.Bottom;
                    break;
                default:
                    _cachedVertAlignment = ComponentVerticalAlignment.Top;
                    break;
            }

            //Line spacing
            _cachedLineSpacing = GetExpressionAsLength(StyleDesigner.ComputedStyle.LineSpacing);

            //Character spacing
            _cachedCharacterSpacing = GetExpressionAsLength(StyleDesigner.ComputedStyle.CharacterSpacing);

            // Called after every cache is refreshed, so the editor is synchronised with the new
            // alignment and spacing values and not stale ones.
            SynchEditorWithComponent();
        }

        internal override ComponentAlignment Alignment
        {
            get
            {
                // Each cached getter calls EnsureRenderingObjects first and then returns the field
                // that UpdateRenderingObjects filled.
                EnsureRenderingObjects();
                return _cachedAlignment;
            }
        }
        
        internal override TextJustify TextJustify
        {
            get
            {
                EnsureRenderingObjects();
                return _cashedTextJustify;
            }
        }

        internal override ComponentVerticalAlignment VerticalAlignment
        {
            get
            {
                EnsureRenderingObjects();
                return _cachedVertAlignment;
            }
        }
     
        internal override Length? LineSpacing
        {
            get
            {
                EnsureRenderingObjects();
                return _cachedLineSpacing;
            }
        }

        public override System.Windows.Forms.RightToLeft RightToLeft
        {
            get
            {
                // Unlike the properties above, this value is not cached: Direction is evaluated on
                // every read. The comparison with "RTL" is exact and case-sensitive, so "rtl"
                // gives No.
                var text = GetExpressionAsString(StyleDesigner.ComputedStyle.Direction);
                return text == "RTL" ? System.Windows.Forms.RightToLeft.Yes : System.Windows.Forms.RightToLeft.No;
            }
            set
            {
                // The property is read-only here, because the direction comes only from the style,
                // so any assignment throws.
                throw new InvalidOperationException();
            }
        }

        internal override Length? CharacterSpacing
        {
            get
            {
                EnsureRenderingObjects();
                return _cachedCharacterSpacing;
            }
        }

        protected override bool IsApplicable(string propertyName)
        {
            // CanGrow and CanShrink are reported as not applicable for Fpl reports. Every other
            // name is left to the base rules.
            if (propertyName == "CanGrow" || propertyName == "CanShrink")
                return !Utils.IsFplReport(ReportItem);

            return base.IsApplicable(propertyName);
        }

        public ExpressionInfo InitialToggleState
        {
            get
            {
                if (TextBox == null)
                    return null;
                // Only a constant is translated: it is evaluated and converted to Boolean, and
                // true becomes an "Expanded" Variant expression while false becomes "Collapsed".
                // If the service is missing, the expression is invalid, or the conversion throws
                // FormatException, the stored expression is returned unchanged.
                var expr = TextBox.ToggleImage.InitialState;
                if (expr.IsConstant)
                {
                    IExpressionEvaluatorService svc = ReportItem.Site.GetService(typeof(IExpressionEvaluatorService)) as IExpressionEvaluatorService;
                    if (svc != null && svc.IsValid(expr))
                    {
                        try
                        {
                            return ExpressionInfo.Parse(
                                Convert.ToBoolean(svc.Evaluate(expr)) ? InitialToggleStateValue.Expanded.ToString() : InitialToggleStateValue.Collapsed.ToString(),
                                ExpressionResultType.Variant);
                        }
                        catch (FormatException)
                        {
                        }
                    }
                }
                return expr;
            }
            set
            {
                // This mirrors the getter. A constant that evaluates to the string "Expanded" is
                // stored as a Boolean True expression, and "Collapsed" as False.
                if (value.IsConstant)
                {
                    IExpressionEvaluatorService svc = ReportItem.Site.GetService(typeof(IExpressionEvaluatorService)) as IExpressionEvaluatorService;
                    if (svc != null && svc.IsValid(value))
                    {
                        var expr = svc.Evaluate(value) as string;
                        if (expr != null)
                        {
                            try
                            {
                                // Enum.Parse here is case-sensitive, so "expanded" throws
                                // ArgumentException. That exception is swallowed, and control
                                // falls through to store the value unchanged.
                                var stateValue = (InitialToggleStateValue) Enum.Parse(typeof(InitialToggleStateValue), expr);
                                switch (stateValue)
                                {
                                    case InitialToggleStateValue.Expanded:
                                        TextBox.ToggleImage.InitialState =
                                            ExpressionInfo.Parse(bool.TrueString, ExpressionResultType.Boolean);
                                        break;
                                    case InitialToggleStateValue.Collapsed:
                                        TextBox.ToggleImage.InitialState =
                                            ExpressionInfo.Parse(bool.FalseString, ExpressionResultType.Boolean);
                                        break;
                                }
                                // Returning here prevents the final assignment from overwriting
                                // the Boolean expression that was just stored.
                                return;
                            }
                            catch (ArgumentException)
                            {
                            }
                        }
                    }
                }
                // Reached for non-constant expressions, for constants that do not evaluate to a
                // string, and for strings that are not enum names. In each case the expression is
                // stored as given.
                TextBox.ToggleImage.InitialState = value;
            }
        }

        public DesignUserSort UserSort
        {
            get
            {
                // With no TextBox attached, an all-null sort is returned so the grid still has an
                // object to show.
                if (TextBox == null)
                    return new DesignUserSort(null, null, null);
                // Returns a new snapshot of the three model values, so editing the returned object
                // does not change the model until it is assigned back through the setter.
                return new DesignUserSort(TextBox.UserSort.SortExpression, TextBox.UserSort.SortExpressionScope, TextBox.UserSort.SortTarget);
            }
            set
            {
                // The setter copies all three fields individually into the model's existing
                // UserSort object rather than replacing that object.
                TextBox.UserSort.SortExpression = value.SortExpression;
                TextBox.UserSort.SortExpressionScope = value.SortExpressionScope;
                TextBox.UserSort.SortTarget = value.SortTarget;
            }
        }

        /// <summary>
        /// The member names serve as the strings exchanged by InitialToggleState: ToString produces
        /// them in the getter, and Enum.Parse reads them in the setter.
        /// </summary>
        internal enum InitialToggleStateValue
        {
            Collapsed,
            Expanded
        }

        /// <summary>
        /// Smart-tag list for a text box. It keeps a reference to the owning designer so it can
        /// read shadow properties, the style designer and Value.
        /// </summary>
        private sealed class TextBoxActionList : DesignerActionList
        {
            private readonly TextBoxDesigner _textBoxDesigner;

            public TextBoxActionList(TextBoxDesigner textBoxDesigner)
                : base(textBoxDesigner.Component)
            {
                _textBoxDesigner = textBoxDesigner;
            }

            public override DesignerActionItemCollection GetSortedActionItems()
            {
                var items = new DesignerActionItemCollection();

                // Only descriptors that IsDesignerProperty accepts for TextBox are added.
                // Descriptors whose component type accepts TextBoxDesigner edit the designer, and
                // all others edit the ReportItem.
                foreach (PropertyDescriptor descriptor in _textBoxDesigner.ShadowProperties.PropertyDescriptors)
                {
                    if (IsDesignerProperty(descriptor, typeof(TextBox)))
                        items.Add(new DesignerActionPropertyItem(descriptor,
                            descriptor.ComponentType.IsAssignableFrom(typeof(TextBoxDesigner))
                                ? (IComponent) _textBoxDesigner
                                : _textBoxDesigner.ReportItem));
                }

                // After the property items, command items inferred for this list are appended to
                // the same collection.
                InferCommandItems(this, items);

                return items;
            }

            [UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 1024)]
            private CommandStatus OnHeadingLevel(ICollection paramsIn, out ICollection paramsOut)
            {
                // No output is ever produced, and the method reports NoError whether or not a
                // level was applied.
                paramsOut = null;

                if (paramsIn != null && paramsIn.Count > 0)
                {
                   // Takes the first ExpressionInfo among the inputs. If the collection is
                   // non-empty but holds no ExpressionInfo, First throws
                   // InvalidOperationException.
                   var level = paramsIn.OfType<ExpressionInfo>().First();
                    _textBoxDesigner.StyleDesigner.HeadingLevelProperty.SetValue(_textBoxDesigner.TextBox, level);
                }

                return CommandStatus.NoError;
            }

            [UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 298)]
            private CommandStatus OnExpressionEdit(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                // Services are looked up through the model TextBox's site, so the designer must
                // already be bound to a sited TextBox.
                var site = _textBoxDesigner.TextBox.Site;
                IDesignerHost host = site.GetService<IDesignerHost>();
                IUIService uiService = site.GetService<IUIService>();

                // The dialog opens with the current Value cast to string as its starting
                // expression.
                var frm = new ExpressionForm(host)
                {
                    Expression = (string) _textBoxDesigner.Value
                };

                if (uiService.ShowDialog(frm) == System.Windows.Forms.DialogResult.OK)
                {
                    // The edited text is written back through the "Value" shadow property only
                    // when the dialog returns OK. Cancelling leaves Value unchanged.
                    _textBoxDesigner.SetShadowProperty("Value", ExpressionInfo.FromString(frm.Expression));
                }

                return CommandStatus.NoError;
            }
        }
    }
}
