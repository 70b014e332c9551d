using System;
using System.Windows;
using System.Windows.Ink;

namespace C1.WPF.SpreadSheet.DorviRo
{
	/// <summary>
	/// Defines an action that enables the chart to be rotated about x, y and z axes.
	/// </summary>
	public class Rotate3DAction : Action
	{
		/// <summary>
		/// This class never sets it, so it stays null until assigned elsewhere.
		/// </summary>
		internal ActionCollection Parent;

		/// <summary>
		/// Initializes a new instance of the <see cref="Rotate3DAction"/> class.
		/// </summary>
		public Rotate3DAction()
			: base(ActionType.Rotate3D)
		{
		}
	}
}
