/*
 * Holds the top-level members of one chart hierarchy, starting empty.
 */
using System.Collections.ObjectModel;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal class ChartHierarchy
    {
        public Collection<ChartMember> ChartMembers = new Collection<ChartMember>();
    }
}
