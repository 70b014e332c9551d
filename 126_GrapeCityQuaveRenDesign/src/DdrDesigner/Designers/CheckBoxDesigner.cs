/*
 * Provides design-time support for a report check box. A static constructor fixes the style list
 * shown in the smart panel and registers a preferred default size taken from the textbox defaults.
 * Each instance adds shadow properties for text, checked state, check alignment and action.
 * Initialize names the designer after the component's site and attaches an action list that turns
 * those shadow properties, the general actions and command methods into smart panel items. The
 * body glyph draws the check mark from the Checked expression, the foreground colour and the
 * border widths.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	/// <summary>
	/// Specifies a designer for <see cref="T:GrapeCity.QuaveRen.PageReportModel.CheckBox" /> component.
	/// </summary>
	[ToolboxItem(false)]
	public sealed class CheckBoxDesigner : TextItemDesigner
	{
        /// <summary>
        /// Shared by every instance and returned as is by StyleProperties, so changing an element
        /// would change the style list for all check box designers.
        /// </summary>
        private static readonly Styles[] StylesArray;

        /// <summary>
        /// Initializes a new instance of the <see cref="CheckBoxDesigner"/> class.
        /// </summary>
        public CheckBoxDesigner()
        {
            // Shadow properties are added in the constructor, before Initialize runs, so they
            // already exist when the action list enumerates ShadowProperties.
            AddShadowProxies();
        }

        static CheckBoxDesigner()
        {
            StylesArray = new[]
            {
                Styles.BackgroundColor,
                Styles.BackgroundImage,
                Styles.BorderColor,
                Styles.BorderStyle,
                Styles.BorderWidth,
                Styles.Color,
                Styles.Font,
                Styles.Padding,
                Styles.TextDecoration,
                Styles.WrapMode,
                Styles.StyleName,
            };

            // When the culture service is not registered, the null-conditional call skips
            // registering the preferred size and the designer has no size entry.
            var designerCultureService = GlobalServices.Instance.GetService(typeof(DesignerCultureService)) as DesignerCultureService;
            designerCultureService?.AddPreferableComponentSize(typeof(CheckBoxDesigner), new DesignSize(designerCultureService.TextboxDefaultWidth, designerCultureService.TextboxDefaultHeight));
        }

		/// <summary>
		/// Initializes the specified <see cref="T:System.ComponentModel.IComponent"/>.
		/// </summary>
		/// <param name="component">The <see cref="T:System.ComponentModel.IComponent" /> to edit.</param>
		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			// Reads component.Site, so the component must already be sited when Initialize is
			// called.
			AccessibleName = component.Site.Name;
			ActionLists.Add(new CheckBoxActionList(this));
		}

		/// <summary>
		/// Gets a <see cref="T:GrapeCity.QuaveRen.PageReportModel.CheckBox"/> object.
		/// </summary>
		private CheckBox CheckBox
		{
			// Yields null when the edited report item is not a CheckBox; every member that
			// dereferences it would then throw.
			get { return ReportItem as CheckBox; }
		}

		/// <summary>
		/// Initializes specified <see cref="T:GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ControlGlyph"/>.
		/// </summary>
		internal override TextItemBodyGlyph InitializeControlGlyph()
		{
			return new CheckBoxBodyGlyph(BehaviorService, this);
		}

		/// <summary>
		/// Gets the collection of the <see cref="P:GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentDesigner.StyleProperties"/> that can be shown in the smart panel.
		/// </summary>
		public override Styles[] StyleProperties => StylesArray;

		/// <summary>
		/// Gets or sets the text <see cref="T:GrapeCity.Enterprise.Data.Expressions.ExpressionInfo"/> that is bound to a <see cref="P:GrapeCity.QuaveRen.PageReportModel.CheckBox.Value"/> property.
		/// </summary>
		public ExpressionInfo Text
		{
			get { return Value; }
			set { Value = value; }
		}

		/// <summary>
		/// Gets or sets the value that determines the alignment of a check <see cref="T:GrapeCity.QuaveRen.PageReportModel.CheckBox"/>.
		/// </summary>
		public ContentAlignment CheckBoxAlignment
		{
			// Converts by member name, not by numeric value: CheckAlignment.MiddleLeft becomes the
			// text "MiddleLeft" and parses to ContentAlignment.MiddleLeft, and the setter does the
			// reverse. A name with no counterpart in the other enum makes Enum.Parse throw
			// ArgumentException.
			get { return (ContentAlignment)Enum.Parse(typeof(ContentAlignment), CheckBox.CheckAlignment.ToString()); }
			set
			{
				CheckBox.CheckAlignment =
					(CheckAlignment)
					Enum.Parse(typeof(CheckAlignment), value.ToString());
			}
		}

		private void AddShadowProxies()
		{
			// Checked and Action are registered against this fresh CheckBox instance. Text and
			// CheckBoxAlignment are registered against the designer itself.
			var checkBox = new CheckBox();
			AddProperty(this, (Expression<Func<CheckBoxDesigner, ExpressionInfo>>)(x => x.Text), Categories.Data,
				new DescriptionAttribute(CommonResources.PropertyTextDescription),
				new DisplayNameAttribute(CommonResources.PropertyText),
				new EditorAttribute(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor)),
				new TypeConverterAttribute(typeof(FieldsListVariantExpressionInfoConverter)));

			// The default value is DesignerDefaults.Checked cast to string, so it is compared as
			// expression text.
			AddProperty<CheckBox, ExpressionInfo>(checkBox,
				x => x.Checked, Categories.Data, new DescriptionAttribute(CommonResources.PropertyCheckedDescription),
				new DisplayNameAttribute(CommonResources.PropertyChecked),
				new EditorAttribute(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor)),
				new TypeConverterAttribute(typeof(BooleanExpressionInfoConverter)),
				new DefaultValueAttribute((string)DesignerDefaults.Checked));

			AddProperty(this, x => x.CheckBoxAlignment, Categories.Appearance,
				new DescriptionAttribute(CommonResources.PropertyCheckAlignmentDescription),
				new DisplayNameAttribute(CommonResources.PropertyCheckAlignment));

			AddProperty<CheckBox, PageReportModel.Action>(checkBox, x => x.Action,
				new DescriptionAttribute(CommonResources.PropertyActionDescription),
				new DisplayNameAttribute(CommonResources.PropertyAction));
		}

		/// <summary>
		/// Determines whether the specified property is applicable in current context.
		/// </summary>
		/// <param name="propertyName">Name of the property.</param>
		protected override bool IsApplicable(string propertyName)
		{
			// Value is hidden so the same expression is edited only under the Text name, which
			// forwards to Value.
			return propertyName == "Value" ? false : base.IsApplicable(propertyName);
		}

		private sealed class CheckBoxActionList : DesignerActionList
		{
			private readonly CheckBoxDesigner _checkBoxDesigner;

			public CheckBoxActionList(CheckBoxDesigner checkBoxDesigner)
				: base(checkBoxDesigner.Component)
			{
				_checkBoxDesigner = checkBoxDesigner;
			}

			public override DesignerActionItemCollection GetSortedActionItems()
			{
				var actionCollection = new DesignerActionItemCollection();
				// The item target is the designer when the descriptor's component type is
				// assignable from CheckBoxDesigner. Otherwise the target is the edited report
				// item.
				foreach (PropertyDescriptor property in _checkBoxDesigner.ShadowProperties.PropertyDescriptors)
					if (ReportComponentDesigner.IsDesignerProperty(property, typeof(CheckBox)))
						actionCollection.Add(new DesignerActionPropertyItem(property,
							property.ComponentType.IsAssignableFrom(typeof(CheckBoxDesigner))
								? _checkBoxDesigner
								: (IComponent)_checkBoxDesigner.ReportItem));

				foreach (DesignerActionItem item in _checkBoxDesigner.GetGeneralActionList(this))
					actionCollection.Add(item);

				// Inferred command items are added after the property items and the general items,
				// so they come last.
				InferCommandItems(this, actionCollection);

				return actionCollection;
			}

			[UICommand("15A1F97F-378D-43FA-BF6C-171F3B473B29", 298)]
			private CommandStatus OnExpressionEdit(ICollection paramsIn, out ICollection paramsOut)
			{
				// The out parameter has to be assigned on every path, and this command returns no
				// output.
				paramsOut = null;
				var site = ((Component)_checkBoxDesigner.CheckBox).Site;
				var service = GrapeCity.QuaveRen.Core.Rendering.Tools.ServiceProviderExtension.GetService<System.ComponentModel.Design.IDesignerHost>(site);
				var uiService = GrapeCity.QuaveRen.Core.Rendering.Tools.ServiceProviderExtension.GetService<System.Windows.Forms.Design.IUIService>(site);
				var expressionForm = new ExpressionForm(service);
				// The dialog opens with the current Checked expression text. Only OK writes the
				// edited text back through SetShadowProperty. Cancel leaves Checked unchanged, and
				// NoError is returned in both cases.
				expressionForm.Expression = (string)_checkBoxDesigner.CheckBox.Checked;
				if (uiService.ShowDialog(expressionForm) == System.Windows.Forms.DialogResult.OK)
					_checkBoxDesigner.SetShadowProperty("Checked", ExpressionInfo.FromString(expressionForm.Expression));
				return CommandStatus.NoError;
			}
		}

		private sealed class CheckBoxBodyGlyph : TextItemBodyGlyph
		{
			public CheckBoxBodyGlyph(BehaviorService behaviorService, TextItemDesigner textBoxDesigner)
				: base(behaviorService, textBoxDesigner)
			{
			}

			public override Guid UIContext
			{
				get
				{
					// A bound control whose parent has a glyph uses the parent's UI context. Every
					// other case falls through to the check box context.
					if (ControlIsBound)
					{
						var componentDesigner = ComponentDesigner;

						if (componentDesigner != null)
						{
							var parent = componentDesigner.Parent;
							if (parent?.ControlGlyph != null)
							{
								return parent.ControlGlyph.UIContext;
							}
						}
					}

					return UIContextIds.CheckboxUIContext;
				}
			}

			/// <summary>
			/// Hides the base property with a typed cast, which is null when the designer is not a
			/// CheckBoxDesigner.
			/// </summary>
			private new CheckBoxDesigner ComponentDesigner => base.ComponentDesigner as CheckBoxDesigner;

			protected override void RenderDecorations(Graphics graphics, Rectangle bounds, ref float paddingLeft, ref float paddingTop, ref float paddingRight, ref float paddingBottom)
			{
				// Only expression text equal to "True", ignoring case, counts as checked. "true"
				// draws a check, while "False" or any computed expression draws an empty box.
				bool isChecked = String.Equals((string)ComponentDesigner.CheckBox.Checked, Boolean.TrueString, StringComparison.InvariantCultureIgnoreCase);

				// Falls back to black when the fore brush is null or is not a SolidBrush.
				var color = ((ComponentDesigner.ForeBrush as SolidBrush)?.Color ?? Color.Black);
				CheckSettings cs = new CheckSettings()
				{
					CheckAlignment = ComponentDesigner.CheckBox.CheckAlignment,
					Color = color,
					IsChecked = isChecked,
					BottomWidthBorder = ComponentDesigner.BorderStyles.BottomWidth,
					LeftWidthBorder = ComponentDesigner.BorderStyles.LeftWidth,
					RightWidthBorder = ComponentDesigner.BorderStyles.RightWidth,
					TopWidthBorder = ComponentDesigner.BorderStyles.TopWidth,
					NeedBorder = true
				};

				// The paddings are passed by reference, so RenderCheck can change the padding the
				// caller uses after this method returns.
				GrapeCity.QuaveRen.Design.DdrDesigner.Tools.DesignTextRenderer.RenderCheck(graphics, Bounds, cs, ComponentDesigner.ConversionService,
					ref paddingLeft, ref paddingTop, ref paddingRight, ref paddingBottom);
			}
		}
	}
}
