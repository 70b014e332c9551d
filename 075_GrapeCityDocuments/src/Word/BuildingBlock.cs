using GrapeCity.Documents.Core;
using System;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a Building Block.
    /// </summary>
    public class BuildingBlock
    {
        /// <summary>
        /// Never null or whitespace once set through Name; a block built by the internal
        /// constructor has no name until one is assigned.
        /// </summary>
        String _name;
        private readonly Category _category;
        String _description;
        bool _builtIn;
        BuildingBlockType _type;
        BuildingBlockInsertOptions _insertOptions;
        /// <summary>
        /// Stays Guid.Empty until the creating code assigns a fresh Guid; both Add and CopyInto
        /// always do.
        /// </summary>
        Guid _id = Guid.Empty;
        bool _saveOnlySection;
        /// <summary>
        /// Holds a style id key rather than a Style, so the style is looked up afresh on every read
        /// of Style.
        /// </summary>
        String _styleId;
        readonly Body _body;

        /// <summary>
        /// The body is tied to the given document, which for a glossary block is the glossary
        /// document itself.
        /// </summary>
        internal BuildingBlock(DocumentBase document)
        {
            _category = new Category();
            _body = new Body(document, BodyType.BuildingBlock);
        }

        /// <summary>
        /// Gets the parent body of this <see cref="BuildingBlock"/>.
        /// </summary>
        public Body Body => _body;

        /// <summary>
        /// Gets an ID of this buildingBlock.
        /// </summary>
        public Guid ID
        {
            get { return _id; }
            internal set { _id = value; }
        }

        /// <summary>
        /// The name of this building block.
        /// </summary>
        public String Name
        {
            get { return _name; }
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    throw new PropertyNullOrWhiteSpaceException();
                }
                _name = value;
            }
        }

        /// <summary>
        /// Gets a <see cref="Category"/> of this building block.
        /// </summary>
        public Category Category => _category;

        /// <summary>
        /// The description of this building block.
        /// </summary>
        public String Description
        {
            get { return _description; }
            set { _description = value; }
        }

        /// <summary>
        /// Specifies whether the building block is created in Word or by GcDocuments. 
        /// </summary>
        public bool BuiltIn
        {
            get { return _builtIn; }
            set { _builtIn = value; }
        }

        /// <summary>
        /// The type of this building block.
        /// </summary>
        public BuildingBlockType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// Specifies the way the building block should be inserted.
        /// </summary>
        public BuildingBlockInsertOptions InsertOptions
        {
            get { return _insertOptions; }
            set { _insertOptions = value; }
        }

        /// <summary>
        /// Gets or sets the <see cref="Word.Style"/> of this building block.
        /// </summary>
        [MapTo("WordName")]
        public Style Style
        {
            get
            {
                // A stale id whose style was removed simply yields null here rather than throwing.
                Style style = _styleId == null ? null : Body.Document.Styles.FindStyle(_styleId);
                // A style whose type was changed away from Paragraph after assignment is hidden
                // rather than returned.
                return style == null || style.Type == StyleType.Paragraph ? style : null;
            }
            set
            {
                // Only paragraph styles are accepted; null clears the style.
                if (value != null && value.Type != StyleType.Paragraph)
                {
                    throw new ArgumentException(LocalizedMessages.FormatMessage(LocalizedMessages.Message020, "Paragraph", null, "Style"));
                }
                _styleId = value?.StyleIdKey;
            }
        }

        /// <summary>
        /// Specifies whether the entire section that contains this building block should be saved as part of this building block or
        /// only this building block's content should be saved. 
        /// </summary>
        [Navigation]
        public bool SaveOnlySection
        {
            get { return _saveOnlySection; }
            set { _saveOnlySection = value; }
        }

        internal String StyleName
        {
            get { return _styleId; }
            set { _styleId = value; }
        }

        /// <summary>
        /// The copy gets a new ID and a random Guid name, so it cannot clash by name with blocks
        /// already in the target glossary. Description, BuiltIn, Style and SaveOnlySection are not
        /// carried over.
        /// </summary>
        internal BuildingBlock CopyInto(GlossaryDocument glossaryDocument)
        {
            BuildingBlock bb = new BuildingBlock(glossaryDocument);
            bb.ID = Guid.NewGuid();
            bb.Name = System.Guid.NewGuid().ToString();
            bb.Category.Name = Category.Name;
            bb.Category.Gallery = Category.Gallery;
            bb.InsertOptions = InsertOptions;
            bb.Type = Type;
            CopyService cs = new CopyService(FormattingCopyStrategy.Copy);
            // Content is copied with formatting only after the category and options are set, then
            // the block is registered last so a failed copy leaves the target collection
            // unchanged.
            cs.CopyTo(Body, bb.Body, InsertLocation.End);

            glossaryDocument.BuildingBlocks.AddItem(bb);
            return bb;
        }

        /// <summary>
        /// Inserts the content of this building block at the end of the specified <see cref="ContentObject"/>.
        /// </summary>
        /// <param name="range"><see cref="ContentObject"/> to insert a copy of this building block at the ending point of.</param>
        /// <param name="trimLastParagraphMark"><see langword="true"/> if paragraph mark of the last paragraph of this building
        /// block should not be inserted in the document; otherwise, <see langword="false"/></param>
        internal void InsertContent(ContentObject range, bool trimLastParagraphMark = false)
        {
            CopyService copyService = new CopyService(FormattingCopyStrategy.Copy);
            // Copies into the end of the target's range; with trimLastParagraphMark the block's
            // final paragraph mark is dropped so the text joins the existing paragraph.
            copyService.CopyRange(Body, range.GetRange(), GrapeCity.Documents.Word.InsertLocation.End, ToggleMode.Off, trimLastParagraphMark);
        }
    }
}
