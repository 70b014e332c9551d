/*
 * Uses the library component designer as it is, adding no behavior.
 */
using Microsoft.DotNet.DesignTools.Client.Designers;

namespace GrapeCity.Win.Spread.RemoteClient
{
    public class SheetViewProxyDesigner : ComponentProxyDesigner
    {
    }

}
