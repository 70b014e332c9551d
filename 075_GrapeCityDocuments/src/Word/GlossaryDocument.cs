/*
 * Holds building blocks as a document of its own, linked to the main document passed to its
 * constructor. The content lives in each block's body. AllComments, AllFootnotes and AllEndnotes
 * therefore walk the blocks in collection order and join each body's items into a new list on
 * every access. It keeps its own pair of style dictionaries, exposed as StyleMap and TextMap.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a GlossaryDocument.
    /// </summary>
    public class GlossaryDocument : DocumentBase
    {
        private readonly BuildingBlockCollection _buildingBlocks;

        Dictionary<string, FormatDefinition> _styleNodeForExtension;
        Dictionary<string, String> _LatentStyleXmlString;

        internal GlossaryDocument(BrabeVelDocument document)
        {
            Document = document;
            _styleNodeForExtension = new Dictionary<string, FormatDefinition>();
            _LatentStyleXmlString = new Dictionary<string, String>();
            // The collection gets this glossary as its document, so blocks made by its Add have
            // bodies owned by the glossary, not the main document.
            _buildingBlocks = new BuildingBlockCollection(this);
        }

        /// <summary>
        /// Gets a BuildingBlock collection of this Glossary Document.
        /// </summary>
        public BuildingBlockCollection BuildingBlocks => _buildingBlocks;

        internal override IEnumerable<Comment> AllComments
        {
            get
            {
                // A fresh list is built on each access, so callers can change it without touching
                // the blocks, and each read costs a full walk over them.
                var comments = new List<Comment>();
                foreach (BuildingBlock buildingBlock in this.BuildingBlocks)
                {
                    comments.AddRange(buildingBlock.Body.Comments);
                }
                return comments;
            }
        }

        internal override IEnumerable<Footnote> AllFootnotes
        {
            get
            {
                var footnotes = new List<Footnote>();
                foreach (BuildingBlock buildingBlock in this.BuildingBlocks)
                {
                    footnotes.AddRange(buildingBlock.Body.Footnotes);
                }
                return footnotes;
            }
        }

        internal override IEnumerable<Endnote> AllEndnotes
        {
            get
            {
                var endnotes = new List<Endnote>();
                foreach (BuildingBlock buildingBlock in this.BuildingBlocks)
                {
                    endnotes.AddRange(buildingBlock.Body.Endnotes);
                }
                return endnotes;
            }
        }
        internal Dictionary<string, FormatDefinition> StyleMap
        {
            get { return _styleNodeForExtension; }
            private set { _styleNodeForExtension = value; }
        }
        internal Dictionary<string, String> TextMap
        {
            get { return _LatentStyleXmlString; }
            private set { _LatentStyleXmlString = value; }
        }
    }
}
