namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel
{
	/// <summary>
	/// An action and the editor control that is enabled while that action is chosen.
	/// </summary>
	internal sealed class ActionControlPair<TAction, TControl>
	{
		public ActionControlPair(TAction action, TControl control)
		{
			Action = action;
			Control = control;
		}

		public TAction Action { get; }

		public TControl Control { get; }
	}
}
