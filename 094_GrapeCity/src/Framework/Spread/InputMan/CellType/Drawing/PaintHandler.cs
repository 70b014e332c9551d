namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing
{
	/// <summary>
	/// A delegate type for hooking up window's Draw events.
	/// </summary>
	internal delegate void PaintEventHandler(object sender, PaintEventArgs e);
}
