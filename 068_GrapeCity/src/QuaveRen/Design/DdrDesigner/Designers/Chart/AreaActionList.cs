/*
 * Provides the designer commands for a chart area. It adds two working handlers to the inherited
 * ChartPartActionList: one reads or writes the area's background color, and one applies border
 * presets. The border handler looks up the component's "Style" property by name and passes its
 * value through Utils.Clone. It then edits the style's BorderStyle, BorderColor and BorderWidth
 * and writes the result back through the same property descriptor. Border command ids 273–276 are
 * also bound to a dummy that returns UnsupportedCommand and names "UpdateStatus".
 */
using System;
using System.Collections;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.ChartUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart
{
	/// <summary>
	/// ActionList of the ChartArea
	/// </summary>
	internal sealed class AreaActionList : ChartPartActionList
	{
		public AreaActionList(IComponent component)
			: base(component)
		{
		}

		/// <summary>
		/// Obtain a sorted collection of commands
		/// </summary>
		/// <returns>The collection of commands for the collection designer action</returns>
		public override DesignerActionItemCollection GetSortedActionItems()
		{
			// A new collection is built on every call and filled by InferCommandItems from this
			// list.
			var actionItems = new DesignerActionItemCollection();
			InferCommandItems(this, actionItems);
			return actionItems;

		}

		[UICommand(CommandIDs.GuidSHLMain97, 51)]
		protected override CommandStatus OnBackGroundColorHandler(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			// A null paramsIn is treated as a query: the current BackgroundColor expression is
			// evaluated to a string and returned through paramsOut, with nothing changed.
			if (null == paramsIn)
			{
				var curExpr = Evaluator.EvaluateAsString(GetComponentProperty("BackgroundColor") as ExpressionInfo);
				paramsOut = CommandProcessorService.StringToOutputParams(curExpr);
			}
			else
			{
				// A wrong parameter count or a non-string value is ignored without an error; the
				// property keeps its old value.
				if (paramsIn.Count != 1)
					return CommandStatus.NoError;
				object[] input = new object[1];
				paramsIn.CopyTo(input, 0);
				if (!(input[0] is string))
					return CommandStatus.NoError;
				SetComponentProperty("BackgroundColor", ExpressionInfo.FromString(input[0] as string));
			}
			return CommandStatus.NoError;
		}

		#region BorderStyle commands

		[UICommand("A71E6FA3-DF9C-42F9-AFC0-2DB30D08CFB4", 273, "UpdateStatus")]
		[UICommand("A71E6FA3-DF9C-42F9-AFC0-2DB30D08CFB4", 274, "UpdateStatus")]
		[UICommand("A71E6FA3-DF9C-42F9-AFC0-2DB30D08CFB4", 275, "UpdateStatus")]
		[UICommand("A71E6FA3-DF9C-42F9-AFC0-2DB30D08CFB4", 276, "UpdateStatus")]
		private CommandStatus OnBorderStylesDummy(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			return CommandStatus.UnsupportedCommand;
		}

		[UICommand("A71E6FA3-DF9C-42F9-AFC0-2DB30D08CFB4", 277)]
		[UICommand("A71E6FA3-DF9C-42F9-AFC0-2DB30D08CFB4", 272)]
		protected override CommandStatus OnBorderStyles(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			// The array holds exactly two items, which matches the count check before CopyTo.
			object[] input = new object[2];
			if (null == paramsIn || paramsIn.Count != 2)
			{
				return CommandStatus.CreateExecutionError("Invalid parameters");
			}
			paramsIn.CopyTo(input, 0);
			if (!(input[0] is int) || !(input[1] is BorderStyles.BorderStyleElements))
			{
				return CommandStatus.CreateExecutionError("Invalid parameters");
			}

			ChartPartDescriptor component = Component as ChartPartDescriptor;
			if (null == component)
			{
				return CommandStatus.CreateExecutionError("Invalid descriptor");
			}

			// The property is found by name on the runtime type, so the result is null when that
			// type has no "Style" property; that case is caught below.
			var propDescriptor = TypeDescriptor.GetProperties(component.GetType())["Style"];
			int cmdIndex = (int)input[0];
			var preset = (BorderStyles.BorderStyleElements)input[1];
			if (null == propDescriptor)
			{
				return CommandStatus.CreateExecutionError("Unknown errors");
			}
			// All edits are made on the object returned by Utils.Clone and take effect only
			// through the SetValue call at the end.
			var componentStyle = Utils.Clone(propDescriptor.GetValue(component)) as PageReportModel.Style;
			if (null == componentStyle)
			{
				return CommandStatus.CreateExecutionError("Unknown errors");
			}
			var resultBorderStyle = componentStyle.BorderStyle;
			var resultBorderColor = componentStyle.BorderColor;
			var resultBorderWidth = componentStyle.BorderWidth;

			// The validated width is computed before the switch, but only the 277 branch uses it.
			string width = BorderStyles.ValidateWidth(preset.Width);
			switch (cmdIndex)
			{
				case 277:
				case 272:
					// Both 272 and 277 set the four per-side style, color and width values to
					// empty expressions first, so the two commands differ only in the Default
					// values they set.
					resultBorderStyle.Left = resultBorderStyle.Top = resultBorderStyle.Right = resultBorderStyle.Bottom = ExpressionInfo.FromString("");
					resultBorderColor.Left = resultBorderColor.Top = resultBorderColor.Right = resultBorderColor.Bottom = ExpressionInfo.FromString("");
					resultBorderWidth.Left = resultBorderWidth.Top = resultBorderWidth.Right = resultBorderWidth.Bottom = ExpressionInfo.FromString("");
					// For example, command 272 always leaves the defaults at "None", "Black" and
					// "1pt", whatever the preset holds; 277 copies the preset's Style and Color
					// and the validated width.
					if (272 == cmdIndex)
					{
						resultBorderStyle.Default = ExpressionInfo.FromString("None");
						resultBorderColor.Default = ExpressionInfo.FromString("Black");
						resultBorderWidth.Default = ExpressionInfo.FromString("1pt");
					}
					else
					{
						resultBorderStyle.Default = ExpressionInfo.FromString(preset.Style);
						resultBorderColor.Default = ExpressionInfo.FromString(preset.Color);
						resultBorderWidth.Default = ExpressionInfo.FromString(width);
					}
					break;
				// Ids 273–276 return before SetValue, so the component's style is not changed.
				case 273:
					return CommandStatus.NoError;
				case 274:
					return CommandStatus.NoError;
				case 275:
					return CommandStatus.NoError;
				case 276:
					return CommandStatus.NoError;
				default:
					return CommandStatus.CreateExecutionError("Invalid parameter");
			}
			
			// The whole style object is assigned back through the descriptor, so the clone's edits
			// reach the component here.
			propDescriptor.SetValue(component, componentStyle);
			return CommandStatus.NoError;
		}
		#endregion

	}
}
