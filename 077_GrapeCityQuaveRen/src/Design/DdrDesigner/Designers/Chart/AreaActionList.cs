/*
 * Serves the chart area's designer commands: reading and writing its background color, and
 * applying one of two preset border looks to its Style. GetSortedActionItems builds the action
 * items from this instance's UICommand-tagged handlers. The background handler works in two modes.
 * A null input is a query that returns the current color. A single string is a write.
 * OnBorderStyles never edits the live Style in place. It looks up the descriptor's Style property,
 * edits a clone, and assigns the clone back only when a border command succeeds.
 */
using System;
using System.Collections;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Properties;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using static GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.BorderStyles;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart
{
	/// <summary>
	/// Action list for area
	/// </summary>
	internal sealed class AreaActionList : ChartPartActionList
	{
		/// <summary>
		/// Border command IDs handled by OnBorderStyles: 272 forces a plain "None" border, and 277
		/// applies the style, color and width passed in by the caller.
		/// </summary>
		private const int ApplyBorderStyleNoneCmdId = 272;
		private const int ApplyBorderStyleNormalCmdId = 277;

		/// <summary>
		/// Initializes a new instance of the <see cref="AreaActionList"/> class.
		/// </summary>
		/// <param name="component">The component.</param>
		public AreaActionList(System.ComponentModel.IComponent component)
			: base(component)
		{
		}

		#region ActionList base implementation
		/// <summary>
		/// Gets the sorted action items.
		/// </summary>
		/// <returns>DesignerActionItemCollection where all commands inferred.</returns>
		public override DesignerActionItemCollection GetSortedActionItems()
		{
			DesignerActionItemCollection items = new DesignerActionItemCollection();
			// Uses this instance, so the overridden and added UICommand handlers of this class are
			// the ones collected.
			InferCommandItems(this, items);
			return items;
		}
		#endregion

		/// <summary>
		/// BackGround color handler.
		/// </summary>
		/// <param name="paramsIn">Input parameteres.</param>
		/// <param name="paramsOut">Output parameteres.</param>
		/// <returns>Operation status.</returns>
		[Tools.UICommand(StandardCommandSetGuid, 51)]
		override protected CommandStatus OnBackGroundColorHandler(System.Collections.ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			// No input means the caller wants the current value, which is returned through
			// paramsOut.
			if (paramsIn == null)
			{
				// BackgroundColor is stored as an expression and evaluated to a string before
				// being packed into output parameters.
				string colorStr = Evaluator.EvaluateAsString(GetComponentProperty("BackgroundColor") as ExpressionInfo);
				paramsOut = CommandProcessorService.StringToOutputParams(colorStr);
			}
			else
			{
				// Anything other than exactly one argument is ignored, and NoError is still
				// reported.
				if (paramsIn.Count != 1)
					return CommandStatus.NoError;

				object[] args = new object[1];
				paramsIn.CopyTo(args, 0);
				// A non-string argument is also ignored without error, so the property is only
				// written for a single string.
				if (!(args[0] is string))
					return CommandStatus.NoError;
				SetComponentProperty("BackgroundColor", ExpressionInfo.FromString(args[0] as string));
			}
			return CommandStatus.NoError;
		}

		#region Dummy commands handlers for borders
		/// <summary>
		/// IDs 273 to 276 are bound here with UpdateStatus and always report UnsupportedCommand.
		/// </summary>
		[Tools.UICommand(DesignerCommandSetGuid, 273, "UpdateStatus")]
		[Tools.UICommand(DesignerCommandSetGuid, 274, "UpdateStatus")]
		[Tools.UICommand(DesignerCommandSetGuid, 275, "UpdateStatus")]
		[Tools.UICommand(DesignerCommandSetGuid, 276, "UpdateStatus")]
		private CommandStatus OnBorderStylesDummy(System.Collections.ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			return CommandStatus.UnsupportedCommand;
		}
		#endregion

		/// <summary>
		/// Processes border style commands for descriptor.
		/// </summary>
		/// <param name="paramsIn">Command parameters.</param>
		/// <param name="paramsOut">Not used.</param>
		/// <returns>Operation status.</returns>
		[Tools.UICommand(DesignerCommandSetGuid, ApplyBorderStyleNoneCmdId)]
		[Tools.UICommand(DesignerCommandSetGuid, ApplyBorderStyleNormalCmdId)]
		protected override CommandStatus OnBorderStyles(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			var args = new object[2];
			// Expects exactly two arguments, in order: the command ID as an int and the
			// BorderStyleElements to apply.
			if (paramsIn == null || paramsIn.Count != 2)
			{
				return CommandStatus.CreateExecutionError("Invalid parameters");
			}

			paramsIn.CopyTo(args, 0);
			if (!(args[0] is int) || !(args[1] is BorderStyleElements))
			{
				return CommandStatus.CreateExecutionError("Invalid parameters");
			}

			// The component must be a ChartPartDescriptor, because its Style property is what gets
			// edited.
			var descriptor = Component as ChartPartDescriptor;
			if (descriptor == null)
			{
				return CommandStatus.CreateExecutionError("Invalid descriptor");
			}

			// Style is read and written through its property descriptor, so the final assignment
			// goes through the property's setter.
			var prop = System.ComponentModel.TypeDescriptor.GetProperties(descriptor.GetType())["Style"];

			var cmdId = (int)args[0];
			var elementStyles = (BorderStyleElements)args[1];
			if (prop == null)
			{
				return CommandStatus.CreateExecutionError("Unknown errors");
			}

			// Edits go to a clone, so any early return leaves the live Style unchanged.
			var style = Utils.Clone(prop.GetValue(descriptor)) as Style;
			if (style == null)
			{
				return CommandStatus.CreateExecutionError("Unknown errors");
			}

			var borderStyle = style.BorderStyle;
			var borderColor = style.BorderColor;
			var borderWidth = style.BorderWidth;

			// The width is computed before the command is known, but only the 277 branch uses it.
			var width = ValidateWidth(elementStyles.Width);

			switch (cmdId)
			{
				case ApplyBorderStyleNoneCmdId:
				case ApplyBorderStyleNormalCmdId:
					{
						// Top, left, bottom and right are cleared to empty expressions, so Default
						// is the only value set for all three border attributes.
						borderStyle.Top = borderStyle.Left = borderStyle.Bottom = borderStyle.Right = ExpressionInfo.FromString("");
						borderColor.Top = borderColor.Left = borderColor.Bottom = borderColor.Right = ExpressionInfo.FromString("");
						borderWidth.Top = borderWidth.Left = borderWidth.Bottom = borderWidth.Right = ExpressionInfo.FromString("");
						
						// For 272 the caller's element styles are ignored: the result is always
						// None, Black, 1pt.
						if (ApplyBorderStyleNoneCmdId == cmdId)
						{
							borderStyle.Default = ExpressionInfo.FromString("None");
							borderColor.Default = ExpressionInfo.FromString("Black");
							borderWidth.Default = ExpressionInfo.FromString("1pt");
						}
						else
						{
							borderStyle.Default = ExpressionInfo.FromString(elementStyles.Style);
							borderColor.Default = ExpressionInfo.FromString(elementStyles.Color);
							borderWidth.Default = ExpressionInfo.FromString(width);
						}
					}
					break;

				case 273:
					return CommandStatus.NoError;

				case 274:
					return CommandStatus.NoError;

				case 275:
					return CommandStatus.NoError;

				case 276:
					return CommandStatus.NoError;
					
				// Unknown IDs return an error and the clone is discarded.
				default:
					return CommandStatus.CreateExecutionError("Invalid parameter");
			}

			// Reached only for 272 and 277.
			prop.SetValue(descriptor, style);
			return CommandStatus.NoError;
		}
	}
}
