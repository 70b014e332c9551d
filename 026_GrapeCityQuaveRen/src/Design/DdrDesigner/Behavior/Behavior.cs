using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Behavior
{
	/// <summary>
	/// Provides a base class for most designer behaviors.
	/// </summary>
	public abstract class Behavior
	{
		#region Fields (2)
		private static Cursor moveEffectCursor;
		private static Cursor copyEffectCursor;
		#endregion Fields

		#region Constructors (1)

		/// <summary>
		/// Initializes a new instance of the Behavior class.
		/// </summary>
		protected Behavior()
		{
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		/// Gets the mouse cursor to use when this behavior is active.
		/// </summary>
		public virtual Cursor Cursor
		{
			get
			{
				return Cursors.Default;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this designer allows providing commands via FindCommand.
		/// </summary>
		public virtual bool DisableAllCommands
		{
			get
			{
				return false;
			}
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// Finds the specified command if this designer wants
		/// 		to provide verbs for the component.
		/// </summary>
		/// <param name="commandId"></param>
		/// <returns>
		/// A MenuCommand object if the designer chooses to provide a command for 
		/// the given CommandID; otherwise, a null reference (Nothing in Visual Basic).
		/// </returns>
		public virtual MenuCommand FindCommand(CommandID commandId)
		{
			return null;
		}

		/// <summary>Provides support for DragDrop events when a drag source documents a drag-and-drop operation.
		/// </summary>
		/// <param name="glyph">
		/// The glyph this behavior is targeting.
		/// </param>
		/// <param name="eventArgs">
		/// The drag event data passed by theBehaviorService.
		/// </param>
		public virtual void OnDragDrop(Glyph glyph, DragEventArgs eventArgs)
		{
		}

		/// <summary>
		/// Provides support for the DragEnter event.
		/// </summary>
		/// <param name="glyph">
		/// The glyph this behavior is targeting.
		/// </param>
		/// <param name="eventArgs">
		/// The drag event data passed by theBehaviorService.
		/// </param>
		public virtual void OnDragEnter(Glyph glyph, DragEventArgs eventArgs)
		{
		}

		/// <summary>
		/// Provides support for the OnDragLeave event.
		/// </summary>
		/// <param name="glyph">
		/// The glyph this behavior is targeting.
		/// </param>
		/// <param name="eventArgs">
		/// The drag event data passed by theBehaviorService.
		/// </param>
		public virtual void OnDragLeave(Glyph glyph, EventArgs eventArgs)
		{
		}

		/// <summary>
		/// Provides support for the DragOver event.
		/// </summary>
		/// <param name="glyph">
		/// The glyph this behavior is targeting.
		/// </param>
		/// <param name="eventArgs">
		/// The drag event data passed by theBehaviorService.
		/// </param>
		public virtual void OnDragOver(Glyph glyph, DragEventArgs eventArgs)
		{
		}

		/// <summary>
		/// Provides support for the GiveFeedback event.
		/// </summary>
		/// <param name="glyph">
		/// The glyph this behavior is targeting.
		/// </param>
		/// <param name="eventArgs">
		/// The drag event data passed by theBehaviorService.
		/// </param>
		public virtual void OnGiveFeedback(Glyph glyph, GiveFeedbackEventArgs eventArgs)
		{
		}
		internal virtual void OnMouseSizeCapture(Glyph glyph, MouseSizeCaptureEventArgs eventArgs)
		{ }
		/// <summary>
		/// Indicates that a glyph is losing mouse capture.
		/// </summary>
		/// <param name="glyph">
		/// The glyph this behavior is targeting.
		/// </param>
		/// <param name="eventArgs">
		/// The mouse capture event.
		/// </param>
		public virtual void OnLoseCapture(Glyph glyph, EventArgs eventArgs)
		{ 
		}

		/// <summary>
		/// Provides support for the MouseDoubleClick event when a pointer device is double-clicked.
		/// </summary>
		/// <param name="glyph">
		/// The glyph this behavior is targeting.
		/// </param>
		/// <param name="button">
		/// The mouse button that was clicked.
		/// </param>
		/// <param name="mouseLocation">
		/// The position of the mouse pointer.
		/// </param>
		/// <returns>
		/// True if the double-click was handled; otherwise, false.
		/// </returns>
		public virtual bool OnMouseDoubleClick(Glyph glyph, MouseButtons button, Point mouseLocation)
		{
			return false;
		}

		/// <summary>
		/// Provides support for the OnMouseDown event when a pointer device is pressed.
		/// </summary>
		/// <param name="glyph">
		/// The glyph this behavior is targeting.
		/// </param>
		/// <param name="button">
		/// The mouse button that was clicked.
		/// </param>
		/// <param name="mouseLocation">
		/// The position of the mouse pointer.
		/// </param>
		/// <returns>
		/// true if the event was handled; otherwise false.
		/// </returns>
		public virtual bool OnMouseDown(Glyph glyph, MouseButtons button, Point mouseLocation)
		{
			return false;
		}

		/// <summary>
		/// Provides support for the MouseEnter event.
		/// </summary>
		/// <param name="glyph">
		/// The glyph this behavior is targeting.
		/// </param>
		/// <returns>
		/// True if the event was handled; otherwise, false.
		/// </returns>
		public virtual bool OnMouseEnter(Glyph glyph)
		{
			return false;
		}

		/// <summary>
		/// Provides support for the MouseHover event.
		/// </summary>
		/// <param name="glyph">
		/// The glyph this behavior is targeting.
		/// </param>
		/// <param name="mouseLocation">
		/// The position of the mouse pointer.
		/// </param>
		/// <returns>
		/// True if the hover event was handled; otherwise, false.
		/// </returns>
		public virtual bool OnMouseHover(Glyph glyph, Point mouseLocation)
		{
			return false;
		}

		/// <summary>
		/// Provides support for the MouseLeave event.
		/// </summary>
		/// <param name="glyph">
		/// The glyph this behavior is targeting.
		/// </param>
		/// <returns>
		/// True if the event was handled; otherwise, false.
		/// </returns>
		public virtual bool OnMouseLeave(Glyph glyph)
		{
			return false;
		}

		/// <summary>
		/// Provides support for the MouseMove event when a pointer device is moved over a button.
		/// </summary>
		/// <param name="glyph">
		/// The glyph this behavior is targeting.
		/// </param>
		/// <param name="button">
		/// The mouse button that was clicked.
		/// </param>
		/// <param name="mouseLocation">
		/// The position of the mouse pointer.
		/// </param>
		/// <returns>
		/// True if the event was handled; otherwise, false.
		/// </returns>
		public virtual bool OnMouseMove(Glyph glyph, MouseButtons button, Point mouseLocation)
		{
			return false;
		}

		/// <summary>
		/// Provides support for the MouseUp event when a pointer device is released.
		/// </summary>
		/// <param name="glyph">
		/// The glyph this behavior is targeting.
		/// </param>
		/// <param name="button">
		/// The mouse button that was clicked.
		/// </param>
		/// <returns>
		/// True if the mouse click was handled; otherwise, false.
		/// </returns>
		public virtual bool OnMouseUp(Glyph glyph, MouseButtons button)
		{
			return false;
		}

		/// <summary>
		/// Provides support for the QueryContinueDrag event.
		/// </summary>
		/// <param name="glyph">
		/// The glyph this behavior is targeting.
		/// </param>
		/// <param name="e">
		/// The drag event data passed by the
		/// BehaviorService object.
		/// </param>
		public virtual void OnQueryContinueDrag(Glyph glyph, QueryContinueDragEventArgs e)
		{
		}

		/// <summary>
		/// Provides support for the OnKeyDown event when a keyboard key is pressed.
		/// </summary>
		/// <param name="glyph">
		/// The glyph this behavior is targeting.
		/// </param>
		/// <param name="e">
		/// The KeyEventArgs object.
		/// </param>
		public virtual void OnKeyDown(Glyph glyph, KeyEventArgs e)
		{
		}

		/// <summary>
		/// Search the clipboard for the specified data, and allow the behavior object to choose to handle it.
		/// </summary>
		/// <param name="glyph">
		/// The glyph this behavior is targeting.
		/// </param>
		/// <param name="data">
		/// The data to search.
		/// </param>
		/// <returns>
		/// true to handle the data; otherwise, false.
		/// </returns>
		public virtual bool OnFieldSelected(Glyph glyph, IDataObject data)
		{
			return false;
		}

		internal static int GetKeyState()
		{
			Keys modifierKeys = Control.ModifierKeys;
			// Bit 1 stands for the left button and is always set; Ctrl adds 8, Shift 4 and Alt 32,
			// so Ctrl+Shift gives 13.
			return 1 | ((modifierKeys & Keys.Control) == Keys.Control ? 8 : 0) | ((modifierKeys & Keys.Shift) == Keys.Shift ? 4 : 0) | ((modifierKeys & Keys.Alt) == Keys.Alt ? 32 : 0);
		}
		/// <summary>
		/// Gets the DesignerLock condition based on ReportItem in the current Designer
		/// </summary>
		/// <param name="glyph">Glyph to check DesignerLock for</param>
		/// <returns>True if DesignerLock from ReportItem is set.</returns>
		protected static bool GetDesignerLock(Glyph glyph)
		{
			return glyph != null ? GetDesignerLock(glyph.Component as ReportItem) : false;
		}
		/// <summary>
		/// Gets the DesignerLock condition based on ReportItem in the current Designer
		/// </summary>
		/// <param name="reportItem">ReportItem to check DesignerLock for</param>
		/// <returns>True if DesignerLock from ReportItem is set.</returns>
		protected static bool GetDesignerLock(ReportItem reportItem)
		{
			// An item not yet sited has no services and is treated as unlocked.
			if (reportItem == null || reportItem.Site == null)
				return false;
			var designerSettings = reportItem.Site.GetService(typeof(IDesignerSettings)) as IDesignerSettings;
			// The global lock-controls setting wins over everything, content placeholders
			// included.
			if (designerSettings != null && designerSettings.LockControls)
				return true;
			// Content placeholders are never locked by their layer.
			if (Utils.IsContentPlaceHolder(reportItem)) return false;
			var report = Utils.GetReportFromServiceProvider(reportItem.Site);
			// Layer names are matched without regard to case; an item whose layer is not found
			// counts as unlocked.
			var layer = report?.Layers.FirstOrDefault(l => string.Equals(l.Name, reportItem.LayerName, StringComparison.InvariantCultureIgnoreCase));
			return layer != null && layer.DesignerLock;
		}
		internal virtual SizeMoveCapabilities GetSizeMoveCapabilities(Glyph glyph, Point micePosition, Cursor cursor)
		{
			if (glyph == null) return SizeMoveCapabilities.None;
			if (GetDesignerLock(glyph))
				return SizeMoveCapabilities.None;

			var sizeMoveCapabilities = SizeMoveCapabilities.None;

			// Only these standard cursors are recognised; any other cursor yields no capabilities.
			if (cursor == Cursors.SizeAll)
			{
				sizeMoveCapabilities = SizeMoveCapabilities.CanMove;
			}
			else if (cursor == Cursors.SizeNS || cursor == Cursors.SizeWE || cursor == Cursors.SizeNESW || cursor == Cursors.SizeNWSE)
			{
				// A pointer at or above the top edge is on a top handle, so resizing also moves
				// the item down or up.
				if (micePosition.Y <= glyph.Bounds.Top)
				{
					sizeMoveCapabilities |= SizeMoveCapabilities.CanMoveVertically;
				}
				// A pointer at or left of the left edge is on a left handle, so resizing also
				// moves the item sideways.
				if (micePosition.X <= glyph.Bounds.Left)
				{
					sizeMoveCapabilities |= SizeMoveCapabilities.CanMoveHorizontally;
				}
				// The diagonal cursors grant sizing on both axes.
				if (cursor == Cursors.SizeNS || cursor == Cursors.SizeNESW || cursor == Cursors.SizeNWSE)
				{
					sizeMoveCapabilities |= SizeMoveCapabilities.CanSizeVertically;
				}
				if (cursor == Cursors.SizeWE || cursor == Cursors.SizeNESW || cursor == Cursors.SizeNWSE)
				{
					sizeMoveCapabilities |= SizeMoveCapabilities.CanSizeHorizontally;
				}
			}

			return sizeMoveCapabilities;
		}

		internal virtual void OnBeginDrag(Glyph glyph, EventArgs eventArgs) { }

		public virtual bool CanMoveGlyph(Glyph glyph)
		{
			if (glyph == null)
				return false;
			var reportItemDesigner = glyph.ComponentDesigner as ReportItemDesigner;
			if (reportItemDesigner == null) return false;
			// Children of a container can move unless the parent is a grid; grid-hosted items move
			// only if they are grid adapters or tablixes.
			if (reportItemDesigner.Parent is IReportItemContainerDesigner && (!reportItemDesigner.IsParentGrid)) return true;
			if (reportItemDesigner.Parent is CompositeReportItemDesignerBase) return true;
			if (reportItemDesigner is IGridUIAdapter && reportItemDesigner.IsParentGrid) return true;
			if (reportItemDesigner is TablixDesigner && reportItemDesigner.IsParentGrid) return true;
			return false;
		}

		internal virtual bool CanAutoResizeGlyph(Glyph glyph)
		{
			// Auto-resize follows the same rules as moving, so a derived class that overrides
			// CanMoveGlyph changes both.
			return CanMoveGlyph(glyph);
		}
		internal virtual void UpdateChildrenSelection(Glyph glyphParent, Glyph child, Graphics graphics)
		{ }
		#endregion Methods

		/// <summary>
		/// Gets the move effect cursor that serves for indicating a dragging of the glyph with move action.
		/// </summary>
		public static Cursor MoveEffectCursor
		{
			// Made on first use and then kept for the life of the process; the cursor is never
			// disposed.
			get { return moveEffectCursor ?? (moveEffectCursor = new Cursor(new MemoryStream(CommonResources.DragEffectMove))); }
		}

		/// <summary>
		/// Gets the copy effect cursor that serves for indicating a dragging of the glyph with copy action.
		/// </summary>
		public static Cursor CopyEffectCursor
		{
			get { return copyEffectCursor ?? (copyEffectCursor = new Cursor(new MemoryStream(CommonResources.DragEffectCopy))); }
		}

	}
}
