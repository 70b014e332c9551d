using System.Collections;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Item;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.Items;
using GrapeCity.QuaveRen.Design.DdrDesigner.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart
{
	/// <summary>
	/// Base action list for chart parts; its handlers report the standard editing, ordering and
	/// border commands as unsupported, so they do not act on a chart part.
	/// </summary>
	internal class ChartPartActionList : FormatActionList
	{
		/// <summary>
		/// Standard command set identifier.
		/// </summary>
		protected const string StandardCommandSetGuid = "5efc7975-14bc-11cf-9b2b-00aa00573819";

		/// <summary>
		/// Designer command set identifier.
		/// </summary>
		protected const string DesignerCommandSetGuid = "5A7F6AA2-6474-4897-AB24-DEAA14C3926F";

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ChartPartActionList"/> class.
		/// </summary>
		/// <param name="component">The component.</param>
		public ChartPartActionList(IComponent component)
			: base(component)
		{
		}
		#endregion

		#region ActionList base implementation
		/// <summary>
		/// Gets the sorted action items.
		/// </summary>
		/// <returns>DesignerActionItemCollection where all commands inferred.</returns>
		public override DesignerActionItemCollection GetSortedActionItems()
		{
			// Command items come from the UICommand attributes on this instance, so a subclass's
			// overrides and extra handlers are included.
			DesignerActionItemCollection items = new DesignerActionItemCollection();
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
		[UICommand(StandardCommandSetGuid, 51, "UpdateStatus")]
		virtual protected CommandStatus OnBackGroundColorHandler(ICollection paramsIn, out ICollection paramsOut)
		{
			// Returns unsupported by default; AreaActionList overrides this to read and set the
			// background colour.
			paramsOut = null;
			return CommandStatus.UnsupportedCommand;
		}

		/// <summary>
		/// Processes Cut command for descriptor.
		/// </summary>
		/// <param name="paramsIn">Not used.</param>
		/// <param name="paramsOut">Not used.</param>
		/// <returns>Always returns <see cref="CommandStatus.UnsupportedCommand"/>.</returns>
		[UICommand(StandardCommandSetGuid, 16, "UpdateStatus")]
		protected CommandStatus OnCut(ICollection paramsIn, out ICollection paramsOut)
		{
			// Cut, copy, paste and delete all return unsupported, so a chart part cannot be
			// removed or duplicated on its own.
			paramsOut = null;
			return CommandStatus.UnsupportedCommand;
		}

		/// <summary>
		/// Processes Copy command for descriptor.
		/// </summary>
		/// <param name="paramsIn">Not used.</param>
		/// <param name="paramsOut">Not used.</param>
		/// <returns>Always returns <see cref="CommandStatus.UnsupportedCommand"/>.</returns>
		[UICommand(StandardCommandSetGuid, 15, "UpdateStatus")]
		protected CommandStatus OnCopy(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			return CommandStatus.UnsupportedCommand;
		}

		/// <summary>
		/// Processes Paste command for descriptor.
		/// </summary>
		/// <param name="paramsIn">Not used.</param>
		/// <param name="paramsOut">Not used.</param>
		/// <returns>Always returns <see cref="CommandStatus.UnsupportedCommand"/>.</returns>
		[UICommand(StandardCommandSetGuid, 26, "UpdateStatus")]
		protected CommandStatus OnPaste(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			return CommandStatus.UnsupportedCommand;
		}

		/// <summary>
		/// Processes Delete command for descriptor.
		/// </summary>
		/// <param name="paramsIn">Not used.</param>
		/// <param name="paramsOut">Not used.</param>
		/// <returns>Always returns <see cref="CommandStatus.UnsupportedCommand"/>.</returns>
		[UICommand(StandardCommandSetGuid, 17, "UpdateStatus")]
		protected CommandStatus OnDelete(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			return CommandStatus.UnsupportedCommand;
		}

		/// <summary>
		/// Processes AlignToGrid command for descriptor.
		/// </summary>
		/// <param name="paramsIn">Not used.</param>
		/// <param name="paramsOut">Not used.</param>
		/// <returns>Always returns <see cref="CommandStatus.UnsupportedCommand"/>.</returns>
		[UICommand(StandardCommandSetGuid, 5, "UpdateStatus")]
		protected CommandStatus OnAlignToGrid(ICollection paramsIn, out ICollection paramsOut)
		{
			// Grid alignment and z-order commands do not apply to a chart part.
			paramsOut = null;
			return CommandStatus.UnsupportedCommand;
		}

		/// <summary>
		/// Processes SendToBack command for descriptor.
		/// </summary>
		/// <param name="paramsIn">Not used.</param>
		/// <param name="paramsOut">Not used.</param>
		/// <returns>Always returns <see cref="CommandStatus.UnsupportedCommand"/>.</returns>
		[UICommand(StandardCommandSetGuid, 33, "UpdateStatus")]
		protected CommandStatus OnSendToBack(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			return CommandStatus.UnsupportedCommand;
		}

		/// <summary>
		/// Processes BringToFront command for descriptor.
		/// </summary>
		/// <param name="paramsIn">Not used.</param>
		/// <param name="paramsOut">Not used.</param>
		/// <returns>Always returns <see cref="CommandStatus.UnsupportedCommand"/>.</returns>
		[UICommand(StandardCommandSetGuid, 11, "UpdateStatus")]
		protected CommandStatus OnBringToFront(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			return CommandStatus.UnsupportedCommand;
		}

		#region Dummy commands handlers for borders
		/// <summary>
		/// These border commands are mapped only so that they show as disabled through
		/// UpdateStatus.
		/// </summary>
		[UICommand(DesignerCommandSetGuid, 265, "UpdateStatus")]
		[UICommand(DesignerCommandSetGuid, 267, "UpdateStatus")]
		[UICommand(DesignerCommandSetGuid, 269, "UpdateStatus")]
		private CommandStatus OnBorderStylesDummy(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			return CommandStatus.UnsupportedCommand;
		}
		#endregion

		/// <summary>
		/// Processes border style commands for descriptor.
		/// </summary>
		/// <param name="paramsIn">Not used.</param>
		/// <param name="paramsOut">Not used.</param>
		/// <returns>Always returns <see cref="CommandStatus.UnsupportedCommand"/>.</returns>
		[UICommand(DesignerCommandSetGuid, 272, "UpdateStatus")]
		[UICommand(DesignerCommandSetGuid, 273, "UpdateStatus")]
		[UICommand(DesignerCommandSetGuid, 274, "UpdateStatus")]
		[UICommand(DesignerCommandSetGuid, 275, "UpdateStatus")]
		[UICommand(DesignerCommandSetGuid, 276, "UpdateStatus")]
		[UICommand(DesignerCommandSetGuid, 277, "UpdateStatus")]
		virtual protected CommandStatus OnBorderStyles(ICollection paramsIn, out ICollection paramsOut)
		{
			// Returns unsupported by default; AreaActionList overrides this for ids 272 and 277.
			paramsOut = null;
			return CommandStatus.UnsupportedCommand;
		}

		/// <summary>
		/// Updates the status.
		/// </summary>
		/// <param name="cookie">The cookie.</param>
		/// <returns>CommandState</returns>
		protected CommandState UpdateStatus(int cookie)
		{
			// Unknown command
			return new CommandState(false, false);
		}
	}
}
