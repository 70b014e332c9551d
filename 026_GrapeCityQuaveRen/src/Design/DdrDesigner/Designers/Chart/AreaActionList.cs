/*
 * Handles background colour and border-style commands for a chart area part. It builds on
 * ChartPartActionList, whose versions of these two handlers only report the command as
 * unsupported. Both handlers work on the component this list was built for: the colour goes
 * through GetComponentProperty and SetComponentProperty, and the border goes through the Style
 * property descriptor of a ChartPartDescriptor. Command arguments arrive as an ICollection and are
 * copied into an object array before their count and types are checked.
 */
using System.Collections;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart
{
    internal sealed class AreaActionList : ChartPartActionList
    {
        public AreaActionList(System.ComponentModel.IComponent component) : base(component)
        {
        }

        /// <summary>
        /// Builds a new collection on every call and lets InferCommandItems fill it from this list.
        /// </summary>
        public override DesignerActionItemCollection GetSortedActionItems()
        {
            DesignerActionItemCollection items = new DesignerActionItemCollection();
            InferCommandItems(this, items);
            return items;
        }

        /// <summary>
        /// A null paramsIn is a query: the current BackgroundColor expression is evaluated to a
        /// string and handed back as output parameters. Otherwise exactly one string argument is
        /// stored as the new colour, so {"Red"} becomes ExpressionInfo.FromString("Red"). A wrong
        /// count or a non-string argument changes nothing and still returns NoError.
        /// </summary>
        [UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 51)]
        protected override CommandStatus OnBackGroundColorHandler(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;
            if (paramsIn == null)
            {
                string currentColor = Evaluator.EvaluateAsString(GetComponentProperty("BackgroundColor") as ExpressionInfo);
                paramsOut = CommandProcessorService.StringToOutputParams(currentColor);
            }
            else
            {
                if (paramsIn.Count != 1) return CommandStatus.NoError;
                object[] parms = new object[1];
                paramsIn.CopyTo(parms, 0);
                if (!(parms[0] is string)) return CommandStatus.NoError;
                SetComponentProperty("BackgroundColor", ExpressionInfo.FromString(parms[0] as string));
            }
            return CommandStatus.NoError;
        }

        /// <summary>
        /// Commands 273 to 276 are bound here with UpdateStatus as their status method, and a call
        /// to this method reports them as unsupported.
        /// </summary>
        [UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 276, "UpdateStatus")]
        [UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 273, "UpdateStatus")]
        [UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 274, "UpdateStatus")]
        [UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 275, "UpdateStatus")]
        private CommandStatus OnBorderStylesDummy(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;
            return CommandStatus.UnsupportedCommand;
        }

        /// <summary>
        /// Expects two arguments, an int command index and a BorderStyleElements. Anything else
        /// returns an execution error before the style is read.
        /// </summary>
        [UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 272)]
        [UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 277)]
        protected override CommandStatus OnBorderStyles(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;

            object[] parms = new object[2];
            if (paramsIn == null || paramsIn.Count != 2) return CommandStatus.CreateExecutionError("Invalid parameters");
            paramsIn.CopyTo(parms, 0);

            if (!(parms[0] is int) || !(parms[1] is BorderStyles.BorderStyleElements))
                return CommandStatus.CreateExecutionError("Invalid parameters");

            // The style is reached through the "Style" property descriptor of the component's
            // type, so the component must be a ChartPartDescriptor that exposes that property.
            if (!(Component is ChartPartDescriptor component)) return CommandStatus.CreateExecutionError("Invalid descriptor");
            var propertyDescriptor = TypeDescriptor.GetProperties(component.GetType())["Style"];

            int commandIndex = (int)parms[0];
            BorderStyles.BorderStyleElements attrBorderStyle = (BorderStyles.BorderStyleElements)parms[1];

            if (propertyDescriptor == null) return CommandStatus.CreateExecutionError("Unknown errors");
            // Edits are made on the result of Utils.Clone and written back only by the SetValue
            // call at the end. Any return before that leaves the property unassigned.
            if (!(Utils.Clone(propertyDescriptor.GetValue(component)) is Style style)) return CommandStatus.CreateExecutionError("Unknown errors");

            var borderStyle = style.BorderStyle;
            var borderColor = style.BorderColor;
            var borderWidth = style.BorderWidth;

            // ValidateWidth runs for every command index, but only command 277 uses its result.
            string adjustedBorderWidth = BorderStyles.ValidateWidth(attrBorderStyle.Width);
            switch (commandIndex)
            {
                case 272:
                case 277:
                    // Both commands first set the four per-side style, colour and width values to
                    // empty expressions, so that after this step only the Default values are
                    // assigned.
                    borderStyle.Left = borderStyle.Right = borderStyle.Top = borderStyle.Bottom = ExpressionInfo.FromString("");
                    borderColor.Left = borderColor.Right = borderColor.Top = borderColor.Bottom = ExpressionInfo.FromString("");
                    borderWidth.Left = borderWidth.Right = borderWidth.Top = borderWidth.Bottom = ExpressionInfo.FromString("");
                    // Command 272 writes the fixed defaults None, Black and 1pt. Command 277 takes
                    // the style and colour from the BorderStyleElements argument, and the width as
                    // adjusted by ValidateWidth.
                    if (272 == commandIndex)
                    {
                        borderStyle.Default = ExpressionInfo.FromString("None");
                        borderColor.Default = ExpressionInfo.FromString("Black");
                        borderWidth.Default = ExpressionInfo.FromString("1pt");
                    }
                    else
                    {
                        borderStyle.Default = ExpressionInfo.FromString(attrBorderStyle.Style);
                        borderColor.Default = ExpressionInfo.FromString(attrBorderStyle.Color);
                        borderWidth.Default = ExpressionInfo.FromString(adjustedBorderWidth);
                    }
                    break;
                // These indices return NoError without writing the style.
                case 273:
                case 274:
                case 275:
                case 276:
                    return CommandStatus.NoError;
                // Any other index is rejected with an execution error.
                default:
                    return CommandStatus.CreateExecutionError("Invalid parameter");
            }

            propertyDescriptor.SetValue(component, style);
            return CommandStatus.NoError;
        }
    }
}
