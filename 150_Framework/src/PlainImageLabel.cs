/*
 * Declares a ControlBase-derived control that adds no members of its own.
 */
using GrapeCity.Framework.Views.Controls;

internal class PlainImageLabel : ControlBase {
	
	public PlainImageLabel() : base() {
	}
}
