using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Keys of the cartesian 2d plots: _mirror is the group of the detail encodings that split a
    /// plot into mirrored halves.
    /// </summary>
    public static class _Cartesian2dKeys
    {
        public const Group _mirror = Group.Mirror;
    }
}
