using GrapeCity.Documents.Core;
using System.Collections.Generic;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a set of paragraph formatting properties.   
    /// </summary>
    public class ParagraphFormat : FormattingBag
    {
        /// <summary>
        /// Created on first read of Borders; while null, IsBordersDirect falls back to asking the
        /// store whether the borders key holds direct formatting.
        /// </summary>
        private ParagraphBorderCollection _paraBdrs;

        /// <summary>
        /// Created on first read of Indentation; IsIndentDirect treats a created instance as direct
        /// even if nothing was set on it.
        /// </summary>
        private Indentation _indent;

        /// <summary>
        /// Created on first read of ListFormatInternal; Clone copies it only when it already
        /// exists, and DirectListLevel stays null until then.
        /// </summary>
        private ListFormat _listFormat;
        internal ListFormat ListFormatInternal
        {
            get
            {
                // Lazy creation means reading the dictionary below is enough to make
                // IsListFormatDirect return true.
                if (_listFormat == null)
                    _listFormat = new ListFormat(Store, RootKey);
                return _listFormat;
            }
        }

        /// <summary>
        /// Every read goes through ListFormatInternal, so it always creates the list format if it
        /// is missing.
        /// </summary>
        internal Dictionary<string, object> listFormatDic { get => ListFormatInternal.GetParagraphFormatting(); }
        private Shading _shading;

        private Spacing _spacing;

        private TabStopCollection _tabStops;

        internal ParagraphFormat(IFormattingSource2 bag, string rootKey) :
            base(bag, rootKey)
        {
        }

        /// <summary>
        /// Gets or sets the paragraph alignment.
        /// </summary>
        public ParagraphAlignment Alignment
        {
            // Left is the value used when neither the paragraph nor anything it inherits from sets
            // an alignment.
            get { return GetPropertyFormatting<ParagraphAlignment>(ParagraphAlignment.Left); }
            set { SetPropertyFormatting(value); }
        }
        internal bool HasDirectAlignment
        {
            // The key passed is the name of this property itself, so renaming the property changes
            // which stored flag is looked up.
            get { return HasDirectPropertyFormatting(nameof(HasDirectAlignment)); }
        }
        internal ParagraphAlignment DirectAlignment
        {
            get
            {
                // The Direct getters pass only a default, so the property name that identifies the
                // setting comes from the caller and this getter's name must stay in step with it.
                return GetDirectPropertyFormatting<ParagraphAlignment>
                    (ParagraphAlignment.Left);
            }
        }

        /// <summary>
        /// Gets or sets the baseline alignment property.
        /// </summary>
        public BaseLineAlignment BaseLineAlignment
        {
            get { return GetPropertyFormatting<BaseLineAlignment>(BaseLineAlignment.Auto); }
            set { SetPropertyFormatting(value); }
        }

        /// <summary>
        /// Hides the base HasAnyFormatting, but it only checks the direct baseline-alignment flag
        /// and says nothing about other settings.
        /// </summary>
        internal bool HasDirectBaseLineAlignment
        {
            get { return HasDirectPropertyFormatting("HasDirectBaseLineAlignment"); }
        }
        internal BaseLineAlignment DirectBaseLineAlignment
        {
            get
            {
                return GetDirectPropertyFormatting<BaseLineAlignment>
                    (BaseLineAlignment.Auto);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a paragraph is right-to-left.
        /// </summary>
        public bool Bidi
        {
            get { return GetPropertyFormatting<bool>(false); }
            set { SetPropertyFormatting(value); }
        }
        internal bool HasDirectBidi
        {
            get { return HasDirectPropertyFormatting(nameof(HasDirectBidi)); }
        }
        internal bool DirectBidi
        {
            get { return GetDirectPropertyFormatting<bool>(false); }
        }

        /// <summary>
        /// Gets a <see cref="ParagraphBorderCollection"/> collection object that represents paragraph 
        /// borders and shading.
        /// </summary>
        [ApiMember]
        public ParagraphBorderCollection Borders
        {
            get
            {
                // Borders share this format's store and root key, so edits on the collection go to
                // the same storage as the paragraph's own properties.
                if (_paraBdrs == null)
                    _paraBdrs = new ParagraphBorderCollection(this.Store, this.RootKey);
                return _paraBdrs;
            }
        }

        internal bool IsBordersDirect
        {
            // Reading Borders even once makes this true, whether or not any border was ever set.
            get { return _paraBdrs != null || HasDirectFormatting(RootKey, BorderCollection.BordersKey); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the document grid is ignored when calculating the line height.
        /// </summary>
        public bool DisableLineHeightGrid
        {
            get { return GetPropertyFormatting<bool>(false); }
            set { SetPropertyFormatting(value); }
        }

        internal bool HasDirectDisableLineHeightGrid
        {
            get { return HasDirectPropertyFormatting(nameof(HasDirectDisableLineHeightGrid)); }
        }
        internal bool DirectDisableLineHeightGrid
        {
            get { return GetDirectPropertyFormatting<bool>(false); }
        }

        /// <summary>
        /// Gets an <see cref="Indentation"/> object that represents the indent settings of the paragraph formatting.
        /// </summary>
        [ApiMember]
        public Indentation Indentation
        {
            get
            {
                if (_indent == null)
                    _indent = new Indentation(this.Store, RootKey);
                return _indent;
            }
        }

        internal bool IsIndentDirect
        {
            get { return _indent != null || HasDirectFormatting(RootKey, "Indentation"); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether an East Asian paragraph is controlling the line breaks.
        /// </summary>
        public bool FarEastLineBreakControl
        {
            // Defaults to true, so an unset paragraph reports line-break control as on.
            get { return GetPropertyFormatting<bool>(true); }
            set { SetPropertyFormatting(value); }
        }

        internal bool HasDirectFarEastLineBreakControl
        {
            get { return HasDirectPropertyFormatting(nameof(HasDirectFarEastLineBreakControl)); }
        }
        internal bool DirectFarEastLineBreakControl
        {
            get { return GetDirectPropertyFormatting<bool>(true); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether half-width punctuations are positioned on top of lines.
        /// </summary>
        public bool HalfWidthPunctuationOnTopOfLine
        {
            get { return GetPropertyFormatting<bool>(false); }
            set { SetPropertyFormatting(value); }
        }

        internal bool HasDirectHalfWidthPunctuationOnTopOfLine
        {
            get { return HasDirectPropertyFormatting(nameof(HasDirectHalfWidthPunctuationOnTopOfLine)); }
        }
        internal bool DirectHalfWidthPunctuationOnTopOfLine
        {
            get { return GetDirectPropertyFormatting<bool>(false); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether punctuation characters may extend past the text extents 
        /// that the document grid otherwise specifies. 
        /// </summary>
        public bool HangingPunctuation
        {
            // Defaults to true, like FarEastLineBreakControl, Hyphenation, WidowControl and
            // WordWrap; the Direct getters must use the same default.
            get { return GetPropertyFormatting<bool>(true); }
            set { SetPropertyFormatting(value); }
        }

        internal bool HasDirectHangingPunctuation
        {
            get { return HasDirectPropertyFormatting(nameof(HasDirectHangingPunctuation)); }
        }
        internal bool DirectHangingPunctuation
        {
            get { return GetDirectPropertyFormatting<bool>(true); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether linguistic hyphenation is to be used to break words between 
        /// lines if the end of the line is reached.
        /// </summary>
        public bool Hyphenation
        {
            get { return GetPropertyFormatting<bool>(true); }
            set { SetPropertyFormatting(value); }
        }

        internal bool HasDirectHyphenation
        {
            get { return HasDirectPropertyFormatting(nameof(HasDirectHyphenation)); }
        }
        internal bool DirectHyphenation
        {
            get { return GetDirectPropertyFormatting<bool>(true); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether whole paragraph should stay on one page if possible.
        /// </summary>
        public bool KeepTogether
        {
            get { return GetPropertyFormatting<bool>(false); }
            set { SetPropertyFormatting(value); }
        }

        internal bool HasDirectKeepTogether
        {
            get { return HasDirectPropertyFormatting(nameof(HasDirectKeepTogether)); }
        }
        internal bool DirectKeepTogether
        {
            get { return GetDirectPropertyFormatting<bool>(false); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to keep paragraph with next.
        /// </summary>
        public bool KeepWithNext
        {
            get { return GetPropertyFormatting<bool>(false); }
            set { SetPropertyFormatting(value); }
        }

        internal bool HasDirectKeepWithNext
        {
            get { return HasDirectPropertyFormatting(nameof(HasDirectKeepWithNext)); }
        }
        internal bool DirectKeepWithNext
        {
            get { return GetDirectPropertyFormatting<bool>(false); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to suppress line numbering for this paragraph.
        /// </summary>
        public bool NoLineNumber
        {
            get { return GetPropertyFormatting<bool>(false); }
            set { SetPropertyFormatting(value); }
        }

        internal bool HasDirectNoLineNumber
        {
            get { return HasDirectPropertyFormatting(nameof(HasDirectNoLineNumber)); }
        }
        internal bool DirectNoLineNumber
        {
            get { return GetDirectPropertyFormatting<bool>(false); }
        }

        /// <summary>
        /// Gets or sets the outline level for a paragraph — i.e., <see cref="OutlineLevel.Level1"/> thru <see cref="OutlineLevel.Level9"/>.
        /// </summary>
        public OutlineLevel OutlineLevel
        {
            get { return GetPropertyFormatting<OutlineLevel>(OutlineLevel.BodyText); }
            set { SetPropertyFormatting(value); }
        }

        internal bool HasDirectOutlineLevel
        {
            get { return HasDirectPropertyFormatting(nameof(HasDirectOutlineLevel)); }
        }
        internal OutlineLevel DirectOutlineLevel
        {
            get { return GetDirectPropertyFormatting<OutlineLevel>(OutlineLevel.BodyText); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the paragraph follows a page break.
        /// </summary>
        public bool PageBreakBefore
        {
            get { return GetPropertyFormatting<bool>(false); }
            set { SetPropertyFormatting(value); }
        }

        internal bool HasDirectPageBreakBefore
        {
            get { return HasDirectPropertyFormatting(nameof(HasDirectPageBreakBefore)); }
        }
        internal bool DirectPageBreakBefore
        {
            get { return GetDirectPropertyFormatting<bool>(false); }
        }

        /// <summary>
        /// Gets or sets text flow direction. 
        /// </summary>
        [Navigation]
        public TextFlowDirection TextFlowDirection {
          // The default enum member is spelled LefToRightTopToBottom; callers must use that exact
          // name.
          get { return GetPropertyFormatting<TextFlowDirection>(TextFlowDirection.LefToRightTopToBottom); }
          set { SetPropertyFormatting(value); }
        }
        
        internal bool HasDirectTextFlowDirection
        {
            get { return HasDirectPropertyFormatting(nameof(HasDirectTextFlowDirection)); }
        }
        internal TextFlowDirection DirectTextFlowDirection
        {
            get { return GetDirectPropertyFormatting<TextFlowDirection>(TextFlowDirection.LefToRightTopToBottom); }
        }

        /// <summary>
        /// Gets a <see cref="Shading"/> object that represents shading applied to a  paragraph.
        /// </summary>
        [ApiMember]
        public Shading Shading
        {
            get
            {
                // Shading shares this store and root key; IsShadingDirect counts a created
                // instance as direct.
                if (_shading == null)
                    _shading = new Shading(Store, RootKey);
                return _shading;
            }
        }

        internal bool IsShadingDirect
        {
            get { return _shading != null || HasDirectFormatting(RootKey, "Shading"); }
        }

        /// <summary>
        /// Gets a <see cref="Spacing"/> object that represents spacing attributes of a paragraph.
        /// </summary>
        [ApiMember]
        public Spacing Spacing
        {
            get
            {
                // Spacing shares this store and root key, so its properties are stored next to the
                // paragraph's own.
                if (_spacing == null)
                    _spacing = new Spacing(Store, RootKey);
                return _spacing;
            }
        }

        internal bool IsSpacingDirect
        {
            get { return _spacing != null || HasDirectFormatting(RootKey, "Spacing"); }
        }

        /// <summary>
        /// Gets a <see cref="TabStopCollection"/> object that represents all the tab-stop settings for a paragraph.
        /// </summary>
        [ApiMember]
        public TabStopCollection TabStops
        {
            get
            {
                if (_tabStops == null)
                    _tabStops = new TabStopCollection(Store, RootKey);
                return _tabStops;
            }
        }

        internal bool IsTabStopsDirect
        {
            // Reading TabStops once makes this true, even if no tab stop was added.
            get { return _tabStops != null || HasDirectFormatting(RootKey, TabStopCollection.CollectionKey); }
        }

        internal bool IsListFormatDirect
        {
            // Accessing listFormatDic or ListFormatInternal creates the list format and makes this
            // true.
            get { return _listFormat != null || HasDirectFormatting(RootKey, ListFormat.ListLevelKey); }
        }

        /// <summary>
        /// Gets or sets a value that specifies how tightly surrounding objects may wrap to the text of this paragraph in a text box.
        /// </summary>
        public TextboxTightWrap TextboxTightWrap
        {
            get { return GetPropertyFormatting<TextboxTightWrap>(TextboxTightWrap.None); }
            set { SetPropertyFormatting(value); }
        }

        internal bool HasDirectTextboxTightWrap
        {
            get { return HasDirectPropertyFormatting(nameof(HasDirectTextboxTightWrap)); }
        }
        internal TextboxTightWrap DirectTextboxTightWrap
        {
            get { return GetDirectPropertyFormatting<TextboxTightWrap>(TextboxTightWrap.None); }
        }

        internal AdjustValueCollection FramePropertiesInternal
        {
            // Only the direct value is read here, so frame properties are never inherited; null
            // means none are set on this paragraph.
            get { return GetDirectFormatting<AdjustValueCollection>("FrameProperties", null); }
            set { SetPropertyFormatting(value, "FrameProperties"); }
        }

        internal AdjustValueCollection SuppressOverlap
        {
            // Direct only, like FramePropertiesInternal; null when the paragraph sets nothing.
            get { return GetDirectFormatting<AdjustValueCollection>("SuppressOverlap", null); }
            set { SetPropertyFormatting(value, "SuppressOverlap"); }
        }

        internal AdjustValueCollection _cnfStyle;

        internal AdjustValueCollection _numPr;

        /// <summary>
        /// Gets or sets a value indicating whether widow and orphan lines of the paragraph are prevented.
        /// </summary>
        public bool WidowControl
        {
            get { return GetPropertyFormatting<bool>(true); }
            set { SetPropertyFormatting(value); }
        }

        internal bool HasDirectWidowControl
        {
            get { return HasDirectPropertyFormatting(nameof(HasDirectWidowControl)); }
        }
        internal bool DirectWidowControl
        {
            get { return GetDirectPropertyFormatting<bool>(true); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether words are kept whole when lines are wrapped.
        /// </summary>
        public bool WordWrap
        {
            get { return GetPropertyFormatting<bool>(true); }
            set { SetPropertyFormatting(value); }
        }

        internal bool HasDirectWordWrap
        {
            get { return HasDirectPropertyFormatting(nameof(HasDirectWordWrap)); }
        }
        internal bool DirectWordWrap
        {
            get { return GetDirectPropertyFormatting<bool>(true); }
        }

        /// <summary>
        /// Null until the list format has been created, and stays null even when a style supplies
        /// list formatting.
        /// </summary>
        internal ListLevel DirectListLevel => _listFormat?.CurrentLevel;

        /// <summary>
        /// Clears the formatting of a paragraph.
        /// </summary>
        public override void ClearFormatting()
        {
            base.ClearFormatting();
            // The flags are kept outside the store, so base.ClearFormatting does not reset them
            // and they must be reset here.
            _formatFlags = default(CellFormatFlags);
        }

        internal ParagraphFormat Clone(IFormattingSource2 bag, string rootKey)
        {
            var ret = new ParagraphFormat(bag, rootKey);

            // The copy goes into the target bag, and ret reads from that bag under rootKey.
            CopyFormattingsTo(bag);

            // An uncreated list format is not copied as an object; the new format creates its own
            // on first access.
            if (_listFormat != null)
                ret._listFormat = ListFormatInternal.CreateListFormat(bag, ret.RootKey);
            return ret;
        }

        internal CellFormatFlags _formatFlags;
    }
}
