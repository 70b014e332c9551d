/*
 * Holds a worksheet's hyperlinks in insertion order, caps how many are kept, and forwards column
 * insertions to each link.
 */
using System.Collections;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces.OpenXml;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers.OpenXml
{
    internal sealed class Hyperlinks : IEnumerable<IHyperlink>
    {
        private const int HyperlinksLimits = 65530;
        private readonly List<IHyperlink> _links = new List<IHyperlink>();

        public IEnumerator<IHyperlink> GetEnumerator()
        {
            return _links.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Add(IHyperlink hyperlink)
        {
            // Once 65530 links are held, further additions are dropped without error.
            if (_links.Count < HyperlinksLimits)
            {
                _links.Add(hyperlink);
            }
        }

        public void InsertColumn(int columnNumber)
        {
            foreach (var link in _links)
            {
                link.InsertColumn(columnNumber);
            }
        }

        public void RemoveIf(System.Func<IHyperlink, bool> condition)
        {
            // Walks backwards so RemoveAt never shifts an entry that has not been tested yet.
            for (int i = _links.Count - 1; i >= 0; i--)
            {
                if (condition(_links[i]))
                {
                    _links.RemoveAt(i);
                }
            }
        }
    }
}
