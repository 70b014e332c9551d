/*
 * Takes no arguments, so receivers learn nothing about the new selection from the call itself.
 */
namespace GrapeCity.QuaveRen.Design
{
	public delegate void SelectionChangedEventHandler();
}
