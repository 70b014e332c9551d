/*
 * Designer actions for a grid row or column, whose commands edit its background color and style
 * name and push border style, color and width to every report item it contains. Background color
 * follows the same query, dialog or set pattern as the inherited color handling, but returns
 * UnsupportedCommand when the property is absent. Border commands build new border settings from
 * the column's computed style and change the sides the command names. They then write a cloned
 * Style onto each item inside one designer transaction. Font-style hooks set the changed flag on
 * every item's designer but read the result from the first text item only.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Actions
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Drawing;
	using System.Linq;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
	using GrapeCity.QuaveRen.PageReportModel;
	using GrapeCity.Enterprise.Data.Expressions;

	internal sealed class ColumnsRowsActionList : FormatActionList
	{
		public ColumnsRowsActionList(IComponent component)
			: base(component)
		{
        }

        public override DesignerActionItemCollection GetSortedActionItems()
        {
            DesignerActionItemCollection actionItems = new DesignerActionItemCollection();
            this.InferCommandItems(this, actionItems);
            return actionItems;
        }

        protected override void SetFontStyleChangedState()
        {
            var reportItems = ((GridRowColumn)this.Component).GetReportItems();
            var designerHost = ((GridRowColumn)this.Component).DesignerHost;
            // Every contained report item's designer must implement IFontStyleDesigner, because
            // the result of the as cast is used directly.
            for (int i = 0; i < reportItems.Count; i++)
            {
                var designer = designerHost.GetDesigner(reportItems[i]) as IFontStyleDesigner;
                designer.FontStyleChanged = true;
            }
        }

        protected override bool GetFontStyleResult()
        {
            // The first TextItem stands for the whole row or column; First throws
            // InvalidOperationException when the column holds no TextItem.
            var textItem = ((GridRowColumn)this.Component).GetReportItems()
                            .OfType<TextItem>()
                            .First();
            var designer = ((GridRowColumn)this.Component).DesignerHost
                            .GetDesigner(textItem) as IFontStyleDesigner;
            return designer.FontStyleResult;
        }

		#region Implementation of UI Commands

		[UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 51, "OnBackGroundColorUpdateStatus")]
		private CommandStatus OnBackGroundColor(ICollection paramsIn, out ICollection paramsOut)
		{
			return DoSetBackColor(paramsIn, out paramsOut, false);
		}

		[UICommand("ACCADCAF-FAE7-4AF4-A337-92CF8C7C4C0D", 1810)]
		private CommandStatus OnBackColorDlg(ICollection paramsIn, out ICollection paramsOut)
		{
			return DoSetBackColor(paramsIn, out paramsOut, paramsIn == null || paramsIn.Cast<object>().All(o => o == null));
		}

		private CommandStatus DoSetBackColor(ICollection paramsIn, out ICollection paramsOut, bool showDlg)
		{
			paramsOut = paramsIn;
			// Unlike the Color handler, a missing property reports UnsupportedCommand rather than
			// NoError.
			if (TypeDescriptor.GetProperties(this.Component)["BackgroundColor"] == null)
				return CommandStatus.UnsupportedCommand;

			if (showDlg)
			{
				var color = GetColorWithDialog("BackgroundColor");
				if (color.IsEmpty)
					return CommandStatus.NoError;
				// Named colors keep their name; other colors are stored as an HTML hex string.
				string colorName = color.IsNamedColor ? color.Name : ColorTranslator.ToHtml(color);
				// For example, a chosen custom color with R=255, G=0, B=128 becomes "#FF0080" and
				// is then set below through the same path as a typed-in value.
				paramsIn = new[] { colorName };
				paramsOut = CommandProcessorService.StringToOutputParams(colorName);
			}
			if (paramsIn == null)
			{
				var color = Evaluator.EvaluateAsString(this.GetComponentProperty("BackgroundColor") as ExpressionInfo);
				paramsOut = CommandProcessorService.StringToOutputParams(color);
			}
			else
			{
				if (paramsIn.Count != 1)
					return CommandStatus.NoError;
				var insertColorParameter = paramsIn.Cast<object>().First();
				if (!(insertColorParameter is string))
				{
					return CommandStatus.NoError;
				}
				SetComponentProperty("BackgroundColor", ExpressionInfo.FromString(insertColorParameter as string));
			}
			return CommandStatus.NoError;
		}

		[UICommand("A71E6FA3-DF9C-42F9-AFC0-2DB30D08CFB4", 277)]
		[UICommand("A71E6FA3-DF9C-42F9-AFC0-2DB30D08CFB4", 272)]
		[UICommand("A71E6FA3-DF9C-42F9-AFC0-2DB30D08CFB4", 273)]
		[UICommand("A71E6FA3-DF9C-42F9-AFC0-2DB30D08CFB4", 274)]
		[UICommand("A71E6FA3-DF9C-42F9-AFC0-2DB30D08CFB4", 275)]
		[UICommand("A71E6FA3-DF9C-42F9-AFC0-2DB30D08CFB4", 276)]
		private CommandStatus OnBorderStyles(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			object[] args = new object[2];
			// The six border commands share this handler and expect exactly two inputs: the
			// command id as an int and the BorderStyleElements carrying style, color and width.
			if (paramsIn == null || paramsIn.Count != 2)
			{
				return CommandStatus.CreateExecutionError("Invalid parameters");
			}
			paramsIn.CopyTo(args, 0);
			if (!(args[0] is int) || !(args[1] is BorderStyles.BorderStyleElements))
			{
				return CommandStatus.CreateExecutionError("Invalid parameters");
			}
			// Valid parameters on a component that is not a GridRowColumn end with NoError and no
			// change.
			GridRowColumn typedComp = this.Component as GridRowColumn;
			if (typedComp == null)
			{
				return CommandStatus.NoError;
			}
			int cmdId = (int)args[0];
			BorderStyles.BorderStyleElements bse = (BorderStyles.BorderStyleElements)args[1];

			// The Style descriptor is taken from the ReportItem type, not from the component,
			// because it is applied to each contained item below.
			var styleProperty = TypeDescriptor.GetProperties(typeof(ReportItem))["Style"];
			if (styleProperty == null)
			{
				return CommandStatus.CreateExecutionError("Unknown errors");
			}
			// All five slots of the column's computed style, color and width are copied, so sides
			// the command does not name keep the column's current values. These copies are what
			// every item receives.
			IBorderStyle currStyle = typedComp.StyleDesigner.ComputedStyle.BorderStyle;
			var newStyle = new BorderStyle
			{
				Default = currStyle.Default,
				Left = currStyle.Left,
				Right = currStyle.Right,
				Top = currStyle.Top,
				Bottom = currStyle.Bottom
			};
			IBorderColor currColor = typedComp.StyleDesigner.ComputedStyle.BorderColor;
			var newColor = new BorderColor
			{
				Default = currColor.Default,
				Left = currColor.Left,
				Right = currColor.Right,
				Top = currColor.Top,
				Bottom = currColor.Bottom
			};

			IBorderWidth currWidth = typedComp.StyleDesigner.ComputedStyle.BorderWidth;
			var newWidth = new BorderWidth
			{
				Default = currWidth.Default,
				Left = currWidth.Left,
				Right = currWidth.Right,
				Top = currWidth.Top,
				Bottom = currWidth.Bottom
			};

			// Without an IDesignerHost the transaction stays null and the edits are applied
			// outside any transaction, with nothing to cancel on failure.
			System.ComponentModel.Design.DesignerTransaction transaction = null;
			System.ComponentModel.Design.IDesignerHost dh = this.GetService(typeof(System.ComponentModel.Design.IDesignerHost)) as System.ComponentModel.Design.IDesignerHost;
			if (dh != null)
			{
				transaction = dh.CreateTransaction();
			}

			try
			{
				// Width validation sits inside the try, so a failure there also cancels the
				// transaction and becomes an execution error.
				string width = BorderStyles.ValidateWidth(bse.Width);

				switch (cmdId)
				{
				case 272:
				case 277:
					// Commands 272 and 277 act on the whole box: per-side values are cleared to
					// empty expressions so only Default carries a value.
					newStyle.Top = newStyle.Bottom = newStyle.Right = newStyle.Left = ExpressionInfo.FromString(string.Empty);
					newColor.Top = newColor.Bottom = newColor.Right = newColor.Left = ExpressionInfo.FromString(string.Empty);
					newWidth.Top = newWidth.Bottom = newWidth.Right = newWidth.Left = ExpressionInfo.FromString(string.Empty);
					// 272 resets the border to style None, color Black and width 1pt whatever
					// elements were supplied. 277 applies the supplied style, color and validated
					// width as Default.
					if (272 == cmdId)
					{
						const string noneStyle = "None";
						newStyle.Default = ExpressionInfo.FromString(noneStyle);
						const string defaultColor = "Black";
						newColor.Default = ExpressionInfo.FromString(defaultColor);
						const string defaultwidth = "1pt";
						newWidth.Default = ExpressionInfo.FromString(defaultwidth);
					}
					else
					{
						newStyle.Default = ExpressionInfo.FromString(bse.Style);
						newColor.Default = ExpressionInfo.FromString(bse.Color);
						newWidth.Default = ExpressionInfo.FromString(width);
					}
					break;
				// Commands 273 to 276 change one side each (Top, Bottom, Left and Right, in that
				// order) and leave the other copied slots as they were.
				case 273:
					newStyle.Top = ExpressionInfo.FromString(bse.Style);
					newColor.Top = ExpressionInfo.FromString(bse.Color);
					newWidth.Top = ExpressionInfo.FromString(width);
					break;
				case 274:
					newStyle.Bottom = ExpressionInfo.FromString(bse.Style);
					newColor.Bottom = ExpressionInfo.FromString(bse.Color);
					newWidth.Bottom = ExpressionInfo.FromString(width);
					break;
				case 275:
					newStyle.Left = ExpressionInfo.FromString(bse.Style);
					newColor.Left = ExpressionInfo.FromString(bse.Color);
					newWidth.Left = ExpressionInfo.FromString(width);
					break;
				case 276:
					newStyle.Right = ExpressionInfo.FromString(bse.Style);
					newColor.Right = ExpressionInfo.FromString(bse.Color);
					newWidth.Right = ExpressionInfo.FromString(width);
					break;
				default:
					// An unknown id throws inside the try, so it reaches the catch, the
					// transaction is cancelled and an execution error is returned.
					throw new InvalidOperationException("Invalid border style command");
				}

				var items = typedComp.GetReportItems();
				if (items != null)
				{
					// Example: command 273 on a column with two text boxes gives both the new top
					// border. Both also get the column's computed values for the other sides,
					// replacing whatever each item had.
					foreach (ReportItem item in items)
					{
						// The item's style is cloned and assigned through the property descriptor
						// instead of being edited in place, so each change goes through SetValue
						// within the transaction.
						Style style = (Style)Utils.Clone(item.Style);
						style.BorderStyle.Default = newStyle.Default;
						style.BorderStyle.Top = newStyle.Top;
						style.BorderStyle.Left = newStyle.Left;
						style.BorderStyle.Right = newStyle.Right;
						style.BorderStyle.Bottom = newStyle.Bottom;

						style.BorderColor.Default = newColor.Default;
						style.BorderColor.Top = newColor.Top;
						style.BorderColor.Left = newColor.Left;
						style.BorderColor.Right = newColor.Right;
						style.BorderColor.Bottom = newColor.Bottom;

						style.BorderWidth.Default = newWidth.Default;
						style.BorderWidth.Top = newWidth.Top;
						style.BorderWidth.Left = newWidth.Left;
						style.BorderWidth.Right = newWidth.Right;
						style.BorderWidth.Bottom = newWidth.Bottom;

						styleProperty.SetValue(item, style);
					}
				}
			}
			catch
			{
				// An exception from validation, the switch or any SetValue cancels every change
				// made so far in the transaction.
				if (transaction != null)
				{
					transaction.Cancel();
				}
				System.Diagnostics.Trace.TraceError("Failed to change border style properties");
				return CommandStatus.CreateExecutionError("Failed to change border style properties");
			}
			if (transaction != null)
			{
				// The commit happens only after every item is updated, so the border change for
				// the whole column is one transaction.
				transaction.Commit();
			}

			return CommandStatus.NoError;
		}

		[UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 81, "OnStyleNameUpdateStatus")]
		private CommandStatus OnStyleName(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			if (TypeDescriptor.GetProperties(this.Component)["StyleName"] == null)
				return CommandStatus.UnsupportedCommand;

			// Null input queries the current style name. Any other input is joined into one string
			// by InputParamsToString and stored as an expression.
			if (paramsIn == null)
			{
				var color = Evaluator.EvaluateAsString(this.GetComponentProperty("StyleName") as ExpressionInfo);
				paramsOut = CommandProcessorService.StringToOutputParams(color);
			}
			else
			{
				ExpressionInfo styleName = ExpressionInfo.FromString(CommandProcessorService.InputParamsToString(paramsIn));
				SetComponentProperty("StyleName", styleName);
			}
			return CommandStatus.NoError;
		}
		#endregion

		#region Update Status commands

		private CommandState OnBackGroundColorUpdateStatus(int cookie)
		{
			// The first argument is true exactly when the component exposes BackgroundColor.
			return new CommandState(TypeDescriptor.GetProperties(this.Component)["BackgroundColor"] != null, false);
		}

		private CommandState OnStyleNameUpdateStatus(int cookie)
		{
			bool enabled = TypeDescriptor.GetProperties(this.Component)["StyleName"] != null;
			if (enabled)
			{
				//check whether there is a style sheet or not
				Rendering.IStyleSheetService service = GetService(typeof(Rendering.IStyleSheetService)) as Rendering.IStyleSheetService;
				// Style names are offered only when a style sheet service exists and holds at
				// least one entry; otherwise the command is disabled.
				if (service == null || service.StyleSheet.Count == 0)
				{
					enabled = false;
				}
			}
			return new CommandState(enabled, false);
		}
		#endregion

		#region Overriden DesignerActionList Methods
		protected override object GetComponentProperty(string propertyName)
		{
			var property = TypeDescriptor.GetProperties(this.Component)[propertyName];
			if (property == null)
				throw new ArgumentException(propertyName);
			// Prefers the raw stored value and falls back to the computed one only when the raw
			// value is null.
			return property.GetValue(this.Component) ?? property.GetComputedValue(this.Component);
		}
		#endregion
	}
}
