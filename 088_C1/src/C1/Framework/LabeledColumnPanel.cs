namespace C1.Framework
{
	/// <summary>
	/// <c>LabeledColumnPanel</c> is a <see cref="ColumnPanel"/> that carries a label: the
	/// application menu and backstage panes name their columns with it ("Left Pane",
	/// "Recent Documents"), and UI Automation reports it as the pane's name.
	/// </summary>
	internal class LabeledColumnPanel : ColumnPanel
	{
		private readonly string _label;

		/// <summary>
		/// Initializes a new instance of the <c>LabeledColumnPanel</c> class.
		/// </summary>
		/// <param name="label">The name of the column.</param>
		public LabeledColumnPanel(string label)
		{
			_label = label;
		}

		/// <summary>
		/// Gets the label given at construction.
		/// </summary>
		public override string UiaName
		{
			get { return _label; }
		}
	}
}
