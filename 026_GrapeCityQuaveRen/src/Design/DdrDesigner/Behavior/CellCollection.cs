using System.Collections.Generic;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Behavior
{
    /// <summary>
    /// A utility class that describes a set of <see cref="Cell"/> instances, that defines a cell grid in the current report layout.
    /// </summary>
    internal abstract class CellCollection : List<Cell>
    {
        /// <summary>
        /// Creates the empty instance of the <see cref="CellCollection"/> class.
        /// </summary>
        protected CellCollection()
            : base()
        { }
    }
}
