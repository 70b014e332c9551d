using System.Collections;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// The links of a range (IRange.Hyperlinks) or, with no ranges, of the whole sheet
    /// (IWorksheet.Hyperlinks), read from the sheet's link collection on each call.
    /// </summary>
    internal class HyperlinksImpl : IHyperlinks
    {
        private readonly Worksheet2 sheet;

        private readonly IList<CellRange4> ranges;

        public HyperlinksImpl(Worksheet2 sheet, IList<CellRange4> ranges)
        {
            this.sheet = sheet;
            this.ranges = ranges;
        }

        private IHyperlinkCollection Links
        {
            get { return this.sheet.Core.CellData2; }
        }

        /// <summary>
        /// For a range, the cell links inside its areas (FindByRange); for the sheet, every link,
        /// shape links included.
        /// </summary>
        private List<Hyperlink2> Items
        {
            get
            {
                if (this.ranges == null)
                {
                    return new List<Hyperlink2>(this.Links.Links);
                }
                List<Hyperlink2> items = new List<Hyperlink2>();
                foreach (CellRange4 range in this.ranges)
                {
                    foreach (Hyperlink2 link in this.Links.FindByRange(range))
                    {
                        if (link.TargetShape == null && !items.Contains(link))
                        {
                            items.Add(link);
                        }
                    }
                }
                return items;
            }
        }

        public IHyperlink this[int index]
        {
            get { return this.Wrap(this.Items[index]); }
        }

        public int Count
        {
            get { return this.Items.Count; }
        }

        public IHyperlink Add(IRange anchor, string address, string subAddress = "", string screenTip = "", string textToDisplay = "")
        {
            return this.Wrap((Hyperlink2)this.Links.Add(((CellRange)anchor).CellRanges, address, subAddress, screenTip, textToDisplay));
        }

        public IHyperlink Add(IShape shape, string address, string subAddress = "", string screenTip = "", string textToDisplay = "")
        {
            return this.Wrap((Hyperlink2)this.Links.Add(ShapeConverter.ToNativeShape(shape), address, subAddress, screenTip, textToDisplay));
        }

        public void Delete()
        {
            this.a();
        }

        /// <summary>
        /// Removes the links of the ranges (Range.ClearHyperlinks); CellRange4.Empty stands for the
        /// whole sheet.
        /// </summary>
        internal void a()
        {
            this.Links.Remove(this.ranges ?? new List<CellRange4> { CellRange4.Empty });
        }

        public IEnumerator GetEnumerator()
        {
            foreach (Hyperlink2 link in this.Items)
            {
                yield return this.Wrap(link);
            }
        }

        private IHyperlink Wrap(Hyperlink2 link)
        {
            IRange range = link.TargetShape == null ? new CellRange(this.sheet, link.TargetRange) : null;
            return new ShapeHyperlink(this.Links as HyperlinkCollection, link, range);
        }
    }
}
