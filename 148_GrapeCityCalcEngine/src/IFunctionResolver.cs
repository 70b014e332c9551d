/*
 * A resolver hidden from IntelliSense that maps an exact name to one Function, and a prefix to an
 * array of matches.
 */
using System.ComponentModel;

namespace GrapeCity.CalcEngine
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IFunctionResolver
    {
        Function Resolve(string name);
        Function[] Find(string prefix);
    }
}
