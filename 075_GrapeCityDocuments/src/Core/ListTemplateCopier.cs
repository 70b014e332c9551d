/*
 * Gives each copied paragraph in a chosen range its own copy of its list template, so the copied
 * lists number apart from the source lists. Once registered with a CopyService for paragraph
 * marks, AfterMove runs for each moved paragraph. SetStateFromParagraph decides whether the
 * paragraph is inside the range set by SetRange, and HasDirectDirectFormatting decides whether it
 * carries list formatting worth cloning. Cloned template ids are kept in TemplateMap and shared
 * across calls, so call SetRange before copying and Reset between copies.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
    internal class ListTemplateCopier : IContentRenderer
    {
        /// <summary>
        /// Maps a source template id to the id of its clone; TemplateMap creates it on first use.
        /// </summary>
        private Dictionary<int, int> _mpListNew;
        private Paragraph _refStart;
        private Paragraph _rangeStart;
        private Paragraph _rangeEnd;
        private CopyState _state;

        /// <summary>
        /// Leaves _refStart as it is, so the source paragraph stays excluded across copies.
        /// </summary>
        public void Reset()
        {
            if (_mpListNew != null)
            {
                _mpListNew.Clear();
            }
            _state = CopyState.Initial;
            _rangeStart = null;
            _rangeEnd = null;
        }

        public void SetSourceParagraph(Paragraph para)
        {
            _refStart = para;
        }

        /// <summary>
        /// Specifies the copy range and new list numbers are assigned as needed.
        /// </summary>
        /// <param name="start">Specifies the first paragraph of a range.</param>
        /// <param name="end">Specifies the last paragraph of a range.</param>
        public void SetRange(Paragraph start, Paragraph end)
        {
            _rangeStart = start;
            _rangeEnd = end;
        }

        internal bool Register(CopyService copyService)
        {
            copyService.CopyHandlers.Register(this, ContentKind.ParagraphMark, PartKind.Header);
            return true;
        }

        void IContentRenderer.AfterMove(ContentKind part, ContentObject obj1, ContentObject obj2, CopyOptions options)
        {
            if (part != ContentKind.ParagraphMark)
            {
                return;
            }
            var src = obj1 as Paragraph;
            var dest = obj2 as Paragraph;
            // The range state is advanced before the other checks, so every paragraph mark moves
            // the state, even one that is skipped below.
            if(!SetStateFromParagraph(src))
            {
                return;
            }
            if (!HasDirectDirectFormatting(src))
            {
                return;
            }
            // The reference source paragraph keeps whatever template it was copied with.
            if (obj1 == _refStart)
            {
                return;
            }
            // If two source paragraphs share template 5, the first clones it (say to 9) and
            // records 5→9, and the second is just pointed at 9.
            if (TemplateMap.TryGetValue(src.ListFormat.Template.Id, out var id))
            {
                dest.ListFormat.TemplateId = id;
                return;
            }
            var newTemplate = src.Document.ListTemplates.CloneTemplate(src.ListFormat.Template, false);
            dest.ListFormat.Template = newTemplate;
            TemplateMap[src.ListFormat.Template.Id] = newTemplate.Id;
        }

        void IContentRenderer.BeforeMove(ContentKind part, ContentObject obj, CopyOptions options)
        {
        }

        internal Dictionary<int, int> TemplateMap
        {
            get
            {
                if (_mpListNew == null)
                {
                    _mpListNew = new Dictionary<int, int>();
                }
                return _mpListNew;
            }
        }

        /// <summary>
        /// Gives false before _rangeStart is seen, true from _rangeStart through _rangeEnd
        /// inclusive, and false after that; when start equals end, only that paragraph gives true.
        /// </summary>
        private bool SetStateFromParagraph(Paragraph para)
        {
            switch (_state)
            {
                case CopyState.Initial:
                    if (para != _rangeStart)
                    {
                        return false;
                    }
                    _state = CopyState.Copying;
                    if (para == _rangeEnd)
                    {
                        _state = CopyState.Done;
                    }
                    return true;
                case CopyState.Copying:
                    if (para == _rangeEnd)
                    {
                        _state = CopyState.Done;
                    }
                    return true;
                case CopyState.Done:
                    return false;
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// A style list with a nonzero template and a bullet, dollar-text or none number style
        /// gives false at once, without looking at the paragraph's own direct list format.
        /// </summary>
        private static bool HasDirectDirectFormatting(Paragraph para)
        {
            if (para.StyleName != null)
            {
                var style = para.Style;
                if (style.HasParagraphFormatting && style.ParagraphFormat.IsListFormatDirect && style.EnsureParagraphFormat().ListFormatInternal.TemplateId != 0)
                {
                    return !unstyledNumberStyle.Contains(para.Style.ListFormat.Level.NumberStyle);
                }
            }
            if (para.Format.IsListFormatDirect)
            {
                return true;
            }
            return false;
        }

        private enum CopyState
        {
            Initial,
            /// <summary>
            /// This state starts when _rangeStart is found and ends when _rangeEnd is found.
            /// </summary>
            Copying,
            Done
        }

        /// <summary>
        /// Number styles for which a list set by the style is not cloned.
        /// </summary>
        static HashSet<NumberStyle> unstyledNumberStyle = new HashSet<NumberStyle>()
        {
            NumberStyle.Bullet,
            NumberStyle.DollarText,
            NumberStyle.None,
        };
    }
}
