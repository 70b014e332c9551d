/*
 * The shapes inside a group, counted and looked up by index or by name.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Drawing
{
    public interface IGroupShapes : System.Collections.IEnumerable
    {
        int Count { get; }
        IShape this[int index] { get; }
        IShape this[string name] { get; }
    }
}
