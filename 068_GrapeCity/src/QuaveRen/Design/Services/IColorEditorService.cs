/*
 * Service that exposes a System.Drawing.Design ColorEditor to its callers.
 */
using System.Drawing.Design;

namespace GrapeCity.QuaveRen.Design.Services
{
    internal interface IColorEditorService
    {
        ColorEditor Editor { get; }
    }
}
