/*
 * Delegate type for ICustomDrawer's PreDraw and PostDraw events.
 */
namespace GrapeCity.QuaveRen.Chart
{
#pragma warning disable 1591
  public delegate void CustomDrawEventHandler(object sender, CustomDrawEventArgs e);
#pragma warning restore 1591
}
