/*
 * A Child that enumerates Property children, accepts new ones and keeps settable previous and next
 * Child links.
 */
using System.Collections.Generic;
using NPOI.POIFS.Properties;
namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
    internal interface IDirectoryProperty : Child
    {
        IEnumerator<Property> Children { get; }
        void AddChild(Property property);
        Child PreviousChild { get; set; }
        Child NextChild { get; set; }
    }

}
