/*
 * Handler signature for server connection changes, carrying ServerConnectionChangedEventArgs.
 */
namespace GrapeCity.QuaveRen.Design
{
	public delegate void ServerConnectionChangedEventHandler(object sender, ServerConnectionChangedEventArgs e);
}
