/*
 * Wraps a WinForms give-feedback event so that cursor choices made by behaviors apply to the
 * original event.
 */
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Behaviors
{
	internal class BehaviorGiveFeedbackEventArgs : GiveFeedbackEventArgs
	{
		readonly GiveFeedbackEventArgs _base;

		public BehaviorGiveFeedbackEventArgs(GiveFeedbackEventArgs args)
			: base(args.Effect, args.UseDefaultCursors)
		{
			this._base = args;
		}

		/// <summary>
		/// Reads and writes the original event's flag rather than the copied one, so a behavior's
		/// choice reaches WinForms.
		/// </summary>
		public new bool UseDefaultCursors
		{
			get { return this._base.UseDefaultCursors; }
			set { this._base.UseDefaultCursors = value; }
		}
	}
}
