/*
 * Provides design-time support for a report check box. The constructor registers three shadow
 * proxies: Value, Checked and CheckBoxAlignment. Initialize then attaches an action list that
 * turns those proxies into smart-tag property items and adds a command for editing the Checked
 * expression. The nested glyph works out where to draw the check from the model's CheckAlignment
 * and paints it through DesignTextRenderer. The static constructor runs once per type, fixes the
 * style list and, when a culture service is available, registers the same default design size that
 * text boxes use.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using CheckBox = GrapeCity.QuaveRen.PageReportModel.CheckBox;
using DesignerActionItemCollection = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionItemCollection;
using DesignerActionList = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionList;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	using DesignerActionPropertyItem = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionPropertyItem;
	using TextJustify = GrapeCity.QuaveRen.Drawing.TextJustify;
	[ToolboxItem( false )]
	public sealed class CheckBoxDesigner : TextItemDesigner
	{
		#region shadow properties

		/// <summary>
		/// Converts between ContentAlignment and the model's CheckAlignment by member name, so each
		/// value needs a member of the same name in the other enum; Enum.Parse throws
		/// ArgumentException otherwise. For example, CheckAlignment.TopRight becomes "TopRight",
		/// which parses to ContentAlignment.TopRight.
		/// </summary>
		public ContentAlignment CheckBoxAlignment
		{
			get
			{
				return (ContentAlignment)Enum.Parse( typeof( ContentAlignment ), CheckBox.CheckAlignment.ToString() );
			}
			set
			{
				CheckBox.CheckAlignment = (CheckAlignment)Enum.Parse( typeof( CheckAlignment ), value.ToString() );
			}
		}

		#endregion

		/// <summary>
		/// Value and CheckBoxAlignment are registered against this designer, while Checked is
		/// registered against a separate CheckBox instance. The action list later binds each
		/// descriptor either to the designer or to the report item, depending on its component
		/// type.
		/// </summary>
		private void AddShadowProxies()
		{
			CheckBox shadowCheckBox = new CheckBox();
			AddProperty<CheckBoxDesigner, ExpressionInfo>( this, x => x.Value, Categories.Data, new DescriptionAttribute( CommonResources.PropertyTextDescription ), new DisplayNameAttribute( CommonResources.PropertyText ) );
			AddProperty<CheckBox, ExpressionInfo>( shadowCheckBox, x => x.Checked, Categories.Data, new DescriptionAttribute( CommonResources.PropertyCheckedDescription ), new DisplayNameAttribute(CommonResources.PropertyChecked));
			AddProperty<CheckBoxDesigner, ContentAlignment>( this, x => x.CheckBoxAlignment, Categories.Appearance, new DescriptionAttribute( CommonResources.PropertyCheckAlignmentDescription ), new DisplayNameAttribute(CommonResources.PropertyCheckAlignment));
		}

		static CheckBoxDesigner()
		{
			StylesArray = new Styles[] {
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
										   Styles.StyleName
									   };

			// If no DesignerCultureService is registered, no preferred size is added and the type
			// keeps whatever default the infrastructure applies.
			var designerCultureService = GlobalServices.Instance.GetService( typeof( DesignerCultureService ) ) as DesignerCultureService;
			if( designerCultureService != null )
			{
				designerCultureService.AddPreferableComponentSize( typeof( CheckBoxDesigner ), new DesignSize( designerCultureService.TextboxDefaultWidth, designerCultureService.TextboxDefaultHeight ) );
			}
		}

		/// <summary>
		/// One array shared by every instance and handed out as-is by StyleProperties.
		/// </summary>
		private static readonly Styles[] StylesArray;

		public CheckBoxDesigner()
		{
			AddShadowProxies();
		}

		public override void Initialize( IComponent component )
		{
			base.Initialize( component );

			// Reads Site.Name, so the component must be sited when Initialize is called.
			AccessibleName = component.Site.Name;

			// Added after base.Initialize because the list's base constructor takes
			// checkBoxDesigner.Component.
			ActionLists.Add( new CheckBoxActionList( this ) );
		}

		private sealed class CheckBoxActionList : DesignerActionList
		{
			private readonly CheckBoxDesigner _checkBoxDesigner;

			public CheckBoxActionList( CheckBoxDesigner checkBoxDesigner )
				: base( checkBoxDesigner.Component )
			{
				_checkBoxDesigner = checkBoxDesigner;
			}

			/// <summary>
			/// Keeps only the shadow descriptors that IsDesignerProperty accepts for CheckBox. A
			/// descriptor whose component type accepts CheckBoxDesigner edits the designer; any
			/// other edits the report item. Command items are inferred after the loop, so they
			/// follow the property items.
			/// </summary>
			public override DesignerActionItemCollection GetSortedActionItems()
			{
				var actionItems = new DesignerActionItemCollection();

				foreach( PropertyDescriptor pd in _checkBoxDesigner.ShadowProperties.PropertyDescriptors )
				{
					if( IsDesignerProperty( pd, typeof( CheckBox ) ) )
					{
						actionItems.Add(
							new DesignerActionPropertyItem(
								pd, pd.ComponentType.IsAssignableFrom( typeof( CheckBoxDesigner ) ) ? (IComponent)_checkBoxDesigner : _checkBoxDesigner.ReportItem ) );
					}
				}
                InferCommandItems( this, actionItems );
				return actionItems;
			}

            /// <summary>
            /// Opens an ExpressionForm prefilled with the current Checked expression as text. Only
            /// an OK result writes the edited text back through SetShadowProperty; a cancel leaves
            /// Checked unchanged. NoError is returned in both cases.
            /// </summary>
            [UICommand( "5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 298 )]
			private CommandStatus OnExpressionEdit( ICollection paramsIn, out ICollection paramsOut )
			{
				paramsOut = null;

				var site = _checkBoxDesigner.CheckBox.Site;
				var host = site.GetService<IDesignerHost>();
				var uiService = site.GetService<System.Windows.Forms.Design.IUIService>();
				var expressionForm = new ExpressionForm( host ) { Expression = (string)_checkBoxDesigner.CheckBox.Checked };

				if( uiService.ShowDialog( expressionForm ) == System.Windows.Forms.DialogResult.OK )
				{
					_checkBoxDesigner.SetShadowProperty( "Checked", ExpressionInfo.FromString( expressionForm.Expression ) );
				}

				return GrapeCity.QuaveRen.Design.DdrDesigner.CommandStatus.NoError;
			}
		}

		private sealed class CheckBoxBodyGlyph : TextItemBodyGlyph
		{
			public CheckBoxBodyGlyph( BehaviorService behaviorService, TextItemDesigner textBoxDesigner )
				: base( behaviorService, textBoxDesigner )
			{
			}

			/// <summary>
			/// When the item is bound and its parent designer has a glyph, the parent's UI context
			/// is returned; otherwise the check-box context is returned.
			/// </summary>
			public override Guid UIContext
			{
				get
				{
					if( ControlIsBound && ComponentDesigner != null )
					{
						var parent = ComponentDesigner.Parent;
						if( parent != null && parent.ControlGlyph != null )
						{
							return parent.ControlGlyph.UIContext;
						}
					}

					return CommandConstants.CheckboxUIContext;
				}
			}

			private CheckBoxDesigner ComponentDesigner
			{
				get
				{
					return base.ComponentDesigner as CheckBoxDesigner;
				}
			}

			/// <summary>
			/// The two switches split the nine-position CheckAlignment into a horizontal part and a
			/// vertical part. For example, BottomCenter gives Center and Bottom, and an unlisted
			/// value falls back to Left and Middle. Text justification is always Auto.
			/// </summary>
			protected override void CalculateAlignments( out ComponentAlignment horzAlign, out ComponentVerticalAlignment vertAlign, out TextJustify textJustify )
			{
				var alignment = ComponentDesigner.CheckBox.CheckAlignment;
				switch( alignment )
				{
					case CheckAlignment.BottomRight:
					case CheckAlignment.MiddleRight:
					case CheckAlignment.TopRight:
						horzAlign = ComponentAlignment.Right;
						break;

					case CheckAlignment.BottomCenter:
					case CheckAlignment.MiddleCenter:
					case CheckAlignment.TopCenter:
						horzAlign = ComponentAlignment.Center;
						break;

					case CheckAlignment.BottomLeft:
					case CheckAlignment.MiddleLeft:
					case CheckAlignment.TopLeft:
						horzAlign = ComponentAlignment.Left;
						break;

					default:
						horzAlign = ComponentAlignment.Left;
						break;
				}

				switch( alignment )
				{
					case CheckAlignment.BottomLeft:
					case CheckAlignment.BottomCenter:
					case CheckAlignment.BottomRight:
						vertAlign = ComponentVerticalAlignment.Bottom;
						break;

					case CheckAlignment.TopLeft:
					case CheckAlignment.TopCenter:
					case CheckAlignment.TopRight:
						vertAlign = ComponentVerticalAlignment.Top;
						break;

					case CheckAlignment.MiddleLeft:
					case CheckAlignment.MiddleCenter:
					case CheckAlignment.MiddleRight:
						vertAlign = ComponentVerticalAlignment.Middle;
						break;

					default:
						vertAlign = ComponentVerticalAlignment.Middle;
						break;
				}
				
				textJustify = TextJustify.Auto;
			}

			protected override void RenderDecorations( Graphics graphics, Rectangle bounds, ref float paddingLeft, ref float paddingTop, ref float paddingRight, ref float paddingBottom )
			{
			    // The check is drawn as ticked only when the Checked text equals "True", ignoring
			    // case; any other text, including an expression, draws unticked.
			    var isChecked = string.Equals( (string)ComponentDesigner.CheckBox.Checked, bool.TrueString, StringComparison.InvariantCultureIgnoreCase );
			    // Falls back to black when the fore brush is null or is not a SolidBrush.
			    var checkColor = ( ComponentDesigner.ForeBrush as SolidBrush )?.Color ?? Color.Black;

                var checkSettings = new CheckSettings
                {
                    CheckAlignment = ComponentDesigner.CheckBox.CheckAlignment,
                    Color = checkColor,
                    IsChecked = isChecked,
                    BottomWidthBorder = ComponentDesigner.BorderStyles.BottomWidth,
                    LeftWidthBorder = ComponentDesigner.BorderStyles.LeftWidth,
                    RightWidthBorder = ComponentDesigner.BorderStyles.RightWidth,
                    TopWidthBorder = ComponentDesigner.BorderStyles.TopWidth,
                    NeedBorder = true,
                };
                
                // The paddings are passed by reference so the renderer can change the space left
                // for the text after placing the check.
                DesignTextRenderer.RenderCheck( graphics, Bounds, checkSettings, ComponentDesigner.ConversionService, ref paddingLeft, ref paddingTop, ref paddingRight, ref paddingBottom );
			}
		}

		private CheckBox CheckBox
		{
			get
			{
				return ReportItem as CheckBox;
			}
		}

		/// <summary>
		/// Supplies the check-box glyph to the base designer in place of a plain text glyph.
		/// </summary>
		internal override TextItemBodyGlyph InitializeControlGlyph()
		{
			return new CheckBoxBodyGlyph( BehaviorService, this );
		}

		public override Styles[] StyleProperties
		{
			get
			{
				return StylesArray;
			}
		}
        /// <summary>
        /// Hides Value from the applicable properties; every other name is decided by the base
        /// class.
        /// </summary>
        protected override bool IsApplicable( string propertyName )
		{
			if( propertyName == "Value" )
			{
				return false;
			}
			return base.IsApplicable( propertyName );
		}

	}
}
