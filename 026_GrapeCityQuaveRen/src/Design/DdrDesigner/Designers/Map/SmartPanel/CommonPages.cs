/*
 * Builds reusable smart-panel pages for map designers. Each page is a nested ItemBasePage subclass
 * that fills its controls in InitializeControls from the designer it is given. The navigation page
 * links four radio buttons to groups of editors through one shared handler. Checking a button
 * enables only that action's editors and writes the action type back to the designer. Other pages
 * reach a designer's Hidden property through a small wrapper, or turn a flags value into switches
 * for a single editor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using static GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.ActionDesigner;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel
{
	using InitialVisibilityEditor = GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.VisibilityEditor.InitialVisibilityEditor;
	internal static class CommonPages
	{
		public class NavigationPage : ItemBasePage<ActionDesigner>
		{
			public NavigationPage(IServiceProvider serviceProvider):base(serviceProvider, "Navigation_Panel")
			{}

			protected override void InitializeControls(Control.ControlCollection controls, ActionDesigner designer)
			{
				var sp = ServiceProvider;
				// An empty list whose element type is inferred from a throwaway pair, which
				// Take(0) drops. It is filled only by the later Add calls, once the editors it
				// pairs with exist. The handler below reads it through capture.
				var switchable = new[]
				{
					new ActionControlPair<ActionType, Control>(ActionType.None, null)
				}.Take(0).ToList();

				// Shared by all four radio buttons, each of whose Tag holds its ActionType. On
				// checking, every paired editor is enabled exactly when its action equals the
				// button's, so Drillthrough enables both the report name and the parameters. The
				// action type is also stored on the designer.
				EventHandler switchableControlEnabler = (sender, args) =>
				{
					var actionType = (ActionType)((Control)sender).Tag;
					if (((RadioButton)sender).Checked)
					{
						// Enable only corresponding editors 
						foreach (var obligatory in switchable)
						{
							obligatory.Control.Enabled = (obligatory.Action == actionType);
						}
						designer.ActionTypeProperty.SetValue(designer, actionType);
					}
					// Runs on both checking and unchecking. Any change of the Bookmark button
					// clears the hyperlink expression, and any change of the Hyperlink button
					// clears the bookmark expression.
					if (actionType == ActionType.Bookmark)
					{
						designer.HyperlinkProperty.SetValue(designer, ExpressionInfo.FromString(string.Empty));
					}
					else if (actionType == ActionType.Hyperlink)
					{
						designer.BookmarkProperty.SetValue(designer, ExpressionInfo.FromString(string.Empty));
					}
				};
				Controls.Add(new ControlGroupHeadingLabel(sp) {Text = CommonSmartPanel.ActionCaption});

				var r1 = new RadioButtonEx(sp) {Text = CommonSmartPanel.None, Indentions = 0, Tag = ActionType.None};
				r1.CheckedChanged += switchableControlEnabler;
				var r2 = new RadioButtonEx(sp) {Text = CommonSmartPanel.JumpToReport, Tag = ActionType.Drillthrough};
				r2.CheckedChanged += switchableControlEnabler;

				// Editors start disabled; only the handler enables them, once a matching button is
				// checked.
				var reportName = new TypedValueEditor(sp, LayoutStyle.NoLabel, "", designer, designer.ReportNameProperty.Name)
				{
					Enabled = false,
					Indentions = 1,
				};

				var parameters = new ParameterEditor(sp, designer.Parameters)
				{
					Enabled = false,
					Indentions = 1,
					Height = 150,
				};

				var r3 = new RadioButtonEx(sp) {Text = CommonSmartPanel.JumpToBookmark, Tag = ActionType.Bookmark};
				r3.CheckedChanged += switchableControlEnabler;
				var bookmark = new TypedValueEditor(sp, LayoutStyle.NoLabel, "", designer, designer.BookmarkProperty.Name)
				{
					Enabled = false,
					Indentions = 1,
				};

				var r4 = new RadioButtonEx(sp) {Text = CommonSmartPanel.JumpToUrl, Tag = ActionType.Hyperlink};
				var hyperlink = new TypedValueEditor(sp, LayoutStyle.NoLabel, "", designer,
					designer.HyperlinkProperty.Name)
				{
					Enabled = false,
					Indentions = 1,
				};
				r4.CheckedChanged += switchableControlEnabler;

				switchable.Add(new ActionControlPair<ActionType, Control>(ActionType.Drillthrough, reportName));
				switchable.Add(new ActionControlPair<ActionType, Control>(ActionType.Drillthrough, parameters));
				switchable.Add(new ActionControlPair<ActionType, Control>(ActionType.Bookmark, bookmark));
				switchable.Add(new ActionControlPair<ActionType, Control>(ActionType.Hyperlink, hyperlink));

				Controls.Add(r1);
				Controls.Add(r2);
				Controls.Add(reportName);
				// A 3-pixel spacer between the report name and the parameter list.
				Controls.Add(new Panel {Height = 3});
				Controls.Add(parameters);
				Controls.Add(r3);
				Controls.Add(bookmark);
				Controls.Add(r4);
				Controls.Add(hyperlink);

				// Runs after the switchable list is filled, so a button checked here enables its
				// editors through the handler. If the designer's ActionType matches no button, no
				// button is set checked here and every editor stays disabled.
				foreach (var rb in new[] {r1, r3, r4, r2})
				{
					var at = (ActionType) rb.Tag;
					rb.Checked = (at == designer.ActionType);
				}
			}

			/// <summary>
			/// Custom property editor.
			/// Items auto-sorting-FTW
			/// </summary>
			internal class ParameterEditor : SortableCollectionEditor<Parameter, ParameterDesigner>
			{
				private readonly IList<ParameterDesigner> _ownerCollection;

				public ParameterEditor(IServiceProvider serviceProvider, DesignCollection<Parameter, ParameterDesigner> collection)
					: base(serviceProvider, collection, CommonSmartPanel.Parameters)
				{
					Initialize();
					_ownerCollection = collection;
				}

				protected override IEnumerable<Control> CreateItemEditors()
				{
					// Template designer on a fresh Parameter, with the same owner collection; the
					// name, value and omit editors are bound to it.
					var itemDesiginer = new ParameterDesigner(new Parameter(), _ownerCollection);
					return new[]
					{
						new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonResources.ParameterEditor_RebindGrid_Name, itemDesiginer, itemDesiginer.NameProperty.Name),
						new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonResources.ParameterEditor_RebindGrid_Value, itemDesiginer, itemDesiginer.ValueProperty.Name),
						new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonResources.ParameterEditor_RebindGrid_Omit, itemDesiginer, itemDesiginer.OmitProperty.Name),
					};
				}

				protected override ListViewItem ToNestedViewItem(ParameterDesigner itemDesigner)
				{
					return new ListViewItem(GetString(itemDesigner));
				}

				/// <summary>
				/// Row text is the parameter's Name value, converted to a string through IfNotNull
				/// with ToString.
				/// </summary>
				private static string GetString(ParameterDesigner itemDesigner)
				{
					return GrapeCity.Enterprise.Data.DataEngine.Extensions.FunctionalExtensions.IfNotNull(itemDesigner.NameProperty.GetValue(itemDesigner), x => x.ToString());
				}
			}

		}

		public class FontPage : ItemBasePage<StyleDesigner>
		{
			public FontPage(IServiceProvider serviceProvider):base(serviceProvider, "Font_Panel")
			{
			}

			protected override void InitializeControls(Control.ControlCollection controls, StyleDesigner designer)
			{
				AddHeader(CommonSmartPanel.Font);
				// The font editor sits one indent level under the heading.
				controls.Add(new StyleFontEditor(ServiceProvider, designer).Indent(1));
			}
		}

		public class VisibilityPage : ItemBasePage<ItemDesignerBase>
		{
			public VisibilityPage(IServiceProvider serviceProvider) : base(serviceProvider, "Visibility_Panel")
			{}

			protected override void InitializeControls(Control.ControlCollection controls, ItemDesignerBase designer)
			{
				Controls.Add(new ControlGroupHeadingLabel(ServiceProvider) { Text = CommonSmartPanel.Visibility });
				// The editor works on the wrapper rather than on the designer, so it sees only the
				// Hidden expression.
				Controls.Add(new InitialVisibilityEditor(ServiceProvider, new VisibilityWrapper(designer)));
			}

			internal class VisibilityWrapper : IVisibilityWrapper
			{
				private readonly ItemDesignerBase _designer;
				private readonly System.ComponentModel.PropertyDescriptor _hiddenProperty;

				public VisibilityWrapper(ItemDesignerBase designer)
				{
					_designer = designer;
					// Looked up by exact name (ignoreCase false). A designer without a Hidden
					// property cannot use this page, because the constructor throws.
					_hiddenProperty = _designer.GetProperties().Find("Hidden", false);
					if (_hiddenProperty == null)
						throw new ArgumentException("Designer does not implement Hidden member");
				}

				[System.ComponentModel.Editor(typeof(ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
				[System.ComponentModel.TypeConverter(typeof(BooleanExpressionInfoConverter))]
				public ExpressionInfo Hidden
				{
					// A null stored value reads as the expression "False".
					get { return (ExpressionInfo)_hiddenProperty.GetValue(_designer) ?? ExpressionInfo.FromString("False"); }
					set { _hiddenProperty.SetValue(_designer, value); }
				}

			}
		}

		/// <summary>
		/// Bit flags 1, 2 and 4, combinable with OR.
		/// </summary>
		[Flags]
		public enum DataOutputOptions
		{
			HasContentsOnly = 1,
			HasAuto = 1 << 1,
			HasElementLabel = 1 << 2
		}

		public class DataOutputPage : ItemBasePage<ItemDesignerBase>
		{
			private readonly DataOutputOptions _options;

			/// <summary>
			/// The default constructor turns on all three options (value 7).
			/// </summary>
			public DataOutputPage(IServiceProvider serviceProvider) : this(serviceProvider, 
				DataOutputOptions.HasContentsOnly | DataOutputOptions.HasAuto | DataOutputOptions.HasElementLabel)
			{}

			public DataOutputPage(IServiceProvider serviceProvider, DataOutputOptions options) : base(serviceProvider, "DataOutput_Panel")
			{
				_options = options;
			}

			protected override void InitializeControls(Control.ControlCollection controls, ItemDesignerBase designer)
			{
				// Each flag is tested separately and passed as one boolean. For example, options 5
				// (HasContentsOnly | HasElementLabel) give true, false, true.
				Controls.Add(new ElementNameAndOutputEditor(ServiceProvider, designer, (_options & DataOutputOptions.HasContentsOnly) != 0, (_options & DataOutputOptions.HasAuto) != 0, (_options & DataOutputOptions.HasElementLabel) != 0));
			}
		}
	}
}
