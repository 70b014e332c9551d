using System;
using GrapeCity.Documents.Core;
using System.Collections.Generic;
using DF = DocumentFormat;

namespace GrapeCity.Documents.Word
{
    ///<summary>
    ///Represents a hyperlink.
    ///</summary>
    public class Hyperlink : ContentObject, IFormattingSource2, IBrowsable<Hyperlink>
    {
        internal class HyperlinkFormatting : FormattingBag
        {
            internal HyperlinkFormatting(IFormattingSource2 formattable, string keysuffix)
                : base(formattable, keysuffix)
            {
            }

            internal static string FormattingKey => "Hyperlink";

            protected internal override string BaseKey => FormattingKey;
        }

        private readonly DocumentBase document;

        private readonly HyperlinkFormatting formatting;

        private Dictionary<string, object> directFormatting;

        /// <summary>
        /// Content types that may contain a hyperlink; a hyperlink placed under any other parent is
        /// rejected by the base ContentObject rules.
        /// </summary>
        private static readonly Type[] allowedParentTypes = new Type[] {
                typeof(Paragraph),
                typeof(SimpleField),
                typeof(Hyperlink),
                typeof(ControlContent),
                typeof(BidirectionalOverride),
                typeof(OMath),
                typeof(OMathElement)};

        private static readonly ContentControlLevel[] allowedControlLevels = new ContentControlLevel[] { ContentControlLevel.Inline };

        /// <summary>
        /// Cleared whenever Address changes, so it never outlives the address it was built from.
        /// </summary>
        private string cachedText;

        internal Hyperlink(Body body) : base(body)
        {
            document = body.Document;
            formatting = new HyperlinkFormatting(this, string.Empty);
        }

        /// <summary>
        /// Copy constructor used by Clone: the source's direct formatting entries are copied into
        /// the new hyperlink's formatting dictionary.
        /// </summary>
        internal Hyperlink(Body body, Hyperlink source) : base(body)
        {
            document = body.Document;
            formatting = new HyperlinkFormatting(this, string.Empty);
            IFormattingSource2 fa = source;
            fa.CopyDirectFormattingTo(this);
        }

        /// <summary>
        /// Gets the previous Hyperlink field.
        /// </summary>
        [Navigation]
        public Hyperlink Previous => ParentBody.findPreviousContentByDoubleLinkedList<Hyperlink>(Start, null, MarkerType.End);

        /// <summary>
        /// Gets the next Hyperlink field.
        /// </summary>
        [Navigation]
        public Hyperlink Next => ParentBody.findNextContentByDoubleLinkedList<Hyperlink>(End, null, MarkerType.Start);

        /// <summary>
        /// Gets or sets the URL that the hyperlink jumps to when me hyperlink is 
        /// clicked. This element can contain a fully-qualifed URL, a relative URL(relative to 
        /// the current document location), a bookmark within the document(used for 
        /// navigating within the document),....
        /// </summary>
        public Uri Address
        {
            // Null is returned when no address has been set directly.
            get => formatting.GetPropertyFormatting<Uri>(null, nameof(Address));
            set
            {
                formatting.SetPropertyFormatting(value, nameof(Address));
                // The cached text depends on the address, so it is dropped here and rebuilt on the
                // next request.
                CachedText = null;
            }
        }

        /// <summary>
        /// Gets or sets an URL string that refers to an anchor in a web page.
        /// </summary>
        public string Anchor
        {
            get => formatting.GetPropertyFormatting<string>(null, nameof(Anchor));
            set => formatting.SetPropertyFormatting(value, nameof(Anchor));
        }

        /// <summary>
        /// Gets or sets a string that specifies the text displayed when the mouse cursor 
        /// hovers over the hyperlink.
        /// </summary>
        public string ScreenTip
        {
            get => formatting.GetPropertyFormatting<string>(null, nameof(ScreenTip));
            set => formatting.SetPropertyFormatting(value, nameof(ScreenTip));
        }

        /// <summary>
        /// Gets and sets a string that specifies the name of the default browser window in 
        /// which to display the webpage when the hyperlink is clicked.
        /// </summary>
        public string Target
        {
            get => formatting.GetPropertyFormatting<string>(null, nameof(Target));
            set => formatting.SetPropertyFormatting(value, nameof(Target));
        }

        /// <summary>
        /// Gets or sets a string describing the hyperlink.
        /// </summary>
        public string Location
        {
            get => formatting.GetPropertyFormatting<string>(null, nameof(Location));
            set => formatting.SetPropertyFormatting(value, nameof(Location));
        }

        /// <summary>
        /// Gets or sets a value indicating whether this hyperlink has been viewed.
        /// </summary>
        public bool Viewed
        {
            // Defaults to false when no direct value is stored.
            get => formatting.GetPropertyFormatting<bool>(false, nameof(Viewed));
            set => formatting.SetPropertyFormatting(value, nameof(Viewed));
        }

        /// <summary>
        /// Appends a SimpleField to the hyperlink. The simple field will be appended after the last inline field content placed in the hyperlink. If the hyperlink is empty the field will be the only field content the hyperlink will contain.
        /// </summary>
        /// <param name="code">A string that specifies the field's code.</param>
        /// <returns>A new SimpleField object that was appended to the end of the hyperlink.</returns>
        public SimpleField AddSimpleField(string code)
        {
            return GetRange().SimpleFields.Add(code);
        }

        /// <summary>
        /// Appends a SimpleField to the hyperlink. The simple field will be appended after the last inline field content placed in the hyperlink. If the hyperlink is empty the field will be the only field content the hyperlink will contain.
        /// </summary>
        /// <param name="code">Specifies the field's code.</param>
        /// <param name="result">Specifies the field's result</param>
        /// <returns>A new SimpleField object that was appended to the end of the hyperlink.</returns>
        public SimpleField AddSimpleField(string code, string result)
        {
            return GetRange().SimpleFields.Add(code, result);
        }

        /// <summary>
        /// Appends a hyperlink to the hyperlink. The hyperlink will be appended 
        /// after the last inline field content placed in the hyperlink. If the hyperlink 
        /// is empty the field will be the only field content the hyperlink will contain.
        /// </summary>
        /// <returns>A new Hyperlink object that was appended to the end of the hyperlink.</returns>
        public Hyperlink AddHyperlink()
        {
            return GetRange().Hyperlinks.Add();
        }

        /// <summary>
        /// Appends a hyperlink to the hyperlink. The hyperlink will be appended 
        /// after the last inline field content placed in the hyperlink. If the hyperlink 
        /// is empty the field will be the only field content the hyperlink will contain.
        /// </summary>
        /// <param name="anchor">Specifies the hyperlink's destination anchor.</param>
        /// <param name="text">Specifies the text displayed as the hyperlink for the parent hyperlink.</param>
        /// <param name="screenTip">Specifies the hint for the hyperlink acting as if "hyperlink's ToolTip" specification.</param>
        /// <param name="target">Specifies The frame to open the specified link.</param>
        /// <returns>A new Hyperlink object that was appended to the end of the hyperlink.</returns>
        public Hyperlink AddHyperlink(string anchor, string text, string screenTip = null, string target = null)
        {
            return GetRange().Hyperlinks.Add(anchor, text, screenTip, target);
        }

        /// <summary>
        /// Appends a hyperlink to the hyperlink. The hyperlink will be appended 
        /// after the last inline field content placed in the hyperlink. If the hyperlink 
        /// is empty the field will be the only field content the hyperlink will contain.
        /// </summary>
        /// <param name="address">Specifies the address of the target hyperlink.</param>
        /// <param name="anchor">Specifies the destination anchor of the target hyperlink.</param>
        /// <param name="text">Specifies the text displayed as the hyperlink for the parent hyperlink.</param>
        /// <param name="screenTip">Specifies the hint for the hyperlink acting as if "hyperlink's ToolTip" specification.</param>
        /// <param name="target">Specifies The frame to open the target hyperlink.</param>
        /// <returns>A new Hyperlink object that was appended to the end of the hyperlink.</returns>
        public Hyperlink AddHyperlink(Uri address, string anchor, string text, string screenTip = null, string target = null)
        {
            return GetRange().Hyperlinks.Add(address, anchor, text, screenTip, target);
        }

        /// <summary>
        /// Appends a BI-DI override object to the hyperlink. The BidirectionalOverride object will 
        /// be appended after the last inline content placed in the hyperlink. If the hyperlink is empty 
        /// the BidirectionalOverride will be the only content the hyperlink will contain.
        /// </summary>
        /// <returns>A new BidirectionalOverride object that was appended to the hyperlink.</returns>
        public BidirectionalOverride AddBidirectionalOverride()
        {
            return GetRange().BidirectionalOverrides.Add();
        }

        /// <summary>
        /// Appends a BI-DI override object to the hyperlink. The BidirectionalOverride object will 
        /// be appended after the last inline content placed in the hyperlink. If the hyperlink is empty 
        /// the BidirectionalOverride will be the only content the hyperlink will contain.
        /// </summary>
        /// <param name="direction">Specifies the direction of the override.</param>
        /// <returns>A new BidirectionalOverride object that was appended to the hyperlink.</returns>
        public BidirectionalOverride AddBidirectionalOverride(BiDirection direction)
        {
            return GetRange().BidirectionalOverrides.Add(direction);
        }

        /// <summary>
        /// Appends an OMathParagraph to the hyperlink.
        /// </summary>
        /// <returns>Returns new OMathParagraph.</returns>
        public OMathParagraph AddOMathParagraph()
        {
            return GetRange().OMathParagraphs.Add();
        }

        /// <summary>
        /// Appends an OMathParagraph to the hyperlink.
        /// </summary>
        /// <param name="equation">Specifies the built-in equation.</param>
        /// <returns>Returns new OMathParagraph.</returns>
        public OMathParagraph AddOMathParagraph(OMathBuiltInEquation equation)
        {
            return GetRange().OMathParagraphs.Add(equation);
        }

        /// <summary>
        /// Appends an OMath to the hyperlink.
        /// </summary>
        /// <returns>Returns new OMath.</returns>
        public OMath AddOMath()
        {
            return GetRange().OMaths.Add();
        }

        /// <summary>
        /// Appends an OMath to the hyperlink.
        /// </summary>
        /// <param name="equation">Specifies the built-in equation.</param>
        /// <returns>Returns new OMath.</returns>
        public OMath AddOMath(OMathBuiltInEquation equation)
        {
            return GetRange().OMaths.Add(equation);
        }

        /// <summary>
        /// Appends a Run to the hyperlink.
        /// </summary>
        /// <returns>Returns new Run.</returns>
        public Run AddRun()
        {
            return GetRange().Runs.Add();
        }

        /// <summary>
        /// Appends a Run to the hyperlink.
        /// </summary>
        /// <param name="text">Specifies the Text of the Run.</param>
        /// <returns>Returns new Run.</returns>
        public Run AddRun(string text)
        {
            return GetRange().Runs.Add(text);
        }

        /// <summary>
        /// Appends a Run to the hyperlink.
        /// </summary>
        /// <param name="style">Specifies the Style of the Run.</param>
        /// <returns>Returns new Run.</returns>
        public Run AddRun(Style style)
        {
            return GetRange().Runs.Add(style);
        }

        /// <summary>
        /// Appends a Run to the hyperlink.
        /// </summary>
        /// <param name="text">Specifies the Text of the Run.</param>
        /// <param name="style">Specifies the Style of the Run.</param>
        /// <returns>Returns new Run.</returns>
        public Run AddRun(string text, Style style)
        {
            return GetRange().Runs.Add(text, style);
        }

        /// <summary>
        /// Appends a Footnote to the hyperlink. The footnote will be appended after the last inline field content 
        /// placed in the hyperlink. If the hyperlink is empty the footnote will be the only field content the hyperlink will contain.
        /// </summary>
        /// <param name="text">Specifies the text of the footnote.</param>
        /// <returns>Returns new Footnote.</returns> 
        public Footnote AddFootnote(string text = null)
        {
            return GetRange().Footnotes.Add(text);
        }

        /// <summary>
        /// Appends a Footnote to the hyperlink. The footnote will be appended after the last inline field content 
        /// placed in the hyperlink. If the hyperlink is empty the footnote will be the only field content the hyperlink will contain.
        /// </summary>
        /// <param name="text">Specifies the text of the footnote.</param>
        /// <param name="reference">Specifies the reference of the footnote.</param>
        /// <returns>Returns new Footnote.</returns>
        public Footnote AddFootnote(string text, string reference)
        {
            return GetRange().Footnotes.Add(text, reference);
        }

        /// <summary>
        /// Appends a Footnote to the hyperlink. The footnote will be appended after the last inline field content 
        /// placed in the hyperlink. If the hyperlink is empty the footnote will be the only field content the hyperlink will contain.
        /// </summary>
        /// <param name="text">Specifies the text of the footnote.</param>
        /// <param name="referenceCharacter">Specifies the reference character of the footnote.</param>
        /// <param name="referenceFontName">Specifies the reference font name of the footnote.</param>
        /// <returns>Returns new Footnote.</returns>
        public Footnote AddFootnote(string text, char referenceCharacter, string referenceFontName)
        {
            return GetRange().Footnotes.Add(text, referenceCharacter, referenceFontName);
        }

        /// <summary>
        /// Appends an Endnote to the hyperlink. The Endnote will be appended after the last inline field content 
        /// placed in the hyperlink. If the hyperlink is empty the Endnote will be the only field content the hyperlink will contain.
        /// </summary>
        /// <param name="text">Specifies the text of the Endnote.</param>
        /// <returns>Returns new endnote.</returns>
        public Endnote AddEndnote(string text = null)
        {
            return GetRange().Endnotes.Add(text);
        }

        /// <summary>
        /// Appends an Endnote to the hyperlink. The Endnote will be appended after the last inline field content 
        /// placed in the hyperlink. If the hyperlink is empty the Endnote will be the only field content the hyperlink will contain.
        /// </summary>
        /// <param name="text">Specifies the text of the Endnote.</param>
        /// <param name="reference">Specifies the reference of the Endnote.</param>
        /// <returns>Returns new Endnote.</returns>
        public Endnote AddEndnote(string text, string reference)
        {
            return GetRange().Endnotes.Add(text, reference);
        }

        /// <summary>
        /// Appends a Endnote to the hyperlink. The Endnote will be appended after the last inline field content 
        /// placed in the hyperlink. If the hyperlink is empty the Endnote will be the only field content the hyperlink will contain.
        /// </summary>
        /// <param name="text">Specifies the text of the Endnote.</param>
        /// <param name="referenceCharacter">Specifies the reference character of the Endnote.</param>
        /// <param name="referenceFontName">Specifies the reference font name of the Endnote.</param>
        /// <returns>Returns new Endnote.</returns>
        public Endnote AddEndnote(string text, char referenceCharacter, string referenceFontName)
        {
            return GetRange().Endnotes.Add(text, referenceCharacter, referenceFontName);
        }

        /// <summary>
        /// Appends the start marker of a new ComplexField to the hyperlink. The ComplexField object 
        /// will be appended after the last inline field content placed in the hyperlink. If the hyperlink 
        /// is empty the ComplexField object will be the only field content the hyperlink will contain.
        /// </summary>
        /// <param name="code">Specifies code of the ComplexField.</param>
        /// <returns>Returns new ComplexField whose appended portition of the field code.</returns>
        public ComplexField AddComplexField(string code)
        {
            return GetRange().ComplexFields.Add(code, null);
        }

        /// <summary>
        /// Appends a ComplexField to the hyperlink. The ComplexField object 
        /// will be appended after the last inline field content placed in the hyperlink. If the hyperlink 
        /// is empty the ComplexField object will be the only field content the hyperlink will contain.
        /// </summary>
        /// <param name="code">Specifies the contents of the field code.</param>
        /// <param name="result">Specifies plain text result of the field.</param>
        /// <returns>Returns new ComplexField.</returns>
        public ComplexField AddComplexField(string code, string result)
        {
            return GetRange().ComplexFields.Add(code, result);
        }

        /// <summary>
        /// Appends a new ContentControl to the hyperlink. The ContentControl 
        /// will be appended after the last inline field content placed in the hyperlink. 
        /// If the hyperlink is empty the ContentControl will be the only field content the hyperlink will contain.
        /// </summary>
        /// <param name="type">Specifies the type of the content control.</param>
        /// <param name="fillContent">Specifies whether the content can will be initialized with the default content.</param>
        /// <returns>Returns new ContentControl.</returns>
        public ContentControl AddContentControl(ContentControlType type, bool fillContent = true)
        {
            return GetRange().ContentControls.Add(type, fillContent);
        }

        internal override ContentKind ContentKind => ContentKind.g;

        internal override Type[] AllowedParentTypes => allowedParentTypes;

        internal override ContentControlLevel[] AllowedControlLevels => allowedControlLevels;

        internal string CachedText
        {
            get => cachedText;
            set => cachedText = value;
        }

        /// <summary>
        /// A hyperlink is never split in two; Split2 returns the same instance.
        /// </summary>
        internal override bool IsSplittable => false;

        internal override ContentObject Split2()
        {
            return this;
        }

        internal override ContentCategory ParentRelation => ContentCategory.Container;

        /// <summary>
        /// The clone shares the cached text because its address is copied from this hyperlink.
        /// </summary>
        internal override ContentObject Clone(Body body)
        {
            Hyperlink clone = new Hyperlink(body, this);
            clone.CachedText = CachedText;
            return clone;
        }

        /// <summary>
        /// Two hyperlinks match only if each property is set directly on both or on neither, and
        /// the values are equal where set. The remaining comparison is delegated to the base class.
        /// </summary>
        internal override bool MatchesStructure(ContentObject other)
        {
            if (!(other is Hyperlink hyperlink))
            {
                return false;
            }
            if (HasOwnAddress != hyperlink.HasOwnAddress)
            {
                return false;
            }
            // Equals runs only when the property is set directly; a stored null compares safely.
            if (HasOwnAddress && !Equals(Address, hyperlink.Address))
            {
                return false;
            }
            if (HasOwnAnchor != hyperlink.HasOwnAnchor)
            {
                return false;
            }
            if (HasOwnAnchor && !Equals(Anchor, hyperlink.Anchor))
            {
                return false;
            }
            if (HasOwnScreenTip != hyperlink.HasOwnScreenTip)
            {
                return false;
            }
            if (HasOwnScreenTip && !Equals(ScreenTip, hyperlink.ScreenTip))
            {
                return false;
            }
            if (HasOwnTarget != hyperlink.HasOwnTarget)
            {
                return false;
            }
            if (HasOwnTarget && !Equals(Target, hyperlink.Target))
            {
                return false;
            }
            if (HasOwnLocation != hyperlink.HasOwnLocation)
            {
                return false;
            }
            if (HasOwnLocation && !Equals(Location, hyperlink.Location))
            {
                return false;
            }
            if (HasOwnViewed != hyperlink.HasOwnViewed)
            {
                return false;
            }
            if (HasOwnViewed && !Viewed.Equals(hyperlink.Viewed))
            {
                return false;
            }
            return base.Equals(other);
        }

        #region Equatable

        /// <summary>
        /// Hyperlinks compare by their direct properties, not by reference; GetHashCode hashes the
        /// same set of properties so that equal objects get equal hashes.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            if (obj.GetType() != GetType())
            {
                return false;
            }
            return MatchesStructure((Hyperlink)obj);
        }

        /// <summary> 
        /// Serves as a hash function for a particular type. 
        /// </summary> 
        /// <returns> 
        /// A hash code for the current <see cref="T:System.Object"/>. 
        /// </returns> 
        public override int GetHashCode()
        {
            // Only directly set properties feed the hash, matching the checks in MatchesStructure.
            int res = 0;

            if (HasOwnAddress)
            {
                res = HashHelper.Combine<Uri, int>(Address, res);
            }
            if (HasOwnAnchor)
            {
                res = HashHelper.Combine<string, int>(Anchor, res);
            }
            if (HasOwnScreenTip)
            {
                res = HashHelper.Combine<string, int>(ScreenTip, res);
            }
            if (HasOwnTarget)
            {
                res = HashHelper.Combine<string, int>(Target, res);
            }
            if (HasOwnLocation)
            {
                res = HashHelper.Combine<string, int>(Location, res);
            }
            if (HasOwnViewed)
            {
                res = HashHelper.Combine<bool, int>(Viewed, res);
            }

            return HashHelper.Combine<int, int>(res, base.GetHashCode());
        }

        #endregion

        /// <summary>
        /// Each check looks for a flag key in the formatting bag rather than the value itself, so a
        /// value set explicitly to null still counts as set.
        /// </summary>
        internal bool HasOwnAddress => formatting.HasDirectPropertyFormatting("HasDirectAddress");

        internal bool HasOwnAnchor => formatting.HasDirectPropertyFormatting("HasDirectAnchor");

        internal bool HasOwnScreenTip => formatting.HasDirectPropertyFormatting("HasDirectScreenTip");

        internal bool HasOwnTarget => formatting.HasDirectPropertyFormatting("HasDirectTarget");

        internal bool HasOwnLocation => formatting.HasDirectPropertyFormatting("HasDirectLocation");

        internal bool HasOwnViewed => formatting.HasDirectPropertyFormatting("HasDirectViewed");

        DocumentBase IFormattingSource2.Document => document;

        Dictionary<string, object> IFormattingSource2.DirectFormatting
        {
            get
            {
                // Created on first write, so hyperlinks without any direct formatting allocate no
                // dictionary.
                if (directFormatting == null)
                {
                    directFormatting = new Dictionary<string, object>();
                }
                return directFormatting;
            }
        }

        bool IFormattingSource2.HasDirectFormatting(string keyprefix)
        {
            // A null or empty dictionary means no direct formatting, whatever prefix is asked for.
            if (directFormatting == null || directFormatting.Count == 0)
            {
                return false;
            }
            // A null or empty prefix means any key at all.
            if (string.IsNullOrEmpty(keyprefix))
            {
                return true;
            }
            // The prefix is wrapped in the same form used for stored keys before matching.
            keyprefix = FormattingBag.WrapKey(keyprefix);
            foreach (string key in directFormatting.Keys)
            {
                if (key.StartsWith(keyprefix))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Copies every direct formatting entry from this hyperlink into other; nothing is copied
        /// when none is set.
        /// </summary>
        void IFormattingSource2.CopyDirectFormattingTo(IFormattingSource2 other)
        {
            if (!((IFormattingSource2)this).HasDirectFormatting(null))
            {
                return;
            }
            Dictionary<string, object> ownValues = ((IFormattingSource2)this).DirectFormatting;
            Dictionary<string, object> otherValues = other.DirectFormatting;
            foreach (string key in ownValues.Keys)
            {
                FormattingBag.CopyFormattingEntry(ownValues, otherValues, key);
            }
        }

        T IFormattingSource2.GetProperty<T>(string key, T noDataValue)
        {
            int result;
            return ((IFormattingSource2)this).GetProperty(key, noDataValue, out result);
        }

        /// <summary>
        /// Only direct formatting is consulted: order 0 means the value is found here, int.MaxValue
        /// means not found. The stored value must be of type T or the cast throws.
        /// </summary>
        T IFormattingSource2.GetProperty<T>(string key, T noDataValue, out int order)
        {
            if (directFormatting != null && directFormatting.ContainsKey(key))
            {
                order = 0;
                return (T)directFormatting[key];
            }

            order = int.MaxValue;
            return noDataValue;
        }

        /// <summary>
        /// Unlike HasDirectFormatting, the prefix is matched as given, without wrapping.
        /// </summary>
        Dictionary<string, object> IFormattingSource2.GetProperties(string prefix)
        {
            Dictionary<string, object> map = new Dictionary<string, object>();
            if (directFormatting != null)
            {
                foreach (string key in directFormatting.Keys)
                {
                    if (key.StartsWith(prefix))
                    {
                        map[key] = directFormatting[key];
                    }
                }
            }
            return map;
        }

        void IFormattingSource2.SetDirectFormatting(string key, object value)
        {
            ((IFormattingSource2)this).DirectFormatting[key] = value;
        }

        void IFormattingSource2.RemoveDirectFormatting(string key)
        {
            ((IFormattingSource2)this).DirectFormatting.Remove(key);
        }

        /// <summary>
        /// Uses the same order scheme as al: 0 when the key is set here, int.MaxValue otherwise.
        /// </summary>
        int IFormattingSource2.GetFormattingLevel(string key)
        {
            if (directFormatting != null && directFormatting.ContainsKey(key))
            {
                return 0;
            }
            return int.MaxValue;
        }

        /// <summary>
        /// The hyperlink itself is the only source, so this returns this when the key is set here
        /// and null otherwise.
        /// </summary>
        IFormattingSource2 IFormattingSource2.GetFormattingSource(string key)
        {
            if (directFormatting == null || !directFormatting.ContainsKey(key))
            {
                return null;
            }
            return this;
        }
    }
}
