using GrapeCity.Documents.Core;
using System;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Ordered list of building blocks for one document; order is insertion order and duplicates
    /// are not checked.
    /// </summary>
    public class BuildingBlockCollection : IContentList<BuildingBlock>
    {
        private List<BuildingBlock> _list;
        private readonly DocumentBase _document;

        internal BuildingBlockCollection(DocumentBase document)
        {
            _document = document;
            _list = new System.Collections.Generic.List<BuildingBlock>();
        }
        public BuildingBlock this[int index] => _list[index];

        public int Count => _list.Count;

        /// <summary>
        /// Returns null for an empty collection instead of throwing.
        /// </summary>
        [Navigation]
        public BuildingBlock First => _list.Count <= 0 ? null : _list[0];

        [Navigation]
        public BuildingBlock Last => _list.Count <= 0 ? null : _list[_list.Count - 1];

        public IEnumerator<BuildingBlock> GetEnumerator() => _list.GetEnumerator();


        IEnumerator IEnumerable.GetEnumerator() => _list.GetEnumerator();

        /// <summary>
        /// Adds new buildingBlock to the collection.
        /// </summary>
        /// <param name="name">Name of the buildingBlock.</param>
        /// <param name="category">Category of the buildingBlock.</param>
        /// <param name="gallery">Gallery of the buildingBlock.</param>
        /// <param name="insertOptions">InsertOptions of the buildingBlock.</param>
        /// <param name="type">Type of the building block.</param>
        /// <returns>Newly created buildingBlock.</returns>
        public BuildingBlock Add(string name, string category, BuildingBlockGallery gallery = BuildingBlockGallery.Default, BuildingBlockInsertOptions insertOptions = BuildingBlockInsertOptions.Content, BuildingBlockType type = BuildingBlockType.None)
        {
            // Name and category are validated by their setters, so a null or whitespace name or
            // category throws here before the block is added.
            BuildingBlock buildingBlock = new BuildingBlock(_document);
            buildingBlock.ID = Guid.NewGuid();
            buildingBlock.Name = name;
            buildingBlock.Category.Name = category;
            buildingBlock.Category.Gallery = gallery;
            buildingBlock.InsertOptions = insertOptions;
            buildingBlock.Type = type;
            AddItem(buildingBlock);
            return buildingBlock;
        }

        /// <summary>
        /// Removes the specified building block from the collection and clears its content.
        /// </summary>
        /// <param name="buildingBlock">BuildingBlock to be removed.</param>
        public bool Remove(BuildingBlock buildingBlock)
        {
            // Returns false without touching the block when it is not in this collection.
            if (_list.Remove(buildingBlock) == false)
            {
                return false;
            }
            // The body is cleared only after a successful removal, so the removed block cannot be
            // reused with its old content.
            buildingBlock.Body.Clear();
            return true;
        }

        internal DocumentBase Document => _document;

        /// <summary>
        /// Appends without validation; callers that create blocks must assign ID and Name
        /// themselves.
        /// </summary>
        internal void AddItem(BuildingBlock buildingBlock)
        {
            _list.Add(buildingBlock);
        }
    }
}
