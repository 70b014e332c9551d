/*
 * Wraps a PDF article bead dictionary and exposes its page, its bounds, its links to neighbouring
 * beads and its thread. Beads form a chain through the N (next) and V (previous) entries. Only
 * some beads carry a T entry, so the Thread getter walks the N links until it finds one and stops
 * if the walk returns to the starting bead. Setting Page keeps each page's ArticleBeads collection
 * in step with the bead's P entry. Bounds and PdfBounds read and write the same R rectangle, with
 * the BIT_Main bit of m_PdfFlags and the page passed to every rectangle helper.
 */
using System.ComponentModel;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.Pdf.Writer;
using System.Drawing;

namespace GrapeCity.Documents.Pdf.Articles
{
    /// <summary>
    /// An article bead.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ArticleBead : PdfDictWrapper
    {
        /// <summary>
        /// Flag bit in m_PdfFlags that the R-rectangle helpers read and update. IsFlagged exposes
        /// it and merging copies it.
        /// </summary>
        private const int BIT_Main = 0x002;
        /// <summary>
        /// Backs DocID. It stays 0 until SetDocId is called.
        /// </summary>
        private int docID;

        /// <summary>
        /// Wraps an existing dictionary as it is. FromDict uses this, and so does CreateForMerge
        /// with a null dictionary.
        /// </summary>
        internal ArticleBead(IPdfDict objd)
            : base(objd)
        {
        }

        /// <summary>
        /// Initializes a new, empty instance of the class <see cref="ArticleBead"/>.
        /// </summary>
        public ArticleBead()
            : base(new PdfDictObject())
        {
            
        }

        /// <summary>
        /// Initializes a new instance of the class <see cref="ArticleBead"/>.
        /// </summary>
        /// <param name="page">A page the bead belongs to.</param>
        public ArticleBead(Page page) : this(page, page.Bounds) {}

        /// <summary>
        /// Initializes a new instance of the class <see cref="ArticleBead"/>.
        /// </summary>
        /// <param name="page">A page the bead belongs to.</param>
        /// <param name="bounds">The bounds of the bead on the page.</param>
        public ArticleBead(Page page, RectangleF bounds):this()
        {
            // Assigning Page also adds this bead to page.ArticleBeads. The rectangle is then
            // stored with the same page passed in explicitly.
            Page = page;
            IPdfDictExt.SetNullableRectRotated(this, PdfName.Std.R, bounds, null, ref this.m_PdfFlags, BIT_Main, page);
        }

        /// <summary>
        /// Factory used when the N and V links are resolved. It removes T and P from the loaded
        /// dictionary, so ThreadLink and PageLink on the returned wrapper read null until they are
        /// set.
        /// </summary>
        internal static ArticleBead FromDict(EldeRaDocument doc, IPdfDict obj)
        {
            var res = new ArticleBead(obj);
            res.m_PdfObject.RemoveSilent(PdfName.Std.T);
            res.m_PdfObject.RemoveSilent(PdfName.Std.P);
            return res;
        }
        internal bool IsFlagged
        {
            get => (this.m_PdfFlags & BIT_Main) != 0;
            set => BitFlags.SetFlag(ref this.m_PdfFlags, BIT_Main, value);
        }
        /// <summary>
        /// Returns null when the bead has no page or its page has no mapped counterpart in the
        /// merge data. Otherwise it returns a bead whose dictionary is still unset.
        /// </summary>
        private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
        {
            var p0 = Page;
            if (p0 == null)
                return null;
            Page p;
            if (!data.TryGetMappedObject(p0, out p))
                return null;

            var dest = new ArticleBead((IPdfDict)null);
            return dest;
        }

        private protected override void CopyFromForMerge(PdfWrapperBase dest0, MergeDocumentsData data)
        {
            var dest = (ArticleBead)dest0;
            // The filter drops T, N, V and P, so the copied dictionary keeps no thread, chain or
            // page links.
            this.m_PdfObject = dest.m_PdfObject.CopyForMerge(data, (n, v) => n != PdfName.Std.T && n != PdfName.Std.N && n != PdfName.Std.V && n != PdfName.Std.P);
            IsFlagged = dest.IsFlagged;
            Page p;
            data.TryGetMappedObject(dest.Page, out p);
            p.ArticleBeads.Add(this);
        }

        internal override void Write(PdfStreamWriterBase sw)
        {
            // Converts R in place according to the flag bit and the page before base.Write
            // serialises the dictionary.
            m_PdfObject.RotateRectInPlace(PdfName.Std.R, ref this.m_PdfFlags, BIT_Main, Page);
            base.Write(sw);
        }

        internal override void WriteIndirectObject(PdfDocStreamWriter dsw)
        {
            this.WriteObject(dsw, true);
        }

        internal override int DocID => docID;

        /// <summary>
        /// A bead never reports itself as empty.
        /// </summary>
        internal override bool Empty => false;
        internal void SetDocId(int docId)
        {
            this.docID = docId;
        }

        #region properties

        /// <summary>
        /// Resolves N through FromDict. The setter's cast to object makes the early return a
        /// reference comparison, so R is rewritten only when a different instance is assigned.
        /// </summary>
        internal ArticleBead NextBead
        {
            get { return PdfResolveHelpers.GetDictWrapperInline<ArticleBead, IPdfDict>(m_PdfObject, PdfName.Std.N, null, FromDict); }
            set
            {
                if ((object)this.NextBead == value) return;
                m_PdfObject.Set(PdfName.Std.N, value);
            }
        }

        internal ArticleBead PreviousBead
        {
            get { return PdfResolveHelpers.GetDictWrapperInline<ArticleBead, IPdfDict>(m_PdfObject, PdfName.Std.V, null, FromDict); }
            set
            {
                if ((object)this.PreviousBead == value) return;
                m_PdfObject.Set(PdfName.Std.V, value);
            }
        }

        /// <summary>
        /// Reads T without a factory and casts the stored object straight to ArticleThread. The
        /// setter does not mark the dictionary changed, but the public Thread setter does.
        /// </summary>
        internal ArticleThread ThreadLink
        {
            get
            {
                IPdfObject t;
                if (m_PdfObject.TryGetValue(PdfName.Std.T, out t))
                    return (ArticleThread)t;
                return null;
            }
            set { m_PdfObject.SetSilent(PdfName.Std.T, value); }
        }

        /// <summary>
        /// Reads P by casting the stored object straight to Page. Only the public Page setter also
        /// updates ArticleBeads and marks the dictionary changed.
        /// </summary>
        internal Page PageLink
        {
            get
            {
                IPdfObject p;
                if (m_PdfObject.TryGetValue(PdfName.Std.P, out p))
                    return (Page)p;
                return null;
            }
            set { m_PdfObject.SetSilent(PdfName.Std.P, value); }
        }

        #endregion

        #region public

        /// <summary>
        /// Gets the document the bead belongs to.
        /// </summary>
        public EldeRaDocument Doc => Thread?.Doc;

        /// <summary>
        /// Gets or sets the thread of the bead.
        /// </summary>
        public ArticleThread Thread
        {
            // Example: in the chain A→B→C→A where only C has T, reading A.Thread checks A, then B,
            // then C and returns C's thread. If no bead has T, the loop stops on reaching A again
            // and returns null. A chain ending in a null N also returns null.
            get
            {
                ArticleBead bead = this;
                while (bead != null)
                {
                    var t = bead.ThreadLink;
                    if (t != null)
                        return t;
                    bead = bead.NextBead;
                    if (bead == this)
                        break;
                }
                return null;
            }
            internal set
            {
                if (this.ThreadLink == value)
                    return;
                ThreadLink = value;
                m_PdfObject.Changed = true;
            }
        }
        /// <summary>
        /// Gets or sets the page the bead belongs to.
        /// </summary>
        public Page Page
        {
            get { return PageLink; }
            // Removes the bead from the old page's ArticleBeads before adding it to the new
            // page's. Assigning null only removes it. Assigning the current page returns early.
            set
            {
                var p = PageLink;
                if (p == value) return;
                
                if (p != null)
                    p.ArticleBeads.Remove(this);

                if (value != null)
                    value.ArticleBeads.Add(this);
                m_PdfObject.Changed = true;
            }
        }

        /// <summary>
        /// Gets or sets the bounds of the bead.
        /// </summary>
        public RectangleF Bounds
        {
            // Returns RectangleF.Empty when R is absent. Otherwise it maps the stored rectangle
            // using the flag bit and this.Page.
            get { return m_PdfObject.GetRectRotated(PdfName.Std.R, RectangleF.Empty, m_PdfFlags, BIT_Main, this.Page); }
            set
            {
                // Comparing with the current Bounds first avoids rewriting R and changing the flag
                // bit when the value is the same.
                if (this.Bounds == value) return;
                m_PdfObject.SetRectRotated(PdfName.Std.R, value, ref this.m_PdfFlags, BIT_Main);
            }
        }

        /// <summary>
        /// Gets or sets the bounds of the bead, as the rectangle stored in the underlying PDF data,
        /// before any rotation of the page is accounted.
        /// </summary>
        public RectangleF PdfBounds
        {
            // Reads the same R entry as Bounds but through the reversed mapping, again with
            // RectangleF.Empty as the default.
            get { return m_PdfObject.GetRectReversed(PdfName.Std.R, RectangleF.Empty, m_PdfFlags, BIT_Main, this.Page); }
            set
            {
                if (this.PdfBounds == value) return;
                m_PdfObject.SetRectReversed(PdfName.Std.R, value, ref this.m_PdfFlags, BIT_Main);
            }
        }

        #endregion
    }
}
