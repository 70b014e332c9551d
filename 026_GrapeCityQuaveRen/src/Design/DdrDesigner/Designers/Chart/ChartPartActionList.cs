/*
 * Provides the command handling for chart parts that support none of the commands bound here. Each
 * handler is bound through UICommand attributes to a command group and id, and names UpdateStatus
 * as its status method. Each handler sets paramsOut to null and returns UnsupportedCommand. Only
 * the background-colour and border-style handlers are virtual, so a subclass such as
 * AreaActionList can take them over; the others are fixed.
 */
using System.Collections;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart
{
    internal class ChartPartActionList : FormatActionList
    {
        public ChartPartActionList(System.ComponentModel.IComponent component) : base(component)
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
        /// Virtual so that a subclass can handle this command. In this class it is always
        /// unsupported.
        /// </summary>
        [UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 51, "UpdateStatus")]
        protected virtual CommandStatus OnBackGroundColorHandler(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;
            return CommandStatus.UnsupportedCommand;
        }

        [UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 16, "UpdateStatus")]
        protected CommandStatus OnCut(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;
            return CommandStatus.UnsupportedCommand;
        }

        [UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 15, "UpdateStatus")]
        protected CommandStatus OnCopy(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;
            return CommandStatus.UnsupportedCommand;
        }

        [UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 26, "UpdateStatus")]
        protected CommandStatus OnPaste(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;
            return CommandStatus.UnsupportedCommand;
        }

        [UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 17, "UpdateStatus")]
        protected CommandStatus OnDelete(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;
            return CommandStatus.UnsupportedCommand;
        }

        [UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 5, "UpdateStatus")]
        protected CommandStatus OnAlignToGrid(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;
            return CommandStatus.UnsupportedCommand;
        }

        [UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 33, "UpdateStatus")]
        protected CommandStatus OnSendToBack(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;
            return CommandStatus.UnsupportedCommand;
        }

        [UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 11, "UpdateStatus")]
        protected CommandStatus OnBringToFront(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;
            return CommandStatus.UnsupportedCommand;
        }

        /// <summary>
        /// These three ids share one private handler that only reports them as unsupported.
        /// </summary>
        [UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 265, "UpdateStatus")]
        [UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 269, "UpdateStatus")]
        [UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 267, "UpdateStatus")]
        private CommandStatus OnBorderStylesDummy(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;
            return CommandStatus.UnsupportedCommand;
        }

        /// <summary>
        /// Six ids route here. This version refuses them all, and AreaActionList's override handles
        /// them itself.
        /// </summary>
        [UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 276, "UpdateStatus")]
        [UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 274, "UpdateStatus")]
        [UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 275, "UpdateStatus")]
        [UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 273, "UpdateStatus")]
        [UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 277, "UpdateStatus")]
        [UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 272, "UpdateStatus")]
        protected virtual CommandStatus OnBorderStyles(ICollection paramsIn, out ICollection paramsOut)
        {
            paramsOut = null;
            return CommandStatus.UnsupportedCommand;
        }

        /// <summary>
        /// Ignores cookie and gives every command the same state, built from two false flags.
        /// </summary>
        protected CommandState UpdateStatus(int cookie)
        {
            return new CommandState(false, false);
        }
    }
}
