/*
 * Holds one order-source constant, StandingOrder, as a compile-time string.
 */
using Microsoft.VisualBasic;

namespace Valtatia.PcsServicePlugins.WelvaLix
{
    internal static class OrderSource
    {
        public const string StandingOrder = "StandingOrder";
    }
}
