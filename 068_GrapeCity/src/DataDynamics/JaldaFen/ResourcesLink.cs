/*
 * Gives this namespace an internal type inheriting everything from Resources.
 */
using System.ComponentModel.Design;
using PInvoke;

namespace DataDynamics.JaldaFen
{
    /// <summary>
    /// The empty body adds no members or overrides.
    /// </summary>
    internal class ResourcesLink : GrapeCity.QuaveRen.Resources { }
}
