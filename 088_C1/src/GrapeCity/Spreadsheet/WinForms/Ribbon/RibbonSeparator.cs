namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
	/// <summary>
	/// Represents a separator in the ribbon.
	/// </summary>
	public sealed class RibbonSeparator : RibbonItem
	{
		/// <summary>
		/// Creates a new instance of the <see cref="RibbonSeparator"/> class.
		/// </summary>
		public RibbonSeparator()
		{
			var separator = new global::Separator2();
			// The native separator's Tag points back to this wrapper, which lets code walking
			// native items reach the wrapper.
			separator.Tag = this;
			Core = separator;
		}

		internal global::Separator2 Core { get; private set;  }

		internal override global::RibbonItem2 NativeItem { get { return Core; } }
	}
}
