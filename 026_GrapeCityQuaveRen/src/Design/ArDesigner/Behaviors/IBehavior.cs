using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Behaviors
{
	/// <summary>
	/// Reacts to mouse, drag and key input routed to a glyph; mouse methods get the glyph under the
	/// pointer, drag and key methods do not.
	/// </summary>
	internal interface IBehavior
	{
		/// <summary>
		/// Called when user moves mouse over the glyph.
		/// </summary>
		/// <param name="e"><see cref="BehaviorMouseEventArgs"/></param>
		void OnMouseMove(Glyph glyph, BehaviorMouseEventArgs e);

		/// <summary>
		/// Called when the mouse button is released.
		/// </summary>
		/// <param name="e"><see cref="BehaviorMouseEventArgs"/></param>
		void OnMouseUp(Glyph glyph, BehaviorMouseEventArgs e);

		/// <summary>
		/// Called when mouse button is pressed.
		/// </summary>
		/// <param name="e"><see cref="BehaviorMouseEventArgs"/></param>
		void OnMouseDown(Glyph glyph, BehaviorMouseEventArgs e);

		/// <summary>
		/// Called on double click.
		/// </summary>
		/// <param name="glyph"><see cref="Glyph"/></param>
		/// <param name="e"><see cref="BehaviorEventArgs"/></param>
		void OnDoubleClick(Glyph glyph, BehaviorEventArgs e);

		/// <summary>
		/// Called when a drag-and-drop operation enters the control area.
		/// </summary>
		/// <param name="e"><see cref="BehaviorDragEventArgs"/></param>
		void OnDragEnter(BehaviorDragEventArgs e);

		/// <summary>
		/// Called when a drag-and-drop operation is in progress.
		/// </summary>
		/// <param name="drgevent"><see cref="BehaviorDragEventArgs"/></param>
		void OnDragOver(BehaviorDragEventArgs drgevent);

        /// <summary>
        /// Fires when a drag-and-drop operation decides which type of feedback do display to the user.
        /// </summary>
        /// <param name="e"><see cref="BehaviorGiveFeedbackEventArgs"/></param>
	    void OnGiveFeedback(BehaviorGiveFeedbackEventArgs e);

        /// <summary>
        /// Called when a drag-and-drop operation leaves the control area.
        /// </summary>
        /// <param name="e"><see cref="BehaviorEventArgs"/></param>
		void OnDragLeave(BehaviorEventArgs e);

		/// <summary>
		/// Called when drag-and-drop operation is completed.
		/// </summary>
		/// <param name="drgevent"><see cref="BehaviorDragEventArgs"/></param>
		void OnDragDrop(BehaviorDragEventArgs drgevent);

        /// <summary>
        /// Called when command key pressed
        /// </summary>
        /// <param name="e"><see cref="BehaviorCommandKeyArgs"/></param>
	    void OnCommandKey(BehaviorCommandKeyArgs e);

		/// <summary>
		/// Called when a key is down.
		/// </summary>
		/// <param name="e"><see cref="KeyEventArgs"/></param>
		void OnKeyDown(KeyEventArgs e);

		/// <summary>
		/// Called when a key is up.
		/// </summary>
		/// <param name="e"><see cref="KeyEventArgs"/></param>
		void OnKeyUp(KeyEventArgs e);
	}
}
