using System;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// Represents the event properties that deal with SectionReport ARControl events.
	/// </summary>
	public class ARControlEventArgs : EventArgs
	{
		private readonly ARControl _control;
		/// <summary>
		/// Stays 0 when the public constructor is used, so a zero Index cannot tell "first column"
		/// apart from "no column given".
		/// </summary>
		private readonly int _index;
		/// <summary>
		/// Creates a new instance of the ARControlEventArgs class.
		/// </summary>
		/// <param name="control">The control the event fired for.</param>
		public ARControlEventArgs(ARControl control) => _control = control;
		/// <summary>
		/// Only code inside this assembly can attach a column index.
		/// </summary>
		internal ARControlEventArgs(ARControl control, int index)
		{
			_control = control;
			_index = index;
		}
		/// <summary>
		/// The control for which the event fired.
		/// </summary>
		public ARControl Control => _control;
		/// <summary>
		/// The column index associated with the event.
		/// </summary>
		public int Index => _index;
	}
}
