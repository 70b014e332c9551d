/*
 * Wraps GiveFeedbackEventArgs so that UseDefaultCursors reads and writes the original args rather
 * than the copy made in the constructor.
 */
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Behaviors
{
	internal class BehaviorGiveFeedbackEventArgs : GiveFeedbackEventArgs
	{
		private readonly GiveFeedbackEventArgs _base;

		public BehaviorGiveFeedbackEventArgs(GiveFeedbackEventArgs args)
			: base(args.Effect, args.UseDefaultCursors)
		{
			_base = args;
		}

		public new bool UseDefaultCursors
		{
			// Both get and set go to the original args, so a change here is seen by whoever raised
			// the feedback event.
			get => _base.UseDefaultCursors;
			set => _base.UseDefaultCursors = value;
		}
	}
}
